using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Client per l'accesso alla tabella 'Anag_CondPagamento'
    /// </summary>
    sealed class AnagCondpagamento : EDMRecordset<AnagCondpagamento, AnagCondpagamentoRecord>
    {
        #region Constructor

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="config">Descrittore della connessione al database</param>
        public AnagCondpagamento(EDMConfig config = null)
            : base(config, _TABLE_)
        {
            // The ID column has no underscore (IDCond). Use the constant.
            IdColumn = AnagCondpagamentoRecord._IDCond_;
            // AnagCP rows refer to payment terms through this GUID.
            GuidColumn = AnagCondpagamentoRecord._GUID_;
        }
        #endregion

        #region Costanti
        /// <summary>
        /// Nome della tabella mappata al recordset
        /// </summary>
        public const string _TABLE_ = "Anag_CondPagamento";
        #endregion
    }
}
