using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ValroVex.Data;

namespace ValroVex.DB
{
    //================================================================================
    /// <summary>
    /// Colonna di tabella
    /// </summary>

    [Serializable]
    public sealed class TableColumn : NamedItem, IXmlSerializable
    {
        //----------------------------------------------------------------------------

        private string m_alternativeName;
        private QueryValueType m_type = QueryValueType.Int;
        private TableColumnSize m_sizeKind = TableColumnSize.Variable;
        private int m_size;
        private bool m_unicode = true;
        private bool m_xml;
        private TableColumnDecimal m_decimal;
        private int m_precision = 18;
        private int m_scale;
        private TableColumnDateTime m_date;
        private bool m_nullable = true;
        private QueryFunction m_defFN = QueryFunction.Undefined;
        private Any m_default = Any.Null;
        private string m_comment = "";

        //============================================================================
        // Valori statici privati

        private const string _Name = "Name";
        private const string _Type = "Type";
        private const string _IsIdentity = "IsIdentity";
        private const string _DecimalKind = "DecimalKind";
        private const string _DecimalPrecision = "DecimalPrecision";
        private const string _DecimalScale = "DecimalScale";
        private const string _SizeKind = "SizeKind";
        private const string _Size = "Size";
        private const string _IsUnicode = "IsUnicode";
        private const string _ContainsXml = "ContainsXml";
        private const string _DateTimeKind = "DateTimeKind";
        private const string _IsNullable = "IsNullable";
        private const string _Comment = "Comment";
        private const string _DefaultFunction = "DefaultFunction";
        private const string _Default = "Default";

        //============================================================================
        // Costruttori

        /// <summary>
        /// Crea un'istanza
        /// </summary>
        ///
        /// <param name="name">
        /// Nome della colonna
        /// </param>

        public TableColumn(string name) : base(name)
        {
            AlternativeName = name;
        }

        /// <summary>
        /// Crea un'istanza
        /// </summary>

        public TableColumn() : this(null)
        {
        }
        
        //============================================================================
        // Proprietà

        /// <summary>
        /// Nome alternativo alla colonna
        /// </summary>

        public string AlternativeName
        {
            get => m_alternativeName ?? Name;
            set => m_alternativeName = value.ValidTrimmedString(null);
        }

        /// <summary>
        /// Posizione di una colonna all'interno della lista (da zero)
        /// </summary>

        public int Position => ItemIndex;

        /// <summary>
        /// Tipo di dato
        /// </summary>

        public QueryValueType Type
        {
            get
            {
                if (!IsIdentity) return m_type;

                switch (m_type)
                {
                    case QueryValueType.Byte:
                    case QueryValueType.Short:
                    case QueryValueType.Int:
                    case QueryValueType.Long:
                    case QueryValueType.Decimal: return m_type;
                    default: return QueryValueType.Int;
                }
            }
            set => m_type = value;
        }

        /// <summary>
        /// Tipo di dato in formato System.Type
        /// </summary>

        public Type DataType
        {
            get => Query.GetType(Type);
            set => Type = Query.GetValueType(value);
        }

        /// <summary>
        /// True se colonna auto-incrementale
        /// </summary>

        public bool IsIdentity { get; set; }

        /// <summary>
        /// Tipo della dimensione
        /// </summary>

        public TableColumnSize SizeKind
        {
            get
            {
                switch (Type)
                {
                    case QueryValueType.String:
                    case QueryValueType.Binary: return m_sizeKind;
                    default: return TableColumnSize.Fixed;
                }
            }
            set => m_sizeKind = value;
        }

        /// <summary>
        /// Per colonne di testo o binarie indica la dimensione massima
        /// (-1 se la dimensione è di tipo Long).
        /// In caso contrario -1
        /// </summary>

        public int Size
        {
            get
            {
                switch (Type)
                {
                    case QueryValueType.String:
                    case QueryValueType.Binary:
                        return m_sizeKind == TableColumnSize.Long ? -1 : m_size;
                    default: return -1;
                }
            }
            set => m_size = value > 0 ? value : 0;
        }

