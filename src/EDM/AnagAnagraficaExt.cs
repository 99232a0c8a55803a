using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Client per l'accesso alla tabella 'Anag_AnagraficaExt'
    /// </summary>
    public sealed class AnagAnagraficaext : EDMRecordset<AnagAnagraficaext, AnagAnagraficaextRecord>
    {
        #region Constructor

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="config">Descrittore della connessione al database</param>
        public AnagAnagraficaext(EDMConfig config = null)
            : base(config, _TABLE_)
        {
            // Lookups by ID and by GUID depend on these names.
            IdColumn = AnagAnagraficaextRecord._ID_AnagExt_;
            // The GUID key used for lookups by GUID.
            GuidColumn = AnagAnagraficaextRecord._GUID_;
            // The parent column lets the base class open the extended rows that belong to one
            // registry entry.
            ParentIdColumn = AnagAnagraficaextRecord._GUID_Anag_;
        }
        #endregion

        #region Costanti
        /// <summary>
        /// Nome della tabella mappata al recordset
        /// </summary>
        public const string _TABLE_ = "Anag_AnagraficaExt";
        #endregion
    }
}
