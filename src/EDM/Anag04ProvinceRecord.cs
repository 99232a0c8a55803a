using ValroVex.Data;

namespace ValroVex.EDM
{
    /// <summary>
    /// Typed row for the provinces table. Only the ID and GUID are read-only; every other column
    /// can be set and is written through SetValue.
    /// </summary>
    public sealed class Anag04ProvinceRecord:EDMRecord<Anag04Province,Anag04ProvinceRecord>
    {
        #region ID_Prov
        /// <summary>
        /// Campo 'ID_Prov'
        /// </summary>
        public const string _ID_Prov_ = "ID_Prov";
        /// <summary>
        /// Valore di 'ID_Prov'
        /// </summary>
        public int ID_Prov
        {
            // Falls back to -1 while the row has no value yet, for example a new row before the
            // database assigns its identity, so callers can tell an unsaved row apart.
            get { return GetValue<int>(_ID_Prov_, -1); }
        }
        /// <summary>
        /// Campo 'Cod_Provincia'
        /// </summary>
        public const string _Cod_Provincia_ = "Cod_Provincia";
        /// <summary>
        /// Proprietà del campo 'Cod_Provincia'
        /// </summary>
        public int Cod_Provincia
        {
            // A converting cast, so a null or DBNull value in this column returns 0 instead of
            // throwing.
            get { return (int)GetValue(_Cod_Provincia_); }
            set { SetValue(_Cod_Provincia_, value); }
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
            // Read-only: the GUID is the recordset's GuidColumn and is not meant to be set from
            // code.
            get { return (System.Guid)GetValue(_GUID_); }
        }
        /// <summary>
        /// Campo 'GUID_Regione'
        /// </summary>
        public const string _GUID_Regione_ = "GUID_Regione";
        /// <summary>
        /// Proprietà del campo 'GUID_Regione'
        /// </summary>
        public System.Guid GUID_Regione
        {
            // Links the province to its region's GUID in the regions table. A null value makes the
            // cast return Guid.Empty.
            get { return (System.Guid)GetValue(_GUID_Regione_); }
            set { SetValue(_GUID_Regione_, value); }
        }
        #endregion

        #region ID_CittaMetr
        /// <summary>
        /// Campo 'ID_CittaMetr'
        /// </summary>
        public const string _ID_CittaMetr_ = "ID_CittaMetr";
        /// <summary>
        /// Proprietà del campo 'ID_CittaMetr'
        /// </summary>
        public int ID_CittaMetr
        {
            // A cast to int, so reading it on a province without a value gives 0.
            get { return (int)GetValue(_ID_CittaMetr_); }
            set { SetValue(_ID_CittaMetr_, value); }
        }
        #endregion

        #region Provincia
        /// <summary>
        /// Campo 'Provincia'
        /// </summary>
        public const string _Provincia_ = "Provincia";
        /// <summary>
        /// Proprietà del campo 'Provincia'
        /// </summary>
        public string Provincia
        {
            // Returns null when the column holds a null reference. A DBNull value makes the cast
            // return null too.
            get { return (string)GetValue(_Provincia_); }
            set { SetValue(_Provincia_, value); }
        }
        #endregion

        #region Provincia_Estero
        /// <summary>
        /// Campo 'Provincia_Estero'
        /// </summary>
        public const string _Provincia_Estero_ = "Provincia_Estero";
        /// <summary>
        /// Proprietà del campo 'Provincia_Estero'
        /// </summary>
        public string Provincia_Estero
        {
            get { return (string)GetValue(_Provincia_Estero_); }
            set { SetValue(_Provincia_Estero_, value); }
        }
        #endregion

        #region Sigla
        /// <summary>
        /// Campo 'Sigla'
        /// </summary>
        public const string _Sigla_ = "Sigla";
        /// <summary>
        /// Proprietà del campo 'Sigla'
        /// </summary>
        public string Sigla
        {
            get { return (string)GetValue(_Sigla_); }
            set { SetValue(_Sigla_, value); }
        }
        #endregion

        #region CittaMetr
        /// <summary>
        /// Campo 'CittaMetr'
        /// </summary>
        public const string _CittaMetr_ = "CittaMetr";
        /// <summary>
        /// Proprietà del campo 'CittaMetr'
        /// </summary>
        public bool CittaMetr
        {
            // A bool cast, so a column without a value reads as false.
            get { return (bool)GetValue(_CittaMetr_); }
            set { SetValue(_CittaMetr_, value); }
        }
        #endregion

        #region Soppressa
        /// <summary>
        /// Campo 'Soppressa'
        /// </summary>
        public const string _Soppressa_ = "Soppressa";
        /// <summary>
        /// Proprietà del campo 'Soppressa'
        /// </summary>
        public bool Soppressa
        {
            // Reading an unset flag gives false rather than throwing.
            get { return (bool)GetValue(_Soppressa_); }
            set { SetValue(_Soppressa_, value); }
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
            // Like the other flags, an unset value reads as false.
            get { return (bool)GetValue(_Sistema_); }
            set { SetValue(_Sistema_, value); }
        }
        #endregion
    }
}
