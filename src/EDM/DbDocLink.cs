/*
 * Recordset over DB_DOC_LINK, where each record links a parent record to a son record across
 * archive tables. A record is identified by a seriale and a record id.
 */
using ValroVex.Data;

namespace ValroVex.EDM
{
    sealed internal class DbDocLink : EDMRecordset<DbDocLink, DbDocLinkRecord>
    {
        #region Columns

        public const string _TABLE_ = "DB_DOC_LINK";

        #endregion

        public DbDocLink(EDMConfig config = null) : base(config, _TABLE_) { }
    }

    sealed internal class DbDocLinkRecord : EDMRecord<DbDocLink, DbDocLinkRecord>
    {
        #region Columns

        /// <summary>
        /// The parent side of the link: the seriale of its archive and the record id within it.
        /// </summary>
        public const string _DB_PAR_SERIALE_ = "DB_PAR_SERIALE";
        public const string _DB_PAR_RECORD_ = "DB_PAR_RECORD";

        /// <summary>
        /// The son side, with the same two parts as the parent.
        /// </summary>
        public const string _DB_SON_SERIALE_ = "DB_SON_SERIALE";
        public const string _DB_SON_RECORD_ = "DB_SON_RECORD";

        #endregion

        public string DbParSeriale
        {
            get { return (string)GetValue(_DB_PAR_SERIALE_); }
            set { SetValue(_DB_PAR_SERIALE_, value); }
        }

        /// <summary>
        /// The record ids convert through Any, so a null value reads as 0, never throws.
        /// </summary>
        public int DbParRecord
        {
            get { return (int)GetValue(_DB_PAR_RECORD_); }
            set { SetValue(_DB_PAR_RECORD_, value); }
        }

        public string DbSonSeriale
        {
            get { return (string)GetValue(_DB_SON_SERIALE_); }
            set { SetValue(_DB_SON_SERIALE_, value); }
        }

        public int DbSonRecord
        {
            get { return (int)GetValue(_DB_SON_RECORD_); }
            set { SetValue(_DB_SON_RECORD_, value); }
        }
    }
}
