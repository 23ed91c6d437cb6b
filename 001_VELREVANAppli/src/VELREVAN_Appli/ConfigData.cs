/*
 * Holds one typed settings record that is loaded from a DataRow, or built from user or license
 * information. The UserInfo and LicenseData constructors pack that object into Name, Text and
 * Date. GetUserInfo and GetLicenseData unpack it from the same fields. Records sort by type, then
 * newest date first, then name, text and value.
 */
using System;
using System.Data;
using Utilities;

namespace VELREVAN_Appli
{
	public class ConfigData : BaseData, IComparable
	{
		#region プロパティ

		public int ID { get; set; } = default;
		public int Value { get; set; } = default;
		public string Type { get; set; } = string.Empty;
		/// <summary>
		/// SqlClass.MinDate stands for "no date" until a constructor or DataRow sets one.
		/// </summary>
		public DateTime Date { get; set; } = SqlClass.MinDate;
		public string Name { get; set; } = string.Empty;
		public string Text { get; set; } = string.Empty;
		public int SearchID { get; set; } = default;
		public int SearchRev { get; set; } = default;

		#endregion

		#region コンストラクタ

		public ConfigData(string type) { Type = type; }

		public ConfigData(int id, string type, string name) : this(type)
		{
			ID = id;
			Name = name;
		}

		public ConfigData(int id, string type, string name, string text, int value)
										: this(id, type, name)
		{
			Text = text;
			Value = value;
		}

		public ConfigData(int id, string type, string name, DateTime date)
										: this(id, type, name)
		{
			Date = date;
		}

		public ConfigData(DataRow row) : base(row) { }
		#endregion

		#region User情報対応

		/// <summary>
		/// The user's ID goes into Name and its text form into Text; GetUserInfo reads them back in
		/// the same way.
		/// </summary>
		public ConfigData(UserInfo data)
		{
			Type = "UserInfo";
			Name = data.ID;
			Text = data.GetTextValue();
			Date = SqlClass.GetDateTime(data.LoginDate);
		}

		public UserInfo GetUserInfo()
		{
			var ui = new UserInfo(Name, string.Empty);
			ui.SetTextValue(Text);
			return ui;
		}
		#endregion

		#region LICENSE情報対応

		/// <summary>
		/// License records use the fixed ID 101 and name "CryptData", with the encrypted text held
		/// in Text.
		/// </summary>
		public ConfigData(LicenseData data)
		{
			ID = 101;
			Type = "LicenseInfo";
			Name = "CryptData";
			Text = data.GetCryptText();
			Date = SqlClass.GetDateTime(data.FirstDate);
		}

		public LicenseData GetLicenseData()
		{
			var ui = new LicenseData();
			ui.SetCryptText(Text);
			return ui;
		}
		#endregion

		#region 比較/判定

		//============================================================
		//		CompareTo関数
		//============================================================
		public int CompareTo(object obj)
		{
			var data = obj as ConfigData;
			if (null == data) { return -1; }

			var ret = string.Compare(Type, data.Type);
			if (0 != ret) { return ret; }

			// The date comparison is negated, so within one Type the later record sorts first.
			ret = -DateTime.Compare(Date, data.Date);
			if (0 != ret) { return ret; }

			ret = string.Compare(Name, data.Name);
			if (0 != ret) { return ret; }

			ret = string.Compare(Text, data.Text);
			if (0 != ret) { return ret; }

			ret = Value - data.Value;
			if (0 != ret) { return ret; }

			return 0;
		}

		//============================================================
		//		Equals関数
		//============================================================
		public override bool Equals(object obj)
		{
			var data = obj as ConfigData;
			if (null == data) { return false; }

			// Only ID is compared, so records that differ in every other field still count as
			// equal if their IDs match.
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
			return string.Format("{0}", Name);
		}
		#endregion
	}
}
