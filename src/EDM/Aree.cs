/*
 * Wraps the AREE table as a tree of areas, where each area points to its parent through a GUID, on
 * top of the generic EDM recordset. FixGuids is an update pass that fills GUID_Parent in AREE and
 * GUID_Area in the archive list from the old integer ids. It looks up each referenced area through
 * its own short-lived Aree instance. An empty GUID stands for the virtual Root area, which has id
 * 0: SelectArea returns Root for it, and SelectChildren returns the top-level areas for it. ToTree
 * builds an ItemData tree recursively from these two calls, and GetTree caches that tree per
 * logged-in user. Each added, modified or deleted row is written to the config log, and every
 * update calls Config.InvalidateUsers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValroVex;
using ValroVex.Security;
using ValroVex.Data;

namespace ValroVex.EDM
{
  //! Gestore tabella "AREE".
  /*!
  Tabella delle aree di quamezozione uffici.
  */
  internal sealed class Aree :
	                         EDMRecordset <Aree, AreeRecord>
  {
  	public const string _TABLE_ = "AREE";
  #region Constructors

    //! Costruttore.
    public Aree(EDMConfig config = null) :
        base(config, _TABLE_)
	  {
      // Maps the base recordset's id, GUID, parent and description roles to AREE columns. The
      // parent role is the GUID_Parent column, not the integer ID_PARENT.
      IdColumn = AreeRecord._ID_AREA_;
      GuidColumn = AreeRecord._GUID_;
      ParentIdColumn = AreeRecord._GUID_Parent_;
      DescColumn = AreeRecord._AREA_;
	  }

  #endregion

  #region Static

    //! Aggiornamento guids database (Versione 3.0.0).
    public static bool FixGuids(EDMConfig config)
    {
      // Loads an area by integer id through a separate Aree on the same config. It returns a copy
      // because the recordset that loaded the row is disposed when the helper returns. It returns
      // null when no row has that id.
      AreeRecord _Area(int _id)
      {
        using (var are = new Aree(config))
        {
          return are.OpenRowById(_id) ? are.Row?.Copy() : null;
        }
      }

      // Returns false before touching any table when config.CheckExists fails.
      if (!config.CheckExists()) return false;
      try
      {
        using (Fault.ActionThrow())
        {
          using (var tb = new Aree(config))
          {
            // The recordset is opened updatable and sequential, so each matching row can be
            // changed and saved with Update while the loop walks it.
            tb.Access = DataAccess.Updatable;
            tb.Sequential = true;
            // Selects only areas that have a non-zero integer parent but no parent GUID yet. Rows
            // that are already fixed are skipped when the pass runs again.
            var where = new QueryExpression();
            where.Add(new QueryCondition().SetColumn(AreeRecord._ID_PARENT_,
                                           QueryOperator.NotEqual, 0));
            where.And(new QueryCondition().SetColumn(
                                       AreeRecord._GUID_Parent_,
                                       QueryOperator.IsNull));
            tb.Filter = (string)where;
            tb.Open();
            while (tb.MoveNext())
            {
              var row = tb.Row;
              // If ID_PARENT names an area that no longer exists, _Area gives null and the row is
              // left unchanged.
              var pre = _Area((int)row.GetValue(AreeRecord._ID_PARENT_));
              if (pre != null)
              {
                row.GuidParent = pre.Guid;
                tb.Update();
              }
            }
          }
          // The second pass does the same job for the archive list: it copies the referenced
          // area's GUID into GUID_Area for entries that have a non-zero ID_AREA and no GUID yet.
          using (var tb = new DbElenco(config, DbElencoType.Archivi))
          {
            tb.Access = DataAccess.Updatable;
            tb.Sequential = true;
            tb.UserLess = true;
            var where = new QueryExpression();
            where.Add(new QueryCondition().SetColumn(AreeRecord._ID_AREA_,
                                           QueryOperator.NotEqual, 0));
            where.And(new QueryCondition().SetColumn("GUID_Area",
                                           QueryOperator.IsNull));
            tb.Filter = (string)where;
            tb.Open();
            while (tb.MoveNext())
            {
              var row = tb.Row;
              var pre = _Area((int)row.GetValue(AreeRecord._ID_AREA_));
              if (pre != null)
              {
                row.GuidArea = pre.Guid;
                tb.Update();
              }
            }
          }
          return true;
        }
      }
      catch (Exception ex)
      {
        ex.Catch();
        // The exception is reported through ex.Catch and the method still returns true, so callers
        // get false only from the CheckExists test.
        return true;
      }
    }

    //! Area "root".
    /// \return Area radice.
    public static AreeRecord Root
    {
      // Builds the shared root record on first use (id 0, empty GUID, label "Tutte le aree") and
      // returns a Copy() of it on every call, including the first.
      get
      {
        if (s_root != null) return s_root.Copy();
        s_root = new AreeRecord();
        s_root.SetValue(AreeRecord._ID_AREA_, 0);
        s_root.SetValue(AreeRecord._GUID_, Guid.Empty);
        s_root.Area = "Tutte le aree";
        return s_root.Copy();
      }
    }

    /// <summary>
    /// Static, so one root record is shared by every Aree instance and every config.
    /// </summary>
    static AreeRecord s_root;

  #endregion

    //! Area per codice.
    /*!
    \param guid Codice GUID.
    \return Area.
    */
    public AreeRecord SelectArea(Guid guid = new Guid())
    {
      if (IsDisposed) return null;
      // An empty GUID, which is also the default argument, never reaches the table and always
      // gives the virtual root.
      if (guid.IsEmpty()) return Root;
      using (Fault.ActionNone())
      {
        // Gives null when no row has this GUID.
        return SelectRowByGuid(guid);
      }
    }

    //! Aree per id padre.
    /*!
    \param guid Codice GUID padre.
    \return Aree.
    */
    public AreeRecord[] SelectChildren(Guid guid = new Guid())
    {
      // A disposed recordset gives an empty array, not null.
      if (IsDisposed) return new AreeRecord[0];
      if (!guid.IsEmpty())
      {
        using (Fault.ActionNone())
        {
          return SelectByParentId(guid);
        }
      }
      else
      {
        // For the root, scans every loaded record and keeps areas whose parent GUID is empty or
        // points to an area that does not exist. Orphaned areas therefore appear at top level: an
        // area whose parent was deleted is listed next to the real top-level areas.
        var eles = new List <AreeRecord>();
        foreach (AreeRecord record in this)
        {
          if (record.GuidParent.IsEmpty() ||
              SelectArea(record.GuidParent) == null)
          {
            eles.Add(record);
          }
        }
        return eles.ToArray();
      }
    }

    /// <summary>
    /// Depth-first: each child becomes a branch keyed by its GUID and labelled with its name, and
    /// then its own children are added under it.
    /// </summary>
    void AddSubAree(ItemData parent, AreeRecord area)
    {
      var subs = SelectChildren(area.Guid);
      foreach (var sub in subs)
      {
        var branch = parent.AddBranch(sub.Guid, sub.Area);
        // Recursion is skipped for a child with an empty GUID. SelectChildren(empty) returns the
        // top-level list, so recursing would add those areas again without end.
        if (!sub.Guid.IsEmpty()) AddSubAree(branch, sub);
      }
    }

    public ItemData ToTree(Guid guid = new Guid())
    {
      if (IsDisposed) return null;
      try
      {
        using (Fault.ActionThrow())
        {
          // Without a GUID column the tree cannot be built, so the method fails early and reports
          // the error.
          if (!Columns.Contains("GUID"))
            throw new InvalidOperationException("Database non allineato");
          var root = SelectArea(guid);
          if (root == null)
            throw new ArgumentException($"Area '{guid}' inesistente");
          // The tree root is keyed by the requested GUID, which is empty for the whole hierarchy,
          // and labelled with the area name. For an empty GUID that label is "Tutte le aree".
          var tree = ItemData.NewBranch(guid, root.Area);
          AddSubAree(tree, root);
          return tree;
        }
      }
      catch (Exception ex)
      {
        ex.Catch();
        // Any failure, including an unknown area GUID, is reported and turned into null.
        return null;
      }
    }

    public static IItemData GetTree(EDMConfig config, Guid area = new Guid())
    {
      try
      {
        using (Fault.ActionThrow())
        {
          EDMConfigExtensions.NotExistsException(config);
          // Without a logged-in user there is no user cache, so null is returned and nothing is
          // built.
          if (!config.IsLogin) return null;
          string aree = "Aree";
          // The cache key is "Aree" for the whole tree and "Aree_" plus the GUID for a subtree, so
          // each starting area gets its own cache entry.
          if (!area.IsEmpty()) aree += $"_{area}";
          return config.User.Cache.InitValue(aree,
                 () =>
                 {
                   using (var are = new Aree(config))
                   {
                     // The recordset is opened sorted by AREA before ToTree, because the top-level
                     // scan in SelectChildren iterates the open records.
                     are.Sort = AreeRecord._AREA_;
                     are.Open();
                     return are.ToTree(area);
                   }
                 });
        }
      }
      catch (Exception ex)
      {
        ex.Catch();
        return null;
      }
    }

  #region Overrides

    //! (override) Registrazione operazioni log.
    protected override void OnLog(AreeRecord record, DataRowState state)
    {
      void _Log(AlbenixLogOperation _operation, string _action)
      {
        Config.Log(_operation, $"{_action} area '{record.Area}'");
      }
      // Only the Added, Modified and Deleted states are logged. Any other row state writes
      // nothing.
      switch (state)
      {
        case DataRowState.Added:
          _Log(AlbenixLogOperation.Create, "Aggiunta");
          break;
        case DataRowState.Modified:
          _Log(AlbenixLogOperation.Update, "Modificata");
          break;
        case DataRowState.Deleted:
          _Log(AlbenixLogOperation.Delete, "Eliminata");
          break;
      }
    }

    //! (override) Aggiornamento.
    protected override void OnUpdate()
    {
      // The base update runs first, then Config.InvalidateUsers is called after every save of
      // areas.
      base.OnUpdate();
      Config.InvalidateUsers();
    }

  #endregion
  }
}
