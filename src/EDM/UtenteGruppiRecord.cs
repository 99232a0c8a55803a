using ValroVex;
using ValroVex.Data;

namespace ValroVex.EDM
{
    //! Record tabella "UTENTE_GRUPPI".
    /*!
    Tabella di collegamento utenti/gruppi.
    */
    internal sealed class UtenteGruppiRecord :
	                    EDMRecord <UtenteGruppi, UtenteGruppiRecord>
    {
	public const string _ID_UTENTE_ = "ID_UTENTE";
	public const string _ID_GRUPPO_ = "ID_GRUPPO";
    #region Properties

	public int IdUtente
	{
		get
		{
			// Both ids convert through Any, so null values read as 0.
			return (int)GetValue(_ID_UTENTE_);
		}
		set
		{
			SetValue(_ID_UTENTE_, value);
		}
	}

	public int IdGruppo
	{
		get
		{
			return (int)GetValue(_ID_GRUPPO_);
		}
		set
		{
			SetValue(_ID_GRUPPO_, value);
		}
	}

    #endregion
  }
}
