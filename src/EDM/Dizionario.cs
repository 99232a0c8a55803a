/*
 * Base class for lookup tables read through the EDM recordset layer. A subclass names its table
 * and, optionally, the columns to use for a filtered load. When Filtered is set and no source
 * parameters were given, OnOpening joins those columns into the source parameter string, restarts
 * the timer that Age reports, and then lets the base opening run. The column lookups build one
 * equality condition and pass it to the recordset's SelectRow or Select. They return null or an
 * empty array when the column is unknown or the value is empty.
 */
using System;
using System.Data;
using ValroVex.Data;
using ValroVex.Threading; 

namespace ValroVex.EDM {
  public abstract class Dizionario<TDizionario, TEntry> : EDMRecordset<TDizionario, TEntry>, IDizionario where TDizionario : Dizionario<TDizionario, TEntry> where TEntry : EDMRecord<TDizionario, TEntry>, IDizionarioEntry, new() {
    #region Variabili membro

    private bool m_filtered;
    private string[] m_filteredColumns;

    /// <summary>
    /// Restarted on every opening; Age reads it only while the recordset is open.
    /// </summary>
    private readonly Chrono m_chrono = new Chrono(false);

    #endregion
    #region Construzione

    protected Dizionario(string source, EDMConfig config = null) : base(config, source) { }

    #endregion

    #region Proprietà

    public bool Filtered {
      get { return m_filtered; }
      set {
        // The value is stored only when _ClosedOnlyException("Filtered") returns true; otherwise
        // the old value stays.
        if(_ClosedOnlyException("Filtered"))
          m_filtered = value;
      }
    }

    protected string[] _FilteredColumns {
      get { return m_filteredColumns; }
      set {
        if(_ClosedOnlyException("_FilteredColumns"))
          m_filteredColumns = value;
      }
    }

    #endregion
    #region Metodi

    #region Overridden

    protected override void OnOpening(TaskControl tc) {
      if(m_filtered) {
        // An explicit SourceParams is kept as it is. Otherwise a column list of
        // {"COD_REG","DESCRIZIONE"} becomes "COD_REG, DESCRIZIONE".
        if(m_filteredColumns != null && SourceParams.IsNullOrEmpty())
          m_sourceParams = string.Join(", ", m_filteredColumns);
      }

      m_chrono.Reset();

      base.OnOpening(tc);
    }

    protected Rowset Rowset { get { return this; } }

    ValroVex.Data.Rowset IDizionario.Rowset { get { return Rowset; } }

    IDizionarioEntry IDizionario.this[DataRow row] { get { return this[row]; } }

    IDizionarioEntry IDizionario.this[int index] { get { return this[index]; } }

    #endregion

    public bool OpenFiltered() {
      // Closing first means the Filtered setter's closed-only check runs before Open reloads the
      // rows.
      Close();
      Filtered = true;
      return Open();
    }

    public TimeSpan Age {
      get {
        if(!IsOpen)
          return TimeSpan.MaxValue;

        return m_chrono.Elapsed;
      }
    }

    private QueryCondition ColumnCondition(string column, Any value) {
      var col = Table.GetColumn(column);
      if(col == null || value.IsEmpty)
        return null;

      return new QueryCondition(null).SetColumn(col, QueryOperator.Equal, value);
    }

    public TEntry SelectEntryByColumn(string column, Any value) {
      var cond = ColumnCondition(column, value);
      // default(TEntry) is null here, because TEntry is constrained to a record class.
      if(cond == null)
        return default(TEntry);

      return SelectRow(cond);
    }

    IDizionarioEntry IDizionario.SelectEntryByColumn(string column, Any value) { return SelectEntryByColumn(column, value); }

    public TEntry[] SelectEntriesByColumn(string column, Any value) {
      var cond = ColumnCondition(column, value);
      if(cond == null)
        return new TEntry[] {};

      return Select(cond);
    }

    IDizionarioEntry[] IDizionario.SelectEntriesByColumn(string column, Any value) {
      return Array.ConvertAll<TEntry, IDizionarioEntry>(SelectEntriesByColumn(column, value), delegate(TEntry _entry) { return _entry; });
    }

    #endregion
  }
}
