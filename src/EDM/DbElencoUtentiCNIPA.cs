/*
 * Binds the DB_ELENCO_UTENTI_CNIPA table to the generic EDM recordset, keeping the base class's id
 * and description columns.
 */
using ValroVex;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.OS;


namespace ValroVex.EDM
{
    sealed class DbElencoUtentiCNIPA : EDMRecordset<DbElencoUtentiCNIPA, DbElencoUtentiCNIPARecord>
    {
        public const string _TABLE_ = "DB_ELENCO_UTENTI_CNIPA";

        public DbElencoUtentiCNIPA(EDMConfig config = null) : base(config, _TABLE_) { }
    }
}
