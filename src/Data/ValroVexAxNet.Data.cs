/*
 * Declares the enums and interfaces shared by the data layer: column layout for grid display, the
 * building blocks of query conditions, and codes used when reading, moving through and rendering
 * rowsets. Query enums carry two EnumString texts per member, picked by the QueryView Id, so one
 * value renders either as SQL syntax or as a descriptive phrase. QueryValueType instead maps each
 * value to a CLR type through EnumType. None of the types here hold state.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;

namespace ValroVex.Data
{
    /// <summary>
    /// Auto is 0, the value an unset layout starts from. IColumnLayout exposes this choice both as
    /// WidthType and as its three Is...Width checks.
    /// </summary>
    public enum ColumnLayoutWidthType
    {
        Auto = 0,
        Fill,
        Manual
    }

    /// <summary>
    /// Pairs a column with its value before and after a change, both wrapped as Any rather than as
    /// raw objects.
    /// </summary>
    internal interface IChangedDataColumn
    {
        DataColumn Column { get; }
        Any Original { get; }
        Any Current { get; }
    }

    /// <summary>
    /// Layout of one DataColumn in a display: its order, alignment, width mode and visibility.
    /// MaxValueSample takes a length limit that is 20 by default.
    /// </summary>
    public interface IColumnLayout
    {
        DataColumn Column { get; }
        string MaxValueSample(int maxLength = 20);
        int Position { get; set; }
        int Alignment { get; }
        ColumnLayoutWidthType WidthType { get; set; }
        bool IsAutoWidth { get; }
        bool IsFillWidth { get; }
        bool IsManualWidth { get; }
        int Width { get; set; }
        bool IsVisible { get; set; }
    }

    public enum QueryDateFormat
    {
        Date,
        Time,
        Full
    }

    /// <summary>
    /// The Id on each EnumString picks the rendering: Syntax yields the SQL keyword and Descriptive
    /// yields wording for people.
    /// </summary>
    public enum QueryDirection
    {
        [EnumString("ASC", Id = QueryView.Syntax)]
        [EnumString("ascendente", Id = QueryView.Descriptive)]
        Asc,
        [EnumString("DESC", Id = QueryView.Syntax)]
        [EnumString("discendente", Id = QueryView.Descriptive)]
        Desc
    }

    public enum QueryFunction
    {
        Now,
        Date,
        Time,
        NewGuid,
        Undefined
    }

    public enum QueryJunction
    {
        [EnumString("AND", Id = QueryView.Syntax)]
        [EnumString("e", Id = QueryView.Descriptive)]
        And,
        [EnumString("OR", Id = QueryView.Syntax)]
        [EnumString("o", Id = QueryView.Descriptive)]
        Or
    }

    /// <summary>
    /// The Syntax text alone does not identify an operator. Like, Contain, Start and End all render
    /// as LIKE, and their negations as NOT LIKE. IsNullOrEmpty and IsNotNullOrEmpty share IS NULL
    /// and IS NOT NULL with the plain null tests. Only the Descriptive text or the enum value tells
    /// these apart, so mapping a SQL keyword back to a member is ambiguous.
    /// </summary>
    public enum QueryOperator
    {
        [EnumString("=", Id = QueryView.Syntax)]
        [EnumString("è uguale a", Id = QueryView.Descriptive)]
        Equal,
        [EnumString("<>", Id = QueryView.Syntax)]
        [EnumString("è diverso da", Id = QueryView.Descriptive)]
        NotEqual,
        [EnumString(">", Id = QueryView.Syntax)]
        [EnumString("è maggiore di", Id = QueryView.Descriptive)]
        Greater,
        [EnumString(">=", Id = QueryView.Syntax)]
        [EnumString("è maggiore o uguale a", Id = QueryView.Descriptive)]
        GreaterOrEqual,
        [EnumString("<", Id = QueryView.Syntax)]
        [EnumString("è minore di", Id = QueryView.Descriptive)]
        Less,
        [EnumString("<=", Id = QueryView.Syntax)]
        [EnumString("è minore o uguale a", Id = QueryView.Descriptive)]
        LessOrEqual,
        [EnumString("LIKE", Id = QueryView.Syntax)]
        [EnumString("è simile al testo", Id = QueryView.Descriptive)]
        Like,
        [EnumString("NOT LIKE", Id = QueryView.Syntax)]
        [EnumString("non è simile al testo", Id = QueryView.Descriptive)]
        NotLike,
        [EnumString("LIKE", Id = QueryView.Syntax)]
        [EnumString("contiene il testo", Id = QueryView.Descriptive)]
        Contain,
        [EnumString("NOT LIKE", Id = QueryView.Syntax)]
        [EnumString("non contiene il testo", Id = QueryView.Descriptive)]
        NotContain,
        [EnumString("LIKE", Id = QueryView.Syntax)]
        [EnumString("inizia con il testo", Id = QueryView.Descriptive)]
        Start,
        [EnumString("NOT LIKE", Id = QueryView.Syntax)]
        [EnumString("non inizia con il testo", Id = QueryView.Descriptive)]
        NotStart,
        [EnumString("LIKE", Id = QueryView.Syntax)]
        [EnumString("termina con il testo", Id = QueryView.Descriptive)]
        End,
        [EnumString("NOT LIKE", Id = QueryView.Syntax)]
        [EnumString("non termina con il testo", Id = QueryView.Descriptive)]
        NotEnd,
        [EnumString("BETWEEN", Id = QueryView.Syntax)]
        [EnumString("è compreso tra", Id = QueryView.Descriptive)]
        Between,
        [EnumString("NOT BETWEEN", Id = QueryView.Syntax)]
        [EnumString("non è compreso tra", Id = QueryView.Descriptive)]
        NotBetween,
        [EnumString("IS NULL", Id = QueryView.Syntax)]
        [EnumString("è nullo", Id = QueryView.Descriptive)]
        IsNull,
        [EnumString("IS NOT NULL", Id = QueryView.Syntax)]
        [EnumString("non è nullo", Id = QueryView.Descriptive)]
        IsNotNull,
        [EnumString("IS NULL", Id = QueryView.Syntax)]
        [EnumString("è nullo o vuoto", Id = QueryView.Descriptive)]
        IsNullOrEmpty,
        [EnumString("IS NOT NULL", Id = QueryView.Syntax)]
        [EnumString("non è nullo o vuoto", Id = QueryView.Descriptive)]
        IsNotNullOrEmpty,
        [EnumString("IN", Id = QueryView.Syntax)]
        [EnumString("è tra i valori", Id = QueryView.Descriptive)]
        In,
        [EnumString("NOT IN", Id = QueryView.Syntax)]
        [EnumString("non è tra i valori", Id = QueryView.Descriptive)]
        NotIn
    }

    /// <summary>
    /// Explicit values 0, 1 and 2 keep the numbers stable even if the members are reordered.
    /// </summary>
    public enum QueryParamType
    {
        DataValue = 0,
        ObjectName = 1,
        Custom = 2
    }

    /// <summary>
    /// EnumType ties each member to the CLR type it stands for. Binary maps to byte[], and Object
    /// is the catch-all at the end of the list.
    /// </summary>
    public enum QueryValueType
    {
        [EnumType(typeof(byte))]
        Byte,
        [EnumType(typeof(short))]
        Short,
        [EnumType(typeof(int))]
        Int,
        [EnumType(typeof(long))]
        Long,
        [EnumType(typeof(float))]
        Float,
        [EnumType(typeof(double))]
        Double,
        [EnumType(typeof(decimal))]
        Decimal,
        [EnumType(typeof(bool))]
        Boolean,
        [EnumType(typeof(string))]
        String,
        [EnumType(typeof(DateTime))]
        DateTime,
        [EnumType(typeof(byte[]))]
        Binary,
        [EnumType(typeof(Guid))]
        Guid,
        [EnumType(typeof(object))]
        Object
    }

    /// <summary>
    /// Chooses between the two EnumString texts on the query enums, and is the argument of
    /// IQueryExpressionItem.ToString.
    /// </summary>
    public enum QueryView
    {
        Syntax,
        Descriptive
    }

    /// <summary>
    /// One item of a query condition. Junction holds whether it is joined with AND or OR. Clone
    /// returns another IQueryExpressionItem, and ToString takes a QueryView to choose syntax or
    /// descriptive output.
    /// </summary>
    public interface IQueryExpressionItem
    {
        bool IsExpression { get; }
        bool IsComplex { get; }
        QueryJunction Junction { get; set; }
        IQueryExpressionItem Clone();
        string ToString(QueryView view);
    }

    public enum RowsetAction
    {
        Append,
        Overwrite,
        Skip
    }

    public enum RowsetCheck
    {
        None,
        Identity,
        PrimaryKey,
        Custom
    }

    /// <summary>
    /// Each member carries its message through EnumString, and Undefined closes the list as the
    /// fallback code.
    /// </summary>
    public enum RowsetExceptionCode
    {
        [EnumString("Tabella non specificata")]
        TableNotSpecified,
        [EnumString("Record non specificato")]
        RowNotSpecified,
        [EnumString("Colonna non specificata")]
        ColumnNotSpecified,
        [EnumString("Nome colonna non specificato")]
        MissingColumnName,
        [EnumString("Nome colonna ID mancante")]
        MissingIdColumn,
        [EnumString("Nome colonna GUID mancante")]
        MissingGuidColumn,
        [EnumString("Nome colonna nome univoco mancante")]
        MissingNameColumn,
        [EnumString("Nome colonna ID genitore mancante")]
        MissingParentIdColumn,
        [EnumString("Nome colonna dscrizione mancante")]
        MissingDescColumn,
        [EnumString("La colonna non appartiene al record specificato")]
        ColumnMismatch,
        [EnumString("Colonna non trovata")]
        ColumnNotFound,
        [EnumString("Filtro record non specificato")]
        MissingFilter,
        [EnumString("Record non trovato")]
        RowNotFound,
        [EnumString("Trovati più di un record")]
        TooManyRows,
        [EnumString("Dati in sola lettura")]
        ReadOnly,
        [EnumString("Valore non valido")]
        InvalidValue,
        [EnumString("Errore non specificato")]
        Undefined
    }

    /// <summary>
    /// Names the parts of an HTML table output, from the table itself down to header cells, rows
    /// and cells.
    /// </summary>
    public enum RowsetHtmlTableElement
    {
        Table,
        Header,
        HeaderColumn,
        Row,
        Column
    }

    /// <summary>
    /// BOF and EOF sit before First and after Last, so the six members follow the cursor positions
    /// in order.
    /// </summary>
    public enum RowsetMove
    {
        BOF,
        First,
        Previous,
        Next,
        Last,
        EOF
    }
}
