using System;
using ValroVex.Data;

namespace ValroVex.EDM
{
    /// <summary>
    /// Record dati 'Anagraficaemail'
    /// </summary>
    sealed class AnagEmailRecord : EDMRecord<AnagEmail, AnagEmailRecord>
    {
        #region IDEmail
        /// <summary>
        /// Campo 'IDEmail'
        /// </summary>
        public const string _IDEmail_ = "IDEmail";
        /// <summary>
        /// Valore di 'IDEmail'
        /// </summary>
        public int IDEmail
        {
            // Gives -1 until the row has an ID.
            get { return GetValue<int>(_IDEmail_, -1); }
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
            // Each registry entry can have several e-mail rows.
            get { return (System.Guid)GetValue(_GUID_Anag_); }
            set { SetValue(_GUID_Anag_, value); }
        }
        #endregion
        #region Email
        /// <summary>
        /// Campo 'Email'
        /// </summary>
        public const string _Email_ = "Email";
        /// <summary>
        /// Proprietà del campo 'Email'
        /// </summary>
        public string Email
        {
            // No format check is done on write.
            get { return (string)GetValue(_Email_); }
            set { SetValue(_Email_, value); }
        }
        #endregion
        #region EmailNome
        /// <summary>
        /// Campo 'EmailNome'
        /// </summary>
        public const string _EmailNome_ = "EmailNome";
        /// <summary>
        /// Proprietà del campo 'EmailNome'
        /// </summary>
        public string EmailNome
        {
            get { return (string)GetValue(_EmailNome_); }
            set { SetValue(_EmailNome_, value); }
        }
        #endregion
        #region PEC
        /// <summary>
        /// Campo 'PEC'
        /// </summary>
        public const string _PEC_ = "PEC";
        /// <summary>
        /// Proprietà del campo 'PEC'
        /// </summary>
        public bool PEC
        {
            // A bool cast, so an unset flag reads as false.
            get { return (bool)GetValue(_PEC_); }
            set { SetValue(_PEC_, value); }
        }
        #endregion
        #region Note
        /// <summary>
        /// Campo 'Note'
        /// </summary>
        public const string _Note_ = "Note";
        /// <summary>
        /// Proprietà del campo 'Note'
        /// </summary>
        public string Note
        {
            get { return (string)GetValue(_Note_); }
            set { SetValue(_Note_, value); }
        }
        #endregion
    }
}
