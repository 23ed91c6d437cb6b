/*
 * Turns a downloaded comma-separated category file into a linked tree of CategoryData objects and
 * stores that tree as XML. Download saves the file, and GetList then reads it row by row. GetList
 * reuses the previous row's parent while consecutive rows share the same parent path. When the
 * path changes, GetData rebuilds the ancestor chain from a search page. A second pass then writes
 * each node's ParentID and ChildrenText from the in-memory links. Serialize and Deserialize
 * persist the flat list; Parent and Children are not written, so only the ID text fields survive a
 * round trip.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Net;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Linq;

namespace VELREVAN_Appli
{
	/// <summary>
	/// One category node; equality is by ID, while sort order is by FullName.
	/// </summary>
	[Serializable]
	public class CategoryData : BaseData, IComparable
	{
		public int ID { get; set; } = default;
		public int Rank { get; set; } = default;
		public int ParentID { get; set; } = default;
		public bool IsLast { get; set; } = default;
		public string FullName { get; set; } = string.Empty;
		public string Name { get; set; } = string.Empty;
		public string ChildrenText { get; set; } = string.Empty;

		[XmlIgnore]
		public CategoryData Parent { get; set; } = default;
		[XmlIgnore]
		public List<CategoryData> Children { get; set; } = new List<CategoryData>();
		[XmlIgnore]
		private static Encoding enc = Encoding.GetEncoding("Shift-JIS");
		#region コンストラクタ

		public CategoryData() { }

		public CategoryData(DataRow row) : base(row) { }

		/// <summary>
		/// ParentID and ChildrenText are left at their defaults here; GetList fills them in its
		/// second pass.
		/// </summary>
		public CategoryData(CategoryData parent, int id, string full, string name,
							int rank, bool isLast)
		{
			Parent = parent;
			ID = id;
			FullName = full;
			Name = name;
			Rank = rank;
			IsLast = isLast;
		}

		#endregion

		#region 比較/判定

		//============================================================
		//		CompareTo関数
		//============================================================
		public int CompareTo(object obj)
		{
			// Sorts by FullName; any other kind of object sorts before this one.
			var data = obj as CategoryData;
			if (null == data) { return -1; }

			return string.Compare(FullName, data.FullName);
		}

		//============================================================
		//		Equals関数
		//============================================================
		public override bool Equals(object obj)
		{
			var data = obj as CategoryData;
			if (null == data) { return false; }

			// Only ID is compared, so the Contains and IndexOf calls in GetList and GetData find
			// an existing node by ID even when its names differ.
			return (ID == data.ID);
		}

		//============================================================
		//		GetHashCode関数
		//============================================================
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		//============================================================
		//		ToString関数
		//============================================================
		public override string ToString()
		{
			// ID is zero-padded to ten digits, so ID 123 with FullName "X" gives "[0000000123]X".
			return string.Format("[{0:D10}]{1}", ID, FullName);
		}
		#endregion

		#region カテゴリデータクラス取得用メソッド

		//============================================================
		//		Serialize関数
		//============================================================
		public static void Serialize(string file, List<CategoryData> list)
		{
			Type[] types = { typeof(BaseData) };

			var serializer = new XmlSerializer(typeof(List<CategoryData>), types);
			// The file is overwritten and written as UTF-8 without a byte order mark, matching the
			// reader in Deserialize.
			using (var sw = new StreamWriter(path: file, append: false, encoding: new UTF8Encoding(false)))
			{
				// シリアル化情報を XML ファイルに出力する
				serializer.Serialize(sw, list);
			}
		}

		//============================================================
		//		Deserialize関数
		//============================================================
		public static List<CategoryData> Deserialize(string file)
		{
			Type[] types = { typeof(BaseData) };

			var serializer = new XmlSerializer(typeof(List<CategoryData>), types);
			using (var sr = new StreamReader(path: file, encoding: new UTF8Encoding(false)))
			{
				// XML ファイルから文字列としてデータを読み込む
				return serializer.Deserialize(sr) as List<CategoryData>;
			}
		}

		//============================================================
		//		Download関数
		//============================================================
		public static void Download(string url, string file)
		{
			// Any old file is removed first, so a failed download does not leave stale data under
			// the same name.
			if (File.Exists(file))
			{
				File.Delete(file);
			}
			using (var wc = new WebClient { Encoding = enc })
			{
				wc.DownloadFile(url, file);
			}
		}

		//============================================================
		//		GetList関数
		//============================================================
		public static List<CategoryData> GetList(BackgroundWorker worker, string file)
		{
			var list = new List<CategoryData>();
			CategoryData parent = null;

			var txts = File.ReadAllLines(path: file, encoding: enc);
			// Starts at index 1, so the first line of the file is never parsed.
			for (int i = 1; i < txts.Length; i++)
			{
				{
					// For a 1001-line file, row 500 reports (int)(500 * 100.0 / 1001) = 49
					// percent.
					var rate = (int)((i) * 100.0 / txts.Length);
					var state = string.Format("カテゴリデータを取得しています。{0:#,0}/{1:#,0}", i, txts.Length);
					worker.ReportProgress(rate, state);
				}
				if(worker.CancellationPending) { break; }

				var columns = txts[i].Split(',');
				if (columns.Length > 1)
				{
					// A non-numeric first column leaves id at 0.
					int.TryParse(columns[0], out int id);
					var full = "すべての" + columns[1].Trim();
					var cols = full.Split('>');
					// Split always returns at least one element, so name is the text after the
					// last '>'. For "X > Y > Z", name is "Z".
					var name = (cols.Length < 1 ? full : cols[cols.Length - 1]).Trim();
					// Drops the name plus the two characters before it, i.e. the " >" separator;
					// for "A > B" the parent is "A", and a top-level row with no separator has none.
					var parentName = full.Substring(0, Math.Max(0, full.Length - name.Length - 2)).Trim();

					// A new chain is fetched only when this row's parent path differs from the
					// cached parent's FullName. GetData is given the row's own id; its result, or
					// null on failure, becomes the parent.
					if (null == parent || !string.Equals(parentName, parent.FullName))
					{
						parent = GetData(list: ref list, id, name);
					}
					// Rank is the number of '>'-separated levels in the full name, and rows from
					// the file are marked as last.
					var data = new CategoryData(parent, id, full, name, cols.Length, true);
					if(null != parent && !parent.Children.Contains(data))
						{ parent.Children.Add(data); }
					list.Add(data);

					if(worker.CancellationPending) { break; }
				}
			}
			// On cancellation the list is returned without ParentID or ChildrenText being filled.
			if(worker.CancellationPending) { return list; }

			for (int i = 0; i < list.Count; i++)
			{
				{
					var rate = (int)((i + 1) * 100.0 / list.Count);
					var state = string.Format("カテゴリデータを構成しています。{0:#,0}/{1:#,0}", i, list.Count);
					worker.ReportProgress(rate, state);
				}
				var data = list[i];

				var childList = new List<string>();
				foreach (var cat in data.Children)
				{
					childList.Add(cat.ID.ToString());
				}
				// A node with no parent gets ParentID 0; children with IDs 12 and 34 give
				// ChildrenText "12,34".
				data.ParentID = (null == data.Parent) ? 0 : data.Parent.ID;
				data.ChildrenText = string.Join(",", childList.ToArray());
				if(worker.CancellationPending) { break; }
			}
			return list;
		}

		//============================================================
		//		GetData関数
		//============================================================
		public static CategoryData GetData(ref List<CategoryData> list, int id, string name)
		{
			try
			{
				// Fetches the search page for this category and reads the breadcrumb links inside
				// the CategoryTree__items list.
				var url = string.Format("https://auctions.yahoo.co.jp/search/search?auccat={0}&tab_ex=commerce&ei=utf-8&aq=-1&oq=&sc_i=&exflg=1&p=dummy&x=0&y=0&fixed=0", id);

				using (var wc = new WebClient { Encoding = Encoding.UTF8 })
				{
					var html = wc.DownloadString(url);
					var m1 = Regex.Match(html, "<ul.+?class=\"CategoryTree__items\".*?>(?<text>(?:.|\n)+?)</ul>");
					var text = m1.Groups["text"].Value;

					CategoryData parent = null;
					var full = string.Empty;
					var m2 = Regex.Matches(text, "<a.*?;pos:(?<id>.+?)\".*?>(?<name>.+?)</a>");
					// The last link is skipped, so the chain stops one level above the requested
					// category. If there are fewer than two links, null is returned.
					for (int i = 0; i < m2.Count - 1; i++)
					{
						int.TryParse(m2[i].Groups["id"].Value, out int _id);
						// The first link is given a fixed root name, and later names are joined
						// with " > " to build FullName.
						var _name = (0 == i) ? "すべてのオークション" : m2[i].Groups["name"].Value.Trim();
						full = (0 == i) ? _name : full + " > " + _name;

						// Ancestors fetched here get Rank equal to their depth, starting at 0, and
						// are not marked as last.
						var data = new CategoryData(parent, _id, full, _name, i, false);

						if(null != parent && !parent.Children.Contains(data))
								{ parent.Children.Add(data); }
						// An ancestor already in the list, matched by ID, is reused instead of
						// added again, so shared chains are not duplicated.
						var index = list.IndexOf(data);
						parent = (-1 != index) ? list[index] : data;
						if (-1 == index) { list.Add(data); }
					}
					return parent;
				}
			}
			catch
			{
				// Any network or parse error yields null, and the caller then adds the row with no
				// parent.
				return null;
			}
		}
		#endregion
	}
}
