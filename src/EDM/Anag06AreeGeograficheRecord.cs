using System;
using ValroVex.Data;

namespace ValroVex.EDM
{
    /// <summary>
    /// Record dati 'Area Geografica'
    /// </summary>
    sealed class Anag06AreegeograficheRecord : EDMRecord<Anag06Areegeografiche, Anag06AreegeograficheRecord>
    {
        #region ID_Area
        /// <summary>
        /// Campo 'ID_Area'
        /// </summary>
        public const string _ID_Area_ = "ID_Area";
        /// <summary>
        /// Valore di 'ID_Area'
        /// </summary>
        public int ID_Area
        {
            // Gives -1 when no ID is stored yet.
            get { return GetValue<int>(_ID_Area_, -1); }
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

        #region Area
        /// <summary>
        /// Campo 'Area'
        /// </summary>
        public const string _Area_ = "Area";
        /// <summary>
        /// Proprietà del campo 'Area'
        /// </summary>
        public string Area
        {
            // A null reference is returned as null; so is DBNull.
            get { return (string)GetValue(_Area_); }
            set { SetValue(_Area_, value); }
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
