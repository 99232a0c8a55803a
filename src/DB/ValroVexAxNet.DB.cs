/*
 * Declares the shared vocabulary of the database layer. It covers the engine selector and the COM
 * contract for a database handle, and the error and state codes a recordset and its updater
 * report. It also has flags choosing which schema parts to read or sync, ordered server-version
 * values, and column, key, relation and trigger kinds for table definitions. Members marked with
 * EnumString carry their user-facing message, so a code and its text travel together. Nothing here
 * holds state or runs logic.
 */
using System;
using System.ComponentModel;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;

namespace ValroVex.DB
{
    /// <summary>
    /// Exposed to COM, so the numbers 0, 1 and 2 are what COM clients pass, and reordering the
    /// members changes what existing clients mean.
    /// </summary>
    [ComVisible(true)]
    public enum DatabaseEngine
    {
        Sql,
        Jet,
        ODBC,
    }

    /// <summary>
    /// IUnknown-only, so COM clients bind through the vtable and member order is the layout. The
    /// optional parameters default to read access and a timeout of -1.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IComDatabase
    {
        DatabaseEngine Engine { get; }
        string Name { get; }
        bool IsSet { get; }

        /// <summary>
        /// Overload with an access argument. Because that argument has a default, a C# call written
        /// as ToString() with no argument binds to object.ToString, not to this member.
        /// </summary>
        string ToString(DataAccess access = DataAccess.Read);
        string Description { get; }

        bool Exists();
        bool Repair();
        bool TableExists(string name);

        int Execute(string commandText, DataAccess access = DataAccess.Read, int commandTimeout = -1);
        object ExecuteScalar(string commandText, DataAccess access = DataAccess.Read, int commandTimeout = -1);
    }

    public enum RecordsetExceptionCode
    {
        [EnumString("Parametro modificabile solo a recordset chiuso")]
        ClosedOnlyParam = 0,
        [EnumString("Comando di apertura non specificato")]
        MissingSelect,
        [EnumString("Il recordset non è aperto")]
        NotOpen,
        [EnumString("Operazione non valida in lettura sequenziale")]
        NotValidIfSequential,
        [EnumString("L'updater non è aperto")]
        UpdaterNotOpen,
        [EnumString("Il recordset updater non è autonomo")]
        NotSelfUpdatable,
        [EnumString("Chiave duplicata")]
        DuplicatedKey,
        [EnumString("Violazione del vincolo di integrità referenziale")]
        ReferentialIntegrity,
        [EnumString("Record non trovato durante l'aggiornamento")]
        MissingUpdatedRecord,
        [EnumString("Errore di concorrenza durante l'aggiornamento")]
        Concurrency,
        [EnumString("Il record non è collegato a un recordset")]
        Detached,
        [EnumString("Il record è eliminato")]
        Deleted,
        [EnumString("Errore database")]
        DbException,
        [EnumString("Errore non specificato")]
        Undefined,
    }

    public enum RecordsetMissingRows
    {
        Error,
        Skip,
        Delete
    }

    public enum RecordsetPageIndexBy
    {
        Row,
        Page
    }

    public enum RecordsetUpdaterKey
    {
        Version,
        Identity,
        PrimaryKey,
        Custom,
        Auto
    }

    /// <summary>
    /// Closed and SelfUpdatable bracket the list. The five members between them each name one
    /// reason an updater cannot write back on its own, each with its own message.
    /// </summary>
    public enum RecordsetUpdaterState
    {
        [EnumString("Updater chiuso")]
        Closed,
        [EnumString("Schema incompleto")]
        IncompleteSchema,
        [EnumString("Aggiornamento JOIN non supportato")]
        JoinNotSupported,
        [EnumString("Nome tabella mancante nello schema")]
        MissingTableName,
        [EnumString("Colonne per l'aggiornamento mancanti nello schema")]
        MissingColumns,
        [EnumString("Chiave per l'aggiornamento mancante/non impostata")]
        MissingKey,
        [EnumString("Updater aperto e autonomo")]
        SelfUpdatable
    }

    /// <summary>
    /// Bit flags in the low 16 bits. FullTables is 0xFF, covering the four table bits 0x01 to 0x08
    /// plus four unassigned bits. Full is 0xFFFF, so it also includes FullViews (0x4000) and
    /// Comments (0x8000). For example, Full &amp; FullViews is 0x4000, so a test for views passes
    /// for Full.
    /// </summary>
    [Flags]
    public enum SchemaElements : uint
    {
        TableColumns = 0x00000001,
        TableKeys = 0x00000002,
        TableRelations = 0x00000004,
        TableTriggers = 0x00000008,
        FullTables = 0x000000FF,
        FullViews = 0x00004000,
        Comments = 0x00008000,
        Full = 0x0000FFFF
    }

    [Flags]
    public enum SchemaOptions : uint
    {
        None = 0x000000000,
        DropRemovedColumns = 0x000000001,
        SkipRelationsCheck = 0x000000002,
        SkipViews = 0x000000004,
        IncludeComments = 0x000000008,
    }

    /// <summary>
    /// Declaration order is the numeric order, from 0 for TooOld to 6 for Untested, so versions can
    /// be compared with &lt; and &gt;=. Untested ranks above SQL2012 and passes every such
    /// threshold. Inserting a member in the middle shifts all later values.
    /// </summary>
    public enum SqlVersion
    {
        TooOld,
        SQL2000,
        SQL2005,
        SQL2008,
        SQL2008R2,
        SQL2012,
        Untested,
    }

    /// <summary>
    /// The first server versions with the catalog views (sys.*) and with the new date types.
    /// </summary>
    internal static class DatabaseManagerSqlVersion
    {
        public const SqlVersion V2005 = SqlVersion.SQL2005;
        public const SqlVersion V2008 = SqlVersion.SQL2008;
    }

    public enum TableColumnDateTime
    {
        Default = 0,
        Date,
        DateTime2,
        DateTimeOffset,
        SmallDateTime,
        Time,
        Timestamp
    }

    public enum TableColumnDecimal
    {
        Default = 0,
        Money,
        SmallMoney
    }

    public enum TableColumnSize
    {
        Fixed,
        Variable,
        Long
    }

    public enum TableKeyType
    {
        Primary,
        Unique,
        Index
    }

    public enum TableRelationAction
    {
        NoAction,
        Cascade,
        SetNull,
        SetDefault
    }

    [Flags]
    public enum TableTriggerOperation : uint
    {
        None = 0x00000000,
        Insert = 0x00000001,
        Update = 0x00000002,
        Delete = 0x00000004
    }
}
