/*
 * Builds HTML strings shaped like the auction sites' search, item, bid-history and detail pages,
 * so that TestSite handlers can feed the parsers under test fixed content. Each builder joins
 * fixed markup with the caller's values. The search builders wrap rows made by the item builders,
 * or made from ids, inside the list container. The constant prices, dates, ratings and category
 * ids in the markup are where the tests' expected values come from.
 */
using System.Linq;

namespace Tests
{
    /// <summary>
    /// テストで返すオークションサイトのページ (パーサーが読む形)
    /// </summary>
    public static class Pages
    {
        /// <summary>
        /// The count is formatted with #,0, so 1234 is written as "1,234" and the parser must
        /// handle thousands separators. The items are already-built row strings, and passing none
        /// gives an empty list container.
        /// </summary>
        public static string YahooSearch(int count, params string[] items) =>
            $"<h2 class=\"SearchMode__title\">「テレビ」の落札相場 {count:#,0}件</h2>\n<div class=\"Products Products--list\">\n<ul class=\"Products__items\">\n"
            + string.Concat(items) + "</ul>\n</div>\n";

        /// <summary>
        /// Every row carries the same category id 2084 in data-ylk, the same 1,000 and 12,500 yen
        /// prices and the same yearless time 01/05 21:00. Only the id, title, bid count, seller and
        /// the two icon spans vary. The unused icon is written before the store icon, and each icon
        /// is written only when its flag is true.
        /// </summary>
        public static string YahooItem(string id, string title, int bids, string seller, bool store, bool unused) =>
            "<li class=\"Product\">\n<div class=\"Product__detail\">\n"
            + $"<a class=\"Product__titleLink\" href=\"https://page.auctions.yahoo.co.jp/jp/auction/{id}\" data-ylk=\"rsec:aal;catid:2084;pos:1\">{title}</a>\n"
            + "<ul class=\"Product__categoryItems\">\n<li><a href=\"#\">家電</a></li>\n<li><a href=\"#\">テレビ</a></li>\n</ul>\n"
            + "<span class=\"Product__priceValue\">1,000円</span>\n<span class=\"u-fontSize14 u-textGray\">12,500円</span>\n"
            + $"<a class=\"Product__bid\" href=\"https://auctions.yahoo.co.jp/jp/show/bid_hist?aID={id}&typ=log\">{bids}</a>\n"
            + $"<a class=\"Product__closedSeller\" href=\"#\">{seller}</a>\n<span class=\"Product__time\">01/05 21:00</span>\n"
            + (unused ? "<span class=\"Product__icon Product__icon--unused\">未使用</span>\n" : "")
            + (store ? "<span class=\"Product__icon Product__icon--store\">ストア</span>\n" : "") + "</div>\n</li>\n";

        /// <summary>
        /// Yahoo! の入札履歴 (落札者の行と、状態のない入札の行)
        /// </summary>
        public static string YahooHistory(params (string bidder, string status)[] rows) =>
            "<!-- BIDHISTORY -->\n<table>\n<tr><th>入札者</th><th>入札額</th><th>数量</th><th>日時</th></tr>\n"
            + string.Concat(rows.Select(r => $"<tr>\n<td><img src=\"u.gif\">{r.bidder} / 評価：1,234&nbsp;" + (r.status == "" ? "" : $"<strong>{r.status}</strong>")
                + "</td>\n<td>12,500 円</td>\n<td>1</td>\n<td>01/05 21:00</td>\n</tr>\n")) + "</table>\n<!-- /BIDHISTORY -->\n";

        /// <summary>
        /// Both the shown range and the total count are ids.Length, so an empty call reports 0 and
        /// has no rows. Every row has 3 bids, a price of 8,000 yen and a four-digit-year end time,
        /// and the title is the fixed word plus the id.
        /// </summary>
        public static string AucfreeSearch(params string[] ids) =>
            $"<p><span>1</span>～<span>{ids.Length}</span>件目 / 約<span>{ids.Length}</span>件</p>\n<table>\n<tr class=\"results_bid_ttl\"><th>商品名</th></tr>\n"
            + string.Concat(ids.Select(id => $"<tr class=\"results_bid hover_on\">\n<td><a class=\"item_title\" href=\"/items/{id}\">時計 {id}</a></td>\n"
                + "<td class=\"results-bid\">3件</td>\n" + $"<td><a class=\"item_price\" href=\"/items/{id}\">8,000円</a></td>\n"
                + "<td class=\"results-limit\">2026/11/20 21:00</td>\n</tr>\n")) + "</table>\n";

        /// <summary>
        /// Category links are written with &amp;amp; so that their query strings are HTML-escaped.
        /// The last link (c=23180) is the deepest category. The start price is 5,000, and the
        /// seller sits in the dd_info01 cell.
        /// </summary>
        public static string AucfreeItem(string id) =>
            $"<h1 class=\"item_title\">時計 {id}<span>({id})</span></h1>\n<div id=\"category_path\">\n<ul>\n"
            + "<li><a href=\"/search?c=23140&amp;o=t2\">ファッション</a></li>\n<li><a href=\"/search?c=23180&amp;o=t2\">腕時計</a></li>\n</ul>\n</div>\n"
            + "<dl class=\"start_price\"><dt>開始価格</dt><dd>5,000円</dd></dl>\n<dl><dd id=\"dd_info01\"><a href=\"#\">tokei_shop</a></dd></dl>\n"
            + "<dl class=\"item_state\"><dd>新品</dd></dl>\n";

        /// <summary>
        /// A status is wrapped in strong only when it is non-empty, so ("x", "") produces a row
        /// with no status. Every row has a rating of 45, a price of 8,000 yen and a count of 2.
        /// </summary>
        public static string AucfreeBidrank(params (string bidder, string status)[] rows) =>
            "<div id=\"wrap_list\">\n<table>\n<tr><th>入札者</th></tr>\n"
            + string.Concat(rows.Select(r => $"<tr>\n<td>{r.bidder}&nbsp;/ 評価:45" + (r.status == "" ? "" : $"<strong>{r.status}</strong>")
                + "</td>\n<td>8,000円</td>\n<td>2</td>\n<td>2026/11/20 21:00</td>\n</tr>\n")) + "</table>\n</div>\n";
    }
}
