/*
 * Recordset for the SECRET_LEV table, whose level ids are single powers of two. InitDefaults adds
 * the universal key row only when the table is empty. FirstFreeKeyId finds the lowest power of two
 * not yet used as an id. GetValues lists id and description pairs sorted by the SECRET_LEV column.
 */
using System;
using ValroVex.Data;

namespace ValroVex.EDM
{
  //! Gestore tabella "SECRET_LEV".
  /*!
  Tabella dei livelli di privatezza utilizzabili sui dati
  */
  internal sealed class SecretLev :
	                         EDMRecordset <SecretLev, SecretLevRecord>
  {
    public const string _TABLE_ = "SECRET_LEV";
    /// <summary>
    /// Int32.MaxValue / 2 is 1073741823, which is 2^30 - 1: every bit from 0 to 29 is set.
    /// </summary>
    public const int Tutte = Int32.MaxValue / 2;

    const int MaxKeyWeight = 29;

  #region Constructors

	public SecretLev(EDMConfig config = null) :
        base(config, _TABLE_)
	{
      IdColumn = "ID_SECRET_LEV";
      DescColumn = _TABLE_;
	}

  #endregion

    public static bool InitDefaults(EDMConfig config)
    {
      try
      {
        using (Fault.ActionThrow())
        {
          using (var se = new SecretLev(config))
          {
            se.Access = DataAccess.Updatable;
            se.SkipLoad = true;
            se.Open();
            // An existing row of any kind means the defaults are already present, and the method
            // returns true without changes.
            if (se.GetSourceCount() > 0) return true;
            var chiaveUniversale = SecretLevRecord.ChiaveUniversale;
            // The inserted row keeps the id of the universal key rather than a generated chiaveUniversale.
            se.AddNewRow(chiaveUniversale).Id = chiaveUniversale.Id;
            se.Update();
            return true;
          }
        }
      }
      catch (Exception ex)
      {
        ex.Catch();
        return false;
      }
    }

    /// <summary>
    /// Tries ids 2, 4, 8 up to 2^28, since i runs from 1 to MaxKeyWeight - 1, and id 1 is never
    /// offered. Example: with 2 and 4 taken it returns 8. When all are taken, or the recordset is
    /// disposed, it returns -1.
    /// </summary>
    public int FirstFreeKeyId()
    {
      if (!IsDisposed)
      {
        using (Fault.ActionNone())
        {
          for (int i = 1; i < MaxKeyWeight; i++)
          {
            int id = (1 << i);
            if (SelectRowById(id) == null) return id;
          }
        }
      }
      return -1;
    }

    //! Tabella descrittori livelli di privatezza
    public static IItemData GetValues(EDMConfig config = null)
    {
      try
      {
        using (Fault.ActionThrow())
        {
          using (var se = new SecretLev(config))
          {
            var entries = ItemData.NewBranch();
            se.Sequential = true;
            se.Sort = _TABLE_;
            se.Open();
            while (se.MoveNext())
            {
              // Each level becomes an entry keyed by its id with its description as the value, in
              // the SECRET_LEV sort order.
              entries.Add(se.Row.Id, se.Row.Descrizione);
            }
            return entries;
          }
        }
      }
      catch (Exception ex)
      {
        ex.Catch();
        return null;
      }
    }
  }
}