        /// <summary>
        /// True per memorizzazione in formato Unicode
        /// </summary>

        public bool IsUnicode
        {
            get => Type == QueryValueType.String && m_unicode;
            set => m_unicode = value;
        }

        /// <summary>
        /// True se contiene XML
        /// </summary>

        public bool ContainsXml
        {
            get => Type == QueryValueType.String && m_sizeKind == TableColumnSize.Long && m_xml;
            set
            {
                m_xml = value;
                if (!m_xml) return;
                Type = QueryValueType.String;
                m_sizeKind = TableColumnSize.Long;
            }
        }

        /// <summary>
        /// Tipo di colonna per valori decimali (solo Custom)
        /// </summary>

        public TableColumnDecimal DecimalKind
        {
            get => IsIdentity || Type != QueryValueType.Decimal
                ? TableColumnDecimal.Default
                : m_decimal;
            set => m_decimal = value;
        }

        /// <summary>
        /// Informazione di precisione (solo Custom)
        /// </summary>

        public int DecimalPrecision
        {
            get
            {
                if (Type != QueryValueType.Decimal || m_decimal != TableColumnDecimal.Default) return -1;
                return m_precision > 0 ? m_precision : 18;
            }
            set => m_precision = value >= 1 && value <= 38 ? value : 0;
        }

        /// <summary>
        /// Informazione di scala (solo Custom)
        /// </summary>

        public int DecimalScale // ReSharper disable once MergeConditionalExpression
        {
            get =>
                Type != QueryValueType.Decimal || m_decimal != TableColumnDecimal.Default
                    ? -1
                    : IsIdentity || m_scale > DecimalPrecision
                        ? 0
                        : m_scale;
            set => m_scale = value >= 0 ? value : 0;
        }

        /// <summary>
        /// Formato data/ora se tipo DateTime in Custom
        /// </summary>

        public TableColumnDateTime DateTimeKind
        {
            get => Type != QueryValueType.DateTime
                ? TableColumnDateTime.Default
                : m_date;
            set => m_date = value;
        }

        /// <summary>
        /// Valore massimo di dimensione in BYTE (-1 se indefinito)
        /// </summary>

        public int MaxSize
        {
            get
            {
                switch (Type)
                {
                    case QueryValueType.Byte:
                    case QueryValueType.Boolean: return 1;
                    case QueryValueType.Short: return 2;
                    case QueryValueType.Int:
                    case QueryValueType.Float: return 4;
                    case QueryValueType.Long:
                    case QueryValueType.Double: return 8;
                    case QueryValueType.Decimal:
                        switch (DecimalKind)
                        {
                            case TableColumnDecimal.Money: return 8;
                            case TableColumnDecimal.SmallMoney: return 4;
                            default:
                            {
                                int d = DecimalPrecision;
                                if (d < 10) return 5;
                                if (d < 20) return 9;
                                if (d < 29) return 13;
                                return 17;
                            }
                        }
                    case QueryValueType.DateTime:
                        switch (DateTimeKind)
                        {
                            case TableColumnDateTime.Date: return 3;
                            case TableColumnDateTime.DateTimeOffset: return 10;
                            case TableColumnDateTime.SmallDateTime: return 4;
                            case TableColumnDateTime.Time: return 5;
                            default: return 8;
                        }
                    case QueryValueType.String:
                    case QueryValueType.Binary:
                        if (SizeKind != TableColumnSize.Long)
                        {
                            int size = Size;
                            bool unicode = IsUnicode;
                            if (size > 0) return unicode ? 2 * size : size;
                            return unicode ? 4000 : 8000;
                        }

                        break;
                    case QueryValueType.Guid: return 16;
                    case QueryValueType.Object: return 8016;
                }

                return -1;
            }
        }

        /// <summary>
        /// Formatta il valore indicato
        /// </summary>
        ///
        /// <param name="value">
        /// Il valore da formattare
        /// </param>
        ///
        /// <returns>
        /// La stringa formattata
        /// </returns>

