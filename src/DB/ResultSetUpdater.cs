using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using ValroVex.Data;

namespace ValroVex.DB
{
    internal sealed class RecordsetUpdaterJet : RecordsetUpdater
    {
        internal RecordsetUpdaterJet(DatabaseJet database, string selectCommand = null)
            : base(database, selectCommand)
        {
            // The finalizer is suppressed when the object is built.
            GC.SuppressFinalize(this);
        }

        protected override void SetParameterType(DbParameter param, RecordsetColumn rsc)
        {
            System.Data.OleDb.OleDbParameter p;

            p = param as System.Data.OleDb.OleDbParameter;
            // A disposed updater, a parameter of another provider or a missing column leaves the
            // parameter unchanged.
            if (!IsDisposed && p != null && rsc != null)
            {
                // A parameter used for the source column null check always carries an integer
                // flag, so it takes Integer whatever the column type is.
                p.OleDbType = p.SourceColumnNullMapping ? System.Data.OleDb.OleDbType.Integer
                    : rsc.ProviderType.To(System.Data.OleDb.OleDbType.Integer);
                p.Precision = rsc.NumericPrecision;
                p.Scale = rsc.NumericScale;
            }
        }

        protected override void PostInsert(System.Data.Common.RowUpdatedEventArgs e)
        {
            string cname = m_schema.Identity?.ColumnName;
            // With no identity column in the schema, or no mapped data column for it, the row is
            // left as it is and no extra query runs.
            DataColumn dc = cname.IsNullOrEmpty(false) ? null :
                e.TableMapping.GetDataColumn(cname, null, e.Row.Table, Adapter.MissingMappingAction, MissingSchemaAction.Error);

            if (dc != null)
            {
                // The new identity is read with a second command right after the insert; it must
                // run on the same connection for @@IDENTITY to return the value this insert
                // produced.
                using (DbCommand cmd = CreateCommand("SELECT @@IDENTITY"))
                {
                    Any id = new Any(cmd.ExecuteScalar(), null);

                    // The identity column is made writable only long enough to store the value
                    // read back, then locked again.
                    dc.ReadOnly = false;
                    e.Row.SetValue(dc, id);
                    // Accepting changes here keeps the row from showing as modified because of the
                    // identity value put back into it.
                    e.Row.AcceptChanges();
                    dc.ReadOnly = true;
                }
            }
        }

        protected override RecordsetException ToRecordsetException(System.Data.Common.DbException ex)
        {
            RecordsetExceptionCode code = RecordsetExceptionCode.DbException;
            int errorNumber = ex.GetErrorNumber(true);

            List<RecordsetExceptionError> errors = new List<RecordsetExceptionError>();

            System.Data.OleDb.OleDbException oledbex = ex as System.Data.OleDb.OleDbException;
            if (oledbex != null)
            {
                System.Data.OleDb.OleDbErrorCollection oleDbErrors = oledbex.Errors;

                for (int i = 0; i < oleDbErrors.Count; i++)
                    errors.Add(new RecordsetExceptionError(oleDbErrors[i].NativeError, oleDbErrors[i].Message));

                // Only the last OLE DB error in the collection decides the category; error codes
                // that are not listed keep the generic DbException code.
                if (errors.Count - 1 >= 0)
                    switch ((uint)errors[errors.Count - 1].Number)
                    {
                        case 0xDF91F11E:
                        case 0xE02EFBB2:
                        case 0xF9B5F9B5:
                        case 0xFBB2FBB2:
                            code = RecordsetExceptionCode.Concurrency;
                            break;

                        case 0xF9BBF9BB:
                            code = RecordsetExceptionCode.DuplicatedKey;
                            break;

                        case 0xE01BF9B3:
                        case 0xE01CF9B4:
                            code = RecordsetExceptionCode.ReferentialIntegrity;
                            break;
                    }
            }
            return new RecordsetException(code, errorNumber, errors.ToArray(), ex);
        }

        /// <summary>
        /// Connects the shared update handlers to the OLE DB adapter's events; DetachAdapter has to
        /// remove the same handlers.
        /// </summary>
        protected override void AttachAdapter()
        {
            ((System.Data.OleDb.OleDbDataAdapter)Adapter).RowUpdating += OnRowUpdating;
            ((System.Data.OleDb.OleDbDataAdapter)Adapter).RowUpdated += OnRowUpdated;
        }

