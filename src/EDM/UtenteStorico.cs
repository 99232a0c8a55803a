using ValroVex;
using ValroVex.Data;

namespace ValroVex.EDM
{
    //! Gestore tabella "UTENTE_STORICO".
    /*!
    Tabella della cronologia delle operazioni più importanti eseguite dagli utenti.
    */
    internal sealed class UtenteStorico :
	                         EDMRecordset <UtenteStorico, UtenteStoricoRecord>
    {
  	/// <summary>
  	/// Table of the history of user operations.
  	/// </summary>
  	public const string _TABLE_ = "UTENTE_STORICO";
    #region Constructors

	public UtenteStorico(EDMConfig config = null) :
        base(config, _TABLE_)
	{
	}

    #endregion
  }
}
