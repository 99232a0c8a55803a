/*
 * Gives typed access to one DB_QUERY row. Each property reads its column by name through GetValue
 * and writes it with SetValue, and the column names are public constants.
 */
using ValroVex;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.OS;


namespace ValroVex.EDM
{
    sealed class DbQueryRecord : EDMRecord<DbQuery, DbQueryRecord>
    {
        public const string _ID_QUERY_ = "ID_QUERY";
        public const string _QUERY_ = "QUERY";
        public const string _SYS_QUERY_ = "SYS_QUERY";
        public const string _SYS_SERIALE_ = "SYS_SERIALE";
        public const string _SYS_ATTIVO_ = "SYS_ATTIVO";
        public const string _SYS_GENERAL_ = "SYS_GENERAL";
        public const string _SYS_OR_ = "SYS_OR";
        public const string _ID_UTENTE_ = "ID_UTENTE";
        public const string _TIPO_QUERY_ = "TIPO_QUERY";

        /// <summary>
        /// Read only; a missing value reads as -1 instead of 0.
        /// </summary>
        public int Id { get => GetValue<int>(_ID_QUERY_, -1); }
        /// <summary>
        /// QUERY is the column DbQuery shows as the description, and ID_QUERY, read by Id, is the
        /// one it uses as the id.
        /// </summary>
        public string Query { get => (string)GetValue(_QUERY_); set => SetValue(_QUERY_, value); }
        public string SysQuery { get => (string)GetValue(_SYS_QUERY_); set => SetValue(_SYS_QUERY_, value); }
        public string SysSeriale { get => (string)GetValue(_SYS_SERIALE_); set => SetValue(_SYS_SERIALE_, value); }
        /// <summary>
        /// The bool and int properties below convert, so a DBNull value reads as false or 0.
        /// </summary>
        public bool SysAttivo { get => (bool)GetValue(_SYS_ATTIVO_); set => SetValue(_SYS_ATTIVO_, value); }
        public bool SysGeneral { get => (bool)GetValue(_SYS_GENERAL_); set => SetValue(_SYS_GENERAL_, value); }
        public bool SysOr { get => (bool)GetValue(_SYS_OR_); set => SetValue(_SYS_OR_, value); }
        /// <summary>
        /// ID_UTENTE and ID_QUERY are also the columns of DB_QUERYUTENTI, whose rows carry both
        /// values.
        /// </summary>
        public int IdUtente { get => (int)GetValue(_ID_UTENTE_); set => SetValue(_ID_UTENTE_, value); }
        public int TipoQuery { get => (int)GetValue(_TIPO_QUERY_); set => SetValue(_TIPO_QUERY_, value); }
    }
}
