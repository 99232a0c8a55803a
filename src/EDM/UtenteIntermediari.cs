/*
 * Recordset for the UTENTE_INTERMEDIARI link table. Its constructor sets no id, GUID or name
 * column.
 */
using ValroVex;
using ValroVex.Data;

namespace ValroVex.EDM
{
    //! Gestore tabella "UTENTE_INTERMEDIARI".
    /*!
    Tabella di collegamento utenti/intermediari.
    */
    internal sealed class UtenteIntermediari :
	                         EDMRecordset <UtenteIntermediari, UtenteIntermediariRecord>
    {
  	public const string _TABLE_ = "UTENTE_INTERMEDIARI";
    #region Constructors

	public UtenteIntermediari(EDMConfig config = null) :
        base(config, _TABLE_)
	{
	}

    #endregion
  }
}
