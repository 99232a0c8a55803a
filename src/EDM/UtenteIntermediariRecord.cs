/*
 * Typed accessors for a UTENTE_INTERMEDIARI row, which pairs an ID_UTENTE value with an ID_ANAG
 * value. Both are read with an int cast of GetValue and written with SetValue, and neither column
 * is mapped as an id by UtenteIntermediari.
 */
using ValroVex;
using ValroVex.Data;

namespace ValroVex.EDM
{
    //! Record tabella "UTENTE_INTERMEDIARI".
    /*!
    Tabella di collegamento utenti/intermediari.
    */
    internal sealed class UtenteIntermediariRecord :
	                    EDMRecord <UtenteIntermediari, UtenteIntermediariRecord>
    {
	public const string _ID_UTENTE_ = "ID_UTENTE";
	public const string _ID_ANAG_ = "ID_ANAG";
    #region Constructors
	public UtenteIntermediariRecord()
	{
	}
    #endregion
    #region Properties

	public int IdUtente
	{
		get
		{
			// Converting casts, so null ids read as 0.
			return (int)GetValue(_ID_UTENTE_);
		}
		set
		{
			SetValue(_ID_UTENTE_, value);
		}
	}

	public int IdAnag
	{
		get
		{
			return (int)GetValue(_ID_ANAG_);
		}
		set
		{
			SetValue(_ID_ANAG_, value);
		}
	}

    #endregion
  }
}
