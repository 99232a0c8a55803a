using System;
using ValroVex.Data;

namespace ValroVex.EDM
{
    /// <summary>
    /// Record dati 'Anag_Attivitasezio'
    /// </summary>
    sealed class AnagAttivitasezioRecord : EDMRecord<AnagAttivitasezio, AnagAttivitasezioRecord>
    {
        #region ID_AttivitaSezio
        /// <summary>
        /// Campo 'ID_AttivitaSezio'
        /// </summary>
        public const string _ID_AttivitaSezio_ = "ID_AttivitaSezio";
        /// <summary>
        /// Valore di 'ID_AttivitaSezio'
        /// </summary>
        public int ID_AttivitaSezio
        {
            // Gives -1 until the row has an ID.
            get { return GetValue<int>(_ID_AttivitaSezio_, -1); }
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
        #region GUID_Attivita
        /// <summary>
        /// Campo 'GUID_Attivita'
        /// </summary>
        public const string _GUID_Attivita_ = "GUID_Attivita";
        /// <summary>
        /// Proprietà del campo 'GUID_Attivita'
        /// </summary>
        public System.Guid GUID_Attivita
        {
            // GUID of the parent activity row.
            get { return (System.Guid)GetValue(_GUID_Attivita_); }
            set { SetValue(_GUID_Attivita_, value); }
        }
        #endregion
        #region CodTipoDocF
        /// <summary>
        /// Campo 'CodTipoDocF'
        /// </summary>
        public const string _CodTipoDocF_ = "CodTipoDocF";
        /// <summary>
        /// Proprietà del campo 'CodTipoDocF'
        /// </summary>
        public int CodTipoDocF
        {
            // A missing value reads as 0.
            get { return (int)GetValue(_CodTipoDocF_); }
            set { SetValue(_CodTipoDocF_, value); }
        }
        #endregion
        #region Sez_descr
        /// <summary>
        /// Campo 'Sez_descr'
        /// </summary>
        public const string _Sez_descr_ = "Sez_descr";
        /// <summary>
        /// Proprietà del campo 'Sez_descr'
        /// </summary>
        public string SezDescr
        {
            // The property is named SezDescr while the column is Sez_descr. Refer to the column
            // through the constant.
            get { return (string)GetValue(_Sez_descr_); }
            set { SetValue(_Sez_descr_, value); }
        }
        #endregion
        #region Sez_carta
        /// <summary>
        /// Campo 'Sez_carta'
        /// </summary>
        public const string _Sez_carta_ = "Sez_carta";
        /// <summary>
        /// Proprietà del campo 'Sez_carta'
        /// </summary>
        public int SezCarta
        {
            // The Sez_ properties each read with an int cast, so a missing value reads as 0.
            get { return (int)GetValue(_Sez_carta_); }
            set { SetValue(_Sez_carta_, value); }
        }
        #endregion
        #region Sez_elett
        /// <summary>
        /// Campo 'Sez_elett'
        /// </summary>
        public const string _Sez_elett_ = "Sez_elett";
        /// <summary>
        /// Proprietà del campo 'Sez_elett'
        /// </summary>
        public int SezElett
        {
            get { return (int)GetValue(_Sez_elett_); }
            set { SetValue(_Sez_elett_, value); }
        }
        #endregion
        #region Sez_fepa
        /// <summary>
        /// Campo 'Sez_fepa'
        /// </summary>
        public const string _Sez_fepa_ = "Sez_fepa";
        /// <summary>
        /// Proprietà del campo 'Sez_fepa'
        /// </summary>
        public int SezFepa
        {
            get { return (int)GetValue(_Sez_fepa_); }
            set { SetValue(_Sez_fepa_, value); }
        }
        #endregion
    }
}
