/*
 * Recordset for the UTENTE_GRUPPI link table. Its constructor sets no id, GUID or name column.
 */
using ValroVex;
using ValroVex.Data;

namespace ValroVex.EDM
{
    //! Gestore tabella "UTENTE_GRUPPI".
    /*!
    Tabella di collegamento utenti/gruppi.
    */
    internal sealed class UtenteGruppi :
	                         EDMRecordset <UtenteGruppi, UtenteGruppiRecord>
    {
  	public const string _TABLE_ = "UTENTE_GRUPPI";
    #region Constructors

	public UtenteGruppi(EDMConfig config = null) :
        base(config, _TABLE_)
	{
	}

    #endregion
  }
}
