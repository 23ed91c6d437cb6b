/*
 * Holds one auction record and fills it by matching regular expressions against scraped HTML.
 * GetAuction1 parses one list item from a listing page, GetAuction2 parses one table row from a
 * second listing, and GetAuctionDetail downloads the record's own URL and fills or overwrites
 * detail fields on the same instance. Equality and hashing go by AuctionID, while ordering goes by
 * Date. Every number and date is read with TryParse, so a missing match leaves zero or
 * DateTime.MinValue instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;

using Utilities;

namespace VELREVAN_Appli
{
	public class AuctionData : BaseData, IComparable
	{
		public string AuctionID { get; set; } = String.Empty;
		public string Category { get; set; } = String.Empty;
		public string Title { get; set; } = String.Empty;
		public int CategoryID { get; set; }
		public int Bids { get; set; }
		/// <summary>
		/// Number mirrors Bids, so TotalPrice is EndPrice times the bid count: 3 bids at 1500 gives
		/// 4500.
		/// </summary>
		public int Number { get { return Bids; } }
		public long StartPrice { get; set; }
		public long EndPrice { get; set; }
		public long TotalPrice { get { return EndPrice * Number; } }
		public int ItemState { get; set; }
		/// <summary>
		/// ItemState is read as bit flags, bit 1 for new and bit 2 for used; the parsers only ever
		/// assign 1 or 2.
		/// </summary>
		public bool IsNew { get { return (ItemState & 1) != 0; } }
		public bool IsOld { get { return (ItemState & 2) != 0; } }
		public int StoreState { get; set; }
		/// <summary>
		/// StoreState follows the same bit scheme: 1 marks a store seller and 2 a personal seller.
		/// </summary>
		public bool IsStore { get { return (StoreState & 1) != 0; } }
		public bool IsPersonal { get { return (StoreState & 2) != 0; } }
		public string Seller { get; set; } = String.Empty;
		public DateTime Date { get; set; } = SqlClass.MinDate;
		public string URL { get; set; } = String.Empty;
		public string BidHistURL { get; set; } = String.Empty;
		public List<BidHistData> BidHistList { get; set; } = new List<BidHistData>();

		public AuctionData()
		{
		}

		public AuctionData(DataRow row)
			: base(row)
		{
		}

		/// <summary>
		/// Sorts ascending by Date; null or non-auction objects get -1, which places this record
		/// before them.
		/// </summary>
		public int CompareTo(object obj)
		{
			var auction = obj as AuctionData;
			if (auction == null) return -1;
			return DateTime.Compare(Date, auction.Date);
		}

		public override bool Equals(object obj)
		{
			var auction = obj as AuctionData;
			if (auction == null) return false;
			return String.Equals(AuctionID, auction.AuctionID);
		}

		/// <summary>
		/// A null AuctionID hashes like an empty one, so hashing never throws.
		/// </summary>
		public override int GetHashCode()
		{
			return (AuctionID ?? String.Empty).GetHashCode();
		}

		public override string ToString()
		{
			// The bid history count is padded to three digits, so an ID with seven entries prints
			// as "ID(007)".
			return $"{AuctionID}({BidHistList.Count:D3})";
		}

		public static AuctionData GetAuction1(string li)
		{
			var auction = new AuctionData();
			// When a pattern fails to match, its groups are empty, so these fields stay empty and
			// catid stays 0.
			var match = Regex.Match(li, "<a.*?class=\"Product__titleLink\".*?href=\"(?<url>.+?/auction/(?<id>.+?))\".*?catid:(?<catid>.+?);.*?>(?<title>.+?)</a>");
			auction.URL = match.Groups["url"].Value;
			auction.Title = match.Groups["title"].Value;
			auction.AuctionID = match.Groups["id"].Value;
			int catid;
			int.TryParse(match.Groups["catid"].Value, out catid);
			auction.CategoryID = catid;

			match = Regex.Match(li, "<a class=\"Product__closedSeller\".*?>(?<seller>.+?)</a>");
			auction.Seller = match.Groups["seller"].Value;

			match = Regex.Match(li, "<a class=\"Product__bid\".*?href=\"(?<url>.+?)\".*?>(?<bid>.+?)</a>");
			int bids;
			// Commas are stripped first, so "1,234" parses as 1234.
			int.TryParse(match.Groups["bid"].Value.Replace(",", ""), out bids);
			auction.Bids = bids;
			auction.BidHistURL = match.Groups["url"].Value;

			var cat = Regex.Match(li, "<ul class=\"Product__categoryItems\">(?<cat>(?:.|\n)+?)</ul>");
			var matches = Regex.Matches(cat.Groups["cat"].Value, "<a.*?>(?<value>.+?)</a>");
			foreach (Match m in matches)
			{
				// A leading " > " is added before each level, so links A and B give " > A > B".
				auction.Category += " > " + m.Groups["value"].Value;
			}

			long startprice;
			long.TryParse(Regex.Match(li, "<span class=\"Product__priceValue\">(?<price>.+?)円</span>").Groups["price"].Value.Replace(",", ""), out startprice);
			auction.StartPrice = startprice;
			// 即決価格がないとき、空文字ではなく現在価格を返す
			long endprice;
			long.TryParse(Regex.Match(li, "<span class=\"u-fontSize14 u-textGray\">(?<price>.+?)円</span>").Groups["price"].Value.Replace(",", ""), out endprice);
			auction.EndPrice = endprice;
			if (auction.EndPrice == 0)
			{
				auction.EndPrice = auction.StartPrice;
			}

			var date = Regex.Match(li, "<span class=\"Product__time\">(?<value>.+?)</span>").Groups["value"].Value;
			DateTime time;
			// The listing date has no year, so the current year is prefixed; a date that would
			// land in the future, such as a December date read in January, is moved back one year.
			DateTime.TryParse($"{DateTime.Now:yyyy}/{date}", out time);
			auction.Date = time;
			if (auction.Date > DateTime.Now) auction.Date = auction.Date.AddYears(-1);

			var state = Regex.Match(li, "<span class=\".*?Product__icon--unused\".*?>(?<state>.*?)</span>").Groups["state"].Value;
			// An absent unused-marker span also yields 2.
			auction.ItemState = state.Contains("未使用") ? 1 : 2;
			
			var store = Regex.Match(li, "<span class=\".*?Product__icon--store\".*?>(?<state>.*?)</span>").Groups["state"].Value;
			// Only an exact match with the store label gives 1.
			auction.StoreState = String.Equals(store, "ストア") ? 1 : 2;
			return auction;
		}

		public static AuctionData GetAuction2(string tr)
		{
			var auction = new AuctionData();
			var match = Regex.Match(tr, "<a.*?class=\"item_title\".*?href=\"(?<url>/items/(?<id>.+?))\".*?>(?<title>.+?)</a>");
			auction.Title = match.Groups["title"].Value;
			auction.AuctionID = match.Groups["id"].Value;
			// The row gives a site-relative path, so the host is prefixed, and the bid history URL
			// is built from the ID.
			auction.URL = "https://aucfree.com"+match.Groups["url"].Value;
			auction.BidHistURL = "https://aucfree.com/items/bidrank/" + auction.AuctionID;

			int bids;
			match = Regex.Match(tr, "<td class=\"results-bid\">[\r\n\\s]*(?<bid>.+?)件[\r\n\\s]*</td>");
			int.TryParse(match.Groups["bid"].Value.Replace(",", ""), out bids);
			auction.Bids = bids;

			long value;
			match = Regex.Match(tr, "<a.*?class=\"item_price\".*?>(?<price>.+?)円</a>");
			long.TryParse(match.Groups["price"].Value.Replace(",", ""), out value);
			auction.EndPrice = value;

			DateTime time;
			match = Regex.Match(tr, "<td class=\"results-limit\">[\n\r\\s]*(?<value>.+?)[\r\n\\s]*</td>");
			// A failed parse leaves Date at DateTime.MinValue.
			DateTime.TryParse(match.Groups["value"].Value, out time);
			auction.Date = time;
			return auction;
		}

		/// <summary>
		/// Needs URL to be set already and changes this instance in place. Category is appended to,
		/// so a record already parsed by GetAuction1 gets the new levels after its existing path.
		/// </summary>
		public AuctionData GetAuctionDetail(ExWebClient exWebClient)
		{
			var text = exWebClient.DownloadText(URL);

			var match = Regex.Match(text, "<h1.*?>[\r\n\\s]*(?<value>.+?)<span.*?>");
			Title = match.Groups["value"].Value;

			var cat = Regex.Match(text, "<div id=\"category_path\">(?<cat>(?:.|\n)+?)</div>");
			var matches = Regex.Matches(cat.Groups["cat"].Value, "<a.*?>(?<value>.+?)</a>");
			// Only the last four category links are kept; with six links the loop starts at index
			// 2.
			for (int i = Math.Max(0, matches.Count - 4); i < matches.Count; i++)
			{
				Category += " > " + matches[i].Groups["value"].Value;
			}

			int catID;
			// The category ID is read from the c= query value of the link that closes the category
			// list.
			match = Regex.Match(cat.Value, "c=(?<value>.+?)&amp;.*?</a>[\r\n\\s]*</li>[\r\n\\s]*</ul>");
			int.TryParse(match.Groups["value"].Value, out catID);
			CategoryID = catID;

			long value;
			match = Regex.Match(text, "<dl class=\"start_price\">(?:.|\n)+?<dd.*?>[\r\n\\s]*(?<price>.+?)円");
			long.TryParse(match.Groups["price"].Value.Replace(",", ""), out value);
			StartPrice = value;

			match = Regex.Match(text, "<dd.*?id=\"dd_info01\".*?>[\r\n\\s]*<a.*?>(?<seller>.+?)</a>");
			Seller = match.Groups["seller"].Value;

			var status = Regex.Match(text, "<dl.*?class=\"item_state\".*?>(?<state>(?:.|\n)+?)</dl>").Groups["state"].Value;
			// Any status text without the new-item word counts as used.
			ItemState = status.Contains("新品") ? 1 : 2;
			return this;
		}
	}
}
