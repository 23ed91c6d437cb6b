/*
 * Main window of a desktop tool that saves Yahoo! auction search conditions in a SQL Server
 * LocalDB database, runs them by fetching result pages and each auction's bid history, and lists,
 * filters, sorts and reports the stored rows. On load it reads settings, prepares the LocalDB
 * instance, database and tables, loads the license and saved searches, then fills the condition
 * controls. Buttons turn screen values into SearchData and OptionData, and SaveSearch gives them
 * an ID and Rev. Every table write goes through SaveData's update-or-insert, built from the tables
 * map. Stored rows return through GetQueryList and Filter into ShowQueryList, which keeps
 * CurrentSearch and QueryList for later sorting, while category lists are refreshed on a
 * BackgroundWorker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Utilities;
using SortOrder = System.Windows.Forms.SortOrder;

namespace VELREVAN_Appli
{
	/// <summary>
	/// メイン画面
	/// </summary>
	public partial class MainForm : Form
	{
		#region 変数

		/// <summary>
		/// Reads Program.Settings on every access, so it sees the object assigned in MainForm_Load;
		/// before that assignment it holds whatever Program had set.
		/// </summary>
		private static SettingClass Settings => Program.Settings;

		/// <summary>
		/// ライセンス情報
		/// </summary>
		internal LicenseData License { get; private set; } = new LicenseData();

		/// <summary>
		/// 保存した検索 (各IDの最新のRev)
		/// </summary>
		internal List<SearchData> Searches { get; private set; } = new List<SearchData>();

		/// <summary>
		/// 一覧の検索と行
		/// </summary>
		internal SearchData CurrentSearch { get; private set; }
		/// <summary>
		/// Rows currently bound to the grid; ShowQueryList replaces the list, and the header-click
		/// handler sorts it in place and rebinds it.
		/// </summary>
		internal List<QueryData> QueryList { get; private set; } = new List<QueryData>();
		/// <summary>
		/// Keeps the last sort column and direction between header clicks, so a second click on the
		/// same column can reverse the order.
		/// </summary>
		private readonly QueryComparer comparer = new QueryComparer();

		/// <summary>
		/// Yahoo! の検索結果の1ページの件数 (b / n)
		/// </summary>
		private const int PageSize = 50;

		/// <summary>
		/// カテゴリのCSV と、それから作ったカテゴリの一覧
		/// </summary>
		private const string CategoryUrl = "https://auctions.yahoo.co.jp/category/list.csv";
		/// <summary>
		/// The background category worker writes both paths under DataDir, and LoadCategories reads
		/// only the XML one.
		/// </summary>
		internal static string CategoryCsv => Path.Combine(SettingClass.DataDir, "Category.csv");
		internal static string CategoryFile => Path.Combine(SettingClass.DataDir, "CategoryList.xml");

		/// <summary>
		/// 検索した行 (列は QueryData のプロパティ)
		/// </summary>
		private const string QuerySql =
			"SELECT r.SearchID, r.SearchRev, a.AuctionID, h.Date, a.Category, a.CategoryID, a.Title, a.Seller, h.Bidder, a.Bids, h.Status," +
			" a.ItemState, a.StoreState, h.Eva, CAST(h.Price AS decimal(19, 0)) AS Price, h.Number" +
			" FROM Result r INNER JOIN Auction a ON a.AuctionID = r.AuctionID INNER JOIN BidHist h ON h.AuctionID = r.AuctionID" +
			" WHERE r.SearchID = @SearchID AND r.SearchRev = @SearchRev ORDER BY h.Date";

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
			// The first-run flag is read before this call replaces Program.Settings, so the splash
			// decision uses the state from before loading.
			Program.Settings = SettingClass.Deserialize();
			// The flag separates the connection used for server-level work (sys.databases, CREATE
			// DATABASE in PrepareDatabase) from the one used for the application tables.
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
			// Any result other than 1 closes the window before the database, license and controls
			// are prepared; the Close still runs FormClosing, which serializes settings.
			if (Settings.CheckFile(msg => ShowMessage(msg, MessageBoxIcon.Information), true) != 1)
			{
				Close();
				return;
			}

			// Must come before LoadLicense and LoadSearches, which both query tables created here.
			PrepareDatabase();
			LoadLicense();

			// 検索条件
			foreach (var combo in new[] { itemComboBox, optionItemComboBox }) combo.Items.AddRange(SearchData.ItemArray);
			// The combos are filled before SetSearch runs, because SetSearch assigns SelectedIndex
			// within the array bounds, which requires the items to be present.
			foreach (var combo in new[] { storeComboBox, optionStoreComboBox }) combo.Items.AddRange(SearchData.StoreArray);
			LoadCategories();
			LoadSearches();
			// Starting state: first URL in the URL combo, no saved search selected, and a date
			// range of the 180 days ending today.
			SetSearch(new SearchData { URL = urlComboBox.Items[0].ToString(), StartDate = DateTime.Today.AddDays(-180), EndDate = DateTime.Today }, new OptionData(0));
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// 設定の保存 (一覧の列の配置を含む)
			if (resultGrid.Columns.Count > 0) Settings.ColumnList = ColumnClass.GetColumnList(resultGrid);
			Settings.Serialize();
		}

		private void searchComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!(searchComboBox.SelectedItem is SearchData search)) return;
			var option = LoadOption(search.ID);
			SetSearch(search, option);
			// Selecting a saved search shows the rows already stored for its latest Rev and runs
			// no new search.
			ShowQueryList(search, GetQueryList(search, option));
		}

		private void newButton_Click(object sender, EventArgs e)
		{
			// Clearing the selection also fires SelectedIndexChanged, which returns at once
			// because SelectedItem is null; GetSearch then starts from a fresh SearchData, so the
			// next save is treated as a new search.
			searchComboBox.SelectedIndex = -1;
			// Keeps the URL and date range on screen and resets every other condition and option.
			SetSearch(new SearchData { URL = urlComboBox.Text, StartDate = startDatePicker.Value, EndDate = endDatePicker.Value }, new OptionData(0));
		}

		private void saveButton_Click(object sender, EventArgs e)
		{
			var search = SaveSearch(GetSearch(), GetOption());
			statusLabel.Text = search.GetStripText();
		}

		private void runButton_Click(object sender, EventArgs e)
		{
			try
			{
				var option = GetOption();
				// Saving first gives the search its ID and Rev before RunSearch stores Result rows
				// under that pair, and sets option.SearchID for the query that follows.
				var search = SaveSearch(GetSearch(), option);
				// The Yahoo! ID is trimmed; the password is passed as typed.
				var results = RunSearch(search, yahooIdTextBox.Text.Trim(), passwordTextBox.Text);
				ShowQueryList(search, GetQueryList(search, option));
				statusLabel.Text = GetResultText(search, results);
			}
			catch (Exception ex)
			{
				// On failure the status text is cleared; the progress bar is reset afterward in
				// both cases.
				statusLabel.Text = string.Empty;
				ShowMessage(ex.Message, MessageBoxIcon.Warning);
			}
			progressBar.Value = 0;
		}

		private void reportButton_Click(object sender, EventArgs e)
		{
			try
			{
				var option = GetOption();
				var search = SaveSearch(GetSearch(), option);
				// The trial report count is checked and used before the file is written; an
				// exception here stops the report.
				UseLicense(false);
				statusLabel.Text = WriteReport(search, GetQueryList(search, option));
			}
			catch (Exception ex)
			{
				ShowMessage(ex.Message, MessageBoxIcon.Warning);
			}
		}

		private void resultGrid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			// 同じ列なら昇順・降順を切り替える
			var column = resultGrid.Columns[e.ColumnIndex];
			// Ascending unless this is the column already sorted ascending; for example, clicking
			// Price gives ascending, a second click descending, a third ascending again, and any
			// other column starts ascending.
			var ascending = comparer.SortProperty != column.DataPropertyName || comparer.SortDirection != SortOrder.Ascending;
			comparer.SortProperty = column.DataPropertyName;
			comparer.SortDirection = ascending ? SortOrder.Ascending : SortOrder.Descending;
			QueryList.Sort(comparer);
			ShowQueryList(CurrentSearch, QueryList);
			// The glyph is set after ShowQueryList rebinds the grid, so the rebinding does not
			// discard it.
			resultGrid.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = comparer.SortDirection;
		}

		private void categoryMenuItem_Click(object sender, EventArgs e)
		{
			StartCategories();
		}

		private void categoryCancelMenuItem_Click(object sender, EventArgs e)
		{
			// Only raises CancellationPending; DoWork checks the flag after the list is built, and
			// the download itself is not interrupted.
			categoryWorker.CancelAsync();
		}

		private void categoryWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// Runs on a worker thread and touches no controls; progress and status reach the UI
			// through ProgressChanged.
			var worker = (BackgroundWorker)sender;
			CategoryData.Download(CategoryUrl, CategoryCsv);
			var list = CategoryData.GetList(worker, CategoryCsv);
			// When cancelled, the new list is not serialized, so CategoryFile keeps its previous
			// contents.
			if (worker.CancellationPending)
			{
				e.Cancel = true;
				return;
			}
			CategoryData.Serialize(CategoryFile, list);
			// The count is picked up by RunWorkerCompleted for the status message.
			e.Result = list.Count;
		}

		private void categoryWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// The reported percentage is clamped to 0–100 because the ProgressBar rejects values
			// outside its range.
			progressBar.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
			statusLabel.Text = e.UserState as string;
		}

		private void categoryWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The menu items are restored in all three outcomes: error, cancel and success.
			categoryMenuItem.Enabled = true;
			categoryCancelMenuItem.Enabled = false;
			progressBar.Value = 0;
			if (e.Error != null) statusLabel.Text = "カテゴリを取得できませんでした。" + e.Error.Message;
			else if (e.Cancelled) statusLabel.Text = "カテゴリの取得を中止しました。";
			else
			{
				// The combo is reloaded only after a successful run, when the new XML exists.
				LoadCategories();
				statusLabel.Text = string.Format("カテゴリを {0:#,0} 件取得しました。", e.Result);
			}
		}

		private void certifyButton_Click(object sender, EventArgs e)
		{
			// An empty string means the key was accepted and has already been saved and shown.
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
			// The uninstaller is started before closing, and Close still runs FormClosing, which
			// writes settings.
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
			// The info output lists one instance name per line; lines are trimmed and compared
			// exactly, and create runs only when no line matches, while start runs on every
			// launch.
			var info = Program.LocalSql.ExecCommand("info");
			if (!info.Split('\n').Any(x => string.Equals(x.Trim(), instance)))
			{
				Program.LocalSql.ExecCommand($"create \"{instance}\"");
			}
			Program.LocalSql.ExecCommand($"start \"{instance}\"");

			// データベースがなければ作成 (master)
			Directory.CreateDirectory(Settings.DirDB);
			// The folder for the data and log files is created first; the database is created only
			// when sys.databases has no row with the catalog name.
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
				// The script is split on a newline followed by GO, because GO is a batch separator
				// and not T-SQL. Each piece runs in file order on the local connection, so later
				// batches can rely on tables made by earlier ones.
				foreach (var sql in sr.ReadToEnd().Split(new[] { "\nGO" }, StringSplitOptions.RemoveEmptyEntries))
				{
					// Splitting leaves whitespace-only pieces (for example, between consecutive GO
					// lines), and these are skipped.
					if (!string.IsNullOrWhiteSpace(sql)) Program.LocalSql.ExecuteNonQuery(sql);
				}
			}
		}

		/// <summary>
		/// 行の保存 (キー列が一致する行を更新し、なければ挿入)
		/// </summary>
		internal static int SaveData(string table, BaseData data)
		{
			// An unknown table name throws KeyNotFoundException; column names come only from this
			// map, and values travel as parameters.
			var keys = tables[table][0];
			var columns = tables[table][1];
			// For Option this gives SET [ItemState] = @ItemState, [StoreState] = @StoreState, and
			// so on, WHERE [SearchID] = @SearchID. In Result every column is a key, so Except is
			// empty and DefaultIfEmpty supplies [AuctionID] = @AuctionID to keep the UPDATE valid.
			var sets = columns.Except(keys).Select(x => $"[{x}] = @{x}").DefaultIfEmpty($"[{keys[0]}] = @{keys[0]}");
			var where = keys.Select(x => $"[{x}] = @{x}");
			// UPDATE first, then INSERT only when @@ROWCOUNT is 0, so a row with the same key
			// values is overwritten rather than duplicated.
			var sql = $"UPDATE [{table}] SET {string.Join(", ", sets)} WHERE {string.Join(" AND ", where)};" +
				$" IF @@ROWCOUNT = 0 INSERT INTO [{table}] ({string.Join(", ", columns.Select(x => $"[{x}]"))}) VALUES ({string.Join(", ", columns.Select(x => "@" + x))});";
			// Each column's value is read from the data object by property name, so the names in
			// tables must match the data class properties.
			return Program.LocalSql.ExecuteNonQuery(sql, columns.Select(x => GetParameter(x, data.GetValue(x))).ToArray());
		}

		/// <summary>
		/// パラメータ (日付は SQL Server の範囲に収める)
		/// </summary>
		private static SqlParameter GetParameter(string name, object value)
		{
			if (value is DateTime date) value = SqlClass.GetDateTime(date);
			// A null value becomes DBNull.Value, because a SqlParameter whose Value is null is
			// treated as not supplied.
			return new SqlParameter("@" + name, value ?? DBNull.Value);
		}
		#endregion

		#region ライセンス

		/// <summary>
		/// ライセンス情報の読込 (なければ試用版を作成) と認証
		/// </summary>
		internal void LoadLicense()
		{
			// The license lives in the Config row with ID 101.
			var table = Program.LocalSql.SqlDataAdapterFill("SELECT * FROM Config WHERE ID = @ID", new SqlParameter("@ID", 101));
			if (table.Rows.Count > 0)
			{
				// A stored license is re-certified without a key; with no stored row, a new trial
				// license is created.
				License = new ConfigData(table.Rows[0]).GetLicenseData();
				License.Certify();
			}
			else
			{
				License = new LicenseData();
				// The new license is saved only when CreateNew returns null or empty.
				if (string.IsNullOrEmpty(License.CreateNew())) SaveData("Config", new ConfigData(License));
			}
			// Both branches end by updating and showing the license.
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
				// A rejected key returns the exception message, and nothing is saved or redrawn.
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
			// Written to a fixed name in ProdDir; the returned path is shown in the status bar.
			var file = Path.Combine(SettingClass.ProdDir, "License.txt");
			License.WriteFile(file);
			return file;
		}

		internal void ShowLicense()
		{
			licenseLabel.Text = License.ToString();
		}
		#endregion

		#region 検索

		/// <summary>
		/// 保存した検索の読込
		/// </summary>
		internal void LoadSearches()
		{
			// The correlated subquery keeps, for each ID, only the row with the highest Rev,
			// ordered by ID.
			var table = Program.LocalSql.SqlDataAdapterFill("SELECT s.* FROM Search s WHERE s.Rev = (SELECT MAX(Rev) FROM Search WHERE ID = s.ID) ORDER BY s.ID");
			Searches = table.Rows.Cast<DataRow>().Select(row => new SearchData(row)).ToList();
			// Nothing is selected, so the condition controls are left as they are.
			ShowSearches(null);
		}

		private void ShowSearches(SearchData selected)
		{
			// The handler is detached while items are replaced and selected, so refilling does not
			// reload options or query rows; it is reattached afterward.
			searchComboBox.SelectedIndexChanged -= searchComboBox_SelectedIndexChanged;
			searchComboBox.Items.Clear();
			searchComboBox.Items.AddRange(Searches.ToArray());
			searchComboBox.SelectedItem = selected;
			searchComboBox.SelectedIndexChanged += searchComboBox_SelectedIndexChanged;
		}

		internal OptionData LoadOption(int id)
		{
			// Options are keyed by SearchID alone and are shared by every Rev; with no row, a
			// default OptionData for the ID is returned.
			var table = Program.LocalSql.SqlDataAdapterFill("SELECT * FROM [Option] WHERE SearchID = @SearchID", new SqlParameter("@SearchID", id));
			return table.Rows.Count > 0 ? new OptionData(table.Rows[0]) : new OptionData(id);
		}

		/// <summary>
		/// 検索条件の画面 → SearchData (選んでいる検索の ID / Rev を引き継ぐ)
		/// </summary>
		internal SearchData GetSearch()
		{
			// Cloning leaves the entry in Searches untouched, so SaveSearch can compare the old
			// conditions with the edited ones.
			var search = (searchComboBox.SelectedItem as SearchData)?.Clone() ?? new SearchData();
			var category = categoryComboBox.SelectedItem as CategoryData;
			search.Keyword = keywordTextBox.Text.Trim();
			// A blank name falls back to the keyword.
			search.Name = string.IsNullOrEmpty(nameTextBox.Text.Trim()) ? search.Keyword : nameTextBox.Text.Trim();
			search.URL = urlComboBox.Text.Trim();
			search.CategoryID = category?.ID ?? 0;
			// Category text stays empty for the "すべて" entry with ID 0 and when nothing is
			// selected, because the lifted comparison with null is false.
			search.Category = category?.ID > 0 ? category.FullName : string.Empty;
			search.MinPrice = minPriceNumeric.Value;
			search.MaxPrice = maxPriceNumeric.Value;
			// With nothing selected, SelectedIndex is -1, which is stored as 0.
			search.ItemState = Math.Max(0, itemComboBox.SelectedIndex);
			search.StoreState = Math.Max(0, storeComboBox.SelectedIndex);
			search.Seller = sellerTextBox.Text.Trim();
			search.StartDate = startDatePicker.Value.Date;
			// Makes the end inclusive: a picked day D becomes D 23:59:59, which Filter compares
			// with <=.
			search.EndDate = endDatePicker.Value.Date.AddDays(1).AddSeconds(-1);
			// Bit flags: span 1, seller 2, option 4; for example, span and option checked gives 5.
			search.Filter = (filterSpanCheckBox.Checked ? 1 : 0) | (filterSellerCheckBox.Checked ? 2 : 0) | (filterOptionCheckBox.Checked ? 4 : 0);
			return search;
		}

		internal OptionData GetOption()
		{
			// The ID is provisional, because SaveSearch sets SearchID from the saved search.
			return new OptionData((searchComboBox.SelectedItem as SearchData)?.ID ?? 0)
			{
				ItemState = Math.Max(0, optionItemComboBox.SelectedIndex),
				StoreState = Math.Max(0, optionStoreComboBox.SelectedIndex),
				MinPrice = optionMinNumeric.Value,
				MaxPrice = optionMaxNumeric.Value,
			};
		}

		/// <summary>
		/// SearchData → 検索条件の画面
		/// </summary>
		internal void SetSearch(SearchData search, OptionData option)
		{
			nameTextBox.Text = search.Name;
			urlComboBox.Text = search.URL;
			keywordTextBox.Text = search.Keyword;
			// A saved category missing from the list (for example, before categories are
			// downloaded) is added as an entry built from the stored ID and name, so the next
			// GetSearch returns it unchanged.
			var category = categoryComboBox.Items.Cast<CategoryData>().FirstOrDefault(x => x.ID == search.CategoryID);
			if (category == null)
			{
				category = new CategoryData(null, search.CategoryID, search.Category, search.Category, 0, true);
				categoryComboBox.Items.Add(category);
			}
			categoryComboBox.SelectedItem = category;
			// Values above the control's Maximum are capped, because setting Value outside the
			// range throws.
			minPriceNumeric.Value = Math.Min(minPriceNumeric.Maximum, search.MinPrice);
			maxPriceNumeric.Value = Math.Min(maxPriceNumeric.Maximum, search.MaxPrice);
			// The stored state is clamped into the index range of the item arrays.
			itemComboBox.SelectedIndex = Math.Max(0, Math.Min(SearchData.ItemArray.Length - 1, search.ItemState));
			storeComboBox.SelectedIndex = Math.Max(0, Math.Min(SearchData.StoreArray.Length - 1, search.StoreState));
			sellerTextBox.Text = search.Seller;
			// DateTimePicker rejects dates outside MinimumDateTime–MaximumDateTime, so stored
			// dates are clamped first.
			startDatePicker.Value = GetPickerDate(search.StartDate);
			endDatePicker.Value = GetPickerDate(search.EndDate);
			filterSpanCheckBox.Checked = search.FilterSpan;
			filterSellerCheckBox.Checked = search.FilterSeller;
			filterOptionCheckBox.Checked = search.FilterOption;
			optionItemComboBox.SelectedIndex = Math.Max(0, Math.Min(SearchData.ItemArray.Length - 1, option.ItemState));
			optionStoreComboBox.SelectedIndex = Math.Max(0, Math.Min(SearchData.StoreArray.Length - 1, option.StoreState));
			optionMinNumeric.Value = Math.Min(optionMinNumeric.Maximum, option.MinPrice);
			optionMaxNumeric.Value = Math.Min(optionMaxNumeric.Maximum, option.MaxPrice);
		}

		private static DateTime GetPickerDate(DateTime date)
		{
			return date < DateTimePicker.MinimumDateTime ? DateTimePicker.MinimumDateTime : (date > DateTimePicker.MaximumDateTime ? DateTimePicker.MaximumDateTime : date);
		}

		/// <summary>
		/// 検索の保存 (新しい検索は次のID、条件が変わった検索は次のRev。前のRevの結果はそのまま残る)
		/// </summary>
		internal SearchData SaveSearch(SearchData search, OptionData option)
		{
			// A search with an ID not in Searches is new; for example, if the database max ID is 3
			// and memory also holds 3, the new ID is 4 with Rev 1.
			var old = Searches.Find(x => x.ID == search.ID);
			if (old == null)
			{
				var max = Program.LocalSql.ExecuteScalarNumber("SELECT ISNULL(MAX(ID), 0) FROM Search");
				search.ID = (int)Math.Max(max, Searches.Select(x => (long)x.ID).DefaultIfEmpty(0).Max()) + 1;
				search.Rev = 1;
			}
			else if (!old.Equals(search))
			{
				var max = Program.LocalSql.ExecuteScalarNumber("SELECT ISNULL(MAX(Rev), 0) FROM Search WHERE ID = @ID", new SqlParameter("@ID", search.ID));
				search.Rev = (int)Math.Max(max, old.Rev) + 1;
			}
			// Option rows are keyed by SearchID, so saving overwrites the options for every Rev of
			// this search.
			option.SearchID = search.ID;
			SaveData("Search", search);
			SaveData("Option", option);

			// Removing null is harmless for a new search; the saved object replaces the old entry
			// and is selected without firing the selection handler.
			Searches.Remove(old);
			Searches.Add(search);
			Searches.Sort();
			ShowSearches(search);
			return search;
		}

		/// <summary>
		/// ライセンスの確認 (試用版はクエリ / レポートの残り回数を1つ使う)
		/// </summary>
		internal void UseLicense(bool query)
		{
			// Level below 0 blocks use; 0 is the trial, which needs a remaining count; above 0
			// nothing is counted. For example, with Query at 1 a query passes and 0 is saved, and
			// the next one throws.
			if (License.Level < 0) throw new Exception(License.ToString());
			if (License.Level == 0)
			{
				if ((query ? License.Query : License.Report) <= 0) throw new Exception(string.Format("試用版の{0}の残り回数がありません。", query ? "クエリ" : "レポート"));
				if (query) License.Query--;
				else License.Report--;
				SaveData("Config", new ConfigData(License));
				ShowLicense();
			}
		}

		/// <summary>
		/// 検索の実行 (件数 → 全ページの結果 → 各オークションの落札者) と保存
		/// </summary>
		internal List<ResultData> RunSearch(SearchData search, string id, string pass)
		{
			// The URL is checked before UseLicense, so an invalid URL uses no trial count.
			if (!search.CheckUrl()) throw new Exception("URL が正しくありません。");
			UseLicense(true);

			var results = new List<ResultData>();
			using (var client = new ExWebClient())
			{
				// With an empty Yahoo! ID, SignIn returns null and the search runs without signing
				// in.
				SignIn(client, id, pass);

				// 件数、全ページの結果 (Yahoo! は b / n でページを送る。aucfree はカンマで区切った各URL)
				ShowStatus("件数を取得しています。", 0);
				var urls = search.GetUrl().Split(',');
				// The total count is taken from the decoded URLs and is used as the paging limit
				// for every URL.
				var count = ResultData.GetResult(client, urls.Select(SearchData.GetDecodeUrl).ToList());
				foreach (var url in urls)
				{
					// Only URLs with index 1 are paged; any other URL is fetched once. With a
					// count of 120, pages start at b = 1, 51 and 101, with progress 0, 42 and 84
					// percent; a count of 0 fetches nothing and never divides.
					if (SearchData.GetUrlIndex(url) != 1)
					{
						results.AddRange(ResultData.GetDataList(client, url, search));
						continue;
					}
					for (var b = 1; b <= count; b += PageSize)
					{
						ShowStatus(string.Format("検索結果を取得しています。{0:#,0}/{1:#,0}", b, count), b * 100 / count);
						results.AddRange(ResultData.GetDataList(client, $"{url}&b={b}&n={PageSize}", search));
					}
				}
				// Collapses results that ResultData's equality treats as the same, for example one
				// auction returned by two URLs.
				results = results.Distinct().ToList();

				// 落札者 (入札履歴)
				for (var i = 0; i < results.Count; i++)
				{
					// Count is at least 1 inside the loop, so the division cannot be by zero.
					ShowStatus(string.Format("入札履歴を取得しています。{0:#,0}/{1:#,0}", i + 1, results.Count), (i + 1) * 100 / results.Count);
					var auction = results[i].Auction;
					auction.BidHistList = BidHistData.GetList(client, auction);
					// Writes go in the order auction, result, then bid history, one auction at a
					// time, so an exception partway leaves the earlier auctions stored.
					SaveData("Auction", auction);
					SaveData("Result", results[i]);
					foreach (var hist in auction.BidHistList) SaveData("BidHist", hist);
				}
			}

			// 終了の通知
			if (Settings.SoundBeep) SystemSounds.Beep.Play();
			if (Settings.ShowNotify)
			{
				notifyIcon.Icon = SystemIcons.Information;
				notifyIcon.Visible = true;
				// The balloon stays up for 5000 ms.
				notifyIcon.ShowBalloonTip(5000, Program.Title, GetResultText(search, results), ToolTipIcon.Info);
			}
			return results;
		}

		private static string GetResultText(SearchData search, List<ResultData> results)
		{
			// Relies on every BidHistList having been filled in RunSearch.
			return string.Format("{0} 検索結果 {1:#,0} 件、落札者 {2:#,0} 件を保存しました。", search.GetStripText(), results.Count, results.Sum(x => x.Auction.BidHistList.Count));
		}

		private void ShowStatus(string text, int percent)
		{
			statusLabel.Text = text;
			progressBar.Value = Math.Max(0, Math.Min(100, percent));
			// The search runs on the UI thread, so the strip is repainted explicitly to show each
			// step.
			statusStrip.Refresh();
		}
		#endregion

		#region サインイン

		/// <summary>
		/// サインイン (保存したクッキーが使えるときはそのまま、使えないときはサインインして保存する)
		/// </summary>
		internal UserInfo SignIn(ExWebClient client, string id, string pass)
		{
			if (string.IsNullOrEmpty(id)) return null;
			var table = Program.LocalSql.SqlDataAdapterFill("SELECT * FROM Config WHERE Type = @Type AND Name = @Name",
				new SqlParameter("@Type", "UserInfo"), new SqlParameter("@Name", id));
			// Cookies stored in the Config row with Type UserInfo and the same ID are reused;
			// otherwise a new UserInfo is built from the ID and password.
			var user = table.Rows.Count > 0 ? new ConfigData(table.Rows[0]).GetUserInfo() : new UserInfo(id, pass);
			if (!user.CheckCookies(pass))
			{
				ShowStatus("サインインしています。", 0);
				if (!client.SignIn(user)) throw new Exception("サインインできませんでした。Yahoo! ID とパスワードを確認して下さい。");
				// The user row is saved only after a fresh sign-in succeeds.
				SaveData("Config", new ConfigData(user));
			}
			client.User = user;
			return user;
		}
		#endregion

		#region 一覧

		/// <summary>
		/// 検索した行 (保存した行を結合し、フィルタを掛ける)
		/// </summary>
		internal List<QueryData> GetQueryList(SearchData search, OptionData option)
		{
			// The join yields one row per bid-history entry, so an auction appears once per
			// bidder, in order of bid date.
			var table = Program.LocalSql.SqlDataAdapterFill(QuerySql, new SqlParameter("@SearchID", search.ID), new SqlParameter("@SearchRev", search.Rev));
			return Filter(QueryData.GetQueryList(table), search, option);
		}

		/// <summary>
		/// フィルタ (期間、出品者、その他の状態・出品者区分・価格)
		/// </summary>
		internal static List<QueryData> Filter(List<QueryData> list, SearchData search, OptionData option)
		{
			// Each flag enables one test, and a zero option value means no limit; for example,
			// MinPrice 1000 with MaxPrice 0 keeps prices of 1000 and above. The seller must match
			// exactly.
			return list.Where(x => (!search.FilterSpan || (search.StartDate <= x.Date && x.Date <= search.EndDate))
				&& (!search.FilterSeller || string.Equals(x.Seller, search.Seller))
				&& (!search.FilterOption || ((option.ItemState == 0 || x.ItemState == option.ItemState)
					&& (option.StoreState == 0 || x.StoreState == option.StoreState)
					&& (option.MinPrice == 0 || option.MinPrice <= x.Price)
					&& (option.MaxPrice == 0 || x.Price <= option.MaxPrice)))).ToList();
		}

		/// <summary>
		/// 一覧の表示 (列の見出し・順序・幅・書式は、利用者の配置か ColumnList.xml)
		/// </summary>
		internal void ShowQueryList(SearchData search, List<QueryData> list)
		{
			// Layout precedence: the grid's current columns, then the layout saved in settings,
			// then ColumnClass.Deserialize.
			var columns = resultGrid.Columns.Count > 0 ? ColumnClass.GetColumnList(resultGrid) : (Settings.ColumnList.Count > 0 ? Settings.ColumnList : ColumnClass.Deserialize());
			CurrentSearch = search;
			QueryList = list;
			resultGrid.DataSource = QueryData.GetDataTable(list);
			Settings.ColumnList = ColumnClass.Initialize(resultGrid, ref columns);
			// Programmatic mode sends header clicks to the handler, which sorts QueryList itself
			// instead of the grid sorting its DataTable.
			foreach (DataGridViewColumn column in resultGrid.Columns) column.SortMode = DataGridViewColumnSortMode.Programmatic;
			statusLabel.Text = string.Format("{0} {1:#,0} 件", search.GetStripText(), list.Count);
		}
		#endregion

		#region レポート

		/// <summary>
		/// 週ごと (週、件数、合計) と月ごと (SpanData) の落札価格のレポートを ReportDir に書く
		/// </summary>
		internal string WriteReport(SearchData search, List<QueryData> list)
		{
			var lines = new List<string> { $"「{search.Name}」 {search.GetStripText()}", string.Empty, "週,件数,合計" };
			// Sorting by date before GroupBy makes the groups appear chronologically, because
			// GroupBy keeps the order in which keys first appear.
			foreach (var week in list.OrderBy(x => x.Date).GroupBy(x => x.WeekSpan))
			{
				// Each line is the week key, the summed Number and the summed TotalPrice with no
				// decimals.
				lines.Add(string.Format("{0},{1},{2:0}", week.Key, week.Sum(x => x.Number), week.Sum(x => x.TotalPrice)));
			}
			lines.AddRange(new[] { string.Empty, "月,件数,合計" });
			foreach (var month in list.OrderBy(x => x.Date).GroupBy(x => new { x.Year, x.Month }))
			{
				var span = new SpanData(search.ID, month.Key.Year, month.Key.Month) { TotalNumber = month.Sum(x => x.Number), TotalPrice = month.Sum(x => x.TotalPrice) };
				lines.Add(string.Format("{0},{1},{2:0}", span.Span, span.TotalNumber, span.TotalPrice));
			}

			Directory.CreateDirectory(SettingClass.ReportDir);
			// Invalid file-name characters become underscores, for example "a/b" becomes "a_b";
			// the timestamp keeps each second's report in its own file.
			var name = string.Join("_", search.Name.Split(Path.GetInvalidFileNameChars()));
			var file = Path.Combine(SettingClass.ReportDir, $"{name}_{DateTime.Now:yyyyMMdd_HHmmss}.csv");
			// The CSV is written in Shift-JIS.
			File.WriteAllLines(file, lines, Encoding.GetEncoding("Shift-JIS"));
			return file;
		}
		#endregion

		#region カテゴリ

		/// <summary>
		/// カテゴリの取得 (CSV のダウンロード → 一覧の作成 → DataDir に保存) をバックグラウンドで始める
		/// </summary>
		internal void StartCategories()
		{
			// The IsBusy check stops a second start; RunWorkerCompleted re-enables the menu items.
			if (categoryWorker.IsBusy) return;
			Directory.CreateDirectory(SettingClass.DataDir);
			categoryMenuItem.Enabled = false;
			categoryCancelMenuItem.Enabled = true;
			categoryWorker.RunWorkerAsync();
		}

		/// <summary>
		/// カテゴリの選択肢 (すべて + 保存したカテゴリ)
		/// </summary>
		internal void LoadCategories()
		{
			// Selection is kept by ID; a selected ID absent from the new list leaves nothing
			// selected, and entries added by SetSearch are dropped.
			var selected = categoryComboBox.SelectedItem as CategoryData;
			categoryComboBox.DisplayMember = "FullName";
			categoryComboBox.Items.Clear();
			categoryComboBox.Items.Add(new CategoryData(null, 0, "すべて", "すべて", 0, false));
			// Entries with ID 0 or less are skipped, so "すべて" is the only ID-0 entry.
			if (File.Exists(CategoryFile)) categoryComboBox.Items.AddRange(CategoryData.Deserialize(CategoryFile).Where(x => x.ID > 0).ToArray());
			categoryComboBox.SelectedItem = categoryComboBox.Items.Cast<CategoryData>().FirstOrDefault(x => x.ID == (selected?.ID ?? 0));
		}
		#endregion

		#region メッセージ

		private DialogResult ShowMessage(string msg, MessageBoxIcon icon, MessageBoxButtons buttons = MessageBoxButtons.OK)
		{
			// Passing this makes the form the owner, so the box stays in front of it.
			return MessageBox.Show(this, msg, Program.Title, buttons, icon);
		}
		#endregion
	}
}
