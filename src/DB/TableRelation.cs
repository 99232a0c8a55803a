using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ValroVex.DB
{
//==========================================================================
/// <summary>
/// Relazione (chiave esterna) di una tabella verso la tabella ForeignTable
/// </summary>
[Serializable]
public sealed class TableRelation : NamedItem, IXmlSerializable
{
    const string _Name = "Name";
    const string _ForeignTable = "ForeignTable";
    const string _DeleteAction = "DeleteAction";
    const string _UpdateAction = "UpdateAction";
    const string _Column = "Column";
    const string _Comment = "Comment";

    public TableRelation(string name) : base(name)
    {
        Columns = new TableRelationColumnCollection();
    }

    public TableRelation() : this(null) {}

    string m_foreignTable = "";
    string m_comment = "";
    public string ForeignTable
    {
        get => m_foreignTable;
        set => m_foreignTable = value.ValidTrimmedString("");
    }
    public TableRelationAction DeleteAction { get; set; }
    public TableRelationAction UpdateAction { get; set; }
    internal string NativeName { get; set; }
    public TableRelationColumnCollection Columns { get; }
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
            ForeignTable = (string)tr.ReadAttribute(_ForeignTable);
            DeleteAction = tr.ReadAttribute(_DeleteAction, TableRelationAction.NoAction);
            UpdateAction = tr.ReadAttribute(_UpdateAction, TableRelationAction.NoAction);
            while(tr.NextElement())
            {
                tr.DeserializeElement<TableRelationColumn>(_Column, _e => Columns.Add(_e));
                tr.ReadElement(_Comment, _v => Comment = (string)_v);
            }
        }
    }

    void IXmlSerializable.WriteXml(XmlWriter writer)
    {
        writer.WriteAttribute(_Name, Name);
        writer.WriteAttribute(_ForeignTable, ForeignTable);
        if(DeleteAction != TableRelationAction.NoAction)
            writer.WriteAttribute(_DeleteAction, DeleteAction.ToString());
        if(UpdateAction != TableRelationAction.NoAction)
            writer.WriteAttribute(_UpdateAction, UpdateAction.ToString());
        foreach(var col in Columns)
            writer.SerializeElement(_Column, col);
        writer.WriteElement(_Comment, Comment.ValidString(null));
    }

    public TableRelation Clone()
    {
        var relation = new TableRelation(Name) { m_foreignTable = m_foreignTable, DeleteAction = DeleteAction, UpdateAction = UpdateAction, NativeName = NativeName, m_comment = m_comment };
        foreach(var col in Columns)
            relation.Columns.Add(col.Clone());
        return relation;
    }
}
//==========================================================================
/// <summary>
/// Coppia colonna locale (Name) e colonna della tabella esterna (ForeignName)
/// </summary>
[Serializable]
public sealed class TableRelationColumn : NamedItem, IXmlSerializable
{
    const string _Name = "Name";
    const string _ForeignName = "ForeignName";

    public TableRelationColumn(string name, string foreignName = null) : base(name)
    {
        ForeignName = foreignName;
    }

    public TableRelationColumn() : this(null) {}

    string m_foreignName = "";
    public string ForeignName
    {
        get => m_foreignName;
        set => m_foreignName = value.ValidTrimmedString("");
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
            ForeignName = (string)tr.ReadAttribute(_ForeignName);
        }
    }

    void IXmlSerializable.WriteXml(XmlWriter writer)
    {
        writer.WriteAttribute(_Name, Name);
        writer.WriteAttribute(_ForeignName, ForeignName);
    }

    public TableRelationColumn Clone()
    {
        return new TableRelationColumn(Name, ForeignName);
    }
}
//==========================================================================
public sealed class TableRelationColumnCollection : NamedCollection<TableRelationColumn>
{
    public TableRelationColumn Add(string name, string foreignName)
    {
        TableRelationColumn item = new TableRelationColumn(name, foreignName);
        Add(item);
        return item;
    }
}
//==========================================================================
/// <summary>
/// Differenze tra due relazioni; nome e commento non contano, così due relazioni uguali con nomi
/// diversi risultano duplicate
/// </summary>
public sealed class TableRelationChanges : ItemChanges<TableRelation, TableRelationChanges>
{
    protected override bool OnCompare()
    {
        if(!X.ForeignTable.EqualsNoCase(Y.ForeignTable) ||
           X.DeleteAction != Y.DeleteAction ||
           X.UpdateAction != Y.UpdateAction ||
           X.Columns.Count != Y.Columns.Count)
            return false;
        for(int i = 0; i < X.Columns.Count; i++)
            if(!X.Columns[i].Name.EqualsNoCase(Y.Columns[i].Name) ||
               !X.Columns[i].ForeignName.EqualsNoCase(Y.Columns[i].ForeignName))
                return false;
        return true;
    }
}
//==========================================================================
public sealed class TableRelationCollection : NamedCollection<TableRelation>
{
    /// <summary>
    /// Adds a relation to foreignTable over the column pairs listed as "a:b, c:d" (local column,
    /// then the column of the foreign table); a null list adds a relation without columns.
    /// </summary>
    public TableRelation Add(string name, string foreignTable, string columns,
        TableRelationAction deleteAction = TableRelationAction.NoAction,
        TableRelationAction updateAction = TableRelationAction.NoAction)
    {
        TableRelation item = new TableRelation(name) { ForeignTable = foreignTable, DeleteAction = deleteAction, UpdateAction = updateAction };
        if(columns != null)
            foreach(string part in columns.Split(','))
            {
                string pair = part.Trim();
                if(pair.Length == 0)
                    continue;
                int i = pair.IndexOf(':');
                // A column without ":foreign" refers to the same name in the foreign table.
                string column = i >= 0 ? pair.Substring(0, i).Trim() : pair;
                string foreign = i >= 0 ? pair.Substring(i + 1).Trim() : pair;
                item.Columns.Add(column, foreign);
            }
        Add(item);
        return item;
    }
}
}
