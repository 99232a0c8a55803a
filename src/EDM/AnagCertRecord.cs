using System;
using ValroVex.Data;
using ValroVex.EDM;
using System.Security.Cryptography.X509Certificates;
using System.Net.Mail;
using System.Windows;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    /// Typed row for a user's signing-certificate settings. It also implements IAuthUserAgID.
    /// </summary>
    public sealed class AnagCertRecord : EDMRecord<AnagCert, AnagCertRecord>, IAuthUserAgID
    {
        #region ID_Cert
        /// <summary>
        /// Campo 'ID_Cert'
        /// </summary>
        public const string _ID_Cert_ = "ID_Cert";
        /// <summary>
        /// Valore di 'ID_Cert'
        /// </summary>
        public int ID_Cert
        {
            // Gives -1 until the row has an ID.
            get { return GetValue<int>(_ID_Cert_, -1); }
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
        /// Campo 'GUID_User'
        /// </summary>
        public const string _GUID_User_ = "GUID_User";
        /// <summary>
        /// Proprietà del campo 'GUID_User'
        /// </summary>
        public System.Guid GUID_User
        {
            // The parent key, so each user can own several certificate rows.
            get { return (System.Guid)GetValue(_GUID_User_); }
            set { SetValue(_GUID_User_, value); }
        }
        #endregion
        #region Responsabile
        /// <summary>
        /// Campo 'Responsabile'
        /// </summary>
        public const string _Responsabile_ = "Responsabile";
        /// <summary>
        /// Proprietà del campo 'Responsabile'
        /// </summary>
        public bool Responsabile
        {
            // A bool cast, so an unset flag reads as false.
            get { return (bool)GetValue(_Responsabile_); }
            set { SetValue(_Responsabile_, value); }
        }
        #endregion
        #region IncaricoAziendale
        /// <summary>
        /// Campo 'IncaricoAziendale'
        /// </summary>
        public const string _IncaricoAziendale_ = "IncaricoAziendale";
        /// <summary>
        /// Proprietà del campo 'IncaricoAziendale'
        /// </summary>
        public string IncaricoAziendale
        {
            get { return (string)GetValue(_IncaricoAziendale_); }
            set { SetValue(_IncaricoAziendale_, value); }
        }
        #endregion
        #region InizioIncarico
        /// <summary>
        /// Campo 'InizioIncarico'
        /// </summary>
        public const string _InizioIncarico_ = "InizioIncarico";
        /// <summary>
        /// Proprietà del campo 'InizioIncarico'
        /// </summary>
        public DateTime InizioIncarico
        {
            // A DateTime cast, so a null date reads as DateTime.MinValue.
            get { return (DateTime)GetValue(_InizioIncarico_); }
            set { SetValue(_InizioIncarico_, value); }
        }
        #endregion
        #region FineIncarico
        /// <summary>
        /// Campo 'FineIncarico'
        /// </summary>
        public const string _FineIncarico_ = "FineIncarico";
        /// <summary>
        /// Proprietà del campo 'FineIncarico'
        /// </summary>
        public DateTime FineIncarico
        {
            // A null date is MinValue too; nothing checks that the end comes after the start.
            get { return (DateTime)GetValue(_FineIncarico_); }
            set { SetValue(_FineIncarico_, value); }
        }
        #endregion
        #region FirmaQAbile
        /// <summary>
        /// Campo 'FirmaQAbile'
        /// </summary>
        public const string _FirmaQAbile_ = "FirmaQAbile";
        /// <summary>
        /// Proprietà del campo 'FirmaQAbile'
        /// </summary>
        public bool FirmaQAbile
        {
            // Separate flags for the Q and S signatures; each has its own default certificate
            // below.
            get { return (bool)GetValue(_FirmaQAbile_); }
            set { SetValue(_FirmaQAbile_, value); }
        }
        #endregion
        #region FirmaSAbile
        /// <summary>
        /// Campo 'FirmaSAbile'
        /// </summary>
        public const string _FirmaSAbile_ = "FirmaSAbile";
        /// <summary>
        /// Proprietà del campo 'FirmaSAbile'
        /// </summary>
        public bool FirmaSAbile
        {
            get { return (bool)GetValue(_FirmaSAbile_); }
            set { SetValue(_FirmaSAbile_, value); }
        }
        #endregion
        #region Organizzazione
        /// <summary>
        /// Campo 'Organizzazione'
        /// </summary>
        public const string _Organizzazione_ = "Organizzazione";
        /// <summary>
        /// Proprietà del campo 'Organizzazione'
        /// </summary>
        public string Organizzazione
        {
            get { return (string)GetValue(_Organizzazione_); }
            set { SetValue(_Organizzazione_, value); }
        }
        #endregion
        #region CertQDefault
        /// <summary>
        /// Campo 'CertQDefault'
        /// </summary>
        public const string _CertQDefault_ = "CertQDefault";
        /// <summary>
        /// Proprietà del campo 'CertQDefault'
        /// </summary>
        public string CertQDefault
        {
            // The default certificate is kept as a string; this property does not validate it.
            get { return (string)GetValue(_CertQDefault_); }
            set { SetValue(_CertQDefault_, value); }
        }
        #endregion
        #region CertSDefault
        /// <summary>
        /// Campo 'CertSDefault'
        /// </summary>
        public const string _CertSDefault_ = "CertSDefault";
        /// <summary>
        /// Proprietà del campo 'CertSDefault'
        /// </summary>
        public string CertSDefault
        {
            // Goes with FirmaSAbile, as CertQDefault goes with FirmaQAbile.
            get { return (string)GetValue(_CertSDefault_); }
            set { SetValue(_CertSDefault_, value); }
        }
        #endregion
        #region SysInfoOK
        /// <summary>
        /// Campo 'SysInfoOK'
        /// </summary>
        public const string _SysInfoOK_ = "SysInfoOK";
        /// <summary>
        /// Proprietà del campo 'SysInfoOK'
        /// </summary>
        public bool SysInfoOk
        {
            // The property is named SysInfoOk while the column is SysInfoOK.
            get { return (bool)GetValue(_SysInfoOK_); }
            set { SetValue(_SysInfoOK_, value); }
        }
        #endregion
    }
}
