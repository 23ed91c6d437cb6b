/*
 * Holds one saved search (keyword, category, price range, item and store state, seller, date span
 * and filter bits) and builds query addresses for two auction sites, chosen by the prefix of URL.
 * Dates are clamped to SqlClass.MinDate through MaxDate by GetDateTime, and the year, month and
 * day setters rebuild the date from its parts. For the second site, GetUrl2 splits off an excluded
 * term, and GetUrlList expands parenthesized alternatives recursively into one address each,
 * joined with commas. Sorting uses ID then Rev, while equality uses Name, URL and the generated
 * address.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using Utilities;

namespace VELREVAN_Appli
{
	public class SearchData : BaseData, IComparable
	{
		public int      ID { get; set; }
		public int      Rev { get; set; }
		public String   Name { get; set; } = String.Empty;
		public String   Keyword { get; set; } = String.Empty;
		public int      CategoryID { get; set; }
		public String   Category { get; set; } = String.Empty;
		public Decimal  MinPrice { get; set; }
		public Decimal  MaxPrice { get; set; }
		public int      ItemState { get; set; }
		public int      StoreState { get; set; }
		public static readonly String[] ItemArray  = new String[] { "すべて", "新品", "中古" };
		public static readonly String[] StoreArray = new String[] { "すべて", "ストア", "個人" };
		public String   ItemText
		{
			// Out-of-range states are clamped to the array bounds, so ItemState 5 reads index 2
			// and -1 reads index 0.
			get { return ItemArray[Math.Max(0, Math.Min(ItemArray.Length - 1, ItemState))]; }
			// Text not in the array sets the state to -1, which the getter then reads back as
			// index 0.
			set { ItemState = Array.IndexOf(ItemArray, value); }
		}
		public String	StoreText
		{
			get { return StoreArray[Math.Max(0, Math.Min(StoreArray.Length - 1, StoreState))]; }
			set { StoreState = Array.IndexOf(StoreArray, value); }
		}
		public String   Seller { get; set; } = String.Empty;
		/// <summary>
		/// Bit flags: bit 0 is read by FilterSpan, bit 1 by FilterSeller and bit 2 by FilterOption.
		/// </summary>
		public Int32    Filter;
		public DateTime StartDate
		{
			get { return startDate; }
			set { startDate = GetDateTime(value); }
		}
		public DateTime EndDate
		{
			get { return endDate; }
			set { endDate = GetDateTime(value); }
		}
		public int      StartYear
		{
			get { return StartDate.Year; }
			// Setting the start year or month resets the day to 1; only StartDay sets another day.
			set { StartDate = GetDateTime(value, StartDate.Month, 1); }
		}
		public int      StartMonth
		{
			get { return StartDate.Month; }
			set { StartDate = GetDateTime(StartYear, value, 1); }
		}
		public int      StartDay
		{
			get { return StartDate.Day; }
			set { StartDate = GetDateTime(StartYear, StartMonth, value); }
		}
		public int      EndYear
		{
			get { return EndDate.Year; }
			// End parts pass day 31, which the int overload caps at the month's length. For
			// example, EndMonth = 2 in 2023 gives February 28.
			set { EndDate = GetDateTime(value, EndMonth, 31); }
		}
		public int      EndMonth
		{
			get { return EndDate.Month; }
			set { EndDate = GetDateTime(EndYear, value, 31); }
		}
		public int      EndDay
		{
			get { return EndDate.Day; }
			set { EndDate = GetDateTime(EndYear, EndMonth, value); }
		}
		public String   URL { get; set; } = String.Empty;

		public static DateTime   GetDateTime(DateTime date)
		{
			if (DateTime.Compare(SqlClass.MinDate, date) > 0) date = SqlClass.MinDate;
			if (DateTime.Compare(SqlClass.MaxDate, date) < 0) date = SqlClass.MaxDate;
			return date;
		}
		public static DateTime   GetDateTime(int year, int month, int day)
		{
			// Year and month are clamped first so that DaysInMonth and the constructor accept
			// them. The day is capped only from above, so a day below 1 still makes the
			// constructor throw.
			int    wday = DateTime.DaysInMonth(GetYear(year), GetMonth(month));
			return GetDateTime(new DateTime(GetYear(year),  GetMonth(month), Math.Min(day, wday)));
		}
		public static int        GetYear(int value)
		{
			return Math.Max(SqlClass.MinDate.Year, Math.Min(SqlClass.MaxDate.Year, value));
		}
		public static int        GetMonth(int value)
		{
			return Math.Max(1, Math.Min(12, value));
		}
		public static String     GetQueryUrl(String url, Boolean encode)
		{
			// The appended "&" lets the lookahead end the last value. For example, encoding "?p=a
			// b&c=1" rewrites the first pair to "p=a+b".
			foreach (Match match in Regex.Matches(url + "&", @"[\?&](?<name>.+?)=(?<value>.+?)(?=&)"))
			{
				String    k = match.Groups["name"].Value;
				String    v = match.Groups["value"].Value;
				String    u = encode ? HttpUtility.UrlEncode(v) : HttpUtility.UrlDecode(v);
				// Replace works on the whole string, so an identical pair appearing elsewhere is
				// rewritten as well.
				url = url.Replace(k + "=" + v, k + "=" + u);
			}
			return url;
		}
		public static String     GetEncodeUrl(String url)
		{
			return GetQueryUrl(url, true);
		}
		public static String     GetDecodeUrl(String url)
		{
			return GetQueryUrl(url, false);
		}
		public String   EncodeKeyword
		{
			get { return HttpUtility.UrlEncode(Keyword); }
		}
		public bool     FilterSpan
		{
			get { return (Filter & (1 << 0)) != 0; }
		}
		public bool     FilterSeller
		{
			get { return (Filter & (1 << 1)) != 0; }
		}
		public bool     FilterOption
		{
			get { return (Filter & (1 << 2)) != 0; }
		}
		public bool     IsYahoo
		{
			get { return GetUrlIndex(URL) == 1; }
		}
		public bool     IsAucfree
		{
			get { return GetUrlIndex(URL) == 2; }
		}
		public static int GetUrlIndex(String url)
		{
			// Returns 1 or 2 by address prefix and 0 otherwise, and GetUrl passes an address with
			// index 0 through unchanged.
			if (Regex.Match(url, @"^http(s)://auctions.yahoo.co.jp/").Success) return 1;
			if (Regex.Match(url, @"^http(s)://aucfree.com/").Success)         return 2;
			return 0;
		}
		public int      CompareTo(object obj)
		{
			var		td = obj as SearchData;
			// This instance sorts before any argument that is not a SearchData; otherwise it
			// orders by ID, then by Rev.
			if (td == null) return -1;
			int		r;
			r = ID - td.ID;
			if (r != 0) return r;
			r = Rev - td.Rev;
			return r;
		}
		public override bool Equals(object obj)
		{
			var		td = obj as SearchData;
			if (td == null) return false;
			// Equality compares Name, URL and the generated address; GetHashCode uses Name and URL.
			return String.Equals(Name, td.Name) && String.Equals(URL, td.URL) && String.Equals(GetUrl(), td.GetUrl());
		}
		public override int GetHashCode()
		{
			return (Name + URL).GetHashCode();
		}
		public override String ToString()
		{
			return String.Format("{0}", Name);
		}
		public String   GetUrl()
		{
			if (IsYahoo)  return GetUrl1();
			if (IsAucfree) return GetUrl2();
			return URL;
		}
		public String   GetUrl1()
		{
			String   url = @"https://auctions.yahoo.co.jp/closedsearch/closedsearch?";
			// Each parameter gets a leading "&" unless the address still ends in "?", so the first
			// one added follows "?" directly.
			if (!String.IsNullOrEmpty(Keyword))
				url += String.Format("{0}p={1}", url.EndsWith("?") ? "" : "&", EncodeKeyword);
			if (CategoryID > 1)
				url += String.Format("{0}auccat={1}", url.EndsWith("?") ? "" : "&", CategoryID);
			if (!String.IsNullOrEmpty(Keyword))
				url += String.Format("{0}va={1}", url.EndsWith("?") ? "" : "&", EncodeKeyword);
			if (MinPrice > 0)
				url += String.Format("{0}aucminprice={1:f0}", url.EndsWith("?") ? "" : "&", MinPrice);
			if (MaxPrice > 0)
				url += String.Format("{0}aucmaxprice={1:f0}", url.EndsWith("?") ? "" : "&", MaxPrice);
			if (ItemState > 0)
				url += String.Format("{0}istatus={1}", url.EndsWith("?") ? "" : "&", ItemState);
			if (StoreState > 0)
				url += String.Format("{0}abatch={1}", url.EndsWith("?") ? "" : "&", StoreState);
			return url;
		}
		public String   GetUrl2()
		{
			// Padding with spaces lets an excluded term match at either end. For example, "camera
			// -junk" gives q "camera" and nq "junk"; only the first such term is split off.
			Match    match = Regex.Match(" " + Keyword + " ", @"\s-[\(（""]?(?<value>.+?)[""）\)]?\s");
			String   q = !match.Success ? Keyword : Keyword.Replace(match.Value.Trim(), String.Empty).Trim();
			String   nq = !match.Success ? String.Empty : match.Groups["value"].Value.Trim();
			var      list = GetUrlList(q, nq);
			return String.Join(",", list.ToArray());
		}
		public List<String> GetUrlList(String q, String nq)
		{
			var      list = new List<String>();
			// The first bracketed group is split on spaces outside quotes, and each piece replaces
			// the group before recursing. So "lens (canon nikon)" yields addresses for "lens
			// canon" and "lens nikon", and each further group multiplies the count.
			Match    match = Regex.Match(q, @"[\(（](?<value>.+?)[）\)]");
			if (match.Success)
			{
				var      splitter = new Regex(@"\s(?=(?:[^""]*""[^""]*"")*[^""]*$)");
				String   ors = match.Groups["value"].Value;
				foreach (String s in splitter.Split(ors))
				{
					String   query = q.Replace(match.Value, s.Trim('"'));
					var      rls = GetUrlList(query, nq);
					list.AddRange(rls);
				}
			}
			else
			{
				String   item = GetUrl(q, nq);
				list.Add(item);
			}
			return list;
		}
		public String   GetUrl(String q, String nq)
		{
			String   url = @"https://aucfree.com/search?o=t2";
			// Only year and month go into the address. Because this string is never empty, from
			// and to are always appended.
			String   date = String.Format("from={0:yyyy-MM}&to={1:yyyy-MM}", StartDate, EndDate);
			String   query = HttpUtility.UrlEncode(q);
			String   nquery = HttpUtility.UrlEncode(nq);
			String   seller = HttpUtility.UrlEncode(Seller);

			if (!String.IsNullOrEmpty(query))
				url += String.Format("{0}q={1}", url.EndsWith("?") ? "" : "&", query);
			if (!String.IsNullOrEmpty(nquery))
				url += String.Format("{0}nq={1}", url.EndsWith("?") ? "" : "&", nquery);
			if (!String.IsNullOrEmpty(Seller))
				url += String.Format("{0}seller={1}", url.EndsWith("?") ? "" : "&", seller);
			if (CategoryID > 1)
				url += String.Format("{0}c={1}", url.EndsWith("?") ? "" : "&", CategoryID);
			if (MinPrice > 0)
				url += String.Format("{0}l={1:f0}", url.EndsWith("?") ? "" : "&", MinPrice);
			if (MaxPrice > 0)
				url += String.Format("{0}u={1:f0}", url.EndsWith("?") ? "" : "&", MaxPrice);
			if (ItemState > 0)
				url += String.Format("{0}itemstatus={1}", url.EndsWith("?") ? "" : "&", ItemState == 1 ? "new" : "used");
			if (!String.IsNullOrEmpty(date))
				url += String.Format("{0}{1}", url.EndsWith("?") ? "" : "&", date);
			return url;
		}
		public Boolean  CheckUrl()
		{
			String   url = URL;
			// Paging parameters b and n are stripped, keeping the "?" before what follows them, and
			// the result is written back to URL before the scheme check.
			url = Regex.Replace(url, @"&b=\d+|(?<=\?)b=\d+&?", "");
			url = Regex.Replace(url, @"&n=\d+|(?<=\?)n=\d+&?", "");
			// Only the scheme plus at least one more character is required to pass.
			return Regex.Match(URL = url, @"^http(s)?://.+?").Success;
		}
		public SearchData Clone()
		{
			// Shallow copy of every field, including Filter and the date backing fields.
			return MemberwiseClone() as SearchData;
		}
		public String   GetStripText()
		{
			// Produces text like "[SearchID:5(Rev:2)]", followed by the names of the set filter
			// bits when any are set.
			String   info = String.Format("[SearchID:{0}(Rev:{1})]", ID, Rev);
			var      filterlist = new List<String>();
			if (FilterSpan)   filterlist.Add("期間");
			if (FilterSeller) filterlist.Add("出品者");
			if (FilterOption) filterlist.Add("その他");
			if (filterlist.Count > 0)
				info += String.Format(" (フィルタ:{0})", String.Join(",", filterlist.ToArray()));
			return info;
		}
		/// <summary>
		/// The defaults span the full allowed range, so a new search covers every date until
		/// narrowed.
		/// </summary>
		private DateTime startDate = SqlClass.MinDate;
		private DateTime endDate   = SqlClass.MaxDate;

		public SearchData()
		{

		}
		public SearchData(DataRow row) : base(row)
		{

		}
	}
}
