using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Utilities;

namespace VELREVAN_Appli
{
	/// <summary>
	/// メイン画面
	/// </summary>
	public partial class MainForm : Form
	{
		#region 変数

		private static SettingClass Settings => Program.Settings;

		/// <summary>
		/// ライセンス情報
		/// </summary>
		internal LicenseData License { get; private set; } = new LicenseData();

		/// <summary>
		/// テーブルごとのキー列と列 (列名はデータクラスのプロパティ名)
		/// </summary>
		private static readonly Dictionary<string, string[][]> tables = new Dictionary<string, string[][]>
		{
			{ "Config",  new[] { new[] { "Type", "Name" }, new[] { "ID", "Value", "Type", "Date", "Name", "Text", "SearchID", "SearchRev" } } },
			{ "Search",  new[] { new[] { "ID", "Rev" }, new[] { "ID", "Rev", "Name", "Keyword", "CategoryID", "Category", "MinPrice", "MaxPrice", "ItemState", "StoreState", "Seller", "Filter", "StartDate", "EndDate", "URL" } } },
			{ "Option",  new[] { new[] { "SearchID" }, new[] { "SearchID", "ItemState", "StoreState", "MinPrice", "MaxPrice" } } },
			{ "Result",  new[] { new[] { "AuctionID", "SearchID", "SearchRev" }, new[] { "AuctionID", "SearchID", "SearchRev" } } },
			{ "Auction", new[] { new[] { "AuctionID" }, new[] { "AuctionID", "Category", "Title", "CategoryID", "Bids", "StartPrice", "EndPrice", "ItemState", "StoreState", "Seller", "Date", "URL", "BidHistURL" } } },
			{ "BidHist", new[] { new[] { "AuctionID", "Bidder" }, new[] { "AuctionID", "Bidder", "Status", "Eva", "Price", "Number", "Date", "URL" } } },
		};

		#endregion

		#region コンストラクタ

		public MainForm()
		{
			InitializeComponent();
		}
		#endregion

		#region イベント

		private void MainForm_Load(object sender, EventArgs e)
		{
			// 設定の読込
			var first = SettingClass.IsFirst;
			Program.Settings = SettingClass.Deserialize();
			Program.MasterSql = new SqlClass(Program.Settings, true);
			Program.LocalSql = new SqlClass(Program.Settings, false);
			Text = string.Format("{0}  - Version {1}", Program.Title, Application.ProductVersion);

			// スプラッシュ (FirstOnly のときは初回のみ)
			if (!Settings.Splash.FirstOnly || first)
			{
				using (var splash = new SplashForm(Settings.Splash)) { splash.ShowDialog(this); }
			}

			// バージョン、SqlLocalDBユーティリティの確認
			Settings.CheckVersion();
			if (Settings.CheckFile(msg => ShowMessage(msg, MessageBoxIcon.Information), true) != 1)
			{
				Close();
				return;
			}

			PrepareDatabase();
			LoadLicense();
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// 設定の保存
			Settings.Serialize();
		}

		private void certifyButton_Click(object sender, EventArgs e)
		{
			var error = CertifyKey(keyTextBox.Text.Trim());
			if (!string.IsNullOrEmpty(error)) ShowMessage(error, MessageBoxIcon.Warning);
		}

		private void licenseFileMenuItem_Click(object sender, EventArgs e)
		{
			statusLabel.Text = WriteLicenseFile();
		}

		private void uninstMenuItem_Click(object sender, EventArgs e)
		{
			// このユーザーのデータを削除して終了する (アンインストーラを自動で実行)
			if (ShowMessage("このユーザーのデータベースとフォルダを削除して、終了します。よろしいですか？", MessageBoxIcon.Question, MessageBoxButtons.YesNo) != DialogResult.Yes) return;
			CommonClass.StartUninst(Application.StartupPath);
			Close();
		}

		private void exitMenuItem_Click(object sender, EventArgs e)
		{
			Close();
		}
		#endregion

		#region データベース

		/// <summary>
		/// データベースの作成 (ファイルは PathData / PathLog)
		/// </summary>
		private const string CreateDatabase =
			"DECLARE @sql nvarchar(max) = N'CREATE DATABASE ' + QUOTENAME(@Name)" +
			" + N' ON (NAME = ' + QUOTENAME(@Name) + N', FILENAME = N''' + REPLACE(@Data, N'''', N'''''') + N''')'" +
			" + N' LOG ON (NAME = ' + QUOTENAME(@Name + N'_log') + N', FILENAME = N''' + REPLACE(@Log, N'''', N'''''') + N''')';" +
			" EXEC (@sql);";

