using ValroVex;
using ValroVex.Data;

namespace ValroVex.EDM
{
    //! Record tabella "UTENTE_GRUPPI".
    /*!
    Tabella degli utenti registrati nel sistema.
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
			// Both ids cast directly, so null values throw on read.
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