        public string Format(Any value)
        {
            QueryDateFormat date;
            switch (m_date)
            {
                case TableColumnDateTime.Date: date = QueryDateFormat.Date; break;
                case TableColumnDateTime.Time: date = QueryDateFormat.Time; break;
                default: date = QueryDateFormat.Full; break;
            }

            return Query.FormatValue(value, Type, date);
        }
        
        /// <summary>
        /// Ricava il valore dalla stringa formattata secondo le regole locali
        /// </summary>
        ///
        /// <param name="value">
        /// Stringa da convertire nel tipo base
        /// </param>
        ///
        /// <returns>
        /// Il valore convertito
        /// </returns>

        public Any Parse(string value) => Query.ParseValue(value, Type);

        /// <summary>
        /// True se può contenere valori DBNull
        /// (in ogni caso, non applicabile a IsIdentity e Boolean)
        /// </summary>

        public bool IsNullable
        {
            get => !IsIdentity && Type != QueryValueType.Boolean && m_nullable;
            set => m_nullable = value;
        }

        /// <summary>
        /// Funzione di default (non applicabile alle colonne di tipo booleano)
        /// </summary>

        public QueryFunction DefaultFunction
        {
            get => Type != QueryValueType.Boolean ? m_defFN : QueryFunction.Undefined;
            set => m_defFN = value;
        }

        /// <summary>
        /// Valore di default da associare se non impostato e non DBNull
        /// </summary>

        public Any Default
        {
            get
            {
                if (IsIdentity || m_defFN != QueryFunction.Undefined) return Any.Null;
                return Type != QueryValueType.Boolean ? m_default : m_default.To(false).ToAny();
            }
            set
            {
                m_default = value.TryConvertTo(DataType);
                m_defFN = QueryFunction.Undefined;
            }
        }

        /// <summary>
        /// Indica se presente un valore di default e non DBNull
        /// </summary>

        public bool HasDefault => !IsIdentity && (Type == QueryValueType.Boolean ||
            m_defFN != QueryFunction.Undefined || !m_default.IsDBNull);

        /// <summary>
        /// Indica se colonna booleana con valore di default modificato
        /// </summary>

        internal bool IsBooleanDirty =>
            Type == QueryValueType.Boolean &&
            (m_nullable != IsNullable || m_defFN != DefaultFunction || m_default != Default);

        /// <summary>
        /// Indica se colonna letta dal database (stato memorizzato)
        /// </summary>

        internal bool IsStored { get; set; }

        /// <summary>
        /// Commento libero
        /// </summary>

        public string Comment
        {
            get => m_comment;
            set => m_comment = value.ValidTrimmedString("");
        }

        //============================================================================
        // IXmlSerializable

        /// <summary>
        /// Richiesta schema XML
        /// </summary>
        ///
        /// <returns>
        /// Null
        /// </returns>

        XmlSchema IXmlSerializable.GetSchema() => null;

