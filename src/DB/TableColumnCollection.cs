using System;
using ValroVex.Data;

namespace ValroVex.DB
{
    //================================================================================
    /// <summary>
    /// Colonne di una tabella
    /// </summary>

    public sealed class TableColumnCollection : NamedCollection<TableColumn>
    {
        /// <summary>
        /// Aggiunge una colonna del tipo indicato
        /// </summary>

        public TableColumn Add(string name, QueryValueType type)
        {
            var column = new TableColumn(name) { Type = type };
            Add(column);
            return column;
        }

        public TableColumn AddByte(string name) => Add(name, QueryValueType.Byte);

        public TableColumn AddShort(string name) => Add(name, QueryValueType.Short);

        public TableColumn AddInt(string name) => Add(name, QueryValueType.Int);

        public TableColumn AddLong(string name) => Add(name, QueryValueType.Long);

        public TableColumn AddFloat(string name) => Add(name, QueryValueType.Float);

        public TableColumn AddDouble(string name) => Add(name, QueryValueType.Double);

        public TableColumn AddBool(string name) => Add(name, QueryValueType.Boolean);

        public TableColumn AddGuid(string name) => Add(name, QueryValueType.Guid);

        public TableColumn AddObject(string name) => Add(name, QueryValueType.Object);

        /// <summary>
        /// Colonna di testo a dimensione variabile (size 0 = massima)
        /// </summary>

        public TableColumn AddString(string name) => AddString(name, TableColumnSize.Variable, 0);

        public TableColumn AddString(string name, int size) => AddString(name, TableColumnSize.Variable, size);

        public TableColumn AddString(string name, TableColumnSize kind, int size = 0) =>
            AddSized(name, QueryValueType.String, kind, size);

        /// <summary>
        /// Colonna binaria a dimensione variabile (size 0 = massima)
        /// </summary>

        public TableColumn AddBinary(string name) => AddBinary(name, TableColumnSize.Variable, 0);

        public TableColumn AddBinary(string name, int size) => AddBinary(name, TableColumnSize.Variable, size);

        public TableColumn AddBinary(string name, TableColumnSize kind, int size = 0) =>
            AddSized(name, QueryValueType.Binary, kind, size);

        private TableColumn AddSized(string name, QueryValueType type, TableColumnSize kind, int size)
        {
            var column = Add(name, type);
            column.SizeKind = kind;
            column.Size = size;
            return column;
        }

        public TableColumn AddDateTime(string name, TableColumnDateTime kind = TableColumnDateTime.Default)
        {
            var column = Add(name, QueryValueType.DateTime);
            column.DateTimeKind = kind;
            return column;
        }

        public TableColumn AddDecimal(string name, TableColumnDecimal kind)
        {
            var column = Add(name, QueryValueType.Decimal);
            column.DecimalKind = kind;
            return column;
        }

        public TableColumn AddDecimal(string name, int precision, int scale)
        {
            var column = Add(name, QueryValueType.Decimal);
            column.DecimalKind = TableColumnDecimal.Default;
            column.DecimalPrecision = precision;
            column.DecimalScale = scale;
            return column;
        }

        /// <summary>
        /// Colonna auto-incrementale (tipi interi o decimale, altrimenti Int)
        /// </summary>

        public TableColumn AddIdentity(string name, QueryValueType type = QueryValueType.Int)
        {
            var column = Add(name, type);
            column.IsIdentity = true;
            return column;
        }

        /// <summary>
        /// Colonna corrispondente: per nome, oppure tramite il nome alternativo, così una colonna
        /// rinominata (nuovo nome con AlternativeName = vecchio nome) corrisponde a quella esistente
        /// </summary>

        public override TableColumn MatchingItem(TableColumn item)
        {
            if (item == null) return null;
            var column = Find(item.Name) ?? Find(item.AlternativeName);
            if (column != null) return column;
            foreach (var c in this)
                if (c.AlternativeName.EqualsNoCase(item.Name))
                    return c;
            return null;
        }
    }

    //================================================================================
    /// <summary>
    /// Differenze tra due colonne: X nuova definizione, Y definizione esistente
    /// </summary>

    public sealed class TableColumnChanges : ItemChanges<TableColumn, TableColumnChanges>
    {
        /// <summary>
        /// Nome cambiato
        /// </summary>

        public bool Name { get; private set; }

        /// <summary>
        /// Tipo, dimensioni, identità o nullabilità cambiati
        /// </summary>

        public bool Attributes { get; private set; }

        /// <summary>
        /// Valore o funzione di default cambiati
        /// </summary>

        public bool Default { get; private set; }

        /// <summary>
        /// Commento cambiato
        /// </summary>

        public bool Comment { get; private set; }

        protected override bool OnCompare()
        {
            // A boolean column stored without its fixed NOT NULL and default is rewritten, even
            // when the normalized properties compare equal.
            bool dirty = Y.IsStored && Y.IsBooleanDirty;
            Name = !X.Name.EqualsCase(Y.Name);
            Attributes = dirty ||
                         X.Type != Y.Type ||
                         X.IsIdentity != Y.IsIdentity ||
                         X.SizeKind != Y.SizeKind ||
                         X.Size != Y.Size ||
                         X.IsUnicode != Y.IsUnicode ||
                         X.ContainsXml != Y.ContainsXml ||
                         X.DecimalKind != Y.DecimalKind ||
                         X.DecimalPrecision != Y.DecimalPrecision ||
                         X.DecimalScale != Y.DecimalScale ||
                         X.DateTimeKind != Y.DateTimeKind ||
                         X.IsNullable != Y.IsNullable;
            Default = dirty ||
                      X.HasDefault != Y.HasDefault ||
                      X.DefaultFunction != Y.DefaultFunction ||
                      !X.Default.Equals(Y.Default);
            Comment = !X.Comment.EqualsCase(Y.Comment);
            return !Name && !Attributes && !Default && !Comment;
        }
    }
}
