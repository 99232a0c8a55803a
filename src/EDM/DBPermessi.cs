using ValroVex;
using ValroVex.Data;

namespace ValroVex.EDM
{
    //! Gestore tabella "DB_PERMESSI".
    /*!
    Tabella dei permessi di accesso sui database.
    */
    internal sealed class DbPermessi :
	                         EDMRecordset <DbPermessi, DbPermessiRecord>
    {
  	/// <summary>
  	/// Database table name for access permissions on databases. It is also used by the joined
  	/// permissions query.
  	/// </summary>
  	public const string _TABLE_ = "DB_PERMESSI";
    #region Constructors

	/// <summary>
	/// A null config is passed on to the base recordset unchanged.
	/// </summary>
	public DbPermessi(EDMConfig config = null) :
        base(config, _TABLE_)
	{
	}

    #endregion
  }
}
