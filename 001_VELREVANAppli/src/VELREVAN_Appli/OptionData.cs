/*
 * Holds the search filter options (item state, store state and price range) for one search ID. The
 * state codes are shown as labels from SearchData's arrays.
 */
using System;
using System.Data;
using Utilities;

namespace VELREVAN_Appli
{
	public class OptionData : BaseData
	{
		#region プロパティ

		public int ItemState { get; set; } = default;
		public int StoreState { get; set; } = default;
		public decimal MinPrice { get; set; } = default;
		public decimal MaxPrice { get; set; } = default;
		public int SearchID { get; set; } = default;
		/// <summary>
		/// The index is clamped to the array, so -1 shows the first label and any code past the end
		/// shows the last one.
		/// </summary>
		public string ItemText { get { return SearchData.ItemArray[Math.Max(0, Math.Min(SearchData.ItemArray.Length - 1, ItemState))]; } }
		public string StoreText { get { return SearchData.StoreArray[Math.Max(0, Math.Min(SearchData.StoreArray.Length - 1, StoreState))]; } }
		#endregion

		#region コンストラクタ

		public OptionData(int id)
		{
			SearchID = id;
		}

		public OptionData(DataRow row) : base(row) { }
		#endregion

		#region ToString

		//============================================================
		//		ToString関数
		//============================================================
		public override string ToString()
		{
			// Prices use the current culture's currency format, for example
			// "label:label:¥1,000-¥5,000".
			return string.Format("{0}:{1}:{2:c}-{3:c}", ItemText, StoreText, MinPrice, MaxPrice);
		}
		#endregion
	}
}
