/*
 * Tests the installer's install, rollback and uninstall actions in a temporary environment. Each
 * test writes a common record (and, for install, a user settings file) pointing at a program
 * folder, then runs one action with that folder as the dir context parameter. It then checks the
 * files the action left behind.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using Utilities;
using Xunit;

namespace Tests
{
    /// <summary>
    /// インストーラーのカスタムアクション (JOBS 10～12)
    /// </summary>
    public class InstallerTests
    {
        /// <summary>
        /// Builds the installer with a fresh InstallContext holding only dir, the same parameter
        /// the installer host fills from /dir=.
        /// </summary>
        private static VELREVAN_Util.Installer Create(string dir)
        {
            var installer = new VELREVAN_Util.Installer();
            installer.Context = new InstallContext();
            installer.Context.Parameters["dir"] = dir;
            return installer;
        }

        /// <summary>
        /// The common record gets the given program path and desktop, with its app data folder set
        /// to the settings folder; Serialize is expected to report one record written.
        /// </summary>
        private static void WriteCommon(string programPath, string desktop)
        {
            TestEnv.CreateCommonDir();
            var common = new CommonClass(programPath);
            common.UserData.AppData = SettingClass.ProdDir;
            common.UserData.Desktop = desktop;
            Assert.Equal(1, common.Serialize());
        }

        [Fact]
        public void Install_UpdatesCommonRecordsAndEveryUsersSettings()
        {
            using var env = new TestEnv();
            TestEnv.WriteSettings(programPath: "old");
            WriteCommon("old", env.Temp);
            var prog = Path.Combine(env.Temp, "Program");

            // The dir ends in a backslash, yet both the common record and the user settings are
            // expected to hold the path without it.
            Create(prog + "\\").Install(new Hashtable());

            Assert.Equal(prog, CommonClass.Deserialize().ProgramPath);
            Assert.Equal(prog, SettingClass.Deserialize(SettingClass.FilePath).ProgramPath);
        }

        [Fact]
        public void Rollback_RemovesCommonFile()
        {
            using var env = new TestEnv();
            WriteCommon(env.Temp, env.Temp);

            Create(env.Temp).Rollback(new Hashtable());

            Assert.False(File.Exists(CommonClass.FilePath));
            // Rollback is expected to remove the common folder itself, not just its file.
            Assert.False(Directory.Exists(CommonClass.ProdDir));
        }

        [Fact]
        public void Uninstall_CopiesUninstallerToUsersDesktopAndRemovesCommonFile()
        {
            using var env = new TestEnv();
            var prog = Directory.CreateDirectory(Path.Combine(env.Temp, "Program")).FullName;
            var desktop = Directory.CreateDirectory(Path.Combine(env.Temp, "Desktop")).FullName;
            File.WriteAllText(Path.Combine(prog, CommonClass.UninstName), "uninst");
            WriteCommon(prog, desktop);

            Create(prog).Uninstall(new Hashtable());

            // The uninstaller must be copied from the program folder to the desktop named in the
            // common record, with its content unchanged.
            Assert.Equal("uninst", File.ReadAllText(Path.Combine(desktop, CommonClass.UninstName)));
            Assert.False(File.Exists(CommonClass.FilePath));
        }
    }
}
