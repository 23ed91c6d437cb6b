/*
 * Gives each test its own temporary folder, clears the per-user and common product folders before
 * and after the test, and writes the minimal settings and common folder the application needs. The
 * assembly attribute turns off parallel runs because every test shares these fixed folders and the
 * process-wide SQLLOCALDB_STUB_DIR variable.
 */
using System;
using System.IO;
using Utilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// テスト用の個人・共通フォルダを用意し、終了時に削除する
    /// </summary>
    public class TestEnv : IDisposable
    {
        /// <summary>
        /// The N-format GUID makes the folder name unique for each instance.
        /// </summary>
        public string Temp { get; } = Path.Combine(Path.GetTempPath(), "velrevan-test-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// リポジトリのルート (tests/bin の二つ上)
        /// </summary>
        public static string Root => Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", ".."));

        /// <summary>
        /// SqlLocalDB ユーティリティのスタブ
        /// </summary>
        public static string SqlLocalDB => Path.Combine(Root, "stubs", "SqlLocalDB", "SqlLocalDB");

        /// <summary>
        /// Cleaning first keeps folders left by an earlier run from affecting this test.
        /// </summary>
        public TestEnv()
        {
            Clean();
            Directory.CreateDirectory(Temp);
            // スタブのインスタンスはこのテストのフォルダに置く
            Environment.SetEnvironmentVariable("SQLLOCALDB_STUB_DIR", Temp);
        }

        /// <summary>
        /// 現在のユーザーの Settings.xml を書く (Mono では Settings.xml がないと SettingClass を作れない)。
        /// 通知とビープは切る (Mono では表示した通知アイコンの後始末がテストの終了を妨げる)
        /// </summary>
        public static void WriteSettings(string sqlLocalDB = "SqlLocalDB", string programPath = "")
        {
            // The product folder must exist before the file can be written into it.
            Directory.CreateDirectory(SettingClass.ProdDir);
            // Version is set to the running product version. The database utility path and the
            // program path are the caller's values.
            File.WriteAllText(SettingClass.FilePath, "<?xml version=\"1.0\"?><SettingClass><ProgramPath>" + programPath + "</ProgramPath>"
                + "<Version>" + System.Windows.Forms.Application.ProductVersion + "</Version><ShowNotify>false</ShowNotify><SoundBeep>false</SoundBeep>"
                + "<Splash><FirstOnly>true</FirstOnly></Splash><Database><SqlLocalDB>" + sqlLocalDB + "</SqlLocalDB></Database></SettingClass>");
        }

        /// <summary>
        /// インストーラーの代わりに共通フォルダを作る (Mono では ACL の設定で失敗するため)
        /// </summary>
        public static void CreateCommonDir()
        {
            Directory.CreateDirectory(CommonClass.ProdDir);
        }

        public static void Clean()
        {
            // Deleting the company folders also removes every product folder inside them.
            foreach (var dir in new[] { SettingClass.CompDir, CommonClass.CompDir })
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        public void Dispose()
        {
            // The shared folders are removed first, then this instance's temporary folder.
            Clean();
            if (Directory.Exists(Temp)) Directory.Delete(Temp, true);
        }
    }
}
