/*
 * Maps DB_DOSSIER_LINK rows, each pairing a folder (SYS_DS_SERIALE, SYS_DS_RECORD) with a document
 * (SYS_SERIALE, SYS_RECORD). ArchivioLinks builds its filters from these constants, so renaming
 * one changes which side its folder and document lookups match.
 */
using ValroVex.Data;
using ValroVex.DB;


namespace ValroVex.EDM
{
    sealed class DbDossierLink : EDMRecordset<DbDossierLink, DbDossierLinkRecord>
    {
        public const string _TABLE_ = "DB_DOSSIER_LINK";

        public DbDossierLink(EDMConfig config = null) : base(config, _TABLE_) { }
    }
    sealed class DbDossierLinkRecord : EDMRecord<DbDossierLink, DbDossierLinkRecord>
    {
        public const string _SYS_DS_SERIALE_ = "SYS_DS_SERIALE";
        public const string _SYS_DS_RECORD_ = "SYS_DS_RECORD";
        public const string _SYS_SERIALE_ = "SYS_SERIALE";
        public const string _SYS_RECORD_ = "SYS_RECORD";

        public string SysDsSeriale { get => (string)GetValue(_SYS_DS_SERIALE_); set => SetValue(_SYS_DS_SERIALE_, value); }
        public int SysDsRecord { get => (int)GetValue(_SYS_DS_RECORD_); set => SetValue(_SYS_DS_RECORD_, value); }
        public string SysSeriale { get => (string)GetValue(_SYS_SERIALE_); set => SetValue(_SYS_SERIALE_, value); }
        public int SysRecord { get => (int)GetValue(_SYS_RECORD_); set => SetValue(_SYS_RECORD_, value); }
    }
}
