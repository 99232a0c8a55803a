using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace ValroVex.DB
{
	/// <summary>
	/// Represents a specialized Recordset designed specifically for easy access
	/// to column values through Record objects.
	/// </summary>
	/// <typeparam name="TRecordset">The Recordset derived object.</typeparam>
	/// <typeparam name="TRecord">The Record derived object.</typeparam>
	public abstract class Recordset<TRecordset, TRecord> : Recordset,
		IEnumerable<TRecord>, IEnumerable where TRecordset : Recordset<TRecordset, TRecord>
		where TRecord : Record<TRecordset, TRecord>, new()
	{
		/// <summary>
		/// One wrapper per DataRow, so repeated lookups of the same row return the same TRecord
		/// instance; entries are dropped when a row is deleted.
		/// </summary>
		private readonly Dictionary<DataRow, TRecord> m_recs =
			new Dictionary<DataRow, TRecord>();

		/// <summary>
		/// Constructs a Recordset with the specified name.
		/// </summary>
		/// <param name="database">The database which the recordset belongs to.
		/// This object is intended to remain valid for the whole lifetime of
		/// the newly created Recordset instance.</param>
		/// <param name="source">The source of the recordset.</param>
		protected Recordset(Database database, String source = null) :
			base(database, source)
		{
		}

		/// <summary>
		/// Gets the TRecord object of the specified DataRow.
		/// </summary>
		public new TRecord this[DataRow row]
		{
			get
			{
				// Rows of another table or a disposed recordset give null instead of a wrapper
				// bound to the wrong table.
				if (IsDisposed || row == null || row.Table != Table)
					return null;

				if (m_recs.TryGetValue(row, out TRecord record))
					return record;

				// Wrappers are created lazily on first access and then cached.
				record = new TRecord();
				record.Attach(row, (TRecordset)this);
				m_recs.Add(row, record);
				return record;
			}
		}
		/// <summary>
		/// Gets the TRecord object of the specified location of
		/// the underlying DataTable.
		/// </summary>
		public new TRecord this[int index] =>
			_ValidRowIndex(index) ? this[Table.Rows[index]] : null;

		/// <summary>
		/// Enumeration moves the shared cursor, so it leaves the recordset positioned past the last
		/// row and must not be nested or mixed with other cursor moves.
		/// </summary>
		public IEnumerator<TRecord> GetEnumerator()
		{
			if (IsDisposed == false)
			{
				MoveBOF();
				while (MoveNext())
					yield return Row;
			}
		}
		IEnumerator IEnumerable.GetEnumerator() =>
			GetEnumerator();

		/// <summary>
		/// Gets the current TRecord object.
		/// </summary>
		public new TRecord Row
		{
			get => this[base.Row];
			// Assigning null clears the base current row.
			set => base.Row = value?.Row;
		}
		/// <summary>
		/// Gets the current TRecord object.
		/// </summary>
		[Obsolete("Usare la proprietà Row")]
		public TRecord Current =>
			Row;

		/// <summary>
		/// Returns null, not an empty array, when disposed or when the base selection gave null.
		/// </summary>
		private TRecord[] RecordsFrom(DataRow[] rows)
		{
			if (IsDisposed || rows == null)
				return null;

			List<TRecord> records = new List<TRecord>();
			foreach (DataRow row in rows)
				records.Add(this[row]);
			return records.ToArray();
		}

		/// <summary>
		/// Gets rows in an array of TRecord objects, ordered as specified and
		/// obtained by the filter expression, which currently can only select
		/// records according to the state, and according to a filter expression.
		/// </summary>
		new public TRecord[] Select(String filter = null, String sort = null,
			DataViewRowState states = DataViewRowState.CurrentRows)
		{
			return RecordsFrom(base.Select(filter, sort, states));
		}
		/// <summary>
		/// Returns the collection of child records corresponding to the parent id.
		/// </summary>
		/// <param name="parent">A foreign key id.</param>
		/// <param name="sort">The sort order.</param>
		/// <param name="states">The state of the records to be returned.</param>
		/// <returns>An array of child records.</returns>
		new public TRecord[] SelectByParentId(Any parent, String sort = null,
			DataViewRowState states = DataViewRowState.CurrentRows)
		{
			return RecordsFrom(base.SelectByParentId(parent, sort, states));
		}
		/// <summary>
		/// Gets rows in an array of TRecord objects, ordered as specified and
		/// obtained by the filter expression, which currently can only select
		/// records according to the state, and according to a text expression.
		/// </summary>
		new public TRecord[] SelectByDesc(String desc, String sort = null,
			DataViewRowState states = DataViewRowState.CurrentRows)
		{
			return RecordsFrom(base.SelectByDesc(desc, sort, states));
		}
		/// <summary>
		/// Gets the first row in a TRecords object obtained by a filter expression.
		/// </summary>
		/// <param name="filter">The query filter.</param>
		/// <returns>A record with the specified query filter.</returns>
		new public TRecord SelectRow(String filter)
		{
			return this[base.SelectRow(filter)];
		}
		/// <summary>
		/// Gets the first row in a TRecords object of the specified id.
		/// <para>See 'recordset.IdIs(QueryOperator.Equal, id)' for a complete
		/// query expression.</para>
		/// </summary>
		/// <param name="id">The id.</param>
		/// <returns>A record with the specified query filter.</returns>
		public new TRecord SelectRowById(Any id)
		{
			return this[base.SelectRowById(id)];
		}
		/// <summary>
		/// Gets the first row in a TRecords object of the specified guid.
		/// </summary>
		/// <param name="guid">The guid Universally Unique Identifier.</param>
		/// <returns>A record with the specified query filter.</returns>
		public new TRecord SelectRowByGuid(Guid guid)
		{
			return this[base.SelectRowByGuid(guid)];
		}
		/// <summary>
		/// Gets the first row in a TRecords object of the specified name.
		/// <para>See 'recordset.NameIs(QueryOperator.Equal, name)' for a
		/// complete query expression.</para>
		/// </summary>
		/// <param name="name">The query filter.</param>
		/// <returns>A record with the specified query filter.</returns>
		public new TRecord SelectRowByName(String name)
		{
			return this[base.SelectRowByName(name)];
		}
		/// <summary>
		/// Gets copies of all the records of the recordset.
		/// </summary>
		/// <returns>An array of record copies.</returns>
		public TRecord[] ToArray()
		{
			if (IsDisposed)
				return null;

			List<TRecord> records = new List<TRecord>();

			// Faults during the walk are suppressed, so the array may hold only the rows read
			// before a problem.
			using (Fault.ActionNone())
			{
				MoveBOF();
				while (MoveNext())
					records.Add(Row.Copy());
			}

			return records.ToArray();
		}

		/// <summary>
		/// Copies the specified values into the first record matching the filter.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <param name="values">The values.</param>
		/// <returns>True if the operation succeed, false otherwise.</returns>
		public bool SetRowValues(String filter, TRecord values)
		{
			if (IsDisposed)
				return false;

			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					// Both the missing-values and not-found cases are thrown here only to share
					// the single catch that reports and returns false.
					if (values == null)
						throw new Data.RowsetException(Data.RowsetExceptionCode.RowNotSpecified);

					TRecord row = SelectRow(filter);
					if (row == null)
						throw new Data.RowsetException(Data.RowsetExceptionCode.RowNotFound);

					// Only the first row matching the filter is changed, even if more match.
					values.CopyValuesTo(row);
					return true;
				}
			}
			catch (Exception e)
			{
				Fault.Catch(e);
				return false;
			}
		}
		/// <summary>
		/// Copies the specified values into the first record with the specified id.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="values">The values.</param>
		/// <returns>True if the operation succeed, false otherwise.</returns>
		public bool SetRowValuesById(Any id, TRecord values) =>
			SetRowValues((String)IdIs(Data.QueryOperator.Equal, id), values);
		/// <summary>
		/// Copies the specified values into the first record with the specified guid.
		/// </summary>
		/// <param name="guid">The guid.</param>
		/// <param name="values">The values.</param>
		/// <returns>True if the operation succeed, false otherwise.</returns>
		public bool SetRowValuesByGuid(Guid guid, TRecord values) =>
			SetRowValues((String)GuidIs(Data.QueryOperator.Equal, guid), values);
		/// <summary>
		/// Copies the specified values into the first record with the specified name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="values">The values.</param>
		/// <returns>True if the operation succeed, false otherwise.</returns>
		public bool SetRowValuesByName(String name, TRecord values) =>
			SetRowValues((String)NameIs(Data.QueryOperator.Equal, name), values);

		/// <summary>
		/// Creates a new TRecord object appended in the TRecords collection.
		/// </summary>
		/// <returns>The new record.</returns>
		public TRecord NewRow()
		{
			return IsDisposed ? null : this[base.NewRow()];
		}
		/// <summary>
		/// A null record is rejected before reaching the base Add.
		/// </summary>
		new public bool Add(TRecord record) =>
			record != null && base.Add(record.Row);

		public TRecord AddNewRow(TRecord values)
		{
			if (IsDisposed)
				return null;

			TRecord new_row = null;
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					if (values == null)
						throw new Data.RowsetException(Data.RowsetExceptionCode.RowNotSpecified);

					// new_row is kept outside the try so a failed copy or add can remove the
					// half-built row.
					new_row = NewRow();
					values.CopyValuesTo(new_row);
					Add(new_row);
					return new_row;
				}
			}
			catch (Exception e)
			{
				// Deleting the new row also removes it from the wrapper cache through
				// OnRowDeleted.
				new_row?.Row.Delete();
				Fault.Catch(e);
				return null;
			}
		}
		protected override void OnRowDeleted(DataRowChangeEventArgs e)
		{
			base.OnRowDeleted(e);
			// The base handler runs first, then the wrapper for the deleted row is forgotten so it
			// cannot be returned again.
			m_recs.Remove(e.Row);
		}

		public bool EnableLogging
		{
			get;
			set;
		}
		/// <summary>
		/// Called once per changed row before the update; override to record the change. The
		/// default does nothing.
		/// </summary>
		protected virtual void OnLog(TRecord record, DataRowState state)
		{
		}
		private void LogChanges()
		{
			if (EnableLogging == false)
				return;

			// Walks with the recordset's own cursor, so the current row is moved.
			foreach (TRecord record in this)
			{
				DataRowState state = record.Row.RowState;

				switch (state)
				{
					case DataRowState.Unchanged:
						continue;
					default:
						// A failing log entry is reported as a warning and does not stop logging
						// of the other rows or the update.
						Fault.Try(SeverityLevel.Warning, () =>
							OnLog(record, state)
						);
						break;
				}
			}
		}
		protected override void OnUpdate()
		{
			// Logging must run before the base update, which would otherwise reset row states to
			// Unchanged and leave nothing to log.
			LogChanges();

			base.OnUpdate();
		}
	}
}
