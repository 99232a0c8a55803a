/*
 * Recordset for the GRUPPI table with the id and name columns mapped. GetGruppi reads every group
 * sorted by name into an array and gives an empty array when Open fails.
 */
namespace ValroVex.EDM
{
  //! Gestore tabella "GRUPPI".
  /*!
  Tabella dei gruppi di utenti applicazione.
  */
  internal sealed class Gruppi :
	                               EDMRecordset <Gruppi, GruppiRecord>
  {
  	public const string _TABLE_ = "GRUPPI";
  #region Constructors

    public Gruppi(EDMConfig config = null) :
        base(config, _TABLE_)
    {
      IdColumn = "ID_GRUPPO";
      NameColumn = "GRUPPO";
    }

  #endregion

    public static GruppiRecord[] GetGruppi(EDMConfig config)
    {
      using (Fault.ActionDebug())
      {
        using (var grp = new Gruppi(config))
        {
          grp.Sequential = true;
          grp.Sort = GruppiRecord._GRUPPO_;
          return grp.Open() ? grp.ToArray() : new GruppiRecord[0];
        }
      }
    }
  }
}
