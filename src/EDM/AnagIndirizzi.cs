using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Client per l'accesso alla tabella 'Anag_Indirizzi'
    /// </summary>
    public sealed class AnagIndirizzi : EDMRecordset<AnagIndirizzi, AnagIndirizziRecord>
    {
        #region Constructor

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="config">Descrittore della connessione al database</param>
        public AnagIndirizzi(EDMConfig config = null)
            : base(config, _TABLE_)
        {
            // GetIndirizzo filters this table on GUID_Anag, GUID_Attivita and GUID_Ruolo.
            IdColumn = AnagIndirizziRecord._ID_Indirizzo_;
            // The GUID key used for lookups by GUID.
            GuidColumn = AnagIndirizziRecord._GUID_;
        }
        #endregion

        #region Costanti
        /// <summary>
        /// Nome della tabella mappata al recordset
        /// </summary>
        public const string _TABLE_ = "Anag_Indirizzi";
        #endregion
    }
}
