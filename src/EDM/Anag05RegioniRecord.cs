using System;
using ValroVex.Data;

namespace ValroVex.EDM
{
    /// <summary>
    /// Record dati 'Regioni'
    /// </summary>
    sealed class Anag05RegioniRecord : EDMRecord<Anag05Regioni, Anag05RegioniRecord>
    {
        #region ID_Regione
        /// <summary>
        /// Campo 'ID_Regione'
        /// </summary>
        public const string _ID_Regione_ = "ID_Regione";
        /// <summary>
        /// Valore di 'ID_Regione'
        /// </summary>
        public int ID_Regione
        {
            // Gives -1 until the row has an ID, so new rows can be detected.
            get { return GetValue<int>(_ID_Regione_,-1); }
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
            // Read-only; the cast converts, so a missing value reads as Guid.Empty.
            get { return (System.Guid)GetValue(_GUID_); }
        }
        /// <summary>
        /// Campo 'GUID_Area'
        /// </summary>
        public const string _GUID_Area_ = "GUID_Area";
        /// <summary>
        /// Proprietà del campo 'GUID_Area'
        /// </summary>
        public System.Guid GUID_Area
        {
            // Refers to the GUID of a row in the geographic areas table.
            get { return (System.Guid)GetValue(_GUID_Area_); }
            set { SetValue(_GUID_Area_, value); }
        }
        #endregion

        #region Regione
        /// <summary>
        /// Campo 'Regione'
        /// </summary>
        public const string _Regione_ = "Regione";
        /// <summary>
        /// Proprietà del campo 'Regione'
        /// </summary>
        public string Regione
        {
            // A string cast: a null reference gives null, and so does DBNull.
            get { return (string)GetValue(_Regione_); }
            set { SetValue(_Regione_, value); }
        }
        #endregion
        #region Regione_Estero
        /// <summary>
        /// Campo 'Regione_Estero'
        /// </summary>
        public const string _Regione_Estero_ = "Regione_Estero";
        /// <summary>
        /// Proprietà del campo 'Regione_Estero'
        /// </summary>
        public string Regione_Estero
        {
            get { return (string)GetValue(_Regione_Estero_); }
            set { SetValue(_Regione_Estero_, value); }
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
            // Bool cast, so an unset flag reads as false.
            get { return (bool)GetValue(_Sistema_); }
            set { SetValue(_Sistema_, value); }
        }
        #endregion
    }
}
