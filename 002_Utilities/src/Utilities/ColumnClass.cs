/*
 * Holds one DataGridView column's layout (data property name, display order, visibility, header,
 * widths, fill mode, format, alignment) and moves it between a grid and XML. GetColumnList reads
 * the layout out of a grid, SetColumnList writes a list back onto a grid matched by data property
 * name, and Initialize combines them so a grid with no saved list keeps its designer layout.
 * Serialize and the two Deserialize methods store and load the list, from a file or from an
 * embedded resource.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.Serialization.Configuration;
using System.IO;
using System.Reflection;
using System.Text;

namespace Utilities
{
    public class ColumnClass : IComparable
    {
        public string Name { get; set; } = string.Empty;

        public int Index { get; set; } = 1;

        public bool Visible { get; set; } = true;

        public bool Output { get; set; } = true;

        public string Text { get; set; } = string.Empty;

        public int Width { get; set; } = 100;

        public int MaxWidth { get; set; } = 100;

        public int MinWidth { get; set; } = 100;

        public bool FillMode { get; set; } = false;

        public string Format { get; set; } = string.Empty;

        public DataGridViewContentAlignment Alignment { get; set; } = DataGridViewContentAlignment.NotSet;

        [XmlIgnore()]
        public int _Width
        {
            // In fill mode the grid sizes the column itself and MinWidth is the value that
            // matters, so _Width reads and writes MinWidth; otherwise it maps to Width. XmlIgnore
            // keeps it out of the XML because the same value is already stored under one of those
            // properties.
            get { return FillMode ? MinWidth : Width; }
            set { if (FillMode) { MinWidth = value; } else { Width = value; } }
        }

        public ColumnClass Clone()
        {
            // A shallow copy is enough to be independent because every property is a value type,
            // an enum or an immutable string.
            return this.MemberwiseClone() as ColumnClass;
        }

        public object[] GetObjects()
        {
            Type type = typeof(ColumnClass);
            List<object> list = new List<object>();

            // Reflection over all public instance properties, _Width included; null values are
            // dropped, which shortens the array.
            foreach (var pi in type.GetProperties())
            {
                object obj = pi.GetValue(this);
                if (obj != null) { list.Add(obj); }
            }
            return list.ToArray();
        }

        public string GetTextLine(string separator)
        {
            List<string> list = new List<string>();
            foreach (var value in this.GetObjects())
            {
                // Each value is wrapped in double quotes before joining, so with a tab separator a
                // value Code followed by 2 becomes "Code", a tab, then "2".
                list.Add(string.Format("\"{0}\"", value));
            }
            return string.Join(separator, list.ToArray());
        }

        public int CompareTo(object obj)
        {
            ColumnClass target = obj as ColumnClass;
            // A non-ColumnClass argument is treated as sorting after this instance; between
            // columns the order follows Index, the grid's display index.
            if (target == null) { return -1; }

            return this.Index.CompareTo(target.Index);
        }
        public override bool Equals(object obj)
        {
            ColumnClass target = obj as ColumnClass;
            if (target == null) { return false; }

            // Instance equality looks only at Name, whereas the static Equals overloads compare
            // every property through GetTextLine.
            return string.Equals(this.Name, target.Name);
        }

        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return this.Text; }

        public static List<ColumnClass> Initialize(DataGridView dataGridView, ref List<ColumnClass> list)
        {
            // A null or empty list is replaced by the grid's own layout, and the ref parameter
            // hands that new list back to the caller as well as the return value.
            if (list == null || list.Count == 0)
            {
                list = GetColumnList(dataGridView);
            }
            SetColumnList(dataGridView, list);

            return list;
        }

        public static List<ColumnClass> GetColumnList(DataGridView dataGridView)
        {
            List<ColumnClass> list = new List<ColumnClass>();
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                // Name comes from DataPropertyName, the key SetColumnList matches on; MaxWidth and
                // Output are not read from the grid and keep their defaults.
                ColumnClass cc = new ColumnClass()
                {
                    Name = column.DataPropertyName,
                    Index = column.DisplayIndex,
                    Visible = column.Visible,
                    Text = column.HeaderText,
                    Width = column.Width,
                    MinWidth = column.MinimumWidth,
                    FillMode = (column.AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill),
                };

                // Format and Alignment are read only when the column has its own style, otherwise
                // they stay empty and NotSet.
                if (column.HasDefaultCellStyle)
                {
                    cc.Format = column.DefaultCellStyle.Format;
                    cc.Alignment = column.DefaultCellStyle.Alignment;
                }

                list.Add(cc);
            }
            return list;
        }

        public static void SetColumnList(DataGridView dataGridView, List<ColumnClass> list)
        {
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                // First entry whose Name matches the column's DataPropertyName; columns without an
                // entry keep their current settings, and list entries without a column are
                // ignored.
                ColumnClass cc = list.Find(x => string.Equals(x.Name, column.DataPropertyName));
                if (cc != null)
                {
                    column.DisplayIndex = cc.Index;
                    column.Visible = cc.Visible;
                    column.HeaderText = cc.Text;
                    column.Width = cc.Width;
                    column.MinimumWidth = cc.MinWidth;
                    // Fill lets the grid compute the displayed width, with MinimumWidth as its
                    // lower bound; None keeps the Width set above.
                    column.AutoSizeMode = (cc.FillMode ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.None);
                    // A style is created when missing so the format and alignment below take
                    // effect; NullValue null makes null cells display nothing.
                    if (!column.HasDefaultCellStyle) { column.DefaultCellStyle = new DataGridViewCellStyle(); }
                    column.DefaultCellStyle.Format = cc.Format;
                    column.DefaultCellStyle.Alignment = cc.Alignment;
                    column.DefaultCellStyle.NullValue = null;
                }
            }
        }

        public static bool Equals(object obj1, object obj2)
        {
            ColumnClass target1 = obj1 as ColumnClass;
            ColumnClass target2 = obj2 as ColumnClass;
            // Returns false if either argument is null or not a ColumnClass, so two nulls are not
            // equal.
            if (target1 == null || target2 == null) { return false; }

            // Resolves to the ColumnClass overload below, which compares full text lines.
            return Equals(target1, target2);
        }

        public static bool Equals(ColumnClass data1, ColumnClass data2)
        {
            const string separator = "\t";
            // Equality means every property's quoted text matches, e.g. two columns differing only
            // in Width are not equal.
            string string1 = data1.GetTextLine(separator);
            string string2 = data2.GetTextLine(separator);

            return string.Equals(string1, string2);
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        public static int Serialize(string file, List<ColumnClass> list)
        {
            var serializer = new XmlSerializer(typeof(List<ColumnClass>));
            using (var sw = new StreamWriter(file, false, new UTF8Encoding(false)))
            {
                serializer.Serialize(sw, list);
                sw.Close();
            }
            // Returns 1 on success; write errors propagate as exceptions rather than a different
            // return value.
            return 1;
        }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        public static List<ColumnClass> Deserialize()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<ColumnClass>));
            // Looks up an XML list embedded in the executing assembly; if no resource of this name
            // exists the result is an empty list, not an error.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("VELREVAN_Appli.Resources.ColumnList.xml"))
            {
                if (stream == null)
                {
                    return new List<ColumnClass>();
                }
                using (var sr = new StreamReader(stream))
                {
                    var obj = serializer.Deserialize(sr) as List<ColumnClass>;
                    sr.Close();
                    // A null result is turned into an exception, so callers get a list or an
                    // exception.
                    if (obj == null) { throw new Exception(); }
                    return obj;
                }
            }
        }
        public static List<ColumnClass> Deserialize(string file)
        {
            var serializer = new XmlSerializer(typeof(List<ColumnClass>));
            // The file must exist; a missing file or malformed XML throws from here or from
            // Deserialize.
            using (var sr = new StreamReader(file, new UTF8Encoding(false)))
            {
                var obj = serializer.Deserialize(sr) as List<ColumnClass>;
                sr.Close();
                if (obj == null) { throw new Exception(); }
                return obj;
            }
        }
    }
}
