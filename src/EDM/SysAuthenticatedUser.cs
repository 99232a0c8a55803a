/*
 * Recordset for SYS_AUTHENTICATED_USER. The constructor maps IDRec to the base id role and the SID
 * column, not a GUID column, to the base GUID role.
 */
using ValroVex;
using ValroVex.Data;

namespace ValroVex.EDM
{
    //! Gestore tabella "SYS_AUTHENTICATED_USER".
    /*!
    Tabella di gestione autenticazione utenti.
    */
    internal sealed class SysAuthenticatedUser :
	                         EDMRecordset <SysAuthenticatedUser, SysAuthenticatedUserRecord>
    {
  	public const string _TABLE_ = "SYS_AUTHENTICATED_USER";
    #region Constructors

	public SysAuthenticatedUser(EDMConfig config = null) :
        base(config, _TABLE_)
	{
      IdColumn = "IDRec";
      GuidColumn = "SID";
	}

    #endregion
  }
}
