using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Client per l'accesso alla tabella 'Anag_07_Nazioni'
    /// </summary>
    sealed class Anag07Nazioni : EDMRecordset<Anag07Nazioni, Anag07NazioniRecord>
    {
        #region Constructor

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="config">Descrittore della connessione al database</param>
        public Anag07Nazioni(EDMConfig config = null)
            : base(config, _TABLE_)
        {
            // The ID column here has no underscore (IDNaz), unlike most other tables, so keep
            // using the constant rather than writing the name by hand.
            IdColumn = Anag07NazioniRecord._IDNaz_;
            // GUID column that the base recordset uses for lookups by GUID.
            GuidColumn = Anag07NazioniRecord._GUID_;
        }
        #endregion

        #region Costanti
        /// <summary>
        /// Nome della tabella mappata al recordset
        /// </summary>
        public const string _TABLE_ = "Anag_07_Nazioni";
        #endregion
    }
}
