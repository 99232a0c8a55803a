/*
 * Maps DB_DOSSIER_ASSOC rows, which pair a SYS_SERIALE_DOS value with a SYS_SERIALE_ARC value and
 * carry the SUBDOSSIER_UPDATE and SUBDOSSIER_CREATE flags. The recordset sets no id or description
 * column, so the base class settings apply.
 */
using ValroVex.Data;
using ValroVex.DB;


namespace ValroVex.EDM
{
    sealed class DbDossierAssoc : EDMRecordset<DbDossierAssoc, DbDossierAssocRecord>
    {
        public const string _TABLE_ = "DB_DOSSIER_ASSOC";

        public DbDossierAssoc(EDMConfig config = null) : base(config, _TABLE_) { }
    }
    sealed class DbDossierAssocRecord : EDMRecord<DbDossierAssoc, DbDossierAssocRecord>
    {
        public const string _SYS_SERIALE_DOS_ = "SYS_SERIALE_DOS";
        public const string _SYS_SERIALE_ARC_ = "SYS_SERIALE_ARC";
        public const string _SUBDOSSIER_UPDATE_ = "SUBDOSSIER_UPDATE";
        public const string _SUBDOSSIER_CREATE_ = "SUBDOSSIER_CREATE";

        public string SysSerialeDos { get => (string)GetValue(_SYS_SERIALE_DOS_); set => SetValue(_SYS_SERIALE_DOS_, value); }
        public string SysSerialeArc { get => (string)GetValue(_SYS_SERIALE_ARC_); set => SetValue(_SYS_SERIALE_ARC_, value); }
        /// <summary>
        /// A bool cast through Any: a null, DBNull or unconvertible value never throws and reads as
        /// false.
        /// </summary>
        public bool SubdossierUpdate { get => (bool)GetValue(_SUBDOSSIER_UPDATE_); set => SetValue(_SUBDOSSIER_UPDATE_, value); }
        /// <summary>
        /// Converted the same way as SubdossierUpdate.
        /// </summary>
        public bool SubdossierCreate { get => (bool)GetValue(_SUBDOSSIER_CREATE_); set => SetValue(_SUBDOSSIER_CREATE_, value); }
    }
}
