/*
 * Checks the rules for report periods, for building the category tree from a Shift-JIS CSV, and
 * for the sign-in cookies and their stored form. The category tests create a TestEnv for the CSV
 * file and a TestSite serving MainFormTests.CategoryPages, then call CategoryData.GetList with a
 * BackgroundWorker that allows cancelling. The user tests work only on objects in memory.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using Utilities;
using VELREVAN_Appli;
using Xunit;

namespace Tests
{
    /// <summary>
    /// レポート、カテゴリ、サインインの規則 (JOBS 3, 6, 7)
    /// </summary>
    public class RulesTests
    {
        [Fact]
        public void SpanData_EndDateAtMonthEnd()
        {
            // EndDate is the last millisecond of the given month, so February of a leap year ends
            // on the 29th rather than the 28th.
            Assert.Equal(new DateTime(2024, 2, 29, 23, 59, 59, 999), new SpanData(1, 2024, 2).EndDate);
            Assert.Equal(new DateTime(2026, 12, 31, 23, 59, 59, 999), new SpanData(1, 2026, 12).EndDate);
            Assert.Equal("2026年12月", new SpanData(1, 2026, 12).Span);
        }

        /// <summary>
        /// The four rows are in path order, and each path extends its parent's path by one segment,
        /// so 23180 and 23190 are both children of 23176.
        /// </summary>
        private static string WriteCsv(TestEnv env)
        {
            var file = Path.Combine(env.Temp, "Category.csv");
            File.WriteAllText(file, "ID,パス\r\n23140,オークション > ファッション\r\n23176,オークション > ファッション > 時計\r\n"
                + "23180,オークション > ファッション > 時計 > 腕時計\r\n23190,オークション > ファッション > 時計 > 懐中時計\r\n", Encoding.GetEncoding("Shift-JIS"));
            return file;
        }

        [Fact]
        public void CategoryData_GetList_LinksParentsAndChildren()
        {
            using var env = new TestEnv();
            using var site = new TestSite(MainFormTests.CategoryPages);
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };

            var list = CategoryData.GetList(worker, WriteCsv(env));

            // The list begins with a root entry of ID 0, which is also the parent of the top
            // category 23140. ChildrenText joins a node's child IDs with commas, and leaves are
            // empty.
            Assert.Equal(new[] { 0, 23140, 23176, 23180, 23190 }, list.Select(x => x.ID));
            Assert.Equal(new[] { 0, 0, 23140, 23176, 23176 }, list.Select(x => x.ParentID));
            Assert.Equal(new[] { "23140", "23176", "23180,23190", "", "" }, list.Select(x => x.ChildrenText));
        }

        [Fact]
        public void CategoryData_GetList_CancelledBuildLeavesLinksEmpty()
        {
            using var env = new TestEnv();
            using var site = new TestSite(MainFormTests.CategoryPages);
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            // Cancelling before the call makes GetList return an empty list instead of a partly
            // linked one.
            worker.CancelAsync();

            var list = CategoryData.GetList(worker, WriteCsv(env));

            Assert.Empty(list);
        }

        [Fact]
        public void UserInfo_CheckCookies_SamePasswordWithin70Days()
        {
            // Local helper that builds a user signed in the given number of days ago, with the B
            // and _n cookies filled in.
            UserInfo Signed(int days) => new UserInfo("taro", "pass") { B = "b", _n = "n", LoginDate = DateTime.Now.AddDays(-days) };

            // 69 days is inside the 70-day limit, and the password matches, so the cookies are
            // kept.
            Assert.True(Signed(69).CheckCookies("pass"));

            var other = Signed(1);
            // A different password fails the check, clears B and _n, and stores the new password
            // in Pass.
            Assert.False(other.CheckCookies("other"));
            Assert.Equal(("", "", "other"), (other.B, other._n, other.Pass));

            var old = Signed(71);
            // At 71 days even the same password fails, and the cookies are cleared.
            Assert.False(old.CheckCookies("pass"));
            Assert.Equal("", old.B);
        }

        [Fact]
        public void UserInfo_TextValueRoundTripThroughConfigData()
        {
            // Each cookie field gets a different value, so a round trip that swapped fields would
            // be caught.
            var user = new UserInfo("taro", "secret") { B = "vB", F = "vF", Y = "vY", T = "vT", SSL = "vSSL", _n = "v_n", LoginDate = new DateTime(2026, 12, 1, 21, 30, 0) };

            var config = new ConfigData(user);
            var read = config.GetUserInfo();

            Assert.Equal(("UserInfo", "taro"), (config.Type, config.Name));
            // The password must not appear as plain text in the stored Text, yet GetUserInfo must
            // still give it back.
            Assert.DoesNotContain("secret", config.Text);
            Assert.Equal(("taro", "secret", "vB", "vF", "vY", "vT", "vSSL", "v_n"), (read.ID, read.Pass, read.B, read.F, read.Y, read.T, read.SSL, read._n));
            Assert.Equal(user.LoginDate, read.LoginDate);
        }
    }
}
