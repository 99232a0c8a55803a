/*
 * Maps DB_DIZIONARIO_LINK rows, each holding an ID_DIZIONARIO with the FIELD, FIELD_TO_FIND,
 * FIELD_COMPILE_VAL and FIELD_COMPILE_DES values for one SYS_SERIALE. The record exposes every
 * column as a typed property; PROG_DIZ is the only read-only one.
 */
using ValroVex.Data;
using ValroVex.DB;


namespace ValroVex.EDM
{
    sealed class DbDizionarioLink : EDMRecordset<DbDizionarioLink, DbDizionarioLinkRecord>
    {
        public const string _TABLE_ = "DB_DIZIONARIO_LINK";

        public DbDizionarioLink(EDMConfig config = null) : base(config, _TABLE_)
        {
            // PROG_DIZ becomes the id column and SYS_SERIALE the parent id column for the base
            // recordset's id-based operations.
            IdColumn = "PROG_DIZ";
            ParentIdColumn = "SYS_SERIALE";
        }
    }
    sealed class DbDizionarioLinkRecord : EDMRecord<DbDizionarioLink, DbDizionarioLinkRecord>
    {
        public const string _ID_DIZIONARIO_ = "ID_DIZIONARIO";
        public const string _SYS_SERIALE_ = "SYS_SERIALE";
        public const string _FIELD_ = "FIELD";
        public const string _FIELD_TO_FIND_ = "FIELD_TO_FIND";
        public const string _FIELD_COMPILE_VAL_ = "FIELD_COMPILE_VAL";
        public const string _FIELD_COMPILE_DES_ = "FIELD_COMPILE_DES";
        public const string _PROG_DIZ_ = "PROG_DIZ";

        public string IdDizionario { get => (string)GetValue(_ID_DIZIONARIO_); set => SetValue(_ID_DIZIONARIO_, value); }
        public string SysSeriale { get => (string)GetValue(_SYS_SERIALE_); set => SetValue(_SYS_SERIALE_, value); }
        public string Field { get => (string)GetValue(_FIELD_); set => SetValue(_FIELD_, value); }
        public string FieldToFind { get => (string)GetValue(_FIELD_TO_FIND_); set => SetValue(_FIELD_TO_FIND_, value); }
        public string FieldCompileVal { get => (string)GetValue(_FIELD_COMPILE_VAL_); set => SetValue(_FIELD_COMPILE_VAL_, value); }
        public string FieldCompileDes { get => (string)GetValue(_FIELD_COMPILE_DES_); set => SetValue(_FIELD_COMPILE_DES_, value); }
        /// <summary>
        /// Read only; a missing value gives -1, the default passed to GetValue, rather than 0.
        /// </summary>
        public int ProgDiz { get => GetValue<int>(_PROG_DIZ_, -1); }
    }
}
