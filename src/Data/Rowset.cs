using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace ValroVex.Data
{
    /// <summary>
    /// A DataTable with a cursor over its rows, the names of its key columns (id, guid, name,
    /// parent id, description), filters built on them, update batching and an optional column
    /// layout. The cursor runs from BOF (before the first row) to EOF (after the last row) over
    /// Table.Rows; enumeration moves the same cursor.
    /// </summary>
    public class Rowset : IDisposable, IEnumerable<DataRow>
    {
        #region declarations
        private int m_index = -1;
        private int m_updates;
        private string m_idColumn;
        private string m_parentIdColumn;
        private string m_descColumn;
        private string m_guidColumn;
        private string m_nameColumn;
        private RowsetLayout m_layout;
        #endregion

        #region constructors
        public Rowset() : this(null)
        {
        }

        /// <summary>
        /// A null table gives an empty one.
        /// </summary>
        public Rowset(DataTable table)
        {
            Table = table ?? new DataTable();
            RowEvents = true;
            Table.TableNewRow += Table_TableNewRow;
            Table.ColumnChanged += Table_ColumnChanged;
            Table.RowDeleted += Table_RowDeleted;
        }
        #endregion

        #region IDisposable
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed) return;
            IsDisposed = true;
            Table.TableNewRow -= Table_TableNewRow;
            Table.ColumnChanged -= Table_ColumnChanged;
            Table.RowDeleted -= Table_RowDeleted;
            m_layout = null;
        }
        #endregion

        #region table
        public DataTable Table { get; }

        public DataColumnCollection Columns => Table.Columns;

        public virtual int Count => Table.Rows.Count;

        public bool IsEmpty => Count == 0;

        /// <summary>
        /// Read-only rowsets refuse NewRow, Add, Update and BeginUpdates.
        /// </summary>
        public virtual bool IsReadOnly { get; set; }

        /// <summary>
        /// While false, the rowset is filling its own table: the row hooks are not called and the
        /// read-only guard does not apply.
        /// </summary>
        protected bool RowEvents { get; set; }

        protected void _ReadOnlyException()
        {
            if (IsReadOnly) throw new RowsetException(RowsetExceptionCode.ReadOnly);
        }
        #endregion

        #region key columns
        private static string ColumnName(string name) => name.ValidTrimmedString(null);

        public virtual string IdColumn
        {
            get { return m_idColumn; }
            set { m_idColumn = ColumnName(value); }
        }

        public virtual string ParentIdColumn
        {
            get { return m_parentIdColumn; }
            set { m_parentIdColumn = ColumnName(value); }
        }

        public virtual string DescColumn
        {
            get { return m_descColumn; }
            set { m_descColumn = ColumnName(value); }
        }

        public string GuidColumn
        {
            get { return m_guidColumn; }
            set { m_guidColumn = ColumnName(value); }
        }

        public string NameColumn
        {
            get { return m_nameColumn; }
            set { m_nameColumn = ColumnName(value); }
        }

        /// <summary>
        /// The auto-increment column of the table, or null.
        /// </summary>
        public DataColumn IdentityColumn => Table.GetIdentityColumn();

        public DataColumn[] PrimaryKey => Table.PrimaryKey;
        #endregion

        #region cursor
        protected bool _ValidRowIndex(int index) => index >= 0 && index < Table.Rows.Count;

        /// <summary>
        /// The row under the cursor, null at BOF or EOF. Setting a row of this table moves the
        /// cursor on it; any other value moves it to BOF.
        /// </summary>
        public DataRow Row
        {
            get { return !IsDisposed && _ValidRowIndex(m_index) ? Table.Rows[m_index] : null; }
            set { m_index = value == null ? -1 : Table.Rows.IndexOf(value); }
        }

        public DataRow this[int index] => !IsDisposed && _ValidRowIndex(index) ? Table.Rows[index] : null;

        /// <summary>
        /// The row itself when it belongs to this table, otherwise null.
        /// </summary>
        public DataRow this[DataRow row] => !IsDisposed && row != null && row.Table == Table ? row : null;

        public bool IsBOF => m_index < 0;

        public bool IsEOF => m_index >= Table.Rows.Count;

        /// <summary>
        /// Moves the cursor and returns true when it stands on a row. Moves stop at BOF and EOF.
        /// </summary>
        protected virtual bool OnMove(RowsetMove position)
        {
            int count = Table.Rows.Count;
            switch (position)
            {
                case RowsetMove.BOF: m_index = -1; break;
                case RowsetMove.First: m_index = 0; break;
                case RowsetMove.Previous: m_index = Math.Min(m_index, count) - 1; break;
                case RowsetMove.Next: m_index = m_index + 1; break;
                case RowsetMove.Last: m_index = count - 1; break;
                case RowsetMove.EOF: m_index = count; break;
            }
            if (m_index < -1) m_index = -1;
            if (m_index > count) m_index = count;
            return _ValidRowIndex(m_index);
        }

        private bool Move(RowsetMove position) => !IsDisposed && OnMove(position);

        public bool MoveBOF() => Move(RowsetMove.BOF);
        public bool MoveFirst() => Move(RowsetMove.First);
        public bool MovePrevious() => Move(RowsetMove.Previous);
        public bool MoveNext() => Move(RowsetMove.Next);
        public bool MoveLast() => Move(RowsetMove.Last);
        public bool MoveEOF() => Move(RowsetMove.EOF);

        /// <summary>
        /// Walks the rows from the first one with the rowset's own cursor.
        /// </summary>
        public IEnumerator<DataRow> GetEnumerator()
        {
            if (IsDisposed) yield break;
            MoveBOF();
            while (MoveNext())
                yield return Row;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        #endregion

        #region rows
        /// <summary>
        /// A new detached row, filled by OnRowCreating; null when read-only or on failure.
        /// </summary>
        public DataRow NewRow()
        {
            if (IsDisposed) return null;
            try
            {
                using (Fault.ActionThrow())
                {
                    if (RowEvents) _ReadOnlyException();
                    return Table.NewRow();
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
                return null;
            }
        }

        /// <summary>
        /// Adds the row to the table; the cursor does not move.
        /// </summary>
        public bool Add(DataRow row)
        {
            if (IsDisposed) return false;
            try
            {
                using (Fault.ActionThrow())
                {
                    if (RowEvents) _ReadOnlyException();
                    if (row == null) throw new RowsetException(RowsetExceptionCode.RowNotSpecified);
                    Table.Rows.Add(row);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
                return false;
            }
        }

        /// <summary>
        /// Writes the pending changes (OnUpdate); false on failure, with the changes still pending.
        /// </summary>
        public bool Update()
        {
            if (IsDisposed) return false;
            try
            {
                using (Fault.ActionThrow())
                {
                    _ReadOnlyException();
                    OnUpdate();
                    return true;
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
                return false;
            }
        }

        /// <summary>
        /// Removes all the rows, keeping the columns; the cursor goes to BOF.
        /// </summary>
        public void Clear()
        {
            if (IsDisposed) return;
            Table.Clear();
            m_index = -1;
        }

        /// <summary>
        /// Drops every change not yet written by Update.
        /// </summary>
        public void CancelUpdate()
        {
            if (!IsDisposed) Table.RejectChanges();
        }

        /// <summary>
        /// Opens a batch of updates; only the outermost call reaches OnBeginUpdates, and each call
        /// that succeeds needs its EndUpdates.
        /// </summary>
        public bool BeginUpdates()
        {
            if (IsDisposed) return false;
            try
            {
                using (Fault.ActionThrow())
                {
                    _ReadOnlyException();
                    if (m_updates == 0) OnBeginUpdates();
                    m_updates++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
                return false;
            }
        }

        /// <summary>
        /// Closes a batch of updates; the call matching the outermost BeginUpdates reaches
        /// OnEndUpdates, extra calls do nothing.
        /// </summary>
        public bool EndUpdates()
        {
            if (IsDisposed || m_updates == 0) return false;
            try
            {
                using (Fault.ActionThrow())
                {
                    if (--m_updates == 0) OnEndUpdates();
                    return true;
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
                return false;
            }
        }

        /// <summary>
        /// In memory the changes are accepted; Recordset writes them to the database.
        /// </summary>
        protected virtual void OnUpdate()
        {
            Table.AcceptChanges();
        }

        protected virtual void OnBeginUpdates()
        {
        }

        protected virtual void OnEndUpdates()
        {
        }

        /// <summary>
        /// A new row starts with a new Guid in the GuidColumn, when the table has it.
        /// </summary>
        protected virtual void OnRowCreating(DataTableNewRowEventArgs e)
        {
            if (GuidColumn != null && Columns.Contains(GuidColumn)) e.Row.SetValue(GuidColumn, Guid.NewGuid());
        }

        /// <summary>
        /// Called after a value of a row has changed.
        /// </summary>
        protected virtual void OnColumnChanged(DataColumnChangeEventArgs e)
        {
        }

        protected virtual void OnRowDeleted(DataRowChangeEventArgs e)
        {
        }

        private void Table_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {
            if (RowEvents) OnRowCreating(e);
        }

        private void Table_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            if (RowEvents) OnColumnChanged(e);
        }

        private void Table_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            if (RowEvents) OnRowDeleted(e);
        }
        #endregion

        #region select
        /// <summary>
        /// Rows matching the DataTable filter, sorted; null on failure.
        /// </summary>
        public DataRow[] Select(string filter = null, string sort = null,
            DataViewRowState states = DataViewRowState.CurrentRows)
        {
            if (IsDisposed) return null;
            try
            {
                using (Fault.ActionThrow())
                {
                    return Table.Select(filter, sort, states);
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex, filter, sort);
                return null;
            }
        }

        public DataRow[] SelectByParentId(Any parent, string sort = null,
            DataViewRowState states = DataViewRowState.CurrentRows)
        {
            QueryCondition condition = ParentIdIs(QueryOperator.Equal, parent);
            return condition != null ? Select(condition, sort, states) : null;
        }

        public DataRow[] SelectByDesc(string desc, string sort = null,
            DataViewRowState states = DataViewRowState.CurrentRows)
        {
            QueryCondition condition = DescIs(QueryOperator.Like, desc);
            return condition != null ? Select(condition, sort, states) : null;
        }

        /// <summary>
        /// The first row matching the filter, or null.
        /// </summary>
        public DataRow SelectRow(string filter)
        {
            DataRow[] rows = Select(filter);
            return rows != null && rows.Length > 0 ? rows[0] : null;
        }

        private DataRow SelectRow(QueryCondition condition) => condition != null ? SelectRow((string)condition) : null;

        public DataRow SelectRowById(Any id) => SelectRow(IdIs(QueryOperator.Equal, id));

        public DataRow SelectRowByGuid(Guid guid) => SelectRow(GuidIs(QueryOperator.Equal, guid));

        public DataRow SelectRowByName(string name) => SelectRow(NameIs(QueryOperator.Equal, name));
        #endregion

        #region conditions
        /// <summary>
        /// A condition on the named key column, typed by the table column when the table has it;
        /// null (with the fault reported) when the key column is not set.
        /// </summary>
        private QueryCondition ColumnIs(string column, RowsetExceptionCode missing, QueryOperator op, Any value)
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    if (column == null) throw new RowsetException(missing);
                    var condition = new QueryCondition();
                    return Columns.Contains(column)
                        ? condition.SetColumn(Columns[column], op, value)
                        : condition.SetColumn(column, op, value);
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
                return null;
            }
        }

        public QueryCondition IdIs(QueryOperator op, Any id) =>
            ColumnIs(IdColumn, RowsetExceptionCode.MissingIdColumn, op, id);

        public QueryCondition GuidIs(QueryOperator op, Guid guid) =>
            ColumnIs(GuidColumn, RowsetExceptionCode.MissingGuidColumn, op, guid);

        public QueryCondition NameIs(QueryOperator op, string name) =>
            ColumnIs(NameColumn, RowsetExceptionCode.MissingNameColumn, op, name);

        public QueryCondition ParentIdIs(QueryOperator op, Any parent) =>
            ColumnIs(ParentIdColumn, RowsetExceptionCode.MissingParentIdColumn, op, parent);

        public QueryCondition DescIs(QueryOperator op, string desc) =>
            ColumnIs(DescColumn, RowsetExceptionCode.MissingDescColumn, op, desc);
        #endregion

        #region layout
        public bool HasLayout => m_layout != null;

        public RowsetLayout Layout => m_layout;

        /// <summary>
        /// Attaches the layout given, or a new default one.
        /// </summary>
        public virtual void EnableLayout(RowsetLayout layout = null)
        {
            if (!IsDisposed) m_layout = layout ?? new RowsetLayout(this);
        }
        #endregion
    }
}
