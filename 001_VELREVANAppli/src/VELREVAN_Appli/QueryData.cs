/*
 * Holds one auction result row from a search run. It adds derived values for total price,
 * condition labels and the calendar week that the row's Date falls in. The static helpers convert
 * between these objects and DataTable rows, and read or write a list as UTF-8 XML. Week boundaries
 * depend on the shared StartOfWeek setting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Utilities;
using System.Xml.Serialization;
using System.Drawing.Drawing2D;
using System.IO;

namespace VELREVAN_Appli
{
	[Serializable]
	public class QueryData : BaseData, IComparable
	{
		#region プロパティ

		/// <summary>
		/// Static, so changing it shifts Span, WeekSpan and Week for every instance at once.
		/// </summary>
		public static int StartOfWeek { get; set; }
		public int SearchID { get; set; } = default;
		public int SearchRev { get; set; } = default;
		public string AuctionID { get; set; } = string.Empty;
		public DateTime Date { get; set; } = SqlClass.MinDate;
		public string Category { get; set; } = string.Empty;
		public int CategoryID { get; set; } = default;
		public string Title { get; set; } = string.Empty;
		public string Seller { get; set; } = string.Empty;
		public string Bidder { get; set; } = string.Empty;
		public int Bids { get; set; } = default;
		public string Status { get; set; } = string.Empty;
		public int ItemState { get; set; } = default;
		public int StoreState { get; set; } = default;
		public int Eva { get; set; } = default;
		public decimal Price { get; set; } = default;
		public int Number { get; set; } = default;
		/// <summary>
		/// For example, Price 1200 and Number 3 give 3600.
		/// </summary>
		public decimal TotalPrice { get { return Price * Number; } }
		/// <summary>
		/// Same clamping as OptionData: codes outside the array show the first or last label.
		/// </summary>
		public string ItemText { get { return SearchData.ItemArray[Math.Max(0, Math.Min(SearchData.ItemArray.Length - 1, ItemState))]; } }
		public string StoreText { get { return SearchData.StoreArray[Math.Max(0, Math.Min(SearchData.StoreArray.Length - 1, StoreState))]; } }
		/// <summary>
		/// For example "03/04(Mon)-03/10(Sun)"; the day names follow the current culture.
		/// </summary>
		public string Span { get { return string.Format("{0:MM/dd(ddd)}-{1:MM/dd(ddd)}", StartDate, EndDate); } }
		public string WeekSpan { get { return string.Format("[{0:D2}]{1}", Week, Span); } }
		public int Year { get { return Date.Year; } }
		public int Month { get { return Date.Month; } }
		/// <summary>
		/// Week counts from the week's end date: DayOfYear 1 to 7 is week 1, and 8 gives (8+6)/7 =
		/// 2.
		/// </summary>
		public int Week { get { return (int)((EndDate.DayOfYear + 6) / 7.0); } }
		/// <summary>
		/// C# % keeps the sign of the dividend, so the result is 0 to -6 when StartOfWeek is 0 to
		/// 6. With StartOfWeek 0 (Sunday) and a Wednesday date, (0-3-7)%7 = -3 steps back to
		/// Sunday; a Sunday date gives (0-0-7)%7 = 0.
		/// </summary>
		private int StartOffset { get { return (StartOfWeek - (int)Date.DayOfWeek - 7) % 7; } }
		private DateTime StartDate { get { return Date.AddDays(StartOffset).Date; } }
		private DateTime EndDate { get { return StartDate.AddDays(6); } }

		#endregion

		#region コンストラクタ

		public QueryData() { }

		public QueryData(DataRow row) : base(row) { }
		#endregion

		#region 比較/判定

		//============================================================
		//		CompareTo関数
		//============================================================
		public int CompareTo(object obj)
		{
			var data = obj as QueryData;
			if (null == data) { return -1; }

			// Orders rows by Date only.
			return DateTime.Compare(Date, data.Date);
		}

		//============================================================
		//		Equals関数
		//============================================================
		public override bool Equals(object obj)
		{
			// Two rows with the same Date are equal even when their auctions differ. GetHashCode
			// also uses Date, so the two agree.
			return CompareTo(obj) == 0;
		}

		//============================================================
		//		GetHashCode関数
		//============================================================
		public override int GetHashCode()
		{
			return Date.GetHashCode();
		}

		//============================================================
		//		ToString関数
		//============================================================
		public override string ToString()
		{
			return string.Format("[{0}({1})]{2}", SearchID, SearchRev, AuctionID);
		}
		#endregion

		#region AuctionDataクラス取得用メソッド

		//============================================================
		//		GetQueryList関数
		//============================================================
		public static List<QueryData> GetQueryList(DataTable table)
		{
			// Each row is loaded through BaseData's DataRow constructor.
			var ret = new List<QueryData>();
			foreach (DataRow row in table.Rows)
			{
				var query = new QueryData(row);
				ret.Add(query);
			}
			return ret;
		}

		//============================================================
		//		GetDataTable関数
		//============================================================
		public static DataSet.QueryDataTable GetDataTable(List<QueryData> list)
		{
			var table = new DataSet.QueryDataTable();
			foreach (var data in list)
			{
				// AppendRow, inherited from BaseData, adds each item as a new row of the typed
				// table.
				data.AppendRow(table);
			}
			return table;
		}

		//============================================================
		//		Serialize関数
		//============================================================
		public static void Serialize(string file, List<QueryData> list)
		{
			Type[] types = { typeof(BaseData) };

			var serializer = new XmlSerializer(typeof(List<QueryData>), types);
			// The file is overwritten and written as UTF-8 without a byte order mark, matching
			// Deserialize.
			using (var sw = new StreamWriter(path: file, append: false, encoding: new UTF8Encoding(false)))
			{
				serializer.Serialize(sw, list);
			}
		}

		//============================================================
		//		Deserialize関数
		//============================================================
		public static List<QueryData> Deserialize(string file)
		{
			Type[] types = { typeof(BaseData) };

			var serializer = new XmlSerializer(typeof(List<QueryData>), types);
			using (var sr = new StreamReader(path: file, encoding: new UTF8Encoding(false)))
			{
				return serializer.Deserialize(sr) as List<QueryData>;
			}
		}
		#endregion
	}
}
