/*
 * Maps the Anag_02_Comuni table. Anag02Comuni is the recordset, with ID_Catasto as id column and
 * GUID as GUID column. Anag02ComuniRecord gives typed access to each column through GetValue and
 * SetValue, keyed by its name constants. Both types are internal.
 */
using System;
namespace ValroVex.EDM
{
    internal sealed class Anag02Comuni : EDMRecordset<Anag02Comuni, Anag02ComuniRecord>
    {
        public const string _TABLE_ = "Anag_02_Comuni";

        public Anag02Comuni(EDMConfig config = null) : base(config, _TABLE_)
        {
            // Uses the record class's constants, so the recordset and the record agree on the
            // column names.
            IdColumn = Anag02ComuniRecord._ID_Catasto_;
            GuidColumn = Anag02ComuniRecord._GUID_;
        }
    }

    internal sealed class Anag02ComuniRecord : EDMRecord<Anag02Comuni, Anag02ComuniRecord>
    {
        /// <summary>
        /// Each constant equals its column name and is the key the matching property passes to
        /// GetValue and SetValue.
        /// </summary>
        public const string _ID_Catasto_ = "ID_Catasto";
        public const string _GUID_ = "GUID";
        public const string _GUID_Provincia_ = "GUID_Provincia";
        public const string _GUID_Regione_ = "GUID_Regione";
        public const string _Cod_Catasto_ = "Cod_Catasto";
        public const string _Cod_ISTAT_ = "Cod_ISTAT";
        public const string _Denom_ITA_ = "Denom_ITA";
        public const string _Denom_Estero_ = "Denom_Estero";
        public const string _Cod_Citta_Metr_ = "Cod_Citta_Metr";
        public const string _Soppresso_ = "Soppresso";
        public const string _Data_aggiornamento_ = "Data_aggiornamento";
        public const string _Note_variazione_ = "Note_variazione";
        public const string _Cod_Catasto_Nuovo_ = "Cod_Catasto_Nuovo";
        public const string _Denom_Nuovo_ = "Denom_Nuovo";
        public const string _Sistema_ = "Sistema";

        /// <summary>
        /// ID_Catasto and GUID have getters only; ID_Catasto passes -1 to GetValue as the fallback.
        /// </summary>
        public int ID_Catasto => GetValue(_ID_Catasto_, -1);

        public Guid GUID => (Guid)GetValue(_GUID_);

        /// <summary>
        /// GUID_Provincia and GUID_Regione are Guid-typed columns, read by cast like the other
        /// value-typed columns below.
        /// </summary>
        public Guid GUID_Provincia
        {
            get => (Guid)GetValue(_GUID_Provincia_);
            set => SetValue(_GUID_Provincia_, value);
        }

        public Guid GUID_Regione
        {
            get => (Guid)GetValue(_GUID_Regione_);
            set => SetValue(_GUID_Regione_, value);
        }

        public string Cod_Catasto
        {
            get => (string)GetValue(_Cod_Catasto_);
            set => SetValue(_Cod_Catasto_, value);
        }

        /// <summary>
        /// Cod_ISTAT is held as an int, while Cod_Catasto is held as a string.
        /// </summary>
        public int Cod_ISTAT
        {
            get => (int)GetValue(_Cod_ISTAT_);
            set => SetValue(_Cod_ISTAT_, value);
        }

        public string Denom_ITA
        {
            get => (string)GetValue(_Denom_ITA_);
            set => SetValue(_Denom_ITA_, value);
        }

        public string Denom_Estero
        {
            get => (string)GetValue(_Denom_Estero_);
            set => SetValue(_Denom_Estero_, value);
        }

        public string Cod_Citta_Metr
        {
            get => (string)GetValue(_Cod_Citta_Metr_);
            set => SetValue(_Cod_Citta_Metr_, value);
        }

        public bool Soppresso
        {
            get => (bool)GetValue(_Soppresso_);
            set => SetValue(_Soppresso_, value);
        }

        public DateTime Data_aggiornamento
        {
            get => (DateTime)GetValue(_Data_aggiornamento_);
            set => SetValue(_Data_aggiornamento_, value);
        }

        public string Note_variazione
        {
            get => (string)GetValue(_Note_variazione_);
            set => SetValue(_Note_variazione_, value);
        }

        public string Cod_Catasto_Nuovo
        {
            get => (string)GetValue(_Cod_Catasto_Nuovo_);
            set => SetValue(_Cod_Catasto_Nuovo_, value);
        }

        public string Denom_Nuovo
        {
            get => (string)GetValue(_Denom_Nuovo_);
            set => SetValue(_Denom_Nuovo_, value);
        }

        public bool Sistema
        {
            get => (bool)GetValue(_Sistema_);
            set => SetValue(_Sistema_, value);
        }
    }
}
