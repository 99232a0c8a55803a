/*
 * Reads and writes configuration values in two tables of the configured database. AMSYSTEM keeps
 * each setting in its own column, and only the first row is read. SETTINGS keeps one Key/Value row
 * per setting. Open builds the recordset for either layout. GetRowValue and SetRowValue wrap it
 * with decryption or encryption and invariant conversion, and they catch failures, returning
 * Any.Null or false. The public properties convert between Any and their declared types.
 */
using ValroVex.DB;
using ValroVex.Data;
using System;

namespace ValroVex.EDM
{
    //! Gestione dei parametri principali
    /*! Gestisce i parametri con i quali viene configurata la suite */
    public sealed class EDMConfigSettings
    {
        #region Members
        /// <summary>
        /// Table names; the amSystem flag in the routines below picks between them.
        /// </summary>
        public const string _AMSYSTEM_ = "AMSYSTEM";
        public const string _SETTINGS_ = "SETTINGS";

        // Variabili del database.
        private readonly EDMConfig m_config;

        // Nomi dei campi nei database
        private const string _IDRec_ = "IDRec";
        /// <summary>
        /// Key and Value are SETTINGS columns; IDRec is read from AMSYSTEM next to the requested
        /// column.
        /// </summary>
        private const string _Key_ = "Key";
        private const string _Value_ = "Value";
        private const string _SCHEMA_TIME_ = "SCHEMA_TIME";
        private const string _LOCKED_ = "LOCKED";
        private const string _LOCKED_NOTE_ = "LOCKED_NOTE";
        private const string _DESCRIZIONE_ = "DESCRIZIONE";
        private const string _PARAMETRI_ = "PARAMETRI";
        private const string _CHECK_ = "CHECK";
        private const string _CAPTIDOC_DATA_SYNC_ = "CAPTIDOC_DATA_SYNC";
        private const string _CAPTIDOC_DATA_SYNC_VAL_ = "CAPTIDOC_DATA_SYNC_VAL";

        #endregion

        #region Construction

        /// <summary>
        /// Only the config is stored; the database is fetched from it again on every Open.
        /// </summary>
        internal EDMConfigSettings(EDMConfig config)
        {
            m_config = config;
        }

        #endregion


        #region Routines
        /// <summary>
        /// For AMSYSTEM, SourceParams turns the query into TOP 1 of IDRec plus the column named by
        /// key, so the setting name is a column name. For SETTINGS, a filter keeps rows whose Key
        /// equals key. Access defaults to read-only, and the caller owns and must dispose the
        /// returned recordset.
        /// </summary>
        private Recordset Open(bool amSystem, string key, DataAccess access = DataAccess.Read)
        {
            Recordset rs = null;
            try
            {
                rs = new Recordset(m_config.GetDatabase(false), amSystem ? _AMSYSTEM_ : _SETTINGS_);
                if (amSystem)
                {
                    rs.SourceParams = "TOP 1 "
                                      + Query.FormatName(_IDRec_) + ","
                                      + Query.FormatName(key)
                                      ;
                }
                else
                {
                    rs.Filter = new QueryCondition()
                      .SetColumn(_Key_, QueryOperator.Equal, key);
                }
                rs.Access = access;
                rs.OpenRow();
                return rs;
            }
            catch
            {
                // Releases a partly opened recordset before rethrowing, because the caller never
                // gets it to dispose.
                rs.DisposeIfValid();
                throw;
            }
        }

        private Any GetRowValue(bool amSystem, string key)
        {
            try
            {
                // The catch below turns any exception into a debug entry and Any.Null, so a
                // missing column, row or table reads as null rather than throwing.
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    using (var rs = Open(amSystem, key))
                    {
                        // The value sits in the column named by key in AMSYSTEM, and in Value in
                        // SETTINGS.
                        var v = rs.Row.GetValue(amSystem ? key : _Value_);
                        // Decrypt, then convert from invariant form: the reverse of the order
                        // SetRowValue uses.
                        v = v.Decrypt();
                        v = v.ToInvariant();
                        return v;
                    }
                }
            }
            catch (Exception e)
            {
                Fault.CatchAndDebug(e, key);
                return Any.Null;
            }
        }

