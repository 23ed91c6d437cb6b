/*
 * Uninstalls this user's data. On load it reads the settings, builds a master and a local SQL
 * helper from them, and shows the database, LocalDB instance and folder that will be removed.
 * Removal runs either from the remove button or, when the form is built with auto set, right after
 * the form is shown; in that case the close timer closes the form after its interval. Remove drops
 * the database over the master connection, stops and deletes the LocalDB instance, then deletes
 * the personal and common files, appending each outcome to the result box as it goes.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using Utilities;

namespace ElveDor
{
    /// <summary>
    /// アンインストーラ (このユーザーのデータベースとフォルダを削除する)
    /// </summary>
    public partial class MainForm : Form
    {
        #region 変数

        /// <summary>
        /// 自動 (確認せずに削除して閉じる)
        /// </summary>
        private readonly bool auto;

        /// <summary>
        /// データベースの削除 (名前はパラメータで渡し、文中では QUOTENAME で囲む)
        /// </summary>
        private const string DropDatabase =
            "IF DB_ID(@Name) IS NOT NULL BEGIN" +
            " DECLARE @sql nvarchar(max) = N'ALTER DATABASE ' + QUOTENAME(@Name) + N' SET SINGLE_USER WITH ROLLBACK IMMEDIATE; DROP DATABASE ' + QUOTENAME(@Name);" +
            " EXEC (@sql); END";

        #endregion

        #region コンストラクタ

        public MainForm(bool auto)
        {
            InitializeComponent();
            this.auto = auto;
        }

        #endregion

        #region イベント

        private void MainForm_Load(object sender, EventArgs e)
        {
            // 設定の読込
            Program.Settings = SettingClass.Deserialize();
            // The settings must be loaded before either helper is built, because both take them;
            // the two helpers differ only in the boolean passed.
            Program.MasterSql = new SqlClass(Program.Settings, true);
            Program.LocalSql = new SqlClass(Program.Settings, false);

            Text = Program.Title;
            targetLabel.Text = string.Format("次のデータを削除します。\n\n・データベース「{0}」(LocalDB インスタンス「{1}」)\n・フォルダ「{2}」",
                Program.Settings.Catalog, Program.Settings.Instance, SettingClass.ProdDir);
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            if (!auto) return;
            // 自動のときは確認せずに削除し、結果を見せてから閉じる
            removeButton.Enabled = false;
            // Refresh paints the disabled button before Remove does its work synchronously on the
            // UI thread.
            Refresh();
            Remove();
            // The timer starts only after Remove returns, so the results stay on screen for the
            // timer's interval before the form closes.
            closeTimer.Start();
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            removeButton.Enabled = false;
            Remove();
            // The cancel button stays enabled and becomes the way to close the dialog once removal
            // has run.
            cancelButton.Text = "閉じる";
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void closeTimer_Tick(object sender, EventArgs e)
        {
            closeTimer.Stop();
            Close();
        }

        #endregion

        #region 削除

        /// <summary>
        /// データベース、LocalDB インスタンス、個人・共通フォルダの削除
        /// </summary>
        internal void Remove()
        {
            var instance = Program.Settings.Instance;

            // データベース (master)
            var ret = Program.MasterSql.ExecuteNonQuery(DropDatabase, new SqlParameter("@Name", Program.Settings.Catalog));
            // The code treats a return of -1 as a failed connection and reports any other value as
            // done, including when DB_ID found no database and nothing was dropped.
            ShowResult(string.Format("データベース「{0}」の削除: {1}", Program.Settings.Catalog, ret == -1 ? "接続できませんでした。" : "完了"));

            // LocalDB インスタンス (SqlLocalDB ユーティリティ)
            try
            {
                // The instance is stopped before it is deleted, with its name in quotes; an
                // exception from either call skips the rest and reports the message with the
                // instance name.
                ShowResult(Program.MasterSql.ExecCommand(string.Format("stop \"{0}\"", instance)).Trim());
                ShowResult(Program.MasterSql.ExecCommand(string.Format("delete \"{0}\"", instance)).Trim());
            }
            catch (Exception ex)
            {
                ShowResult(string.Format("インスタンス「{0}」の削除: {1}", instance, ex.Message));
            }

            // 個人フォルダ、共通ファイル
            ShowResult(string.Format("個人フォルダの削除: {0} 件", SettingClass.DeleteFile()));
            ShowResult(string.Format("共通ファイルの削除: {0} 件", CommonClass.DeleteFile()));
            ShowResult("削除が終わりました。");
        }

        private void ShowResult(string text)
        {
            resultTextBox.AppendText(text + Environment.NewLine);
            // Refresh repaints the box at once, so each line appears while Remove is still running
            // on the UI thread.
            resultTextBox.Refresh();
        }

        #endregion
    }
}
