/*
 * Builds bid-history entries for an auction, either as one placeholder entry made from the auction
 * itself or by downloading a bid-history page and pulling rows out of its HTML with regular
 * expressions. GetList picks one of two page layouts from the URL index. The first layout is read
 * page by page. The second is read in one download while the auction detail is fetched in
 * parallel, and it falls back to the placeholder entry when no row carries a status. Every parsed
 * row goes through the string constructor, which turns text fields into numbers and dates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Utilities;

namespace VELREVAN_Appli
{
	/// <summary>削除時の入札履歴のデータ部分</summary>
	public class BidHistData : BaseData
	{
		#region プロパティ
		/// <summary>オークションID</summary>
		public string AuctionID { get; set; } = string.Empty;
		/// <summary>落札者</summary>
		public string Bidder { get; set; } = string.Empty;
		/// <summary>状態</summary>
		public string Status { get; set; } = string.Empty;
		/// <summary>落札者評価</summary>
		public int Eva { get; set; }
		/// <summary>落札金額</summary>
		public long Price { get; set; }
		/// <summary>落札個数</summary>
		public int Number { get; set; }
		/// <summary>落札日</summary>
		public DateTime Date { get; set; } = SqlClass.MinDate;
		/// <summary>入札履歴URL</summary>
		public string URL { get; set; } = string.Empty;

		#endregion プロパティ

		#region コンストラクタ
		/// <summary>コンストラクタ</summary>
		/// <param name="data">基礎オークションデータ</param>
		/// <param name="index">落札者</param>
		public BidHistData(AuctionData data, int index)
		{
			// Only the auction itself is known here, so the bidder name is a fixed mask, the
			// rating is 0 and the quantity is 1.
			this.AuctionID = data.AuctionID;
			this.Bidder = "********";
			// For example, a start price of 1000 and an end price of 1000 give 落札者; any difference
			// gives 最高額入札者.
			this.Status = data.StartPrice == data.EndPrice ? "落札者" : "最高額入札者";
			this.Eva = 0;
			this.Price = data.EndPrice;
			this.Number = 1;
			this.Date = data.Date;
			this.URL = data.BidHistURL;
		}

		/// <summary>コンストラクタ</summary>
		/// <param name="id">オークションID</param>
		/// <param name="bidder">落札者</param>
		/// <param name="status">状態</param>
		/// <param name="eva">落札者評価</param>
		/// <param name="date">日付</param>
		/// <param name="num">落札個数</param>
		/// <param name="price">落札金額</param>
		/// <param name="url">入札履歴URL</param>
		public BidHistData(string id, string bidder, string status, string eva, string date, string num, string price, string url)
		{
			this.AuctionID = id;
			this.Bidder = bidder;
			this.Status = status;
			
			long iTmp;
			// A failed parse leaves 0, so an empty or non-numeric rating becomes 0.
			long.TryParse(eva, out iTmp);
			this.Eva = (int)iTmp;

			DateTime dTmp;
			// A failed parse leaves DateTime.MinValue.
			DateTime.TryParse(date, out dTmp);
			this.Date = dTmp;

			if (this.Date < DateTime.Now.AddDays(120.0))
			{
				this.Date = this.Date.AddYears(1);
			}
			if (DateTime.Now.AddDays(31.0) < this.Date)
			{
				this.Date = this.Date.AddYears(-1);
			}

			long.TryParse(num, out iTmp);
			this.Number = (int)iTmp;
			long.TryParse(price, out iTmp);
			this.Price = (int)iTmp;

			this.URL = url;
		}

		/// <summary>コンストラクタ</summary>
		/// <param name="row">テーブルの１行</param>
		public BidHistData(DataRow row) : base(row) { }

		#endregion コンストラクタ

		#region パブリック メソッド
		/// <summary>ソート</summary>
		public int CompareTo(object obj)
		{
			// A null argument or one of another type sorts as -1; otherwise entries are ordered by
			// Date alone.
			var hist = obj as BidHistData;
			if (hist == null)
			{
				return -1;
			}
			return DateTime.Compare(this.Date, hist.Date);
		}

		/// <summary>たぶん必要</summary>
		public override bool Equals(object obj)
		{
			var hist = obj as BidHistData;
			if (hist == null)
			{
				return false;
			}
			// Two entries are equal when auction ID and bidder match, whatever their price, date
			// or status.
			return (this.AuctionID == hist.AuctionID) && (this.Bidder == hist.Bidder);
		}

		/// <summary>たぶん必要</summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>たいしたことはしていない文字列化</summary>
		public override string ToString()
		{
			// For example, status 落札者, bidder abc and rating 12 give "[落札者]abc(12)".
			return $"[{this.Status}]{this.Bidder}({this.Eva})";
		}

		/// <summary>自分が落札者というこのでセットする的な</summary>
		public static List<BidHistData> GetList(AuctionData auction)
		{
			List<BidHistData> list = new List<BidHistData>();
			
			int count = 1;  // マイオクで自身から増やすのは妄想が過ぎる。
			for (int i = 0; i < count; ++i)
			{
				var tmp = new BidHistData(auction, i + 1);
				list.Add(tmp);
			}

			return list;
		}

		/// <summary>入札履歴から落札者達と取る</summary>
		public static List<BidHistData> GetList(ExWebClient exWebClient, AuctionData auction)
		{
			var history = auction.BidHistURL;
			// Any index other than 1 or 2 yields an empty list, not the placeholder entry.
			switch (SearchData.GetUrlIndex(history))
			{
				case 2: return GetList2(exWebClient, auction, history);
				case 1: return GetList1(exWebClient, auction, history);
			}
			return new List<BidHistData>();
		}

		/// <summary>入札履歴から落札者達と取る １</summary>
		public static List<BidHistData> GetList1(ExWebClient exWebClient, AuctionData auction, string url)
		{
			List<BidHistData> list = new List<BidHistData>();

			#region 入札履歴がなくなるまで *10

			var id = auction.AuctionID;
			// Pages are read from 1 up to at most 99. Reading stops at the first page that keeps
			// fewer than 50 entries; for example, 50 entries on page 1 and 12 on page 2 stop after
			// page 2.
			for (int i = 1; i < 100; ++i)
			{
				var ret = GetList1(exWebClient, id, url, i);
				list.AddRange(ret);
				if (ret.Count < 50)
				{
					break;
				}
			}

			#endregion 入札履歴がなくなるまで *10

			return list;
		}
		/// <summary>入札履歴から落札者達と取る １ページ</summary>
		public static List<BidHistData> GetList1(ExWebClient exWebClient, string id, string url, int page)
		{
			List<BidHistData> list = new List<BidHistData>();

			// The page number is appended with &, so the URL must already contain a query string.
			var pageData = exWebClient.DownloadText($"{url}&apg={page}");
			// With no BIDHISTORY markers the group is empty, so no rows are found and the page
			// gives an empty list.
			var bidhist = Regex.Match(pageData, "BIDHISTORY(?<text>(?:.|\n)+?)/BIDHISTORY");
			var trMatches = Regex.Matches(bidhist.Groups["text"].Value, "<tr.*?>(?<tr>(?:.|\n)+?)</tr>");
			// Row 0 is skipped as the table header.
			for (int i = 1; i < trMatches.Count; ++i)
			{
				var tdMatches = Regex.Matches(trMatches[i].Groups["tr"].Value, "<td.*?>(?<td>(?:.|\n)+?)</td>");

				// Cell 0 holds the bidder, the rating after 評価： and an optional status in
				// <strong>. Cells 1 to 3 hold the price, the quantity and the date.
				var bid = Regex.Match(tdMatches[0].Groups["td"].Value, "<img.*?>[\n\\s]*(?<bidder>.*?) / 評価：(?<eva>.*?)&nbsp;.*?(<strong>(?<status>.*?)</strong>)?");
				var bidder = bid.Groups["bidder"].Value;
				var eva = bid.Groups["eva"].Value.Replace(",", "");
				var status = bid.Groups["status"].Value;

				var price = Regex.Match(tdMatches[1].Groups["td"].Value, "^(?<value>.*?) 円$").Groups["value"].Value.Replace(",", "");
				var num = Regex.Match(tdMatches[2].Groups["td"].Value, "^(?<value>.*?)$").Groups["value"].Value.Replace(",", "");
				var date = Regex.Match(tdMatches[3].Groups["td"].Value, "^(?<value>.*?)$").Groups["value"].Value;

				// Rows without a status are dropped, so only bidders marked with a status become
				// entries.
				if (!string.IsNullOrEmpty(status))
				{
					var tmp = new BidHistData(id, bidder, status, eva, date, num, price, url);
					list.Add(tmp);
				}
			}

			return list;
		}

		/// <summary>入札履歴から落札者達と取る ２</summary>
		public static List<BidHistData> GetList2(ExWebClient exWebClient, AuctionData auction, string url)
		{
			List<BidHistData> list = new List<BidHistData>();

			var id = auction.AuctionID;

			#region 非同期で入る履歴ではない情報

			// The detail fetch runs on its own copy of the client while this method downloads the
			// history page with the original client.
			var detailTask = System.Threading.Tasks.Task.Run(() => auction.GetAuctionDetail(new ExWebClient(exWebClient)));

			#endregion 非同期で入る履歴ではない情報

			var pageData = exWebClient.DownloadText(url);
			var bidhist = Regex.Match(pageData, "<div id=\"wrap_list\">(?<text>(?:.|\n)+?)</div>");
			var trMatches = Regex.Matches(bidhist.Groups["text"].Value, "<tr.*?>(?<tr>(?:.|\n)+?)</tr>");
			for (int i = 1; i < trMatches.Count; ++i)
			{
				// Whitespace and line breaks at the edges of each cell are left outside the td
				// group, so the anchored patterns below see trimmed text.
				var tdMatches = Regex.Matches(trMatches[i].Groups["tr"].Value, "<td.*?>[\r\n\\s]*(?<td>(?:.|\n)+?)[\r\n\\s]*</td>");

				// A trailing &nbsp; is appended so the closing &nbsp; in the pattern also matches
				// a cell that has none.
				var bid = Regex.Match($"{tdMatches[0].Groups["td"].Value}&nbsp;", "^(?<bidder>.+?)&nbsp;/ 評価:(?<eva>.+?)?(<strong>(?<status>.+?)</strong>)?&nbsp;");
				var bidder = bid.Groups["bidder"].Value;
				var eva = bid.Groups["eva"].Value.Replace(",", "");
				var status = bid.Groups["status"].Value;

				// In this layout no space comes before 円, unlike the first layout.
				var price = Regex.Match(tdMatches[1].Groups["td"].Value, "^(?<value>.*?)円$").Groups["value"].Value.Replace(",", "");
				var num = Regex.Match(tdMatches[2].Groups["td"].Value, "^(?<value>.*?)$").Groups["value"].Value.Replace(",", "");
				var date = Regex.Match(tdMatches[3].Groups["td"].Value, "^(?<value>.*?)$").Groups["value"].Value;

				if (!string.IsNullOrEmpty(status))
				{
					var tmp = new BidHistData(id, bidder, status, eva, date, num, price, url);
					list.Add(tmp);
				}
			}

			// 入札履歴がないときの措置
			if (list.Count <= 0)
			{
				// When no row carries a status, the single placeholder entry built from the
				// auction is returned instead.
				list = GetList(auction);
			}

			#region 履歴ではない情報待ち

			// The method returns only after the detail fetch has finished. An exception from that
			// task surfaces here as an AggregateException.
			detailTask.Wait();
			
			#endregion 履歴ではない情報待ち

			return list;
		}
		#endregion パブリック メソッド
	}
}
