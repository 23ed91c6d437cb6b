/*
 * Defines the table behind the result list. It is a DataTable named "Query" whose fifteen typed
 * columns are all created in the constructor, so every row built for display has the same shape.
 */
using System;
using System.Data;

namespace VELREVAN_Appli
{
	/// <summary>
	/// 型指定された DataSet (一覧表示用)
	/// </summary>
	public partial class DataSet : System.Data.DataSet
	{
		/// <summary>
		/// 落札結果の一覧 (列名は QueryData のプロパティ名)
		/// </summary>
		public class QueryDataTable : DataTable
		{
			public QueryDataTable() : base("Query")
			{
				// Date is DateTime; Bids, Eva and Number are int; Price and TotalPrice are
				// decimal; the rest are strings. Values put into rows must convert to these types.
				Columns.Add("Date", typeof(DateTime));
				Columns.Add("WeekSpan", typeof(string));
				Columns.Add("AuctionID", typeof(string));
				Columns.Add("Title", typeof(string));
				Columns.Add("Category", typeof(string));
				Columns.Add("Seller", typeof(string));
				Columns.Add("StoreText", typeof(string));
				Columns.Add("ItemText", typeof(string));
				Columns.Add("Bids", typeof(int));
				Columns.Add("Bidder", typeof(string));
				Columns.Add("Eva", typeof(int));
				Columns.Add("Status", typeof(string));
				Columns.Add("Price", typeof(decimal));
				Columns.Add("Number", typeof(int));
				Columns.Add("TotalPrice", typeof(decimal));
			}
		}
	}
}
