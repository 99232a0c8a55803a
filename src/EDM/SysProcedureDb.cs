using System;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex;
using System.Windows.Forms;

namespace ValroVex.EDM
{
    //! Recordset on SYS_PROCEDURE_DB table
    /*! You can access to the table data as a DataTable, using all its properties to get or set values */
    sealed class SysProcedureDb : EDMRecordset<SysProcedureDb, SysProcedureDbRecord>
    {
        #region Members

        /// <summary>
        /// Table name passed to the base recordset; it must match the physical table.
        /// </summary>
        public const string _TABLE_ = "SYS_PROCEDURE_DB";

        #endregion

        /*=============== COSTRUTTORE ===============*/
        #region Construction

        public SysProcedureDb(EDMConfig config = null)
          : base(config, _TABLE_)
        {
        }

        #endregion

    } //End of SysProcedureDb

} //End of namespace


namespace ValroVex.EDM
{
    //! Record on SYS_PROCEDURE_DB_EXPORT table
    /*! This table contains storage procedure for database */
    sealed class SysProcedureDbExportRecord :
        EDMRecord<SysProcedureDbExport, SysProcedureDbExportRecord>
    {

        #region Members

        /// <summary>
        /// Column name strings must match the table exactly, since values are looked up by these
        /// names.
        /// </summary>
        public const string _ID_Proc_ = "ID_Proc";  //!< The name of the IdProc column
        public const string _SYS_SERIALE_ = "SYS_SERIALE";  //!< The name of the SysSeriale column
        public const string _SYS_RECORD_ = "SYS_RECORD";  //!< The name of the SysRecord column
        public const string _Data_ = "Data";  //!< The name of the Data column
        public const string _Ora_ = "Ora";  //!< The name of the Ora column
        public const string _ID_Utente_ = "ID_Utente";  //!< The name of the IdUtente column
        public const string _Registrato_ = "Registrato";  //!< The name of the Registrato column

        #endregion


        #region Fields

        //! Identificativo
        public int IdProc
        {
            // The casts convert through Any; a null or unconvertible column makes the getter
            // return the type default (0, null, DateTime.MinValue).
            get { return (int)GetValue(_ID_Proc_); }
            set { SetValue(_ID_Proc_, value); }
        }

        //! Seriale della tabella
        public string SysSeriale
        {
            get { return (string)GetValue(_SYS_SERIALE_); }
            set { SetValue(_SYS_SERIALE_, value); }
        }

        //! Record archivio
        public int SysRecord
        {
            get { return (int)GetValue(_SYS_RECORD_); }
            set { SetValue(_SYS_RECORD_, value); }
        }

        //! Data registrazione
        public DateTime Data
        {
            // Date and time are stored as separate columns, each as a DateTime.
            get { return (DateTime)GetValue(_Data_); }
            set { SetValue(_Data_, value); }
        }

        //! Ora registrazione
        public DateTime Ora
        {
            get { return (DateTime)GetValue(_Ora_); }
            set { SetValue(_Ora_, value); }
        }

        //! ID_UTENTE
        public int IdUtente
        {
            get { return (int)GetValue(_ID_Utente_); }
            set { SetValue(_ID_Utente_, value); }
        }

        /// <summary>
        /// Unlike its siblings, this column has no descriptive comment; its meaning rests on the
        /// column name alone.
        /// </summary>
        public bool Registrato
        {
            get { return (bool)GetValue(_Registrato_); }
            set { SetValue(_Registrato_, value); }
        }

        #endregion

    }
} // End of namespace

namespace ValroVex.EDM
{
    //! Recordset on SYS_PROCEDURE_DB_EXPORT table
    /*! You can access to the table data as a DataTable, using all its properties to get or set values */
    sealed class SysProcedureDbExport : EDMRecordset<SysProcedureDbExport, SysProcedureDbExportRecord>
    {
        #region Members

        /// <summary>
        /// Shares the ID_Proc and SYS_SERIALE column names with SYS_PROCEDURE_DB, plus the record,
        /// date, time, user and registered columns.
        /// </summary>
        public const string _TABLE_ = "SYS_PROCEDURE_DB_EXPORT";

        #endregion

        /*=============== COSTRUTTORE ===============*/
        #region Construction

        public SysProcedureDbExport(EDMConfig config = null)
          : base(config, _TABLE_)
        {
        }

        #endregion

    }
} // End of namespace

namespace ValroVex.EDM
{
    //! Record on SYS_PROCEDURE_DB table
    /*! This table contains storage procedure for database */
    sealed class SysProcedureDbRecord :
       EDMRecord<SysProcedureDb, SysProcedureDbRecord>
    {

        #region Members

        /// <summary>
        /// Same column names as the export record; keep them in step if either table changes.
        /// </summary>
        public const string _ID_Proc_ = "ID_Proc";  //!< The name of the IdProc column
        public const string _SYS_SERIALE_ = "SYS_SERIALE";  //!< The name of the SysSeriale column

        #endregion


        #region Fields

        //! Identificativo
        public int IdProc
        {
            get { return (int)GetValue(_ID_Proc_); }
            set { SetValue(_ID_Proc_, value); }
        }

        //! Seriale della tabella
        public string SysSeriale
        {
            get { return (string)GetValue(_SYS_SERIALE_); }
            set { SetValue(_SYS_SERIALE_, value); }
        }


        #endregion

    }
} // End of namespace
