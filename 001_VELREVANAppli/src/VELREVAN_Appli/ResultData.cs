/*
 * Scrapes auction search result pages into ResultData items and reads their total hit counts.
 * GetDataList and GetResult ask SearchData.GetUrlIndex for the URL kind and pass the call to the
 * parser for that page layout, 1 or 2. Each parser downloads the HTML through the given
 * ExWebClient, cuts out the results block with one regex, then matches each item inside it. Each
 * item's markup goes to AuctionData.GetAuction1 or GetAuction2, and the result is stamped with the
 * ID and Rev of the SearchData that ran the search.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Utilities;

namespace VELREVAN_Appli
{
	/// <summary>
	/// One hit of a search, tying an auction to the search ID and revision that found it.
	/// </summary>
	[Serializable]
	public class ResultData : BaseData, IComparable
	{
		#region プロパティ

		public string AuctionID { get; set; } = string.Empty;
		public int SearchID { get; set; } = default;
		public int SearchRev { get; set; } = default;
		/// <summary>
		/// A new instance holds an empty AuctionData rather than null; the list parsers replace it
		/// with the parsed auction.
		/// </summary>
		public AuctionData Auction { get; set; } = new AuctionData();
		#endregion

		#region コンストラクタ

		public ResultData() { }

		public ResultData(DataRow row) : base(row) { }
		#endregion

		#region 比較/判定

		//============================================================
		//		CompareTo関数
		//============================================================
		public int CompareTo(object obj)
		{
			var data = obj as ResultData;
			if (null == data) { return -1; }

			// Ordering ignores SearchRev while Equals checks it.
			var ret = string.Compare(AuctionID, data.AuctionID);
			if (0 != ret) { return ret; }

			// The difference gives the sign of the order; SearchID 5 against 3 gives 2, so the
			// first sorts after the second.
			ret = SearchID - data.SearchID;
			return ret;
		}

		//============================================================
		//		Equals関数
		//============================================================
		public override bool Equals(object obj)
		{
			var data = obj as ResultData;
			if (null == data) { return false; }

			return (string.Equals(AuctionID, data.AuctionID) && SearchID == data.SearchID && SearchRev == data.SearchRev);
		}

		//============================================================
		//		GetHashCode関数
		//============================================================
		public override int GetHashCode()
		{
			// Hashes the same three fields that Equals compares, so equal items hash alike; a null
			// AuctionID is hashed as an empty string.
			return (AuctionID ?? string.Empty).GetHashCode() ^ SearchID ^ SearchRev;
		}

		//============================================================
		//		ToString関数
		//============================================================
		public override string ToString()
		{
			// The auction part of the text comes from AuctionData's own ToString.
			return string.Format("[{0}({1})]{2}", SearchID, SearchRev, Auction);
		}
		#endregion

		#region AuctionDataクラス取得用メソッド

		//============================================================
		//		GetDataList関数
		//============================================================
		public static List<ResultData> GetDataList(ExWebClient exWebClient, string url, SearchData search)
		{
			// The URL kind picks the parser for its page layout; an unknown kind gives an empty
			// list.
			var ret = SearchData.GetUrlIndex(url);
			switch (ret)
			{
				case 1: return GetDataList1(exWebClient, url, search);
				case 2: return GetDataList2(exWebClient, url, search);
				default: return new List<ResultData>();
			}
		}

		//============================================================
		//		GetDataList1関数
		//============================================================
		public static List<ResultData> GetDataList1(ExWebClient exWebClient, string url, SearchData search)
		{
			var list = new List<ResultData>();

			var html = exWebClient.DownloadText(url);

			// Both patterns depend on the site's exact markup; a layout change gives no matches
			// and an empty list, not an error.
			var m1 = Regex.Match(html, "<div class=\"Products Products--list\">(?<table>(?:.|\n)+?)</ul>\n*</div>");
			// With no match the group value is an empty string, so the item search below finds
			// nothing.
			var table = m1.Groups["table"].Value;

			// The lazy body stops at the first closing div that is followed only by whitespace and
			// the closing li, which ends one product entry.
			var ms = Regex.Matches(table, "<li class=\"Product\">(?<li>(?:.|\n)+?)</div>[\n\\s]*</li>");
			for (int i = 0; i < ms.Count; i++)
			{
				var li = ms[i].Groups["li"].Value;

				var data = new ResultData();
				data.Auction = AuctionData.GetAuction1(li);
				// AuctionID is copied out of the parsed auction so that Equals, CompareTo and
				// GetHashCode work on this object's own fields.
				data.AuctionID = data.Auction.AuctionID;
				data.SearchID = search.ID;
				data.SearchRev = search.Rev;

				list.Add(data);
			}
			return list;
		}

		//============================================================
		//		GetDataList2関数
		//============================================================
		public static List<ResultData> GetDataList2(ExWebClient exWebClient, string url, SearchData search)
		{
			var list = new List<ResultData>();

			var html = exWebClient.DownloadText(url);

			// This layout is a table: the block runs from the header row to the first closing
			// table tag.
			var m1 = Regex.Match(html, "<tr class=\"results_bid_ttl\">(?<table>(?:.|\n)+?)</table>");
			var table = m1.Groups["table"].Value;

			// Only rows with the "results_bid hover_on" class are read as items, so the header row
			// and other rows are skipped.
			var ms = Regex.Matches(table, "<tr class=\"results_bid hover_on\">(?<tr>(?:.|\n)+?)</tr>");
			for (int i = 0; i < ms.Count; i++)
			{
				var tr = ms[i].Groups["tr"].Value;

				var data = new ResultData();
				data.Auction = AuctionData.GetAuction2(tr);
				data.AuctionID = data.Auction.AuctionID;
				data.SearchID = search.ID;
				data.SearchRev = search.Rev;

				list.Add(data);
			}
			return list;
		}

		//============================================================
		//		GetResult関数
		//============================================================
		public static int GetResult(ExWebClient exWebClient, List<string> list)
		{
			// Hit counts of all query strings are summed; each is URL-encoded first.
			var ret = 0;
			foreach (var str in list)
			{
				var url = SearchData.GetEncodeUrl(str);
				// Each URL goes through the kind check, so a URL of unknown kind adds 0; an empty
				// list gives 0.
				ret += GetResult(exWebClient, url);
			}
			return ret;
		}

		//============================================================
		//		GetResult関数
		//============================================================
		public static int GetResult(ExWebClient exWebClient, string url)
		{
			var ret = SearchData.GetUrlIndex(url);
			switch (ret)
			{
				case 1: return GetResult1(exWebClient, url);
				case 2: return GetResult2(exWebClient, url);
				default: return 0;
			}
		}

		//============================================================
		//		GetResult1関数
		//============================================================
		public static int GetResult1(ExWebClient exWebClient, string url)
		{
			var html = exWebClient.DownloadText(url);

			// Reads the total from the "N件" heading; commas are removed before parsing, so "1,234"
			// gives 1234.
			var m1 = Regex.Match(html, "<h2.*?class=\"SearchMode__title\".*?>.*?(?<value>[\\d,]+?)件</h2>");
			// The lazy prefix lets the capture start at the first digit of the run that ends right
			// before 件, so the whole of "1,234" is taken.
			var value = m1.Groups["value"].Value;
			var flg = int.TryParse(value.Replace(",", string.Empty), out int cnt);

			// No match or a non-numeric value counts as zero hits.
			return flg ? cnt : 0;
		}

		//============================================================
		//		GetResult2関数
		//============================================================
		public static int GetResult2(ExWebClient exWebClient, string url)
		{
			var html = exWebClient.DownloadText(url);

			// Takes the total after "約" in the "x～y件目 / 約N件" range text.
			var m1 = Regex.Match(html, "<span.*?>.+?</span>～<span.*?>.+?</span>件目 / 約<span.*?>(?<value>[\\d,]+?)</span>件");
			// The closing span after the group bounds the capture, so the full number is taken
			// even though the group is lazy.
			var value = m1.Groups["value"].Value;
			var flg = int.TryParse(value.Replace(",", string.Empty), out int cnt);

			return flg ? cnt : 0;
		}
		#endregion
	}
}
