// STUB - replacement of the COM interop assembly of "Microsoft ADO Ext. for DDL and Security"
// (ADOX, msadox.dll), which no package registry serves. It declares only the members that
// src/DB/DatabaseJet.cs and src/DB/DatabaseManagerJet.cs call, late bound through IDispatch by
// member name (see ADODB.DispatchObject): on Windows with the Jet OLE DB provider they drive the
// real ADOX objects; elsewhere creating a Catalog throws and the Jet paths end in their own error
// handling. Enum values are those of the ADOX type library.
using System;
using System.Collections;
using System.Collections.Generic;
using ADODB;

namespace ADOX
{
    internal enum DataTypeEnum
    {
        adSmallInt = 2,
        adInteger = 3,
        adSingle = 4,
        adDouble = 5,
        adCurrency = 6,
        adDate = 7,
        adBoolean = 11,
        adUnsignedTinyInt = 17,
        adGUID = 72,
        adChar = 129,
        adWChar = 130,
        adNumeric = 131,
        adVarChar = 200,
        adLongVarChar = 201,
        adVarWChar = 202,
        adLongVarWChar = 203,
        adVarBinary = 204,
        adLongVarBinary = 205,
    }

    [Flags]
    internal enum ColumnAttributesEnum
    {
        adColFixed = 1,
        adColNullable = 2,
    }

    internal enum KeyTypeEnum
    {
        adKeyPrimary = 1,
        adKeyForeign = 2,
        adKeyUnique = 3,
    }

    internal enum RuleEnum
    {
        adRINone = 0,
        adRICascade = 1,
        adRISetNull = 2,
        adRISetDefault = 3,
    }

    internal enum SortOrderEnum
    {
        adSortAscending = 1,
        adSortDescending = 2,
    }

    internal enum AllowNullsEnum
    {
        adIndexNullsAllow = 0,
        adIndexNullsDisallow = 1,
        adIndexNullsIgnore = 2,
        adIndexNullsIgnoreAny = 4,
    }

    /// <summary>
    /// Base of the ADOX collections: Count and Item(index), enumerated by position.
    /// </summary>
    internal abstract class DispatchCollection<T> : DispatchObject, IEnumerable<T>
    {
        protected DispatchCollection(object comObject) : base(comObject)
        {
        }

        protected abstract T Wrap(object item);

        public int Count => GetInt("Count");

        public T this[object index] => Wrap(Get("Item", index));