        protected override void DetachAdapter()
        {
            ((System.Data.OleDb.OleDbDataAdapter)Adapter).RowUpdating -= OnRowUpdating;
            ((System.Data.OleDb.OleDbDataAdapter)Adapter).RowUpdated -= OnRowUpdated;
        }
    }

    internal sealed class RecordsetUpdaterSql : RecordsetUpdater
    {
        internal RecordsetUpdaterSql(DatabaseSql database, string selectCommand = null)
            : base(database, selectCommand)
        {
            // The finalizer is suppressed when the object is built.
            GC.SuppressFinalize(this);
        }

        protected override void SetParameterType(DbParameter param, RecordsetColumn rsc)
        {
            System.Data.SqlClient.SqlParameter p;

            p = param as System.Data.SqlClient.SqlParameter;
            // A disposed updater, a parameter of another provider or a missing column leaves the
            // parameter unchanged.
            if (!IsDisposed && p != null && rsc != null)
            {
                if (p.SourceColumnNullMapping)
                    p.SqlDbType = System.Data.SqlDbType.Int;
                else
                {
                    p.SqlDbType = rsc.ProviderType.To(System.Data.SqlDbType.Int);
                    // A UDT type name is set only for Udt parameters and is cleared otherwise, so
                    // a name left by earlier use is not kept.
                    p.UdtTypeName = p.SqlDbType == SqlDbType.Udt ? rsc.DataTypeName : "";
                }
                p.Offset = 0;
                p.Precision = rsc.NumericPrecision;
                p.Scale = rsc.NumericScale;
            }
        }

        protected override void PreInsert(System.Data.Common.RowUpdatingEventArgs e, bool identityset = false)
        {
            DbCommand cmd = (DbCommand)e.Command;
            string cmdText = cmd.CommandText;

            if (identityset)
            {
                // Wraps the insert so an explicit identity value is accepted; IDENTITY_INSERT is
                // switched off again in the same batch, so it never stays on for the table after
                // the statement runs.
                string set = "SET IDENTITY_INSERT " + m_table;
                cmdText = set + " ON; " + cmdText + "; " + set + " OFF";
            }

            RecordsetColumn ic = m_schema.Identity;
            if (ic != null)
            {
                // The identity is returned through an output parameter filled by SCOPE_IDENTITY(),
                // which takes the identity made in this batch's scope and not one produced by a
                // trigger on another table.
                string paramName = AddParameter(cmd, ic, (Any)0, DataRowVersion.Current, false);
                cmd.Parameters[paramName].Direction = ParameterDirection.Output;
                cmdText += "; SET " + paramName + " = SCOPE_IDENTITY()";
                // OutputParameters makes the adapter copy the new identity back into the row once
                // the insert has run.
                cmd.UpdatedRowSource = UpdateRowSource.OutputParameters;
            }
            cmd.CommandText = cmdText;
        }

        protected override RecordsetException ToRecordsetException(System.Data.Common.DbException ex)
        {
            RecordsetExceptionCode code = RecordsetExceptionCode.DbException;
            int errorNumber = ex.GetErrorNumber(true);

            List<RecordsetExceptionError> errors = new List<RecordsetExceptionError>();

            System.Data.SqlClient.SqlException sqlex = ex as System.Data.SqlClient.SqlException;
            if (sqlex != null)
            {
                System.Data.SqlClient.SqlErrorCollection sqlErrors = sqlex.Errors;

                for (int i = 0; i < sqlErrors.Count; i++)
                    errors.Add(new RecordsetExceptionError(sqlErrors[i].Number, sqlErrors[i].Message));

                // Only the first SQL Server error is checked; any other number leaves the code as
                // DbException.
                if (errors.Count > 0)
                    switch ((uint)errors[0].Number)
                    {
                        case 0x00000223:
                            code = RecordsetExceptionCode.ReferentialIntegrity;
                            break;
                    }
            }
            return new RecordsetException(code, errorNumber, errors.ToArray(), ex);
        }

