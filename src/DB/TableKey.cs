using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ValroVex.Data;

namespace ValroVex.DB
{
//==========================================================================
/// <summary>
/// Chiave o indice di una tabella
/// </summary>
[Serializable]
public sealed class TableKey : NamedItem, IXmlSerializable
{
    const string _Name = "Name";
    const string _Type = "Type";
    const string _UniqueConstraint = "UniqueConstraint";
    const string _Column = "Column";
    const string _Comment = "Comment";

    public TableKey(string name) : base(name)
    {
        Columns = new TableKeyColumnCollection();
    }

    public TableKey() : this(null) {}

    string m_comment = "";
    public TableKeyType Type { get; set; }
    /// <summary>
    /// Unique key created as a constraint rather than as a unique index
    /// </summary>
    public bool UniqueConstraint { get; set; }
    internal string NativeName { get; set; }
    public TableKeyColumnCollection Columns { get; }
    public string Comment
    {
        get => m_comment;
        set => m_comment = value.ValidTrimmedString("");
    }

    XmlSchema IXmlSerializable.GetSchema()
    {
        return null;
    }

    void IXmlSerializable.ReadXml(XmlReader reader)
    {
        using(var tr = new XmlElementNodeReader(reader))
        {
            Name = (string)tr.ReadAttribute(_Name);
            Type = tr.ReadAttribute(_Type, TableKeyType.Primary);
            UniqueConstraint = tr.ReadAttribute(_UniqueConstraint, false);
            while(tr.NextElement())
            {
                tr.DeserializeElement<TableKeyColumn>(_Column, _e => Columns.Add(_e));
                tr.ReadElement(_Comment, _v => Comment = (string)_v);
            }
        }
    }

    void IXmlSerializable.WriteXml(XmlWriter writer)
    {
        writer.WriteAttribute(_Name, Name);
        writer.WriteAttribute(_Type, Type.ToString());
        if(UniqueConstraint)
            writer.WriteAttribute(_UniqueConstraint, true);
        foreach(var col in Columns)
            writer.SerializeElement(_Column, col);
        writer.WriteElement(_Comment, Comment.ValidString(null));
    }

    public TableKey Clone()
    {
        var key = new TableKey(Name) { Type = Type, UniqueConstraint = UniqueConstraint, NativeName = NativeName, m_comment = m_comment };
        foreach(var col in Columns)
            key.Columns.Add(col.Clone());
        return key;
    }
}
//==========================================================================
/// <summary>
/// Colonna di una chiave, con il suo ordinamento
/// </summary>
[Serializable]
public sealed class TableKeyColumn : NamedItem, IXmlSerializable
{
    const string _Name = "Name";
    const string _Direction = "Direction";

    public TableKeyColumn(string name, QueryDirection direction = QueryDirection.Asc) : base(name)
    {
        Direction = direction;
    }

    public TableKeyColumn() : this(null) {}

    public QueryDirection Direction { get; set; }

    XmlSchema IXmlSerializable.GetSchema()
    {
        return null;
    }

    void IXmlSerializable.ReadXml(XmlReader reader)
    {
        using(var tr = new XmlElementNodeReader(reader))
        {
            Name = (string)tr.ReadAttribute(_Name);
            Direction = tr.ReadAttribute(_Direction, QueryDirection.Asc);
        }
    }

    void IXmlSerializable.WriteXml(XmlWriter writer)
    {
        writer.WriteAttribute(_Name, Name);
        if(Direction != QueryDirection.Asc)
            writer.WriteAttribute(_Direction, Direction.ToString());
    }

    public TableKeyColumn Clone()
    {
        return new TableKeyColumn(Name, Direction);
    }
}
//==========================================================================
public sealed class TableKeyColumnCollection : NamedCollection<TableKeyColumn>
{
    public TableKeyColumn Add(string name, QueryDirection direction = QueryDirection.Asc)
    {
        TableKeyColumn item = new TableKeyColumn(name, direction);
        Add(item);
        return item;
    }
}
//==========================================================================
/// <summary>
/// Differenze tra due chiavi; nome e commento non contano, così due chiavi sulle stesse colonne
/// risultano uguali (duplicati)
/// </summary>
public sealed class TableKeyChanges : ItemChanges<TableKey, TableKeyChanges>
{
    protected override bool OnCompare()
    {
        if(X.Type != Y.Type ||
           X.UniqueConstraint != Y.UniqueConstraint ||
           X.Columns.Count != Y.Columns.Count)
            return false;
        for(int i = 0; i < X.Columns.Count; i++)
            if(!X.Columns[i].Name.EqualsNoCase(Y.Columns[i].Name) ||
               X.Columns[i].Direction != Y.Columns[i].Direction)
                return false;
        return true;
    }
}
//==========================================================================
public sealed class TableKeyCollection : NamedCollection<TableKey>
{
    /// <summary>
    /// Adds a key over the columns listed as "a, b-": a trailing '-' sorts the column descending.
    /// A null list adds a key without columns.
    /// </summary>
    public TableKey Add(string name, TableKeyType type, string columns)
    {
        TableKey item = new TableKey(name) { Type = type };
        if(columns != null)
            foreach(string part in columns.Split(','))
            {
                string column = part.Trim();
                if(column.Length == 0)
                    continue;
                bool desc = column.EndsWith("-");
                if(desc)
                    column = column.Substring(0, column.Length - 1).TrimEnd();
                item.Columns.Add(column, desc ? QueryDirection.Desc : QueryDirection.Asc);
            }
        Add(item);
        return item;
    }

    public TableKey AddPrimary(string name, string columns) => Add(name, TableKeyType.Primary, columns);
    public TableKey AddUnique(string name, string columns) => Add(name, TableKeyType.Unique, columns);
    public TableKey AddIndex(string name, string columns) => Add(name, TableKeyType.Index, columns);
}
}