        public IEnumerator<T> GetEnumerator()
        {
            int count = Count;
            for (int i = 0; i < count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Delete(object item) => Call("Delete", item);
    }

    internal sealed class Catalog : DispatchObject
    {
        public Catalog() : base("ADOX.Catalog")
        {
        }

        /// <summary>
        /// The open ADODB.Connection, or the value set when it is not a connection object.
        /// </summary>
        public object ActiveConnection
        {
            get { return Connection.From(Get("ActiveConnection")); }
            set { Set("ActiveConnection", value); }
        }

        public void let_ActiveConnection(object connection) => Let("ActiveConnection", connection);

        public object Create(string connectString) => Connection.From(Call("Create", connectString));

        public Tables Tables => new Tables(Get("Tables"));

        public Views Views => new Views(Get("Views"));
    }

    internal sealed class Tables : DispatchCollection<Table>
    {
        internal Tables(object comObject) : base(comObject)
        {
        }

        protected override Table Wrap(object item) => new Table(item);

        public void Append(object item) => Call("Append", item);
    }

    internal sealed class Table : DispatchObject
    {
        public Table() : base("ADOX.Table")
        {
        }

        internal Table(object comObject) : base(comObject)
        {
        }

        public string Name
        {
            get { return GetString("Name"); }
            set { Set("Name", value); }
        }

        public string Type => GetString("Type");

        public Columns Columns => new Columns(Get("Columns"));

        public Indexes Indexes => new Indexes(Get("Indexes"));

        public Keys Keys => new Keys(Get("Keys"));
    }

    internal sealed class Columns : DispatchCollection<Column>
    {
        internal Columns(object comObject) : base(comObject)
        {
        }

        protected override Column Wrap(object item) => new Column(item);

        public void Append(object item, DataTypeEnum type, int definedSize) => Call("Append", item, (int)type, definedSize);
    }

    internal sealed class Column : DispatchObject
    {
        public Column() : base("ADOX.Column")
        {
        }

        internal Column(object comObject) : base(comObject)
        {
        }

        public string Name
        {
            get { return GetString("Name"); }
            set { Set("Name", value); }
        }

        public DataTypeEnum Type
        {
            get { return (DataTypeEnum)GetInt("Type"); }
            set { Set("Type", (int)value); }
        }

        public int DefinedSize
        {
            get { return GetInt("DefinedSize"); }
            set { Set("DefinedSize", value); }
        }

        public int Precision
        {
            get { return GetInt("Precision"); }
            set { Set("Precision", value); }
        }

        public byte NumericScale
        {
            get { return Convert.ToByte(Get("NumericScale")); }
            set { Set("NumericScale", value); }
        }

        public ColumnAttributesEnum Attributes
        {
            get { return (ColumnAttributesEnum)GetInt("Attributes"); }
            set { Set("Attributes", (int)value); }
        }

        public SortOrderEnum SortOrder
        {
            get { return (SortOrderEnum)GetInt("SortOrder"); }
            set { Set("SortOrder", (int)value); }
        }

        public string RelatedColumn
        {
            get { return GetString("RelatedColumn"); }
            set { Set("RelatedColumn", value); }
        }

        public Properties Properties => new Properties(Get("Properties"));

        public void let_ParentCatalog(Catalog catalog) => Let("ParentCatalog", catalog);
    }

    internal sealed class Indexes : DispatchCollection<Index>
    {
        internal Indexes(object comObject) : base(comObject)
        {
        }

        protected override Index Wrap(object item) => new Index(item);

        public void Append(object item, object columns) => Call("Append", item, columns);
    }

    internal sealed class Index : DispatchObject
    {
        public Index() : base("ADOX.Index")
        {
        }

        internal Index(object comObject) : base(comObject)
        {
        }

        public string Name
        {
            get { return GetString("Name"); }
            set { Set("Name", value); }
        }

        public bool PrimaryKey
        {
            get { return Convert.ToBoolean(Get("PrimaryKey")); }
            set { Set("PrimaryKey", value); }
        }

        public bool Unique
        {
            get { return Convert.ToBoolean(Get("Unique")); }
            set { Set("Unique", value); }
        }

        public AllowNullsEnum IndexNulls
        {
            get { return (AllowNullsEnum)GetInt("IndexNulls"); }
            set { Set("IndexNulls", (int)value); }
        }

        public Columns Columns => new Columns(Get("Columns"));
    }

    internal sealed class Keys : DispatchCollection<Key>
    {
        internal Keys(object comObject) : base(comObject)
        {
        }

        protected override Key Wrap(object item) => new Key(item);

        public void Append(object item, KeyTypeEnum type, object column, string relatedTable, string relatedColumn) =>
            Call("Append", item, (int)type, column, relatedTable, relatedColumn);
    }

    internal sealed class Key : DispatchObject
    {
        public Key() : base("ADOX.Key")
        {
        }

        internal Key(object comObject) : base(comObject)
        {
        }

        public string Name
        {
            get { return GetString("Name"); }
            set { Set("Name", value); }
        }

        public KeyTypeEnum Type
        {
            get { return (KeyTypeEnum)GetInt("Type"); }
            set { Set("Type", (int)value); }
        }

        public string RelatedTable
        {
            get { return GetString("RelatedTable"); }
            set { Set("RelatedTable", value); }
        }

        public RuleEnum DeleteRule
        {
            get { return (RuleEnum)GetInt("DeleteRule"); }
            set { Set("DeleteRule", (int)value); }
        }

        public RuleEnum UpdateRule
        {
            get { return (RuleEnum)GetInt("UpdateRule"); }
            set { Set("UpdateRule", (int)value); }
        }

        public Columns Columns => new Columns(Get("Columns"));
    }

    internal sealed class Views : DispatchCollection<View>
    {
        internal Views(object comObject) : base(comObject)
        {
        }

        protected override View Wrap(object item) => new View(item);

        public void Append(string name, object command) => Call("Append", name, command);
    }

    internal sealed class View : DispatchObject
    {
        internal View(object comObject) : base(comObject)
        {
        }

        public string Name => GetString("Name");

        /// <summary>
        /// The ADODB.Command that holds the text of the view.
        /// </summary>
        public object Command => new Command(Get("Command"));
    }

    internal sealed class Properties : DispatchCollection<Property>
    {
        internal Properties(object comObject) : base(comObject)
        {
        }

        protected override Property Wrap(object item) => new Property(item);
    }

    internal sealed class Property : DispatchObject
    {
        internal Property(object comObject) : base(comObject)
        {
        }

        public string Name => GetString("Name");

        public object Value
        {
            get { return Get("Value"); }
            set { Set("Value", value); }
        }
    }
}
