using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Client per l'accesso alla tabella 'Anag_06_AreeGeografiche'
    /// </summary>
    sealed class Anag06Areegeografiche : EDMRecordset<Anag06Areegeografiche, Anag06AreegeograficheRecord>
    {
        #region Costanti
        /// <summary>
        /// Nome della tabella mappata al recordset
        /// </summary>
        public const string _TABLE_ = "Anag_06_AreeGeografiche";
        #endregion

        #region Constructor

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="config">Descrittore della connessione al database</param>
        public Anag06Areegeografiche(EDMConfig config = null)
            : base(config, _TABLE_)
        {
            // Lookups by ID and by GUID depend on these names matching the column constants in the
            // record.
            IdColumn = Anag06AreegeograficheRecord._ID_Area_;
            // Regions refer to an area through this GUID column.
            GuidColumn = Anag06AreegeograficheRecord._GUID_;
        }
        #endregion
    }
}
