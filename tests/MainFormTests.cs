using System;
using System.IO;
using Utilities;
using VELREVAN_Appli;
using Xunit;

namespace Tests
{
    /// <summary>
    /// メイン画面の起動とライセンス (JOBS 1, 2)
    /// </summary>
    [Trait("Display", "Xvfb")]
    public class MainFormTests
    {
        [Fact]
        public void Start_LoadsSettingsPreparesInstanceAndShowsTrialOfNewUser()
        {
            using var env = new TestEnv();
            TestEnv.WriteSettings(TestEnv.SqlLocalDB);
            TestEnv.CreateCommonDir();

            using (var form = new MainForm())
            {
                form.Show();

                Assert.Equal(TestEnv.SqlLocalDB, Program.Settings.SqlLocalDB);
                Assert.True(Directory.Exists(Path.Combine(env.Temp, "instances", Program.Settings.Instance)));
                Assert.StartsWith("[試用版]", form.licenseLabel.Text);
                Assert.Contains("クエリ:残り20回 / レポート:残り10回", form.licenseLabel.Text);
                Assert.True(File.Exists(CommonClass.FilePath));

                Assert.Equal("このキーは、有効ではありません。", form.CertifyKey("ABCD-EFGH-IJKL"));
                Assert.Equal(0, form.License.Level);
                Assert.Contains("User", File.ReadAllText(form.WriteLicenseFile()));
                form.Close();
            }
            Assert.NotEmpty(SettingClass.Deserialize(SettingClass.FilePath).Version);
        }
    }
}
