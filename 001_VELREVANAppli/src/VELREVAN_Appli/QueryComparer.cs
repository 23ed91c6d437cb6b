/*
 * Sorts QueryData rows by the value of a named property, in the direction given by SortDirection.
 * This lets a list or grid column be sorted by its property name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VELREVAN_Appli
{
	public class QueryComparer : IComparer<QueryData>
	{
		#region プロパティ

		private string sortProperty = string.Empty;
		private bool ascending = true;
		private SortOrder order = SortOrder.Ascending;

		public string SortProperty { get { return sortProperty; } set { sortProperty = value; } }
		public SortOrder SortDirection { get { return order; } set { order = value; } }

		#endregion

		#region 比較処理

		//============================================================
		//		比較処理
		//============================================================
		public int Compare(QueryData x, QueryData y)
		{
			// SortOrder.None is treated as ascending; descending is done by swapping the
			// arguments.
			return (order == SortOrder.Ascending || order == SortOrder.None) ? CompareCore(x, y) : CompareCore(y, x);
		}

		//============================================================
		//		比較処理
		//============================================================
		private int CompareCore(QueryData x, QueryData y)
		{
			var a = x.GetValue(sortProperty);
			var b = y.GetValue(sortProperty);

			// A null value sorts before any non-null value.
			if (null == a && null == b) { return 0; }
			else if (null == a) { return -1; }
			else if (null == b) { return 1; }

			var c = a as IComparable;
			// If the value does not implement IComparable, every pair compares equal, so the order
			// is left to the sort routine.
			return (null == c) ? 0 : c.CompareTo(b) * ((ascending) ? 1 : -1);
		}
		#endregion

	}
}
