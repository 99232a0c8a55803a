/*
 * Recordset for UTENTE_PERMESSI. Its table name is the one Permessi.JointOpen joins as "up" to
 * link permissions to users.
 */
using ValroVex;
using ValroVex.Data;

namespace ValroVex.EDM
{
  //! Gestore tabella "UTENTE_PERMESSI".
  /*!
  Tabella utenti/permessi.
  */
  internal sealed class UtentePermessi :
	                    EDMRecordset <UtentePermessi, UtentePermessiRecord>
  {
  	public const string _TABLE_ = "UTENTE_PERMESSI";
  #region Constructors

    public UtentePermessi(EDMConfig config = null) :
      base(config, _TABLE_)
	{
	}

  #endregion
  }
}
