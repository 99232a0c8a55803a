using System;
using ValroVex.Data;

namespace ValroVex.EDM
{
    /// <summary>
    /// Record dati 'Nazioni'
    /// </summary>
    sealed class Anag07NazioniRecord : EDMRecord<Anag07Nazioni, Anag07NazioniRecord>
    {
        #region IDNaz
        /// <summary>
        /// Campo 'IDNaz'
        /// </summary>
        public const string _IDNaz_ = "IDNaz";
        /// <summary>
        /// Valore di 'IDNaz'
        /// </summary>
        public int IDNaz
        {
            // Gives -1 when the row has no identity yet.
            get { return GetValue<int>(_IDNaz_, -1); }
        }
        #endregion

        #region GUID
        /// <summary>
        /// Campo 'GUID'
        /// </summary>
        public const string _GUID_ = "GUID";
        /// <summary>
        /// Valore di 'GUID'
        /// </summary>
        public System.Guid GUID
        {
            // Read-only key; a missing value reads as Guid.Empty.
            get { return (System.Guid)GetValue(_GUID_); }
        }
        #endregion
        #region Nome_stato
        /// <summary>
        /// Campo 'Nome_stato'
        /// </summary>
        public const string _Nome_stato_ = "Nome_stato";
        /// <summary>
        /// Proprietà del campo 'Nome_stato'
        /// </summary>
        public string Nome_stato
        {
            // A string cast: a null reference or DBNull gives null.
            get { return (string)GetValue(_Nome_stato_); }
            set { SetValue(_Nome_stato_, value); }
        }
        #endregion
        #region Nome_ufficiale
        /// <summary>
        /// Campo 'Nome_ufficiale'
        /// </summary>
        public const string _Nome_ufficiale_ = "Nome_ufficiale";
        /// <summary>
        /// Proprietà del campo 'Nome_ufficiale'
        /// </summary>
        public string Nome_ufficiale
        {
            get { return (string)GetValue(_Nome_ufficiale_); }
            set { SetValue(_Nome_ufficiale_, value); }
        }
        #endregion
        #region Nome_comune
        /// <summary>
        /// Campo 'Nome_comune'
        /// </summary>
        public const string _Nome_comune_ = "Nome_comune";
        /// <summary>
        /// Proprietà del campo 'Nome_comune'
        /// </summary>
        public string Nome_comune
        {
            get { return (string)GetValue(_Nome_comune_); }
            set { SetValue(_Nome_comune_, value); }
        }
        #endregion
        #region Nome_italiano
        /// <summary>
        /// Campo 'Nome_italiano'
        /// </summary>
        public const string _Nome_italiano_ = "Nome_italiano";
        /// <summary>
        /// Proprietà del campo 'Nome_italiano'
        /// </summary>
        public string Nome_italiano
        {
            get { return (string)GetValue(_Nome_italiano_); }
            set { SetValue(_Nome_italiano_, value); }
        }
        #endregion
        #region Cod_2
        /// <summary>
        /// Campo 'Cod_2'
        /// </summary>
        public const string _Cod_2_ = "Cod_2";
        /// <summary>
        /// Proprietà del campo 'Cod_2'
        /// </summary>
        public string Cod_2
        {
            // Stored as a string column; the code applies no length or format check here.
            get { return (string)GetValue(_Cod_2_); }
            set { SetValue(_Cod_2_, value); }
        }
        #endregion
        #region Cod_3
        /// <summary>
        /// Campo 'Cod_3'
        /// </summary>
        public const string _Cod_3_ = "Cod_3";
        /// <summary>
        /// Proprietà del campo 'Cod_3'
        /// </summary>
        public string Cod_3
        {
            // Also a string; no validation is done on write.
            get { return (string)GetValue(_Cod_3_); }
            set { SetValue(_Cod_3_, value); }
        }
        #endregion
        #region Cod_ISO3166
        /// <summary>
        /// Campo 'Cod_ISO3166'
        /// </summary>
        public const string _Cod_ISO3166_ = "Cod_ISO3166";
        /// <summary>
        /// Proprietà del campo 'Cod_ISO3166'
        /// </summary>
        public int Cod_ISO3166
        {
            // Cast to int, unlike the two string code columns, so reading it gives 0 if the value
            // is missing.
            get { return (int)GetValue(_Cod_ISO3166_); }
            set { SetValue(_Cod_ISO3166_, value); }
        }
        #endregion
        #region Cod_ISTAT
        /// <summary>
        /// Campo 'Cod_ISTAT'
        /// </summary>
        public const string _Cod_ISTAT_ = "Cod_ISTAT";
        /// <summary>
        /// Proprietà del campo 'Cod_ISTAT'
        /// </summary>
        public int Cod_ISTAT
        {
            // A missing value reads as 0.
            get { return (int)GetValue(_Cod_ISTAT_); }
            set { SetValue(_Cod_ISTAT_, value); }
        }
        #endregion
        #region Sistema
        /// <summary>
        /// Campo 'Sistema'
        /// </summary>
        public const string _Sistema_ = "Sistema";
        /// <summary>
        /// Proprietà del campo 'Sistema'
        /// </summary>
        public bool Sistema
        {
            // Reads as false before a value is stored.
            get { return (bool)GetValue(_Sistema_); }
            set { SetValue(_Sistema_, value); }
        }
        #endregion
    }
}
