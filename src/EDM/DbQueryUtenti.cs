/*
 * Maps DB_QUERYUTENTI rows. Each holds an ID_QUERY and an ID_UTENTE under the same names as in
 * DB_QUERY, plus SYS_SERIALE and a SYS_CUSTOM flag, and the base class's id settings are left
 * unchanged.
 */
using ValroVex;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.OS;


namespace ValroVex.EDM
{
    sealed class DbQueryUtenti : EDMRecordset<DbQueryUtenti, DbQueryUtentiRecord>
    {
        public const string _TABLE_ = "DB_QUERYUTENTI";

        public DbQueryUtenti(EDMConfig config = null) : base(config, _TABLE_) { }
    }
    sealed class DbQueryUtentiRecord : EDMRecord<DbQueryUtenti, DbQueryUtentiRecord>
    {
        public const string _ID_QUERY_ = "ID_QUERY";
        public const string _ID_UTENTE_ = "ID_UTENTE";
        public const string _SYS_SERIALE_ = "SYS_SERIALE";
        public const string _SYS_CUSTOM_ = "SYS_CUSTOM";

        /// <summary>
        /// Unlike DbQueryRecord.Id, IdQuery is writable and casts the value directly rather than
        /// defaulting to -1.
        /// </summary>
        public int IdQuery { get => (int)GetValue(_ID_QUERY_); set => SetValue(_ID_QUERY_, value); }
        public int IdUtente { get => (int)GetValue(_ID_UTENTE_); set => SetValue(_ID_UTENTE_, value); }
        public string SysSeriale { get => (string)GetValue(_SYS_SERIALE_); set => SetValue(_SYS_SERIALE_, value); }
        public bool SysCustom { get => (bool)GetValue(_SYS_CUSTOM_); set => SetValue(_SYS_CUSTOM_, value); }
    }
}