        private bool SetRowValue(bool amSystem, string key, Any value, DataEncrypt encryption)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    using (var rs = Open(amSystem, key, DataAccess.Updatable))
                    {
                        // Works as an upsert: when nothing matched, a new row is created and
                        // added; otherwise the existing row is changed. On an empty AMSYSTEM this
                        // creates its first row.
                        var isEmpty = rs.IsEmpty;
                        var row = isEmpty ? rs.NewRow() : rs.Row;
                        // Only SETTINGS rows carry a Key column; AMSYSTEM names the setting by
                        // column.
                        if (!amSystem) row.SetValue(_Key_, key);
                        row.SetValue(amSystem ? key : _Value_, value.ToInvariant().Encrypt(encryption));
                        if (isEmpty) rs.Add(row);
                        rs.Update();
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // The log text includes the key and value, for example "LOCKED=True". The property
                // setters discard the false result, so a failed assignment does not reach the
                // caller.
                Fault.CatchAndDebug(e, string.Format("{0}={1}", key, value));
                return false;
            }
        }

        private Any GetSysValue(string key)
        {
            return GetRowValue(true, key);
        }

        /// <summary>
        /// No property in this class passes an encryption other than the None default.
        /// </summary>
        private bool SetSysValue(string key, Any value, DataEncrypt encryption = DataEncrypt.None)
        {
            return SetRowValue(true, key, value, encryption);
        }
        #endregion

        #region Settings

        /// <summary>
        /// AMSYSTEM settings read through Any; a failed read returns Any.Null, which is then
        /// converted to the property type.
        /// </summary>
        public DateTime SchemaTime
        {
            get { return GetSysValue(_SCHEMA_TIME_); }
            set { SetSysValue(_SCHEMA_TIME_, value); }
        }
        public bool Locked
        {
            get { return GetSysValue(_LOCKED_); }
            set { SetSysValue(_LOCKED_, value); }
        }
        public string LockedNote
        {
            get { return GetSysValue(_LOCKED_NOTE_); }
            set { SetSysValue(_LOCKED_NOTE_, value); }
        }

        public string Descrizione
        {
            get { return GetSysValue(_DESCRIZIONE_); }
            set { SetSysValue(_DESCRIZIONE_, value); }
        }

        public string Parametri
        {
            get { return GetSysValue(_PARAMETRI_); }
            set { SetSysValue(_PARAMETRI_, value); }
        }

        public string Check
        {
            get { return GetSysValue(_CHECK_); }
            set { SetSysValue(_CHECK_, value); }
        }

        public DateTime CaptidocDataSync
        {
            get { return GetSysValue(_CAPTIDOC_DATA_SYNC_); }
            set { SetSysValue(_CAPTIDOC_DATA_SYNC_, value); }
        }
        public DateTime CaptidocDataSyncVal
        {
            get { return GetSysValue(_CAPTIDOC_DATA_SYNC_VAL_); }
            set { SetSysValue(_CAPTIDOC_DATA_SYNC_VAL_, value); }
        }
        #endregion

        #region Routines
        private Any GetValue(string key)
        {
            return GetRowValue(false, key);
        }

        /// <summary>
        /// Used where a setting needs a fallback: AccountExpiryDays and PasswordExpiryDays pass
        /// 180, PasswordExpire passes true. The other bool parameters use the plain overload.
        /// </summary>
        private T GetValue<T>(string key, T defValue)
        {
            return GetValue(key).To(defValue);
        }

        private bool SetValue(string key, Any value, DataEncrypt encryption = DataEncrypt.None)
        {
            return SetRowValue(false, key, value, encryption);
        }
        #endregion

        #region Parameters
        /// <summary>
        /// Each parameter is a SETTINGS row whose Key is the literal string shown, which matches
        /// the property name.
        /// </summary>
        public bool AllowGdprActivation
        {
            get { return GetValue("AllowGdprActivation"); }
            set { SetValue("AllowGdprActivation", value); }
        }
        public bool IsGdprActivated
        {
            get { return GetValue("IsGdprActivated"); }
            set { SetValue("IsGdprActivated", value); }
        }
        public int AccountExpiryDays
        {
            get { return GetValue("AccountExpiryDays", 180); }
            set { SetValue("AccountExpiryDays", value); }
        }
        public bool PasswordExpire
        {
            get { return GetValue("PasswordExpire", true); }
            set { SetValue("PasswordExpire", value); }
        }
        public int PasswordExpiryDays
        {
            get { return GetValue("PasswordExpiryDays", 180); }
            set { SetValue("PasswordExpiryDays", value); }
        }
        #endregion


    }// End of EDMConfigSettings

}
