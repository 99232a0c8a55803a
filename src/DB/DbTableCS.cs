/*
 * Models database table and view schemas and generates C# access classes for a table. TableSchema
 * holds column, key, trigger and relation collections and writes them to XML as one child element
 * per item, plus a Comment element. Clone copies every item and, when asked, runs Fix on the copy,
 * which drops keys that cannot be indexed and duplicate keys, triggers and relations, logging each
 * removal. The Changes types compare two instances and return true when they match.
 * TableSchemaCollection orders schemas so that referenced tables come before the tables whose
 * relations point at them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ValroVex.DB;
using ValroVex.Data;
using ValroVex.OS;
using ValroVex.Forms;
using ValroVex.Threading;

namespace ValroVex.DB
{
//==========================================================================
[Serializable]
public sealed class TableSchema : NamedItem, IXmlSerializable
{
    const string _Name = "Name";
    const string _Column = "Column";
    const string _Key = "Key";
    const string _Trigger = "Trigger";
    const string _Relation = "Relation";
    const string _Comment = "Comment";
    /// <summary>
    /// Byte limit that Fix applies to an index key: a key whose minimum size is over it is removed,
    /// and one that only its maximum size could push over it just gets a warning.
    /// </summary>
    const int MaxIndexSize = 900;

    public TableSchema(string name) : base(name)
    {
        Columns = new TableColumnCollection();
        Keys = new TableKeyCollection();
        Triggers = new TableTriggerCollection();
        Relations = new TableRelationCollection();
    }

    public TableSchema() : this(null) {}

    /// <summary>
    /// The collections are created in the constructor and exposed get-only, so callers can fill
    /// them but cannot replace them.
    /// </summary>
    public TableColumnCollection Columns { get; }
    public TableKeyCollection Keys { get; }
    public TableTriggerCollection Triggers { get; }
    public TableRelationCollection Relations { get; }

    string m_comment = "";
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
            // The name comes from an attribute. Each pass of the loop then offers the current
            // child element to all five handlers, each keyed by its own element name.
            Name = (string)tr.ReadAttribute(_Name);
            while(tr.NextElement())
            {
                tr.DeserializeElement<TableColumn>(_Column, _e => Columns.Add(_e));
                tr.DeserializeElement<TableKey>(_Key, _e => Keys.Add(_e));
                tr.DeserializeElement<TableTrigger>(_Trigger, _e => Triggers.Add(_e));
                tr.DeserializeElement<TableRelation>(_Relation, _e => Relations.Add(_e));
                tr.ReadElement(_Comment, _v => Comment = (string)_v);
            }
        }
    }

    void IXmlSerializable.WriteXml(XmlWriter writer)
    {
        // Items are written grouped by kind, in collection order, with columns first and the
        // comment last.
        writer.WriteAttribute(_Name, Name);
        foreach(var col in Columns)
            writer.SerializeElement(_Column, col);
        foreach(var key in Keys)
            writer.SerializeElement(_Key, key);
        foreach(var trg in Triggers)
            writer.SerializeElement(_Trigger, trg);
        foreach(var rel in Relations)
            writer.SerializeElement(_Relation, rel);
        writer.WriteElement(_Comment, Comment.ValidString(null));
    }

    /// <summary>
    /// Prunes this schema in place; it is called only from Clone, on the fresh copy. Each key is
    /// sized from its columns: Boolean columns share bits, and Fixed columns add MaxSize. Other
    /// columns add MaxSize to the maximum but only 1 byte (2 when Unicode) to the minimum. For
    /// example, two Boolean columns, a Fixed column of size 4 and a Unicode column of size 100 give
    /// fixedSize 4 + (2+7)/8 = 5, a minimum of 2 + 5 = 7 and a maximum of 100 + 5 = 105.
    /// </summary>
    void Fix()
    {
        Keys.Sort();
        TableKeyCollection indexes = new TableKeyCollection();
        // Iterates over a copy because keys that fail the checks are removed from Keys inside the
        // loop.
        foreach(TableKey key in Keys.ToArray())
        {
            ParamCollection missingCols = new ParamCollection(", ");
            ParamCollection unallowedCols = new ParamCollection(", ");
            int boolSize = 0;
            int fixedSize = 0;
            int uniqSize = 0;
            int maxSize = 0;
            // A key column that is not among the table columns, or whose size kind is Long, is
            // recorded for the error message and adds nothing to the sizes.
            foreach(TableKeyColumn keyCol in key.Columns)
            {
                TableColumn col = Columns[keyCol.Name];
                if(col == null)
                {
                    missingCols.Add(keyCol.Name);
                    continue;
                }
                if(col.Type == QueryValueType.Boolean)
                {
                    boolSize++;
                    continue;
                }
                TableColumnSize colSize = col.SizeKind;
                if(colSize == TableColumnSize.Long)
                {
                    unallowedCols.Add(keyCol.Name);
                    continue;
                }
                int size = col.MaxSize;
                if(colSize == TableColumnSize.Fixed)
                    fixedSize += size;
                else
                {
                    uniqSize += col.IsUnicode ? 2 : 1;
                    maxSize += size;
                }
            }
            // Booleans are packed eight to a byte, rounded up: 1 to 8 Boolean columns add one
            // byte, and 9 add two.
            fixedSize += (boolSize + 7) / 8;
            uniqSize += fixedSize;
            maxSize += fixedSize;
            {
                ParamCollection errors = new ParamCollection("\n");
                if(missingCols.Count > 0)
                    errors.Add($"colonne mancanti: {missingCols}");
                if(unallowedCols.Count > 0)
                    errors.Add($"colonne non ammesse: {unallowedCols}");
                // Only the minimum size removes a key; a key whose variable columns could merely
                // grow past the limit survives with the warning below.
                if(uniqSize > MaxIndexSize)
                    errors.Add($"dimensione di {uniqSize} Byte superiore ai {MaxIndexSize} Byte consentiti");
                if(errors.Count > 0)
                {
                    Keys.Remove(key);
                    Job.Log($"Eliminata chiave '{key.Name}' dalla tabella '{Name}' per i seguenti motivi:\n{errors}", SeverityLevel.Warning);
                    continue;
                }
            }
            if(maxSize > MaxIndexSize)
                Job.Log($"La chiave '{key.Name}' della tabella '{Name}' potrebbe eccedere la dimensione massima consentita", SeverityLevel.Warning);
            // Every surviving key loses its UniqueConstraint flag. Its copy in indexes is also
            // retyped as Index, so the duplicate check below sees the keys without their original
            // type.
            key.UniqueConstraint = false;
            var index = key.Clone();
            index.Type = TableKeyType.Index;
            indexes.Add(index);
        }
        // The items returned are the clones held in indexes, not the objects in Keys, so the
        // originals are removed by name.
        foreach(TableKey key in TableKeyChanges.RemoveDuplicatesFrom(indexes))
        {
            Keys.Remove(key.Name);
            Job.Log($"Eliminata chiave duplicata '{key.Name}' dalla tabella '{Name}'", SeverityLevel.Warning);
        }
        Triggers.Sort();
        // For triggers and relations the duplicate check runs on the collections themselves after
        // sorting, so these loops only log what it returned.
        foreach(TableTrigger trg in TableTriggerChanges.RemoveDuplicatesFrom(Triggers))
            Job.Log($"Eliminato trigger duplicato '{trg.Name}' dalla tabella '{Name}'", SeverityLevel.Warning);
        Relations.Sort();
        foreach(TableRelation rel in TableRelationChanges.RemoveDuplicatesFrom(Relations))
            Job.Log($"Eliminata relazione duplicata '{rel.Name}' dalla tabella '{Name}'", SeverityLevel.Warning);
    }

    /// <summary>
    /// Builds a new schema from clones of every column, key, trigger and relation. Later changes to
    /// the copy, including the pruning done by Fix when fix is true, therefore leave this schema
    /// untouched. The comment field is copied directly rather than through the setter.
    /// </summary>
    public TableSchema Clone(bool fix = false)
    {
        TableSchema tbl = new TableSchema(Name);
        foreach(TableColumn element in Columns)
            tbl.Columns.Add(element.Clone());
        foreach(TableKey element in Keys)
            tbl.Keys.Add(element.Clone());
        foreach(TableTrigger element in Triggers)
            tbl.Triggers.Add(element.Clone());
        foreach(TableRelation element in Relations)
            tbl.Relations.Add(element.Clone());
        tbl.m_comment = m_comment;
        if(fix)
            tbl.Fix();
        return tbl;
    }

    /// <summary>
    /// Writes two source files into the folder path: one named after the table with a recordset
    /// class, and one with a _Record suffix holding a constant and a property per column. edm
    /// switches the base classes to their EDM variants, makes the constructor take an EDMConfig and
    /// changes the default namespace. Any exception is passed to Fault.Catch and gives false; true
    /// is returned after both files are written.
    /// </summary>
    public bool BuildManagementClasses(PathItem path, bool edm = false, string project = null, bool improveNames = false)
    {
        string _FormatName(string _name)
        {
            return ClassBuilder.FormatName(_name, improveNames);
        }
        // Column constant names ignore improveNames, so they stay the same in either naming mode;
        // the recordset file refers to these same constants through the record class.
        string _ColumnConst(string _name)
        {
            return ClassBuilder.FormatName(_name, false).AddDelimiters('_');
        }
        bool _IsTimestamp(TableColumn _column)
        {
            return _column.DateTimeKind == TableColumnDateTime.Timestamp;
        }
        void _ColumnLog(string _tag, string _name)
        {
            if(_name != null)
                Job.Log($"{_tag}: '{_name}'", SeverityLevel.Information);
        }
        try
        {
            using(Fault.ActionThrow(SeverityLevel.Warning))
            using(TaskControl task = new TaskControl(null))
            {
                // struttura comune
                string tname = Name;
                string cname = _FormatName(tname);
                string comment = Comment.ValidTrimmedString($"Classe per la gestione della tabella '{tname}'");
                PathItem tableClassPath = path.Append(cname);
                PathItem tableClassFile = tableClassPath.NewExtension("cs");
                {
                    string rname = _FormatName(tname + "_Record");
                    string rcomment = $"Valori di un record della tabella '{tname}'";
                    PathItem recordClassPath = path.Append(rname);
                    PathItem recordClassFile = recordClassPath.NewExtension("cs");
                    // analisi colonne di indicazioni particolari
                    task.Begin("Analisi colonne");
                    string idColumn = null;
                    string timestampColumn = null;
                    string guidColumn = null;
                    string parentIdColumn = null;
                    string nameColumn = null;
                    string descColumn = null;
                    // Picks the columns for the special roles: the first timestamp column is kept,
                    // while the parent, name and description roles go to the last column tagged
                    // for them in its comment.
                    foreach(TableColumn column in Columns)
                    {
                        string columnName = column.Name;
                        string columnComment = column.Comment;
                        // && binds tighter than ||, so an identity column always takes the id
                        // role, the last one winning, even over an earlier <IdColumn> tag; without
                        // identity, the first tagged column wins.
                        if(column.IsIdentity || idColumn == null && columnComment.ContainsNoCase("<IdColumn>"))
                            idColumn = columnName;
                        if(timestampColumn == null && _IsTimestamp(column))
                            timestampColumn = columnName;
                        // Likewise a <GuidColumn> tag always takes the role, and otherwise only
                        // the first Guid column named GUID in any letter case is used.
                        if(columnComment.ContainsNoCase("<GuidColumn>") || guidColumn == null && column.Type == QueryValueType.Guid && columnName.EqualsNoCase("GUID"))
                            guidColumn = columnName;
                        if(columnComment.ContainsNoCase("<ParentIdColumn>"))
                            parentIdColumn = columnName;
                        if(columnComment.ContainsNoCase("<NameColumn>"))
                            nameColumn = columnName;
                        if(columnComment.ContainsNoCase("<DescColumn>"))
                            descColumn = columnName;
                    }
                    // With no identity column and no tag, the first timestamp column serves as id;
                    // if there is none either, the id stays null and gets only a commented
                    // placeholder in the constructor.
                    if(idColumn == null)
                        idColumn = timestampColumn;
                    _ColumnLog("IdColumn", idColumn);
                    _ColumnLog("GuidColumn", guidColumn);
                    _ColumnLog("ParentIdColumn", parentIdColumn);
                    _ColumnLog("NameColumn", nameColumn);
                    _ColumnLog("DescColumn", descColumn);
                    // When no project name is given, EDM or Project is used; it becomes the
                    // namespace of both generated files.
                    project = project.ValidTrimmedString((edm ? "EDM" : "Project"));
                    task.Begin($"Creazione file '{tableClassFile.Name(true)}'");
                    using(ClassBuilder cb = ClassBuilder.Create(tableClassFile, comment, true))
                    {
                        // testata
                        if(!edm)
                        {
                            cb.CodeLine("using ValroVex.DB;");
                            cb.WriteLine();
                        }
                        cb.Namespace(project);
                        cb.OpenCurly();
                        cb.Summary(comment);
                        // The recordset class names the record class as a type argument and the
                        // record class below names it back, so each generated file needs the
                        // other.
                        cb.CodeLine($"public sealed class {cname} : {(edm ? "EDM" : "")}Recordset<{cname}, {rname}>");
                        cb.OpenCurly();
                        cb.Summary("Nome della tabella");
                        cb.CodeLine($"public const string _TABLE_ = \"{tname}\";");
                        cb.WriteLine();
                        cb.Separator();
                        cb.WriteLine();
                        cb.Summary("Inizializzazione classe");
                        if(edm)
                        {
                            cb.Param("config", "Configurazione applicazione EDM (default quella corrente)");
                            cb.CodeLine($"public {cname}(EDMConfig config = null)");
                            cb.CodeLine("\t: base(config, _TABLE_)");
                        }
                        else
                        {
                            cb.Param("database", "Database da usare");
                            cb.CodeLine($"public {cname}(Database database)");
                            cb.CodeLine("\t: base(database, _TABLE_)");
                        }
                        cb.OpenCurly();
                        // Each role found becomes an assignment to the matching base property
                        // using the record class constant; a role not found is emitted commented
                        // out, e.g. //ParentIdColumn = <column>;.
                        _CodeLine("IdColumn", idColumn);
                        _CodeLine("GuidColumn", guidColumn);
                        _CodeLine("ParentIdColumn", parentIdColumn);
                        _CodeLine("NameColumn", nameColumn);
                        _CodeLine("DescColumn", descColumn);
                        // A local function declared after its calls, which C# allows; it captures
                        // cb and rname.
                        void _CodeLine(string prop, string name)
                        {
                            cb.CodeLine(name != null ? $"{prop} = {rname}.{_ColumnConst(name)};" : $"//{prop} = <column>;");
                        }
                        // Closes, in order, the constructor, the class and the namespace.
                        cb.CloseCurly(false);
                        cb.CloseCurly(false);
                        cb.CloseCurly(false);
                    }
                    // file record
                    task.Begin($"Creazione file '{recordClassFile.Name(true)}'");
                    using(ClassBuilder cb = ClassBuilder.Create(recordClassFile, rcomment, true))
                    {
                        // testata
                        cb.CodeLine("using System;");
                        cb.WriteLine();
                        if(!edm)
                        {
                            cb.CodeLine("using ValroVex.DB;");
                            cb.WriteLine();
                        }
                        cb.Namespace(project);
                        cb.OpenCurly();
                        cb.Summary(rcomment);
                        cb.CodeLine($"public sealed class {rname} : {(edm ? "EDM" : "")}Record<{cname}, {rname}>");
                        cb.OpenCurly();
                        cb.CodeLine("#region Colonne");
                        cb.WriteLine();
                        // One string constant per column in column order; _ColumnConst must give
                        // distinct names for the generated file to compile.
                        foreach(TableColumn column in Columns)
                        {
                            string columnName = column.Name;
                            cb.Summary($"Nome della colonna {columnName}");
                            cb.CodeLine($"public const string {_ColumnConst(columnName)} = \"{columnName}\";");
                        }
                        cb.WriteLine();
                        cb.CodeLine("#endregion Colonne");
                        cb.Separator();
                        cb.CodeLine("#region Proprietà colonne");
                        cb.WriteLine();
                        foreach(TableColumn column in Columns)
                        {
                            string columnName = column.Name;
                            string cconst = _ColumnConst(columnName);
                            bool isId = columnName.EqualsNoCase(idColumn);
                            bool isTimestamp = _IsTimestamp(column);
                            bool isGuid = columnName.EqualsNoCase(guidColumn);
                            // The id, timestamp and guid columns get a get-only property; every
                            // other column gets get and set.
                            bool isWritable = !isId && !isTimestamp && !isGuid;
                            cb.Summary($"Ritorna{(isWritable ? "/imposta" : "")} il valore della colonna {columnName}");
                            string remarks = column.Comment.ValidTrimmedString(null);
                            if(remarks != null)
                                cb.Remarks(remarks.RemoveChars("\n\r", ' ').RemoveChars("<>", '*'));
                            string propLine = $"public {ClassBuilder.TypeName(column.DataType)} {_FormatName(columnName)}";
                            if(isWritable)
                            {
                                cb.Exception();
                                cb.CodeLine(propLine);
                                cb.OpenCurly();
                                cb.CodeLine($"get => GetValue({cconst});");
                                cb.CodeLine($"set => SetValue({cconst}, value);");
                                cb.CloseCurly(false);
                            }
                            else
                                cb.CodeLine($"{propLine} => GetValue({cconst}{(isGuid || isTimestamp ? "" : ", -1")});");
                            cb.WriteLine();
                        }
                        cb.CodeLine("#endregion Proprietà colonne");
                        // Closes the class and the namespace.
                        cb.CloseCurly(false);
                        cb.CloseCurly(false);
                    }
                }
                return true;
            }
        }
        catch(Exception ex)
        {
            Fault.Catch(ex);
            return false;
        }
    }
}
//==========================================================================
public sealed class TableSchemaChanges : ItemChanges<TableSchema, TableSchemaChanges>
{
    public TableColumnChanges[] Columns { get; private set; }
    public TableKeyChanges[] Keys { get; private set; }
    public TableTriggerChanges[] Triggers { get; private set; }
    public TableRelationChanges[] Relations { get; private set; }
    public bool Comment { get; private set; }

    /// <summary>
    /// X and Y are the two schemas being compared. Each collection comparison fills an array of
    /// item changes, and the comments are compared case-sensitively. The result is true only when
    /// all four arrays are empty and the comments match.
    /// </summary>
    protected override bool OnCompare()
    {
        Columns = TableColumnChanges.CompareCollections(X.Columns, Y.Columns);
        Keys = TableKeyChanges.CompareCollections(X.Keys, Y.Keys);
        Triggers = TableTriggerChanges.CompareCollections(X.Triggers, Y.Triggers);
        Relations = TableRelationChanges.CompareCollections(X.Relations, Y.Relations);
        Comment = !X.Comment.EqualsCase(Y.Comment);
        return Columns.Length == 0 &&
               Keys.Length == 0 &&
               Relations.Length == 0 &&
               Triggers.Length == 0 &&
               !Comment;
    }
}
//==========================================================================
public sealed class TableSchemaCollection : NamedCollection<TableSchema>
{
    /// <summary>
    /// Creates the schema, adds it and returns it so the caller can fill its collections.
    /// </summary>
    public TableSchema Add(string name)
    {
        TableSchema item = new TableSchema(name);
        Add(item);
        return item;
    }

    /// <summary>
    /// Orders schemas so each table follows the tables its relations point to. A sorted copy is
    /// scanned: a schema with a relation to a table still left in the copy is skipped, and
    /// otherwise it is appended, removed, and the scan restarts at zero. For example, with A
    /// related to B and B with no relations, A is skipped and B is taken; then A is taken, giving
    /// B, A.
    /// </summary>
    public TableSchema[] ToRelationalHierarchyArray()
    {
        List<TableSchema> hierarchy = new List<TableSchema>();
        TableSchemaCollection schemas = new TableSchemaCollection();
        schemas.AddRange(this);
        schemas.Sort();
        for(int i = 0; i < schemas.Count;)
        {
            TableSchema schema = schemas[i];
            bool isChild = false;
            foreach(TableRelation relat in schema.Relations)
            {
                if(!schemas.Contains(relat.ForeignTable))
                    continue;
                ++i;
                isChild = true;
                break;
            }
            if(isChild)
                continue;
            hierarchy.Add(schema);
            schemas.RemoveAt(i);
            i = 0;
        }
        // Schemas that are never taken, because a relation points at themselves or because they
        // point at each other in a cycle, stay in the copy and are appended unordered after a
        // warning with their count.
        int relatInvalid = schemas.Count;
        if(relatInvalid > 0)
        {
            Job.Log($"Presenti {relatInvalid} relazioni autoreferenziate non ordinabili", SeverityLevel.Warning);
            hierarchy.AddRange(schemas);
        }
        return hierarchy.ToArray();
    }
}
//==========================================================================
[Serializable]
public sealed class TableTrigger : NamedItem, IXmlSerializable
{
    const string _Name = "Name";
    const string _InsteadOf = "InsteadOf";
    const string _Operation = "Operation";
    const string _CommandText = "CommandText";
    const string _Comment = "Comment";

    public TableTrigger(string name) : base(name) {}
    public TableTrigger() : this(null) {}

    string m_cmdText = "";
    string m_comment = "";
    /// <summary>
    /// NativeName is never written to or read from XML and is ignored by TableTriggerChanges, but
    /// Clone copies it.
    /// </summary>
    internal string NativeName { get; set; }
    public bool InsteadOf { get; set; }
    public TableTriggerOperation Operation { get; set; }
    public string CommandText
    {
        get => m_cmdText;
        set => m_cmdText = value.ValidTrimmedString("");
    }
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
            while(tr.NextElement())
            {
                tr.ReadElement(_InsteadOf, _v => InsteadOf = (bool)_v);
                tr.ReadElement(_Operation, _v => Operation = _v, TableTriggerOperation.None);
                tr.ReadElement(_CommandText, _v => CommandText = (string)_v);
                tr.ReadElement(_Comment, _v => Comment = (string)_v);
            }
        }
    }

    void IXmlSerializable.WriteXml(XmlWriter writer)
    {
        writer.WriteAttribute(_Name, Name);
        // InsteadOf is written only when true and Operation only when non-zero; ReadXml is given
        // None as the default for Operation.
        if(InsteadOf)
            writer.WriteElement(_InsteadOf, true);
        if(Operation != 0)
            writer.WriteElement(_Operation, Operation);
        writer.WriteElement(_CommandText, CommandText);
        writer.WriteElement(_Comment, Comment.ValidString(null));
    }

    public TableTrigger Clone()
    {
        return new TableTrigger(Name) { NativeName = NativeName, InsteadOf = InsteadOf, Operation = Operation, m_cmdText = m_cmdText, m_comment = m_comment };
    }
}
//==========================================================================
public sealed class TableTriggerChanges : ItemChanges<TableTrigger, TableTriggerChanges>
{
    /// <summary>
    /// Triggers match when InsteadOf and Operation are equal and the command text and comment are
    /// equal case-sensitively.
    /// </summary>
    protected override bool OnCompare()
    {
        if(X.InsteadOf != Y.InsteadOf ||
           X.Operation != Y.Operation)
            return false;
        return X.CommandText.EqualsCase(Y.CommandText) &&
               X.Comment.EqualsCase(Y.Comment);
    }
}
//==========================================================================
public sealed class TableTriggerCollection : NamedCollection<TableTrigger>
{
    public TableTrigger Add(string name)
    {
        TableTrigger item = new TableTrigger(name);
        Add(item);
        return item;
    }
}
//==========================================================================
[Serializable]
public sealed class ViewSchema : NamedItem, IXmlSerializable
{
    const string _Name = "Name";
    const string _CommandText = "CommandText";
    const string _Comment = "Comment";

    public ViewSchema(string name) : base(name) {}
    public ViewSchema() : this(null) {}

    string m_cmdText = "";
    string m_comment = "";
    public string CommandText
    {
        get => m_cmdText;
        set => m_cmdText = value.ValidTrimmedString("");
    }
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
            while(tr.NextElement())
            {
                tr.ReadElement(_CommandText, _v => CommandText = (string)_v);
                tr.ReadElement(_Comment, _v => Comment = (string)_v);
            }
        }
    }

    void IXmlSerializable.WriteXml(XmlWriter writer)
    {
        writer.WriteAttribute(_Name, Name);
        writer.WriteElement(_CommandText, CommandText);
        writer.WriteElement(_Comment, Comment.ValidString(null));
    }

    /// <summary>
    /// Copies the backing fields directly, bypassing the setters.
    /// </summary>
    public ViewSchema Clone()
    {
        return new ViewSchema(Name) { m_cmdText = m_cmdText, m_comment = m_comment };
    }
}
//==========================================================================
public sealed class ViewSchemaChanges : ItemChanges<ViewSchema, ViewSchemaChanges>
{
    /// <summary>
    /// Views match when command text and comment are equal case-sensitively.
    /// </summary>
    protected override bool OnCompare()
    {
        return X.CommandText.EqualsCase(Y.CommandText) &&
               X.Comment.EqualsCase(Y.Comment);
    }
}
//==========================================================================
public sealed class ViewSchemaCollection : NamedCollection<ViewSchema>
{
    public ViewSchema Add(string name)
    {
        ViewSchema item = new ViewSchema(name);
        Add(item);
        return item;
    }
}
}
