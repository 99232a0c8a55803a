using ValroVex;
using ValroVex.Data;

namespace ValroVex.EDM
{
    //! Record tabella "DB_PERMESSI".
    /*!
    Tabella dei permessi di accesso sui database.
    */
    internal sealed class DbPermessiRecord :
	                    EDMRecord <DbPermessi, DbPermessiRecord>
    {
	/// <summary>
	/// Column names of the DB_PERMESSI link between a database serial and a permission.
	/// </summary>
	public const string _SYS_SERIALE_ = "SYS_SERIALE";
	public const string _ID_PERMESSO_ = "ID_PERMESSO";
    #region Properties

	public string SysSeriale
	{
		get
		{
			return (string)GetValue(_SYS_SERIALE_);
		}
		set
		{
			SetValue(_SYS_SERIALE_, value);
		}
	}

	public int IdPermesso
	{
		get
		{
			// Converting cast, so a null ID_PERMESSO reads as 0 instead of throwing.
			return (int)GetValue(_ID_PERMESSO_);
		}
		set
		{
			SetValue(_ID_PERMESSO_, value);
		}
	}

    #endregion
  }
}
