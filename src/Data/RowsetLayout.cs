using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using ValroVex.OS;

namespace ValroVex.Data
{
    /// <summary>
    /// Display settings of the columns of a rowset (position, width, visibility), kept by column
    /// name so they outlive a reload of the table schema. Several layouts share one XML file, each
    /// under its own Name.
    /// </summary>
    public class RowsetLayout : IEnumerable<IColumnLayout>
    {
        #region declarations
        private const string _Layouts = "Layouts";
        private const string _Layout = "Layout";
        private const string _Column = "Column";
        private const string _Name = "Name";
        private const string _Position = "Position";
        private const string _WidthType = "WidthType";
        private const string _Width = "Width";
        private const string _Visible = "Visible";

        private readonly Dictionary<string, ColumnLayout> m_columns =
            new Dictionary<string, ColumnLayout>(StringComparer.OrdinalIgnoreCase);
        #endregion

        #region constructors
        /// <summary>
        /// OnInit runs here, once the rowset is known.
        /// </summary>
        public RowsetLayout(Rowset rowset)
        {
            Rowset = rowset ?? throw new ArgumentNullException(nameof(rowset));
            OnInit();
        }

        public RowsetLayout(Rowset rowset, PathItem file, string name) : this(rowset)
        {
            FilePath = file;
            Name = name;
        }
        #endregion

        #region properties
        protected Rowset Rowset { get; }

        /// <summary>
        /// The XML file holding the layouts.
        /// </summary>
        public PathItem FilePath { get; set; }

        /// <summary>
        /// The name of this layout inside the file.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The layout of the column, created with default settings on first use.
        /// </summary>
        public IColumnLayout this[DataColumn column] => column != null ? this[column.ColumnName] : null;

        public IColumnLayout this[string column]
        {
            get
            {
                if (column.IsNullOrEmpty(true)) return null;
                if (!m_columns.TryGetValue(column, out ColumnLayout layout))
                    m_columns.Add(column, layout = new ColumnLayout(this, column));
                return layout;
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Back to default settings for every column.
        /// </summary>
        public void Clear()
        {
            m_columns.Clear();
        }

        /// <summary>
        /// Reads the settings saved under Name; without a file or a saved layout the defaults stay.
        /// OnLoad follows a successful read.
        /// </summary>
        public bool Load()
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    Clear();
                    if (FilePath.FileExists())
                    {
                        XElement layout = FindLayout(XDocument.Load((string)FilePath));
                        if (layout != null)
                            foreach (XElement xc in layout.Elements(_Column))
                            {
                                var column = (ColumnLayout)this[(string)xc.Attribute(_Name)];
                                if (column == null) continue;
                                column.Read(xc);
                            }
                    }
                    OnLoad();
                    return true;
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex, (string)FilePath);
                return false;
            }
        }

        /// <summary>
        /// Writes the settings under Name, keeping the other layouts of the file.
        /// </summary>
        public bool Save()
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    if (!FilePath.IsSet) throw new InvalidOperationException("File del layout non specificato");
                    XDocument doc = FilePath.FileExists() ? XDocument.Load((string)FilePath) : null;
                    if (doc?.Root == null || doc.Root.Name != _Layouts)
                        doc = new XDocument(new XElement(_Layouts));
                    FindLayout(doc)?.Remove();
                    var layout = new XElement(_Layout, new XAttribute(_Name, Name ?? ""));
                    foreach (ColumnLayout column in m_columns.Values)
                        layout.Add(column.Write());
                    doc.Root.Add(layout);
                    FilePath.CreateParentDirectory();
                    doc.Save((string)FilePath);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex, (string)FilePath);
                return false;
            }
        }

        private XElement FindLayout(XDocument doc)
        {
            return doc.Root?.Elements(_Layout).FirstOrDefault(_e => ((string)_e.Attribute(_Name) ?? "").EqualsNoCase(Name ?? ""));
        }

        /// <summary>
        /// Called by the constructor, to set FilePath and Name.
        /// </summary>
        protected virtual void OnInit()
        {
        }

        /// <summary>
        /// Called after Load has read the file, to adjust the settings read.
        /// </summary>
        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// The layouts of the columns of the rowset, in table order.
        /// </summary>
        public IEnumerator<IColumnLayout> GetEnumerator()
        {
            foreach (DataColumn column in Rowset.Columns)
                yield return this[column];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        #endregion

        #region ColumnLayout
        private sealed class ColumnLayout : IColumnLayout
        {
            private readonly RowsetLayout m_owner;
            private readonly string m_name;
            private int m_position = -1;

            public ColumnLayout(RowsetLayout owner, string name)
            {
                m_owner = owner;
                m_name = name;
                IsVisible = true;
            }

            public DataColumn Column
            {
                get
                {
                    DataColumnCollection columns = m_owner.Rowset.Columns;
                    return columns.Contains(m_name) ? columns[m_name] : null;
                }
            }

            /// <summary>
            /// The longest text among the caption and the values of the column, cut to maxLength.
            /// </summary>
            public string MaxValueSample(int maxLength = 20)
            {
                DataColumn column = Column;
                string sample = column?.Caption ?? m_name;
                if (column != null)
                    foreach (DataRow row in m_owner.Rowset.Table.Rows)
                    {
                        if (sample.Length >= maxLength) break;
                        if (row.RowState == DataRowState.Deleted) continue;
                        string text = row[column].ToString();
                        if (text.Length > sample.Length) sample = text;
                    }
                return sample.Length > maxLength ? sample.Substring(0, maxLength) : sample;
            }

            /// <summary>
            /// The display position; the table ordinal until one is set.
            /// </summary>
            public int Position
            {
                get { return m_position >= 0 ? m_position : (Column?.Ordinal ?? 0); }
                set { m_position = value; }
            }

            /// <summary>
            /// As HorizontalAlignment: 0 left (text), 1 right (numbers and dates), 2 center (flags).
            /// </summary>
            public int Alignment
            {
                get
                {
                    switch (Column.GetDataTypeKind())
                    {
                        case TypeKind.Numeric:
                        case TypeKind.DateTime:
                            return 1;
                        case TypeKind.Boolean:
                            return 2;
                        default:
                            return 0;
                    }
                }
            }

            public ColumnLayoutWidthType WidthType { get; set; }
            public bool IsAutoWidth => WidthType == ColumnLayoutWidthType.Auto;
            public bool IsFillWidth => WidthType == ColumnLayoutWidthType.Fill;
            public bool IsManualWidth => WidthType == ColumnLayoutWidthType.Manual;
            public int Width { get; set; }
            public bool IsVisible { get; set; }

            public void Read(XElement xc)
            {
                m_position = (int?)xc.Attribute(_Position) ?? -1;
                WidthType = ((string)xc.Attribute(_WidthType)).ToAny().To(ColumnLayoutWidthType.Auto);
                Width = (int?)xc.Attribute(_Width) ?? 0;
                IsVisible = (bool?)xc.Attribute(_Visible) ?? true;
            }

            public XElement Write()
            {
                var xc = new XElement(_Column, new XAttribute(_Name, m_name));
                if (m_position >= 0) xc.Add(new XAttribute(_Position, m_position));
                xc.Add(new XAttribute(_WidthType, WidthType.ToString()));
                xc.Add(new XAttribute(_Width, Width));
                xc.Add(new XAttribute(_Visible, IsVisible));
                return xc;
            }
        }
        #endregion
    }
}
