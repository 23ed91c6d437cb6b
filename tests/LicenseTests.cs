/*
 * Checks the licence rules. A new user gets a level 0 trial with 20 queries, 10 reports and a
 * trial that ends seven days after the first date. Creation is refused when the common folder is
 * missing or a common record already exists, and an unknown key is rejected without changing the
 * licence. An expired trial counts as uncertified, and a licence survives a round trip through a
 * config table row.
 */
using System;
using System.Data;
using Utilities;
using VELREVAN_Appli;
using Xunit;

namespace Tests
{
    /// <summary>
    /// ライセンスの規則 (JOBS 2)
    /// </summary>
    public class LicenseTests
    {
        [Fact]
        public void CreateNew_GivesNewUserTrialOfSevenDays()
        {
            using var env = new TestEnv();
            TestEnv.CreateCommonDir();
            var license = new LicenseData();

            Assert.Equal(string.Empty, license.CreateNew());
            Assert.Equal(0, license.Level);
            Assert.Equal(20, license.Query);
            Assert.Equal(10, license.Report);
            Assert.Equal(license.FirstDate.AddDays(7), license.TrialDate);
            // With no key, Certify returns 0 while the trial is running; the expired-trial test
            // expects -1.
            Assert.Equal(0, license.Certify());
        }

        [Fact]
        public void CreateNew_RefusesMissingCommonFolderAndRecordedUser()
        {
            using var env = new TestEnv();
            // Without CreateCommonDir the common folder does not exist, and creation is refused
            // with the common file message.
            Assert.Equal("共通ファイルに対し不正な操作がありました。", new LicenseData().CreateNew());

            TestEnv.CreateCommonDir();
            new CommonClass(env.Temp).Serialize();
            var license = new LicenseData();

            // Once a common record exists, a new licence is refused with the database message and
            // left at level -1.
            Assert.Equal("データベースに対し不正な操作がありました。", license.CreateNew());
            Assert.Equal(-1, license.Level);
        }

        [Fact]
        public void Certify_RefusesUnknownKeyAndKeepsLevel()
        {
            using var env = new TestEnv();
            TestEnv.CreateCommonDir();
            var license = new LicenseData();
            license.CreateNew();

            // Assert.Throws<Exception> matches only that exact type, so the key error must be a
            // plain Exception and not a derived one.
            var ex = Assert.Throws<Exception>(() => license.Certify("ABCD-EFGH-IJKL"));

            Assert.Equal("このキーは、有効ではありません。", ex.Message);
            Assert.Equal(0, license.Level);
            Assert.Equal(20, license.Query);
        }

        [Fact]
        public void Certify_AfterTrialDate_IsUncertified()
        {
            // No environment is needed here: at level 0, a trial date one minute in the past makes
            // Certify return -1.
            var license = new LicenseData { Level = 0, TrialDate = DateTime.Now.AddMinutes(-1) };

            Assert.Equal(-1, license.Certify());
            Assert.StartsWith("[未認証]", license.ToString());
        }

        [Fact]
        public void ConfigData_RoundTripOfLicenceThroughRow()
        {
            using var env = new TestEnv();
            TestEnv.CreateCommonDir();
            var license = new LicenseData();
            license.CreateNew();
            license.Query = 19;
            var table = new DataTable();
            // The table is built with the ID, Type, Name, Text and Date columns that the row is
            // written into; the licence row is expected to get ID 101.
            foreach (var name in new[] { "ID", "Type", "Name", "Text" }) table.Columns.Add(name, name == "ID" ? typeof(int) : typeof(string));
            table.Columns.Add("Date", typeof(DateTime));

            var row = new ConfigData(license).AppendRow(table);
            var read = new ConfigData(row).GetLicenseData();

            Assert.Equal(101, row["ID"]);
            Assert.Equal(19, read.Query);
            Assert.Equal(0, read.Level);
            // Trial dates are compared in the short "g" format, so a difference below one minute
            // passes.
            Assert.Equal(license.TrialDate.ToString("g"), read.TrialDate.ToString("g"));
        }
    }
}
