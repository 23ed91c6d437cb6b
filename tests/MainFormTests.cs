/*
 * Drives the main form end to end against a temporary environment and a local test site. It covers
 * startup and the licence display, search across result pages with winner lookups, the result grid
 * and its header sort, the week and month report, the category list built in the background, and
 * sign-in cookies. Start writes settings and the common folder for a new user before showing the
 * form, so each test begins with a trial of 20 queries. The tests call the form's internal members
 * directly and read back labels, grid rows, files and the requests the site recorded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Utilities;
using VELREVAN_Appli;
using Xunit;

namespace Tests
{
    /// <summary>
    /// メイン画面の仕事 (JOBS 1～7): 起動とライセンス、検索、一覧、レポート、カテゴリ、サインイン
    /// </summary>
    [Trait("Display", "Xvfb")]
    public class MainFormTests
    {
        [Fact]
        public void Start_LoadsSettingsPreparesInstanceAndShowsTrialOfNewUser()
        {
            using var env = new TestEnv();

            using (var form = Start())
            {
                // The SQL LocalDB setting written by Start must reach Program.Settings, and the
                // instance folder is expected under the temporary directory after startup.
                Assert.Equal(TestEnv.SqlLocalDB, Program.Settings.SqlLocalDB);
                Assert.True(Directory.Exists(Path.Combine(env.Temp, "instances", Program.Settings.Instance)));
                Assert.StartsWith("[試用版]", form.licenseLabel.Text);
                Assert.Contains("クエリ:残り20回 / レポート:残り10回", form.licenseLabel.Text);
                Assert.True(File.Exists(CommonClass.FilePath));

                // Unlike LicenseData.Certify, CertifyKey returns the error message instead of
                // throwing, and the level stays 0.
                Assert.Equal("このキーは、有効ではありません。", form.CertifyKey("ABCD-EFGH-IJKL"));
                Assert.Equal(0, form.License.Level);
                // WriteLicenseFile returns the path it wrote, and that file is expected to mention
                // User.
                Assert.Contains("User", File.ReadAllText(form.WriteLicenseFile()));
                // The settings file is deleted before closing, so the check after the block shows
                // that closing the form writes the settings again.
                File.Delete(SettingClass.FilePath);
                form.Close();
            }
            Assert.Equal(TestEnv.SqlLocalDB, SettingClass.Deserialize(SettingClass.FilePath).SqlLocalDB);
        }

        /// <summary>
        /// 新しいユーザーで、Program と同じくメイン画面を作って表示する
        /// </summary>
        private static MainForm Start()
        {
            // The settings and the common folder must exist before the constructor runs; Show
            // raises Load, so the form has finished starting when it is returned.
            TestEnv.WriteSettings(TestEnv.SqlLocalDB);
            TestEnv.CreateCommonDir();
            var form = new MainForm();
            form.Show();
            return form;
        }

        [Fact]
        public void Search_FetchesAllPagesAndWinnersAndUsesOneQuery()
        {
            using var env = new TestEnv();
            // The site answers three kinds of request: bid history pages, where both bidders are
            // marked as winners only for x2; the search page at b=51, which holds x3; and the
            // first page with x1 and x2. Both search pages pass 51 as their first argument.
            using var site = new TestSite(c => c.Request.Url.AbsolutePath.EndsWith("bid_hist") ? Pages.YahooHistory(("k***o", "落札者"), ("t***i", c.Request.Url.Query.Contains("x2") ? "落札者" : ""))
                : c.Request.Url.Query.Contains("b=51") ? Pages.YahooSearch(51, Pages.YahooItem("x3", "テレビ C", 1, "taro", false, false))
                : Pages.YahooSearch(51, Pages.YahooItem("x1", "テレビ A", 5, "denki", true, true), Pages.YahooItem("x2", "テレビ B", 2, "taro", false, false)));
            using var form = Start();

            var results = form.RunSearch(new SearchData { ID = 1, Rev = 1, URL = "https://auctions.yahoo.co.jp/", Keyword = "テレビ" }, "", "");

            // Items from both pages are expected in order; only rows marked as winners count, so
            // x2 gets 2 and the other two get 1.
            Assert.Equal(new[] { "x1", "x2", "x3" }, results.Select(x => x.AuctionID));
            Assert.Equal(new[] { 1, 2, 1 }, results.Select(x => x.Auction.BidHistList.Count));
            // The first page is expected to be requested with b=1 and n=50.
            Assert.Contains(site.Requests, r => r.Contains("&b=1&n=50"));
            // A whole multi-page search costs one query: 20 becomes 19, and the label shows the
            // new count.
            Assert.Equal(19, form.License.Query);
            Assert.Contains("残り19回", form.licenseLabel.Text);
        }

        [Fact]
        public void Search_RefusesBadUrlBeforeAnyRequestAndUncertifiedLicence()
        {
            using var env = new TestEnv();
            using var site = new TestSite(c => Pages.YahooSearch(0));
            using var form = Start();

            // Text that is not a URL is rejected before any request is sent and without spending a
            // query.
            var ex = Assert.Throws<Exception>(() => form.RunSearch(new SearchData { URL = "テレビ" }, "", ""));
            Assert.Equal("URL が正しくありません。", ex.Message);
            Assert.Empty(site.Requests);
            Assert.Equal(20, form.License.Query);

            // With the level forced to -1, the search is refused with the uncertified message,
            // still before any request is sent.
            form.License.Level = -1;
            ex = Assert.Throws<Exception>(() => form.RunSearch(new SearchData { URL = "https://auctions.yahoo.co.jp/" }, "", ""));
            Assert.StartsWith("[未認証]", ex.Message);
            Assert.Empty(site.Requests);
        }

        [Fact]
        public void Results_ShowColumnListTextsAndSortOnHeaderClick()
        {
            using var env = new TestEnv();
            using var form = Start();
            // The prices are 3000, 1000 and 2000 in that order, so the first header click must
            // visibly reorder them.
            var list = new[] { 3000m, 1000m, 2000m }.Select((p, i) => new QueryData { AuctionID = "a" + i, Price = p, Number = 1, Date = DateTime.Today }).ToList();

            form.ShowQueryList(new SearchData { ID = 4, Rev = 2, Filter = 1 }, list);

            var grid = form.resultGrid;
            var price = grid.Columns.Cast<DataGridViewColumn>().Single(x => x.DataPropertyName == "Price");
            Assert.Equal("落札価格", price.HeaderText);
            Assert.Equal("N0", price.DefaultCellStyle.Format);
            // The status text joins the search ID, the revision, the name of filter 1 and the row
            // count.
            Assert.Equal("[SearchID:4(Rev:2)] (フィルタ:期間) 3 件", form.statusLabel.Text);

            // The header click handler is private, so it is called through reflection, with row
            // index -1 marking a header cell.
            var click = typeof(MainForm).GetMethod("resultGrid_ColumnHeaderMouseClick", BindingFlags.Instance | BindingFlags.NonPublic);
            click.Invoke(form, new object[] { grid, new DataGridViewCellMouseEventArgs(price.Index, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
            Assert.Equal(new[] { 1000m, 2000m, 3000m }, grid.Rows.Cast<DataGridViewRow>().Select(r => (decimal)r.Cells[price.Index].Value));
            // A second click on the same column reverses the order, putting 3000 first.
            click.Invoke(form, new object[] { grid, new DataGridViewCellMouseEventArgs(price.Index, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
            Assert.Equal(3000m, (decimal)grid.Rows[0].Cells[price.Index].Value);
        }

        [Fact]
        public void Report_WritesWeekAndMonthLines()
        {
            using var env = new TestEnv();
            using var form = Start();
            var list = new List<QueryData>
            {
                new QueryData { Date = new DateTime(2026, 11, 27), Price = 1000, Number = 2 },
                new QueryData { Date = new DateTime(2026, 11, 30), Price = 500, Number = 1 },
                new QueryData { Date = new DateTime(2026, 12, 1), Price = 3000, Number = 1 },
            };

            // The name contains a slash; the report file is still expected inside the report
            // folder.
            var file = form.WriteReport(new SearchData { ID = 5, Rev = 1, Name = "テレビ/4K" }, list);

            Assert.StartsWith(SettingClass.ReportDir, file);
            // The report is read back as Shift-JIS, the encoding it is written in.
            var lines = File.ReadAllLines(file, Encoding.GetEncoding("Shift-JIS"));
            // Week lines are the lines between the week header and the next empty line.
            var weeks = lines.SkipWhile(x => x != "週,件数,合計").Skip(1).TakeWhile(x => x != "").ToArray();
            Assert.Equal(2, weeks.Length);
            // Counts add up Number, and totals add up Price times Number. The first item alone
            // gives 2 and 1000 × 2 = 2000, and the next two share a week with 1 + 1 = 2 and 500 +
            // 3000 = 3500. The month lines give 3 and 2500 for the first two items, and 1 and 3000
            // for the last.
            Assert.StartsWith(list[0].WeekSpan + ",2,2000", weeks[0]);
            Assert.StartsWith(list[1].WeekSpan + ",2,3500", weeks[1]);
            Assert.Equal(new[] { "2026年11月,3,2500", "2026年12月,1,3000" }, lines.SkipWhile(x => x != "月,件数,合計").Skip(1));
        }

        [Fact]
        public void Categories_BuildListFromCsvAndPagesIntoPicker()
        {
            using var env = new TestEnv();
            using var site = new TestSite(CategoryPages);
            using var form = Start();

            // StartCategories works in the background; the loop pumps messages until the worker is
            // idle or 20 seconds pass, and one more DoEvents handles anything queued as it
            // finished.
            form.StartCategories();
            var watch = Stopwatch.StartNew();
            while (form.categoryWorker.IsBusy && watch.Elapsed < TimeSpan.FromSeconds(20)) Application.DoEvents();
            Application.DoEvents();

            var items = form.categoryComboBox.Items.Cast<CategoryData>().ToList();
            // The parent comes from the link before the category's own link on its page, so 23180
            // gets 23176.
            Assert.Contains(items, x => x.ID == 23180 && x.FullName == "すべてのオークション > ファッション > 時計 > 腕時計");
            Assert.Equal(23176, items.Single(x => x.ID == 23180).ParentID);
            // 区切りのない最上位の行も親なしで加わる
            Assert.Equal(0, items.Single(x => x.ID == 2084).ParentID);
            Assert.Equal("カテゴリを 6 件取得しました。", form.statusLabel.Text);
        }

        /// <summary>
        /// カテゴリの CSV (Shift-JIS) と、カテゴリのページ (上の階層から自身までのリンク)
        /// </summary>
        internal static string CategoryPages(System.Net.HttpListenerContext c)
        {
            // Each CSV row is an ID and a path joined by " > "; 2084 has no separator, which gives
            // the top-level case the test checks.
            var paths = new Dictionary<int, string> { { 23140, "オークション > ファッション" }, { 23176, "オークション > ファッション > 時計" },
                { 23180, "オークション > ファッション > 時計 > 腕時計" }, { 23190, "オークション > ファッション > 時計 > 懐中時計" }, { 2084, "オークション" } };
            if (c.Request.Url.AbsolutePath.EndsWith(".csv")) return "ID,パス\r\n" + string.Concat(paths.Select(x => $"{x.Key},{x.Value}\r\n"));
            // A category page has one link per path segment; the first three links take pos from
            // ids in order, and any later one uses the requested ID. For 23180 that gives 0,
            // 23140, 23176 and 23180.
            var path = paths[int.Parse(c.Request.QueryString["auccat"])].Split(new[] { " > " }, StringSplitOptions.None);
            var ids = new[] { 0, 23140, 23176, 23190 };
            return "<ul class=\"CategoryTree__items\">\n" + string.Concat(path.Select((name, i) =>
                $"<li><a href=\"#\" data-ylk=\"rsec:cat;pos:{(i < 3 ? ids[i] : int.Parse(c.Request.QueryString["auccat"]))}\">{name}</a></li>\n")) + "</ul>\n";
        }

        [Fact]
        public void SignIn_GetsSixCookiesAndSendsThem_RefusesEmptyPassword()
        {
            using var env = new TestEnv();
            using var site = new TestSite(c =>
            {
                // Every GET is answered with an empty search page; only POSTs are treated as
                // sign-in attempts.
                if (c.Request.HttpMethod != "POST") return Pages.YahooSearch(0);
                var form = new StreamReader(c.Request.InputStream).ReadToEnd();
                // A form body that ends with an empty password is refused without setting any
                // cookie.
                if (form.EndsWith("passwd=")) return "refused";
                // A successful POST sets six cookies; the test expects each of them in the
                // returned user and all six, in this order, on the next request.
                foreach (var name in new[] { "B", "F", "Y", "T", "SSL", "_n" }) c.Response.AppendHeader("Set-Cookie", $"{name}=v{name}; Path=/");
                return "ok";
            });
            using var main = Start();
            using var client = new ExWebClient();

            var user = main.SignIn(client, "taro", "secret");
            // A client built from the signed-in one is expected to send the cookies, as the last
            // recorded request shows.
            new ExWebClient(client).DownloadText("https://auctions.yahoo.co.jp/closedsearch/closedsearch?p=x");

            Assert.Equal(("vB", "vF", "vY", "vT", "vSSL", "v_n"), (user.B, user.F, user.Y, user.T, user.SSL, user._n));
            Assert.True(user.LoginDate > DateTime.Now.AddMinutes(-1));
            Assert.StartsWith("POST /login.yahoo.co.jp/config/login", site.Requests[0]);
            Assert.EndsWith("B=vB; F=vF; Y=vY; T=vT; SSL=vSSL; _n=v_n", site.Requests.Last());

            // A fresh client with an empty password gets the refusal, and SignIn throws the
            // sign-in error.
            var ex = Assert.Throws<Exception>(() => main.SignIn(new ExWebClient(), "taro", ""));
            Assert.StartsWith("サインインできませんでした。", ex.Message);
        }
    }
}
