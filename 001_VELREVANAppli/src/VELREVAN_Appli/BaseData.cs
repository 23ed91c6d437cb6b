/*
 * Copies values between ADO.NET data rows and objects of derived classes by matching column names
 * to instance fields or properties through reflection. The DataRow constructor passes each column
 * to SetValue and turns DBNull into null. AppendRow does the reverse through GetValue and turns
 * null back into DBNull. Columns with no matching member are ignored on read and stored as DBNull
 * on write.
 */
using System;
using System.Reflection;
using System.Data;

namespace VELREVAN_Appli
{
    public abstract class BaseData
    {
        #region 【コンストラクタ】

        public BaseData()
        {
        }

        public BaseData(DataRow row)
        {
            foreach (DataColumn column in row.Table.Columns)
            {
                string name = column.ColumnName;
                // DBNull becomes null so members receive null rather than a DBNull object, and
                // SetValue silently ignores a column with no matching member.
                object value = row[name] == DBNull.Value ? null : row[name];
                this.SetValue(name, value);
            }
        }

        #endregion 【コンストラクタ】

        #region 【オブジェクト→テーブル】

        /// <summary>
        /// テーブルオブジェクトの各列に、同名のプロパティ or フィールドの値を格納した行を追加。<para/>
        /// ※オブジェクトに該当プロパティ or フィールドがない場合はDBNullを格納。
        /// </summary>
        /// <param name="table">テーブルオブジェクト</param>
        /// <returns>テーブルオブジェクトに挿入した行オブジェクト</returns>
        public DataRow AppendRow(DataTable table)
        {
            DataRow row = table.NewRow();

            foreach (DataColumn column in table.Columns)
            {
                string name = column.ColumnName;
                object value = this.GetValue(name);
                // A missing member and a member holding null both give null from GetValue, so both
                // end up as DBNull in the row.
                row[name] = value ?? DBNull.Value;
            }

            table.Rows.Add(row);

            return row;
        }
        #endregion 【オブジェクト→テーブル】


        #region 【リフレクション】

        /// <summary>
        /// オブジェクトに指定したプロパティ or フィールドの値を返す。<para/>
        /// ※オブジェクトに該当プロパティ or フィールドがない場合はnullを返す。
        /// </summary>
        /// <param name="name">プロパティ or フィールドの名称</param>
        /// <returns>オブジェクトに格納された値</returns>
        public object GetValue(string name)
        {
            Type type = this.GetType();
            BindingFlags flag = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            // The field is tried first; if it exists but holds null, lookup falls through to a
            // property of the same name.
            FieldInfo field = type.GetField(name, flag);
            if (field != null)
            {
                object value = field.GetValue(this);
                if (value != null)
                {
                    return value;
                }
            }

            PropertyInfo property = type.GetProperty(name, flag);
            if (property != null)
            {
                object value = property.GetValue(this);
                if (value != null)
                {
                    return value;
                }
            }

            return null;
        }

        /// <summary>
        /// オブジェクトに指定したプロパティ or フィールドの値を格納。<para/>
        /// ※オブジェクトに該当プロパティ or フィールドがない場合は何もしない。
        /// </summary>
        /// <param name="name">プロパティ or フィールドの名称</param>
        /// <param name="value">格納する値</param>
        public void SetValue(string name, object value)
        {
            Type type = this.GetType();
            BindingFlags flag = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            // There is no early return, so when a field and a property share the name, both are
            // written.
            FieldInfo field = type.GetField(name, flag);
            if (field != null)
            {
                field.SetValue(this, value);
            }

            PropertyInfo property = type.GetProperty(name, flag);
            // A property without a setter is skipped instead of throwing.
            if (property != null && property.CanWrite)
            {
                property.SetValue(this, value);
            }
        }

        #endregion 【リフレクション】
    }
}
