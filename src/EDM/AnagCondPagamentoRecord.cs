using System;
using ValroVex.Data;

namespace ValroVex.EDM
{
    /// <summary>
    /// Record dati 'Condpagamento'
    /// </summary>
    sealed class AnagCondpagamentoRecord : EDMRecord<AnagCondpagamento, AnagCondpagamentoRecord>
    {
        #region IDCond
        /// <summary>
        /// Campo 'IDCond'
        /// </summary>
        public const string _IDCond_ = "IDCond";
        /// <summary>
        /// Valore di 'IDCond'
        /// </summary>
        public int IDCond
        {
            // Gives -1 until the row has an ID.
            get { return GetValue<int>(_IDCond_, -1); }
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
        /// <summary>
        /// Campo 'GUID_Anag'
        /// </summary>
        public const string _GUID_Anag_ = "GUID_Anag";
        /// <summary>
        /// Proprietà del campo 'GUID_Anag'
        /// </summary>
        public System.Guid GUID_Anag
        {
            // The owning registry entry.
            get { return (System.Guid)GetValue(_GUID_Anag_); }
            set { SetValue(_GUID_Anag_, value); }
        }
        #endregion
        #region CodCondPagamento
        /// <summary>
        /// Campo 'CodCondPagamento'
        /// </summary>
        public const string _CodCondPagamento_ = "CodCondPagamento";
        /// <summary>
        /// Proprietà del campo 'CodCondPagamento'
        /// </summary>
        public string CodCondPagamento
        {
            // Both the code and the description are free strings; nothing enforces uniqueness
            // here.
            get { return (string)GetValue(_CodCondPagamento_); }
            set { SetValue(_CodCondPagamento_, value); }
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
            get { return (string)GetValue(_CondPagamento_); }
            set { SetValue(_CondPagamento_, value); }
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
