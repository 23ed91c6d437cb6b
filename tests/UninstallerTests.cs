/*
 * Runs the uninstaller form and the program's uninstall entry point, then checks which user data
 * is removed. PrepareUser writes settings that name the stub utility, a common record whose
 * program path is the temp folder, and a running stub instance in the folder set in
 * SQLLOCALDB_STUB_DIR. The Auto and Cancel tests show the form and need a display; the Auto test
 * pumps messages until the form disposes itself.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Utilities;
using Xunit;

namespace Tests
{
    /// <summary>
    /// アンインストーラ (JOBS 9)
    /// </summary>
    [Trait("Display", "Xvfb")]
    public class UninstallerTests
    {
        private static string PrepareUser(TestEnv env)
        {
            TestEnv.WriteSettings(TestEnv.SqlLocalDB);
            TestEnv.CreateCommonDir();
            new CommonClass(env.Temp).Serialize();
            // The instance folder goes under env.Temp because TestEnv points the stub at that
            // folder. Its state file marks it as Running.
            var instance = Path.Combine(env.Temp, "instances", "VELREVAN-LocalDB");
            Directory.CreateDirectory(instance);
            File.WriteAllText(Path.Combine(instance, "state"), "Running");
            return instance;
        }

        [Fact]
        public void Auto_RemovesUserFolderCommonRecordAndInstanceThenCloses()
        {
            using var env = new TestEnv();
            var instance = PrepareUser(env);

            // true starts automatic mode, which needs no clicks. Events are pumped for up to 10
            // seconds so the form can do its work and close.
            var form = new ElveDor.MainForm(true);
            form.Show();
            var watch = Stopwatch.StartNew();
            while (!form.IsDisposed && watch.Elapsed < TimeSpan.FromSeconds(10)) Application.DoEvents();

            Assert.True(form.IsDisposed);
            Assert.False(Directory.Exists(SettingClass.ProdDir));
            Assert.False(File.Exists(CommonClass.FilePath));
            Assert.False(Directory.Exists(instance));
        }

        [Fact]
        public void FromProgram_StartsUninstallerOfProgramFolderInAutoMode()
        {
            using var env = new TestEnv();
            // 共通ファイルのプログラムのパス (env.Temp) にはアンインストーラがない
            var instance = PrepareUser(env);

            // The build output folder under the repository root is given as the program path, and
            // the same removals as in automatic mode are expected.
            CommonClass.StartUninst(Path.Combine(TestEnv.Root, "out"));

            Assert.False(Directory.Exists(SettingClass.ProdDir));
            Assert.False(File.Exists(CommonClass.FilePath));
            Assert.False(Directory.Exists(instance));
        }

        [Fact]
        public void Cancel_RemovesNothing()
        {
            using var env = new TestEnv();
            var instance = PrepareUser(env);

            // false starts the form in its interactive mode.
            var form = new ElveDor.MainForm(false);
            form.Show();
            // Cancel closes and disposes the form, and every file and the instance folder remain.
            form.cancelButton.PerformClick();

            Assert.True(form.IsDisposed);
            Assert.True(File.Exists(SettingClass.FilePath));
            Assert.True(File.Exists(CommonClass.FilePath));
            Assert.True(Directory.Exists(instance));
        }
    }
}