		/// <summary>
		/// データベースの準備 (LocalDBのインスタンス → データベース → テーブル)
		/// </summary>
		internal void PrepareDatabase()
		{
			// インスタンスの作成と起動 (SqlLocalDBユーティリティ)
			var instance = Settings.Instance;
			var info = Program.LocalSql.ExecCommand("info");
			if (!info.Split('\n').Any(x => string.Equals(x.Trim(), instance)))
			{
				Program.LocalSql.ExecCommand($"create \"{instance}\"");
			}
			Program.LocalSql.ExecCommand($"start \"{instance}\"");

			// データベースがなければ作成 (master)
			Directory.CreateDirectory(Settings.DirDB);
			var count = Program.MasterSql.ExecuteScalarNumber("SELECT COUNT(*) FROM sys.databases WHERE name = @Name", new SqlParameter("@Name", Settings.Catalog));
			if (count == 0)
			{
				Program.MasterSql.ExecuteNonQuery(CreateDatabase, new SqlParameter("@Name", Settings.Catalog),
					new SqlParameter("@Data", Settings.PathData), new SqlParameter("@Log", Settings.PathLog));
			}

			// テーブルの作成
			using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("VELREVAN_Appli.Resources.Schema.sql"))
			using (var sr = new StreamReader(stream))
			{
				foreach (var sql in sr.ReadToEnd().Split(new[] { "\nGO" }, StringSplitOptions.RemoveEmptyEntries))
				{
					if (!string.IsNullOrWhiteSpace(sql)) Program.LocalSql.ExecuteNonQuery(sql);
				}
			}
		}

		/// <summary>
		/// 行の保存 (キー列が一致する行を更新し、なければ挿入)
		/// </summary>
		internal static int SaveData(string table, BaseData data)
		{
			var keys = tables[table][0];
			var columns = tables[table][1];
			var sets = columns.Except(keys).Select(x => $"[{x}] = @{x}").DefaultIfEmpty($"[{keys[0]}] = @{keys[0]}");
			var where = keys.Select(x => $"[{x}] = @{x}");
			var sql = $"UPDATE [{table}] SET {string.Join(", ", sets)} WHERE {string.Join(" AND ", where)};" +
				$" IF @@ROWCOUNT = 0 INSERT INTO [{table}] ({string.Join(", ", columns.Select(x => $"[{x}]"))}) VALUES ({string.Join(", ", columns.Select(x => "@" + x))});";
			return Program.LocalSql.ExecuteNonQuery(sql, columns.Select(x => GetParameter(x, data.GetValue(x))).ToArray());
		}

		/// <summary>
		/// パラメータ (日付は SQL Server の範囲に収める)
		/// </summary>
		internal static SqlParameter GetParameter(string name, object value)
		{
			if (value is DateTime date) value = SqlClass.GetDateTime(date);
			return new SqlParameter("@" + name, value ?? DBNull.Value);
		}
		#endregion

		#region ライセンス

		/// <summary>
		/// ライセンス情報の読込 (なければ試用版を作成) と認証
		/// </summary>
		internal void LoadLicense()
		{
			var table = Program.LocalSql.SqlDataAdapterFill("SELECT * FROM Config WHERE ID = @ID", new SqlParameter("@ID", 101));
			if (table.Rows.Count > 0)
			{
				License = new ConfigData(table.Rows[0]).GetLicenseData();
				License.Certify();
			}
			else
			{
				License = new LicenseData();
				if (string.IsNullOrEmpty(License.CreateNew())) SaveData("Config", new ConfigData(License));
			}
			License.UpdateCommon();
			ShowLicense();
		}

		/// <summary>
		/// キーの認証 (認証できないときはその理由を返す)
		/// </summary>
		internal string CertifyKey(string key)
		{
			try
			{
				License.Certify(key);
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
			SaveData("Config", new ConfigData(License));
			License.UpdateCommon();
			ShowLicense();
			return string.Empty;
		}

		/// <summary>
		/// ライセンス情報のファイル出力
		/// </summary>
		internal string WriteLicenseFile()
		{
			var file = Path.Combine(SettingClass.ProdDir, "License.txt");
			License.WriteFile(file);
			return file;
		}

		internal void ShowLicense()
		{
			licenseLabel.Text = License.ToString();
		}
		#endregion

		#region メッセージ

		private DialogResult ShowMessage(string msg, MessageBoxIcon icon, MessageBoxButtons buttons = MessageBoxButtons.OK)
		{
			return MessageBox.Show(this, msg, Program.Title, buttons, icon);
		}
		#endregion
	}
}
