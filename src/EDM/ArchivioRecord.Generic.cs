/*
 * Base for the records of an archive table. It exposes the common SYS_RECORD, SYS_SERIALE and
 * SYS_DESCR columns and keeps the archive's DbElencoRecord, taken from the recordset on attach.
 * InitValues then uses that entry to set the seriale and, on ODBC, the record id. Dictionary
 * lookups are delegated to the recordset. The description is built from the recordset's
 * description columns and written straight to the table, keyed by SYS_RECORD. That write needs
 * SysRecord to be set beforehand.
 */
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.OS;
using System;
using System.Data;

namespace ValroVex.EDM
{
    internal abstract class ArchivioRecord<TRecordset, TRecord> : EDMRecord<TRecordset, TRecord>
        where TRecordset : Archivio<TRecordset, TRecord>
        where TRecord : ArchivioRecord<TRecordset, TRecord>, new()
    {
        #region Common columns

        public const string _SYS_DESCR_ = "SYS_DESCR";
        public const string _SYS_SERIALE_ = "SYS_SERIALE";
        public const string _SYS_RECORD_ = "SYS_RECORD";

        public int SysRecord
        {
            // Reads as -1 when no value is available, so a record not yet initialised can be told
            // apart from a real id.
            get { return this.GetValue<int>(_SYS_RECORD_, -1); }
            private set { SetValue(_SYS_RECORD_, value); }
        }

        public string SysSeriale
        {
            get { return (string)GetValue(_SYS_SERIALE_); }
            private set { SetValue(_SYS_SERIALE_, value); }
        }

        public string SysDescr
        {
            get { return (string)GetValue(_SYS_DESCR_); }
            private set { SetValue(_SYS_DESCR_, value); }
        }

        /// <summary>
        /// Archive entry taken from Source.Info after attach; OnPostCopyValuesTo gives copied
        /// records their own Copy of it. It stays null while no source is attached.
        /// </summary>
        protected DbElencoRecord m_info;

        protected override void OnPostAttach()
        {
            base.OnPostAttach();
            m_info = Source?.Info;
        }

        /// <summary>
        /// Configuration counts as present only when the archive entry is known too, so Info
        /// returns null otherwise.
        /// </summary>
        protected override bool HasConfig => base.HasConfig && m_info != null;

        public DbElencoRecord Info => HasConfig ? m_info.Copy() : null;

        protected override void OnPostCopyValuesTo(TRecord target)
        {
            base.OnPostCopyValuesTo(target);
            target.m_info = m_info?.Copy();
        }

        /// <summary>
        /// Needs m_info, so call it only after attach. Only the ODBC engine assigns SysRecord here;
        /// other engines leave it unchanged.
        /// </summary>
        internal virtual void InitValues()
        {
            SysSeriale = m_info.SysSeriale;

            var db = Source.Database;
            switch (db.Engine)
            {
                case DatabaseEngine.ODBC:
                    using (var xcn = new DatabaseConnection(db, DataAccess.Read))
                    {
                        using (xcn.AutoOpen())
                        {
                            // The formatted table name goes into a string literal, so its single
                            // quotes are doubled. For example, a'b becomes 'a''b'.
                            using (var cmd = xcn.NewDbCommand($"EXEC GetIdentity '{Query.FormatName(m_info.SysSeriale).Replace("'", "''")}'"))
                            {
                                using (var rdr = cmd.ExecuteReader())
                                {
                                    if (!rdr.Read())
                                        throw new InvalidOperationException("Impossibile identificare il record");

                                    // The first column of the first row is the new id, converted
                                    // through Any before the int cast.
                                    SysRecord = (int)rdr[0].ToAny();
                                }
                            }
                        }
                    }
                    break;
            }
        }

        #endregion Common columns

        #region Dizionari

        /// <summary>
        /// Inside the ActionThrow scope, errors, including the one for a deleted record, raise an
        /// exception. The catch reports it through Fault.Catch and turns it into false.
        /// </summary>
        public bool ApplyDizionario(System.Data.DataColumn column, IDizionarioEntry entry = null)
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    _DeletedException();
                    return Source.ApplyDizionario(this, column, entry);
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);
                return false;
            }
        }

        public bool ApplyDizionario(string column, IDizionarioEntry entry = null)
        {
            return IsAttached ? ApplyDizionario(Source.Table.GetColumn(column), entry) : false;
        }

        #endregion

        #region Descrizione

        /// <summary>
        /// Returns an empty string when detached or when the recordset gives no columns. Otherwise
        /// the result is cut to the SYS_DESCR MaxLength: with MaxLength 10, "ABC 1234567" becomes
        /// "ABC 123456".
        /// </summary>
        public string BuildDescrizione(string sep = " ")
        {
            string desc = "";

            if (IsAttached)
            {
                using (Fault.ActionNone())
                {
                    string[] cols = Source.GetDescrizioneColumns();
                    if (cols != null)
                    {
                        desc = Row.ConcatValues(cols, sep);

                        var length = Source.Columns[_SYS_DESCR_].MaxLength;
                        if (length > 0 && desc.Length > length) desc = desc.Substring(0, length);
                    }
                }
            }
            return desc;
        }

        /// <summary>
        /// Writes the description with a direct UPDATE on the row whose SYS_RECORD matches, then
        /// mirrors it into SysDescr. It returns false on any failure.
        /// </summary>
        internal bool PostUpdateDescrizione()
        {
            bool done = true;
            // Taken before SysDescr is set, because setting it marks the row modified. A row that
            // was unchanged is accepted afterwards, or rejected on failure, so it ends unchanged
            // either way.
            bool finishRow = Row.RowState == DataRowState.Unchanged;

            try
            {
                using (Fault.ActionThrow())
                {
                    var wh = new QueryWhere();
                    wh.Expression.And(new QueryCondition().SetColumn(_SYS_RECORD_, QueryOperator.Equal, SysRecord));

                    string desc = BuildDescrizione();
                    string cmd = string.Format
                        ("UPDATE {0} SET {1} {2}", Query.FormatName(m_info.SysSeriale),
                        new QueryAssignment().SetDataValue(_SYS_DESCR_, desc), wh);

                    using (var xcn = new DatabaseConnection(Source.Database, DataAccess.Updatable))
                    {
                        xcn.Execute(cmd);
                    }

                    SysDescr = desc;
                    if (finishRow) Row.AcceptChanges();
                }
            }
            catch (Exception e)
            {
                done = false;

                if (finishRow) Row.RejectChanges();
                Fault.Catch(e);
            }
            return done;
        }

        #endregion Descrizione
    }
}
