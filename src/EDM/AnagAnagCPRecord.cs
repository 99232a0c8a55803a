using System;
using ValroVex.Data;

namespace ValroVex.EDM
{
    /// <summary>
    /// Record dati 'AnagraficaCP'
    /// </summary>
    sealed class AnagAnagcpRecord : EDMRecord<AnagAnagcp, AnagAnagcpRecord>
    {
        #region ID_AnagCP
        /// <summary>
        /// Campo 'ID_AnagCP'
        /// </summary>
        public const string _ID_AnagCP_ = "ID_AnagCP";
        /// <summary>
        /// Valore di 'ID_AnagCP'
        /// </summary>
        public int ID_AnagCP
        {
            // Gives -1 when no ID is stored yet.
            get { return GetValue<int>(_ID_AnagCP_, -1); }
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
            // Read-only key; missing values read as Guid.Empty.
            get { return (System.Guid)GetValue(_GUID_); }
        }
        #endregion
        #region GUID_AnagFor
        /// <summary>
        /// Campo 'GUID_AnagFor'
        /// </summary>
        public const string _GUID_AnagFor_ = "GUID_AnagFor";
        /// <summary>
        /// Proprietà del campo 'GUID_AnagFor'
        /// </summary>
        public System.Guid GUID_AnagFor
        {
            // Each GUID_ column points to a row in another table by its GUID. Every one is cast
            // through Any, so an unset value reads as Guid.Empty.
            get { return (System.Guid)GetValue(_GUID_AnagFor_); }
            set { SetValue(_GUID_AnagFor_, value); }
        }
        #endregion
        #region GUID_AnagDitta
        /// <summary>
        /// Campo 'GUID_AnagDitta'
        /// </summary>
        public const string _GUID_AnagDitta_ = "GUID_AnagDitta";
        /// <summary>
        /// Proprietà del campo 'GUID_AnagDitta'
        /// </summary>
        public System.Guid GUID_AnagDitta
        {
            get { return (System.Guid)GetValue(_GUID_AnagDitta_); }
            set { SetValue(_GUID_AnagDitta_, value); }
        }
        #endregion
        #region GUID_CondPag
        /// <summary>
        /// Campo 'GUID_CondPag'
        /// </summary>
        public const string _GUID_CondPag_ = "GUID_CondPag";
        /// <summary>
        /// Proprietà del campo 'GUID_CondPag'
        /// </summary>
        public System.Guid GUID_CondPag
        {
            // Holds the GUID of a payment-terms row, while CondPagamento below keeps a text value
            // of its own.
            get { return (System.Guid)GetValue(_GUID_CondPag_); }
            set { SetValue(_GUID_CondPag_, value); }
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
            // Role reference, read with a direct cast.
            get { return (System.Guid)GetValue(_GUID_Ruolo_); }
            set { SetValue(_GUID_Ruolo_, value); }
        }
        #endregion

        #region CondPagamento
        /// <summary>
        /// Campo 'CondPagamento'
        /// </summary>
        public const string _CondPagamento_ = "CondPagamento";
        /// <summary>
        /// Proprietà del campo 'CondPagamento'
        /// </summary>
        public string CondPagamento
        {
            // A text column of its own, separate from the GUID_CondPag reference above.
            get { return (string)GetValue(_CondPagamento_); }
            set { SetValue(_CondPagamento_, value); }
        }
        #endregion
    }
}
