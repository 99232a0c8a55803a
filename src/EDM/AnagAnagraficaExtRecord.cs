using System;
using ValroVex.Data;
using ValroVex.EDM;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Record dati 'Anagrafica Estesa'
    /// </summary>
    public sealed class AnagAnagraficaextRecord : EDMRecord<AnagAnagraficaext, AnagAnagraficaextRecord>
    {
        #region ID_AnagExt
        /// <summary>
        /// Campo 'ID_AnagExt'
        /// </summary>
        public const string _ID_AnagExt_ = "ID_AnagExt";
        /// <summary>
        /// Valore di 'ID_AnagExt'
        /// </summary>
        public int ID_AnagExt
        {
            // Gives -1 until the row has an ID.
            get { return GetValue<int>(_ID_AnagExt_, -1); }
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
        /// <summary>
        /// Campo 'GUID_Anag'
        /// </summary>
        public const string _GUID_Anag_ = "GUID_Anag";
        /// <summary>
        /// Proprietà del campo 'GUID_Anag'
        /// </summary>
        public System.Guid GUID_Anag
        {
            // The parent key that the recordset uses as ParentIdColumn, tying this row to its
            // registry entry.
            get { return (System.Guid)GetValue(_GUID_Anag_); }
            set { SetValue(_GUID_Anag_, value); }
        }
        /// <summary>
        /// Campo 'GUID_NaturaGiuridica'
        /// </summary>
        public const string _GUID_NaturaGiuridica_ = "GUID_NaturaGiuridica";
        /// <summary>
        /// Proprietà del campo 'GUID_NaturaGiuridica'
        /// </summary>
        public System.Guid GUID_NaturaGiuridica
        {
            // Every GUID reference here converts through Any, so unset values read as Guid.Empty.
            get { return (System.Guid)GetValue(_GUID_NaturaGiuridica_); }
            set { SetValue(_GUID_NaturaGiuridica_, value); }
        }
        /// <summary>
        /// Campo 'GUID_RegimeFiscale'
        /// </summary>
        public const string _GUID_RegimeFiscale_ = "GUID_RegimeFiscale";
        /// <summary>
        /// Proprietà del campo 'GUID_RegimeFiscale'
        /// </summary>
        public System.Guid GUID_RegimeFiscale
        {
            // This sits next to the int RegimeFiscale column, and the two are read and written on
            // their own.
            get { return (System.Guid)GetValue(_GUID_RegimeFiscale_); }
            set { SetValue(_GUID_RegimeFiscale_, value); }
        }
        /// <summary>
        /// Campo 'GUID_LiqIVA'
        /// </summary>
        public const string _GUID_LiqIVA_ = "GUID_LiqIVA";
        /// <summary>
        /// Proprietà del campo 'GUID_LiqIVA'
        /// </summary>
        public System.Guid GUID_LiqIVA
        {
            // Sits next to the int LiquidazioneIVA column; each value is stored separately.
            get { return (System.Guid)GetValue(_GUID_LiqIVA_); }
            set { SetValue(_GUID_LiqIVA_, value); }
        }
        #endregion
        #region RegimeFiscale
        /// <summary>
        /// Campo 'RegimeFiscale'
        /// </summary>
        public const string _RegimeFiscale_ = "RegimeFiscale";
        /// <summary>
        /// Proprietà del campo 'RegimeFiscale'
        /// </summary>
        public int RegimeFiscale
        {
            // Null or DBNull reads as 0.
            get { return (int)GetValue(_RegimeFiscale_); }
            set { SetValue(_RegimeFiscale_, value); }
        }
        #endregion
        #region LiquidazioneIVA
        /// <summary>
        /// Campo 'LiquidazioneIVA'
        /// </summary>
        public const string _LiquidazioneIVA_ = "LiquidazioneIVA";
        /// <summary>
        /// Proprietà del campo 'LiquidazioneIVA'
        /// </summary>
        public int LiquidazioneIVA
        {
            get { return (int)GetValue(_LiquidazioneIVA_); }
            set { SetValue(_LiquidazioneIVA_, value); }
        }
        #endregion
        #region CCIAAIscrizione
        /// <summary>
        /// Campo 'CCIAAIscrizione'
        /// </summary>
        public const string _CCIAAIscrizione_ = "CCIAAIscrizione";
        /// <summary>
        /// Proprietà del campo 'CCIAAIscrizione'
        /// </summary>
        public int CCIAAIscrizione
        {
            // Reads as 0 when unset.
            get { return (int)GetValue(_CCIAAIscrizione_); }
            set { SetValue(_CCIAAIscrizione_, value); }
        }
        #endregion
        #region CCIAASede
        /// <summary>
        /// Campo 'CCIAASede'
        /// </summary>
        public const string _CCIAASede_ = "CCIAASede";
        /// <summary>
        /// Proprietà del campo 'CCIAASede'
        /// </summary>
        public string CCIAASede
        {
            // A string cast: a null reference or DBNull gives null.
            get { return (string)GetValue(_CCIAASede_); }
            set { SetValue(_CCIAASede_, value); }
        }
        #endregion
        #region CodAlbo
        /// <summary>
        /// Campo 'CodAlbo'
        /// </summary>
        public const string _CodAlbo_ = "CodAlbo";
        /// <summary>
        /// Proprietà del campo 'CodAlbo'
        /// </summary>
        public int CodAlbo
        {
            get { return (int)GetValue(_CodAlbo_); }
            set { SetValue(_CodAlbo_, value); }
        }
        #endregion
        #region SedeAlbo
        /// <summary>
        /// Campo 'SedeAlbo'
        /// </summary>
        public const string _SedeAlbo_ = "SedeAlbo";
        /// <summary>
        /// Proprietà del campo 'SedeAlbo'
        /// </summary>
        public string SedeAlbo
        {
            get { return (string)GetValue(_SedeAlbo_); }
            set { SetValue(_SedeAlbo_, value); }
        }
        #endregion
        #region Numero
        /// <summary>
        /// Campo 'Numero'
        /// </summary>
        public const string _Numero_ = "Numero";
        /// <summary>
        /// Proprietà del campo 'Numero'
        /// </summary>
        public int Numero
        {
            // Reads as 0 when missing.
            get { return (int)GetValue(_Numero_); }
            set { SetValue(_Numero_, value); }
        }
        #endregion
    }
}
