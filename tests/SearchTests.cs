/*
 * Exercises the parsers for both auction sites' search and bid-history pages against a local
 * TestSite, along with URL building, URL cleanup, sorting, week numbering and list filtering. In
 * the network tests, ExWebClient requests reach the TestSite, whose handler picks a page by the
 * request's query or path; "none" in either selects an empty page. The other tests use plain
 * objects only. QueryData.StartOfWeek is static state, so the week test puts it back to 0 in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using VELREVAN_Appli;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 検索と一覧の規則 (JOBS 4, 5): パーサー、URL、並べ替え、週、フィルタ
    /// </summary>
    public class SearchTests
    {
        /// <summary>
        /// Appending "none" to this URL puts "none" into the query, and the handlers answer that
        /// with an empty page.
        /// </summary>
        private const string YahooUrl = "https://auctions.yahoo.co.jp/closedsearch/closedsearch?p=tv";

        [Fact]
        public void Yahoo_SearchPageWithTwoItemsAndWithNone()
        {
            // The full page reports 1234 results and holds two items. x1 has 5 bids and is both
            // store and unused; x2 has 0 bids and neither flag.
            using var site = new TestSite(c => c.Request.Url.Query.Contains("none") ? Pages.YahooSearch(0)
                : Pages.YahooSearch(1234, Pages.YahooItem("x1", "液晶テレビ A", 5, "denki", true, true), Pages.YahooItem("x2", "液晶テレビ B", 0, "taro", false, false)));
            using var client = new ExWebClient();
            // ID and Rev are copied into every result as SearchID and SearchRev.
            var search = new SearchData { ID = 3, Rev = 2 };

            var list = ResultData.GetDataList(client, YahooUrl, search);

            // GetResult reads the total from the heading, turning "1,234件" into 1234.
            Assert.Equal(1234, ResultData.GetResult(client, YahooUrl));
            Assert.Equal(new[] { "x1", "x2" }, list.Select(x => x.AuctionID));
            var a = list[0].Auction;
            // Traced from the page: category 2084 comes from data-ylk, 1000 from the price value
            // and 12500 from the grey span. The category path is each category link's text with "
            // > " put in front.
            Assert.Equal(("液晶テレビ A", 2084, "denki", 5, 1000L, 12500L, " > 家電 > テレビ"), (a.Title, a.CategoryID, a.Seller, a.Bids, a.StartPrice, a.EndPrice, a.Category));
            // A shown icon gives 1 and a missing icon gives 2, so x1 is (1, 1) and x2 is (2, 2).
            Assert.Equal((1, 1, 2, 2), (a.ItemState, a.StoreState, list[1].Auction.ItemState, list[1].Auction.StoreState));
            Assert.Equal("https://auctions.yahoo.co.jp/jp/show/bid_hist?aID=x1&typ=log", a.BidHistURL);
            // The page gives only month, day and time. The test requires the resulting date to be
            // no later than now, which fixes how the year is chosen.
            Assert.Equal((1, 5, 21), (a.Date.Month, a.Date.Day, a.Date.Hour));
            Assert.True(a.Date <= DateTime.Now);
            Assert.Equal((3, 2), (list[0].SearchID, list[0].SearchRev));
            // 別に取得した同じオークションは同じものとして数える
            Assert.Equal(2, new HashSet<AuctionData>(list.Concat(ResultData.GetDataList(client, YahooUrl, search)).Select(x => x.Auction)).Count);
            // A page with no rows gives an empty list and a count of 0.
            Assert.Empty(ResultData.GetDataList(client, YahooUrl + "none", search));
            Assert.Equal(0, ResultData.GetResult(client, YahooUrl + "none"));
        }

        [Fact]
        public void Aucfree_SearchPageWithTwoItemsAndWithNone()
        {
            using var site = new TestSite(c => c.Request.Url.Query.Contains("none") ? Pages.AucfreeSearch() : Pages.AucfreeSearch("a1", "a2"));
            using var client = new ExWebClient();

            // A default SearchData is enough here, because the site is recognised from the URL.
            var list = ResultData.GetDataList(client, "https://aucfree.com/search?o=t2&q=x", new SearchData());

            // The count comes from the total span, which AucfreeSearch sets to the number of ids,
            // here 2.
            Assert.Equal(2, ResultData.GetResult(client, "https://aucfree.com/search?o=t2&q=x"));
            var a = list[1].Auction;
            // Bids come from "3件", the end price from "8,000円", and the date from the end-time
            // cell, which carries the full year.
            Assert.Equal(("a2", "時計 a2", 3, 8000L, new DateTime(2026, 11, 20, 21, 0, 0)), (a.AuctionID, a.Title, a.Bids, a.EndPrice, a.Date));
            // The item URL is the site root plus the /items/ path. The bid-history URL puts
            // bidrank/ before the id.
            Assert.Equal(("https://aucfree.com/items/a2", "https://aucfree.com/items/bidrank/a2"), (a.URL, a.BidHistURL));
            Assert.Empty(ResultData.GetDataList(client, "https://aucfree.com/search?o=t2&q=none", new SearchData()));
            Assert.Equal(0, ResultData.GetResult(client, "https://aucfree.com/search?o=t2&q=none"));
        }

        [Fact]
        public void Yahoo_BidHistoryKeepsWinnersOnly()
        {
            // For aID=none the handler serves a table with only its header row.
            using var site = new TestSite(c => c.Request.Url.Query.Contains("aID=none") ? Pages.YahooHistory()
                : Pages.YahooHistory(("k***o", "落札者"), ("t***i", "落札者"), ("a***b", "")));
            using var client = new ExWebClient();
            var auction = new AuctionData { AuctionID = "x1", BidHistURL = "https://auctions.yahoo.co.jp/jp/show/bid_hist?aID=x1&typ=log" };

            var list = BidHistData.GetList(client, auction);

            // Only rows whose status is 落札者 are kept, so the third row, which has no status, is
            // dropped.
            Assert.Equal(new[] { "k***o", "t***i" }, list.Select(x => x.Bidder));
            // The rating "1,234" gives 1234, the price "12,500 円" gives 12500, and the count is 1.
            Assert.Equal(("x1", "落札者", 1234, 12500L, 1), (list[0].AuctionID, list[0].Status, list[0].Eva, list[0].Price, list[0].Number));
            // The request log shows that the history was asked for with apg=1 added, that is, its
            // first page.
            Assert.Contains(site.Requests, r => r.Contains("aID=x1&typ=log&apg=1"));
            auction.BidHistURL = "https://auctions.yahoo.co.jp/jp/show/bid_hist?aID=none&typ=log";
            Assert.Empty(BidHistData.GetList(client, auction));
        }

        [Fact]
        public void Aucfree_BidRankReadsWinnersAndDetail_FallsBackWithoutWinners()
        {
            // The bidrank/none test must come before the plain bidrank test, because the plain
            // test would also match that path. Every other path, including items/none, gets the
            // detail page for a1.
            using var site = new TestSite(c => c.Request.Url.AbsolutePath.Contains("bidrank/none") ? Pages.AucfreeBidrank(("s***n", ""))
                : c.Request.Url.AbsolutePath.Contains("bidrank") ? Pages.AucfreeBidrank(("k***o", "落札者"), ("t***i", "落札者"), ("a***b", ""))
                : Pages.AucfreeItem("a1"));
            using var client = new ExWebClient();
            // EndPrice is set beforehand because the fallback row takes its price from it.
            var auction = new AuctionData { AuctionID = "a1", URL = "https://aucfree.com/items/a1", BidHistURL = "https://aucfree.com/items/bidrank/a1", EndPrice = 8000 };

            var list = BidHistData.GetList(client, auction);

            Assert.Equal(new[] { "k***o", "t***i" }, list.Select(x => x.Bidder));
            // The rating 45, price 8,000 and count 2 are read from the bidrank rows.
            Assert.Equal((45, 8000L, 2), (list[0].Eva, list[0].Price, list[0].Number));
            // GetList also read the detail page and filled in the auction. The seller and start
            // price 5,000 come from their cells, the category id 23180 from the last category
            // link, and ItemState 1 from the 新品 state.
            Assert.Equal(("tokei_shop", 5000L, 23180, " > ファッション > 腕時計", 1), (auction.Seller, auction.StartPrice, auction.CategoryID, auction.Category, auction.ItemState));

            var none = new AuctionData { AuctionID = "none", URL = "https://aucfree.com/items/none", BidHistURL = "https://aucfree.com/items/bidrank/none", StartPrice = 1000, EndPrice = 8000 };
            var fallback = BidHistData.GetList(client, none);
            // With no winner rows there is a single placeholder entry. It has a masked bidder, the
            // status 最高額入札者, the price from EndPrice (8000, not StartPrice 1000) and a count of 1.
            Assert.Equal(("********", "最高額入札者", 8000L, 1), (fallback.Single().Bidder, fallback[0].Status, fallback[0].Price, fallback[0].Number));
        }

        [Fact]
        public void SearchData_GetUrl1AndGetUrl2()
        {
            var search = new SearchData { URL = "https://auctions.yahoo.co.jp/", Keyword = "液晶 テレビ", CategoryID = 2084, MinPrice = 1000, MaxPrice = 5000, ItemState = 2, StoreState = 1 };
            var k = HttpUtility.UrlEncode("液晶 テレビ");

            // The keyword is URL-encoded into both p and va. CategoryID becomes auccat, and the
            // other filters are appended in a fixed order.
            Assert.Equal($"https://auctions.yahoo.co.jp/closedsearch/closedsearch?p={k}&auccat=2084&va={k}&aucminprice=1000&aucmaxprice=5000&istatus=2&abatch=1", search.GetUrl());

            search.URL = "https://aucfree.com/";
            // Words in parentheses are alternatives, so (SONY SHARP) expands into one URL per
            // word, and GetUrl joins those URLs with commas. A word with a leading minus becomes
            // the nq exclusion.
            search.Keyword = "(SONY SHARP) テレビ -中古";
            search.StartDate = new DateTime(2026, 6, 17);
            search.EndDate = new DateTime(2026, 12, 14);
            var urls = search.GetUrl().Split(',');

            Assert.Equal(2, urls.Length);
            // Each URL keeps the shared word "テレビ" after its alternative and carries the category
            // as c=.
            Assert.StartsWith($"https://aucfree.com/search?o=t2&q={HttpUtility.UrlEncode("SONY テレビ")}&nq={HttpUtility.UrlEncode("中古")}&c=2084", urls[0]);
            Assert.Contains($"q={HttpUtility.UrlEncode("SHARP テレビ")}", urls[1]);
            // On this site ItemState 2 becomes itemstatus=used, and the start and end dates become
            // year-month values in from and to.
            Assert.EndsWith("&itemstatus=used&from=2026-06&to=2026-12", urls[1]);
        }

        [Fact]
        public void SearchData_CheckUrl_StripsPagingAndRejectsNonUrl()
        {
            // The paging parameters b and n are removed, and CheckUrl rewrites URL in place.
            var search = new SearchData { URL = YahooUrl + "&b=51&n=50" };
            Assert.True(search.CheckUrl());
            Assert.Equal(YahooUrl, search.URL);

            search.URL = "テレビ";
            // Text that is not a URL is rejected.
            Assert.False(search.CheckUrl());
        }

        [Fact]
        public void QueryComparer_SortsBothDirections()
        {
            var list = new[] { 2000m, 500m, 1200m }.Select(p => new QueryData { Price = p }).ToList();
            // SortDirection is left at its default here, and the result is ascending.
            var comparer = new QueryComparer { SortProperty = "Price" };

            list.Sort(comparer);
            Assert.Equal(new[] { 500m, 1200m, 2000m }, list.Select(x => x.Price));

            comparer.SortDirection = System.Windows.Forms.SortOrder.Descending;
            list.Sort(comparer);
            Assert.Equal(new[] { 2000m, 1200m, 500m }, list.Select(x => x.Price));
        }

        [Fact]
        public void QueryData_WeekAndSpan_AtYearEndAndWithAnotherStartOfWeek()
        {
            // A Sunday late in the year, at price 1500 with 3 units.
            var sunday = new QueryData { Date = new DateTime(2026, 12, 27, 21, 0, 0), Price = 1500, Number = 3 };
            try
            {
                // With weeks starting on Sunday, the week from this Sunday to the following
                // Saturday contains the new year's first day, so it counts as week 1 and its span
                // runs to 01/02.
                QueryData.StartOfWeek = 0;
                Assert.Equal(1, sunday.Week);
                Assert.StartsWith("[01]12/27(", sunday.WeekSpan);
                Assert.Contains("-01/02(", sunday.Span);

                // With weeks starting on Monday, the same day falls in the week that begins on the
                // Monday six days earlier, which is week 52.
                QueryData.StartOfWeek = 1;
                Assert.Equal(52, sunday.Week);
                Assert.StartsWith("[52]12/21(", sunday.WeekSpan);
                // TotalPrice is Price times Number: 1500 × 3 = 4500.
                Assert.Equal(4500m, sunday.TotalPrice);
            }
            finally
            {
                // StartOfWeek is static, so it is reset here to keep other tests from seeing the
                // changed value.
                QueryData.StartOfWeek = 0;
            }
        }

        [Fact]
        public void Filter_AppliesSpanSellerAndOption()
        {
            var list = new List<QueryData>
            {
                new QueryData { AuctionID = "a", Date = new DateTime(2026, 10, 1), Seller = "denki", ItemState = 1, StoreState = 1, Price = 1000 },
                new QueryData { AuctionID = "b", Date = new DateTime(2026, 11, 1), Seller = "denki", ItemState = 2, StoreState = 2, Price = 3000 },
                new QueryData { AuctionID = "c", Date = new DateTime(2026, 11, 2), Seller = "taro", ItemState = 1, StoreState = 2, Price = 5000 },
            };
            var search = new SearchData { StartDate = new DateTime(2026, 10, 15), EndDate = new DateTime(2026, 12, 1), Seller = "denki" };
            // The option keeps only ItemState 1 with a price of at least 2000.
            var option = new OptionData(1) { ItemState = 1, MinPrice = 2000 };
            // Local helper that sets the filter bits and returns the kept IDs as one string.
            string Ids(int filter) { search.Filter = filter; return string.Concat(MainForm.Filter(list, search, option).Select(x => x.AuctionID)); }

            // Filter 0 applies nothing, so all three items are kept.
            Assert.Equal("abc", Ids(0));
            // Bit 1 applies the period: a is dated before the start, so b and c remain.
            Assert.Equal("bc", Ids(1));
            // Bit 2 applies the seller: only a and b belong to denki.
            Assert.Equal("ab", Ids(2));
            // Bit 4 applies the option: a fails on price 1000, b fails on ItemState 2, and c
            // passes.
            Assert.Equal("c", Ids(4));
            // 3 combines the period and the seller bits, which leaves only b.
            Assert.Equal("b", Ids(3));
        }
    }
}