        /// <summary>
        /// Connects the shared update handlers to the SQL Server adapter's events; DetachAdapter
        /// has to remove the same handlers.
        /// </summary>
        protected override void AttachAdapter()
        {
            ((System.Data.SqlClient.SqlDataAdapter)Adapter).RowUpdating += OnRowUpdating;
            ((System.Data.SqlClient.SqlDataAdapter)Adapter).RowUpdated += OnRowUpdated;
        }

        protected override void DetachAdapter()
        {
            ((System.Data.SqlClient.SqlDataAdapter)Adapter).RowUpdating -= OnRowUpdating;
            ((System.Data.SqlClient.SqlDataAdapter)Adapter).RowUpdated -= OnRowUpdated;
        }
    }

    /// <summary>
    /// An object representing a single row in a <see cref="Recordset"/>.
    /// This type is abstract (MustInherit) and should never be instantiated directly.
    /// </summary>
    /// <typeparam name="TRecordset">The type of the container Recordset</typeparam>
    /// <typeparam name="TRecord">The type of this Record instance</typeparam>
    public abstract class Record<TRecordset, TRecord> : IValuesStore
        where TRecordset : Recordset<TRecordset, TRecord>
        where TRecord : Record<TRecordset, TRecord>, new()
    {
        private DataStore m_columns;

        /// <summary>
        /// Initializes a new instance of the Record class.
        /// </summary>
        protected Record()
        {
            // Each record starts detached, holding its values in its own store until it is
            // attached to a row.
            Attach();
        }

        /// <summary>
        /// Returns the underlying DataRow object for this row.
        /// </summary>
        public DataRow Row { get; private set; }

        /// <summary>
        /// Returns the underlying Recordset object for this row.
        /// </summary>
        public TRecordset Source { get; private set; }

        /// <summary>
        /// Returns true if this Record is attached to a Recordset; otherwise returns false.
        /// </summary>
        public bool IsAttached
        {
            get
            {
                return Row != null;
            }
        }

        /// <summary>
        /// Throws a RecordsetException.Detached exception if this instance is not attached.
        /// </summary>
        protected void _DetachedException()
        {
            if (!IsAttached)
                throw new RecordsetException(RecordsetExceptionCode.Detached);
        }

        /// <summary>
        /// Deletes this row from the recordset.
        /// </summary>
        public bool Delete()
        {
            try
            {
                // Errors raised in this block, including the Detached check, are caught below, so
                // a failure returns false and does not throw.
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    _DetachedException();

                    Row.Delete();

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
        /// Returns true if this record has been deleted (which means it is still
        /// in the Recordset in a deleted state); otherwise returns false.
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                // A detached record is never reported as deleted.
                return IsAttached && Row.RowState == DataRowState.Deleted;
            }
        }

        /// <summary>
        /// Throws a RecordsetException.Deleted exception if this instance is deleted.
        /// </summary>
        protected void _DeletedException()
        {
            // Checks attachment first, so a detached record raises Detached and not Deleted.
            _DetachedException();
            if (IsDeleted)
                throw new RecordsetException(RecordsetExceptionCode.Deleted);
        }

        /// <summary>
        /// Overridable. Performs additional processing after attach to the new source.
        /// </summary>
        protected virtual void OnPostAttach()
        {
        }

        internal void Attach(DataRow row = null, TRecordset source = null)
        {
            // The detached value store is cleared and dropped on every attach; values set while
            // detached are not carried into the new row.
            if (m_columns != null)
            {
                m_columns.Clear(false);
                m_columns = null;
            }

            Row = row;
            // Source is kept only together with a row, so a detached record never points at a
            // recordset.
            Source = row == null ? default(TRecordset) : source;

            // A fresh empty store is made only when detached, so each record has either a row or a
            // store, never both.
            if (!IsAttached)
                m_columns = new DataStore();

            // Runs after Row and Source are set, so overrides see the new state.
            OnPostAttach();
        }

        /// <summary>
        /// Returns an array containing all the defined field names in this record.
        /// </summary>
        public string[] GetColumnsNames()
        {
            if (IsAttached)
            {
                List<string> result = new List<string>();

                foreach (DataColumn dc in Row.Table.Columns)
                    result.Add(dc.ColumnName);
                return result.ToArray();
            }
            else
                return m_columns.GetKeys();
        }

        /// <summary>
        /// Returns an array containing all the defined field names in this record.
        /// </summary>
        protected string[] GetKeys()
        {
            return GetColumnsNames();
        }

        /// <summary>
        /// Returns an array containing all the defined field names in this record.
        /// </summary>
        string[] IValuesStore.GetKeys()
        {
            return GetKeys();
        }

        private string ColumnName(string name)
        {
            return Query.ParseName(name.ValidTrimmedString());
        }

        /// <summary>
        /// Returns the value of the field in this record identified by the specified (case-insensitive)
        /// key, or database-null if the key is not defined in this row.
        /// </summary>
        public Any GetValue(string name)
        {
            // Detached lookups normalize the name first so they match the keys written by
            // SetValue; attached lookups pass the name to the row unchanged.
            if (!IsAttached)
                return m_columns.GetValue(ColumnName(name));
            else
                return Row.GetValue(name, DataRowVersion.Default);
        }

        /// <summary>
        /// Returns the value of the field in this record identified by the specified (case-insensitive)
        /// key, or the specified default value if the key is not defined in this row.
        /// </summary>
        /// <typeparam name="T">The type of the return value</typeparam>
        public T GetValue<T>(string name, T defValue)
        {
            return GetValue(name).To(defValue);
        }

        /// <summary>
        /// Sets the value of the field in this record identified by the specified (case-insensitive) key.
        /// </summary>
        public bool SetValue(string name, object value)
        {
            try
            {
                // Any failure, such as a missing name or a rejected value, is caught below and
                // gives false.
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    // A null, empty or blank name is rejected before it is normalized.
                    if (name.IsNullOrEmpty(true))
                        throw new ValroVex.Data.RowsetException(ValroVex.Data.RowsetExceptionCode.MissingColumnName);

                    name = ColumnName(name);

                    Any val = value.ToAny();
                    // DateTime.MinValue is stored as database null, so an unset date is written as
                    // null.
                    if (val.Equals((Any)DateTime.MinValue))
                        val = Any.Null;

                    // Writes go to the row when attached and to the local store otherwise, keeping
                    // both paths on the same normalized name.
                    if (IsAttached)
                        Row.SetValue(name, val);
                    else
                        m_columns.SetValue(name, val);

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
        /// Overridable. Performs additional processing after CopyValuesTo.
        /// </summary>
        protected virtual void OnPostCopyValuesTo(TRecord target)
        {
        }

        /// <summary>
        /// Copies all fields from this record to the target instance.
        /// </summary>
        public bool CopyValuesTo(TRecord target)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    if (target == null)
                        throw new ValroVex.Data.RowsetException(ValroVex.Data.RowsetExceptionCode.RowNotSpecified);

                    // Identity and guid column names come from the target's recordset; a detached
                    // target gives null names, and then every column is copied.
                    string identity = target.Source?.IdentityColumn?.ColumnName;
                    string guid = target.Source?.GuidColumn;

                    // Skipping identity and guid columns keeps the copy from taking over the
                    // source row's key or unique id.
                    foreach (string name in GetColumnsNames())
                        if (!(name.EqualsNoCase(identity) || name.EqualsNoCase(guid))) // ignore identity and guid columns
                            target.SetValue(name, GetValue(name));

                    OnPostCopyValuesTo(target);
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
        /// Overridable. Performs additional processing after Copy operation.
        /// </summary>
        protected virtual void OnPostCopy(TRecord target)
        {
        }

        /// <summary>
        /// Copies all fields from this instance and creates a new record instance.
        /// </summary>
        public TRecord Copy()
        {
            // The copy is always detached, since a new record holds only its local store.
            TRecord target = new TRecord();

            // Copy failures are handled quietly here; a partly copied record is still returned.
            using (Fault.ActionNone())
                CopyValuesTo(target);

            // OnPostCopy runs separately, so an error in it does not stop the record from being
            // returned.
            Fault.Try(() => OnPostCopy(target));

            return target;
        }
    }
}
