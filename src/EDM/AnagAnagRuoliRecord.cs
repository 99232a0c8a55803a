using System;
using ValroVex.Data;

namespace ValroVex.EDM
{
    /// <summary>
    /// Record dati 'Anag-Ruoli'
    /// </summary>
    sealed class AnagAnagruoliRecord : EDMRecord<AnagAnagruoli, AnagAnagruoliRecord>
    {
        #region ID_AnagRuolo
        /// <summary>
        /// Campo 'ID_AnagRuolo'
        /// </summary>
        public const string _ID_AnagRuolo_ = "ID_AnagRuolo";
        /// <summary>
        /// Valore di 'ID_AnagRuolo'
        /// </summary>
        public int ID_AnagRuolo
        {
            // Gives -1 until the row has an ID.
            get { return GetValue<int>(_ID_AnagRuolo_, -1); }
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
            // Read-only key.
            get { return (System.Guid)GetValue(_GUID_); }
        }
        #endregion

        #region GUID_Anag
        /// <summary>
        /// Campo 'GUID_Anag'
        /// </summary>
        public const string _GUID_Anag_ = "GUID_Anag";
        /// <summary>
        /// Proprietà del campo 'GUID_Anag'
        /// </summary>
        public System.Guid GUID_Anag
        {
            // The registry entry that LogChanges uses to find the affected users.
            get { return (System.Guid)GetValue(_GUID_Anag_); }
            set { SetValue(_GUID_Anag_, value); }
        }
        #endregion
        #region GUID_AnagPadre
        /// <summary>
        /// Campo 'GUID_AnagPadre'
        /// </summary>
        public const string _GUID_AnagPadre_ = "GUID_AnagPadre";
        /// <summary>
        /// Proprietà del campo 'GUID_AnagPadre'
        /// </summary>
        public System.Guid GUID_AnagPadre
        {
            // A second reference to a registry entry, kept apart from GUID_Anag.
            get { return (System.Guid)GetValue(_GUID_AnagPadre_); }
            set { SetValue(_GUID_AnagPadre_, value); }
        }
        #endregion
        #region GUID_Ruolo
        /// <summary>
        /// Campo 'GUID_Ruolo'
        /// </summary>
        public const string _GUID_Ruolo_ = "GUID_Ruolo";
        /// <summary>
        /// Proprietà del campo 'GUID_Ruolo'
        /// </summary>
        public System.Guid GUID_Ruolo
        {
            // LogChanges resolves this GUID to a role; if no role is found, nothing is logged.
            get { return (System.Guid)GetValue(_GUID_Ruolo_); }
            set { SetValue(_GUID_Ruolo_, value); }
        }
        #endregion
        #region DipMatricola
        /// <summary>
        /// Campo 'DipMatricola'
        /// </summary>
        public const string _DipMatricola_ = "DipMatricola";
        /// <summary>
        /// Proprietà del campo 'DipMatricola'
        /// </summary>
        public int DipMatricola
        {
            // A missing value reads as 0.
            get { return (int)GetValue(_DipMatricola_); }
            set { SetValue(_DipMatricola_, value); }
        }
        #endregion
        #region Dal
        /// <summary>
        /// Campo 'Dal'
        /// </summary>
        public const string _Dal_ = "Dal";
        /// <summary>
        /// Proprietà del campo 'Dal'
        /// </summary>
        public DateTime Dal
        {
            // A DateTime cast, so a null end or start date reads as DateTime.MinValue.
            get { return (DateTime)GetValue(_Dal_); }
            set { SetValue(_Dal_, value); }
        }
        #endregion
        #region Al
        /// <summary>
        /// Campo 'Al'
        /// </summary>
        public const string _Al_ = "Al";
        /// <summary>
        /// Proprietà del campo 'Al'
        /// </summary>
        public DateTime Al
        {
            // Reads as DateTime.MinValue when the column is null.
            get { return (DateTime)GetValue(_Al_); }
            set { SetValue(_Al_, value); }
        }
        #endregion
    }
}