        /// <summary>
        /// Lettura file XML
        /// </summary>
        ///
        /// <param name="reader">
        /// Object di lettura
        /// </param>

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            using (var r = new XmlElementNodeReader(reader))
            {
                // attributi
                Name = (string) r.ReadAttribute(_Name);
                Type = r.ReadAttribute<QueryValueType>(_Type, QueryValueType.Int);
                IsIdentity = (bool) r.ReadAttribute(_IsIdentity);

                if (!IsIdentity)
                {
                    switch (Type)
                    {
                        case QueryValueType.Decimal:
                            DecimalKind = r.ReadAttribute(_DecimalKind, TableColumnDecimal.Default);
                            if (DecimalKind == TableColumnDecimal.Default)
                            {
                                DecimalPrecision = (int) r.ReadAttribute(_DecimalPrecision);
                                DecimalScale = (int) r.ReadAttribute(_DecimalScale);
                            }

                            break;
                        case QueryValueType.String:
                        case QueryValueType.Binary:
                            SizeKind = r.ReadAttribute(_SizeKind, TableColumnSize.Variable);
                            Size = (int) r.ReadAttribute(_Size);
                            if (Type == QueryValueType.String)
                            {
                                IsUnicode = r.ReadAttribute(_IsUnicode, true);
                                ContainsXml = (bool) r.ReadAttribute(_ContainsXml);
                            }

                            break;
                        case QueryValueType.DateTime:
                            DateTimeKind = r.ReadAttribute(_DateTimeKind, TableColumnDateTime.Default);
                            break;
                    }

                    IsNullable = r.ReadAttribute(_IsNullable, true);
                }

                while (r.NextElement())
                {
                    // solo elementi
                    r.ReadElement(_Comment, _v => Comment = (string) _v);
                    if (!IsIdentity)
                    {
                        r.ReadElement<QueryFunction>(_DefaultFunction, _v => DefaultFunction = _v,
                            QueryFunction.Undefined);
                        r.ReadElement(_Default, _v => Default = _v);
                    }
                }
            }
        }

        /// <summary>
        /// Scrittura file XML
        /// </summary>
        ///
        /// <param name="writer">
        /// Object di scrittura
        /// </param>

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // attributi
            writer.WriteAttribute(_Name, Name);
            writer.WriteAttribute(_Type, Type);
            if (IsIdentity)
            {
                writer.WriteAttribute(_IsIdentity, true);
            }
            else
            {
                bool bool_fix = false;
                switch (Type)
                {
                    case QueryValueType.Decimal:
                        if (DecimalKind == TableColumnDecimal.Default)
                        {
                            writer.WriteAttribute(_DecimalPrecision, DecimalPrecision);
                            writer.WriteAttribute(_DecimalScale, DecimalScale);
                        }
                        else
                        {
                            writer.WriteAttribute(_DecimalKind, DecimalKind);
                        }

                        break;
                    case QueryValueType.String:
                    case QueryValueType.Binary:
                        if (SizeKind != TableColumnSize.Variable) writer.WriteAttribute(_SizeKind, SizeKind);
                        if (Size > 0) writer.WriteAttribute(_Size, Size);
                        if (Type == QueryValueType.String)
                        {
                            if (!IsUnicode) writer.WriteAttribute(_IsUnicode, false);
                            if (ContainsXml) writer.WriteAttribute(_ContainsXml, true);
                        }

                        break;
                    case QueryValueType.DateTime:
                        if (DateTimeKind != TableColumnDateTime.Default)
                            writer.WriteAttribute(_DateTimeKind, DateTimeKind);
                        break;
                    case QueryValueType.Boolean:
                        bool_fix = true;
                        break;
                }

                if (!bool_fix && !IsNullable) writer.WriteAttribute(_IsNullable, false);
                if (HasDefault)
                {
                    if (DefaultFunction != QueryFunction.Undefined)
                    {
                        writer.WriteElement(_DefaultFunction, DefaultFunction);
                    }
                    else
                    {
                        if (!bool_fix || Default.Equals(true)) writer.WriteElement(_Default, Default);
                    }
                }
            }

            // elementi
            writer.WriteElement(_Comment, Comment.ValidString());
        }

        //============================================================================
        // Clone

        /// <summary>
        /// Crea un clone della colonna
        /// </summary>
        ///
        /// <returns>
        /// La colonna clonata
        /// </returns>

        public TableColumn Clone() => new TableColumn(Name)
        {
            m_alternativeName = m_alternativeName,
            m_type = m_type,
            IsIdentity = IsIdentity,
            m_sizeKind = m_sizeKind,
            m_size = m_size,
            m_unicode = m_unicode,
            m_xml = m_xml,
            m_decimal = m_decimal,
            m_precision = m_precision,
            m_scale = m_scale,
            m_date = m_date,
            m_nullable = m_nullable,
            m_defFN = m_defFN,
            m_default = m_default,
            m_comment = m_comment
        };
    }
}
