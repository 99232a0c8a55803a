/*
 * Maps the Anag_03_Cap table. Anag03Cap is the recordset, identified by ID_Cap and GUID, and
 * Anag03CapRecord exposes each column as a typed property backed by GetValue and SetValue with the
 * name constants.
 */
using System;
namespace ValroVex.EDM
{
    internal sealed class Anag03Cap : EDMRecordset<Anag03Cap, Anag03CapRecord>
    {
        public const string _TABLE_ = "Anag_03_Cap";

        public Anag03Cap(EDMConfig config = null) : base(config, _TABLE_)
        {
            // Uses the record's constants, so both classes share the same column names.
            IdColumn = Anag03CapRecord._ID_Cap_;
            GuidColumn = Anag03CapRecord._GUID_;
        }
    }

    internal sealed class Anag03CapRecord : EDMRecord<Anag03Cap, Anag03CapRecord>
    {
        public const string _ID_Cap_ = "ID_Cap";
        public const string _GUID_ = "GUID";
        public const string _GUID_Comune_ = "GUID_Comune";
        public const string _Cod_Catasto_ = "Cod_Catasto";
        public const string _Frazione_ = "Frazione";
        public const string _Frazione_Alt_ = "Frazione_Alt";
        public const string _Indirizzo_ = "Indirizzo";
        public const string _Strada_ = "Strada";
        public const string _Nota_ = "Nota";
        public const string _Cap_ = "Cap";
        public const string _Sistema_ = "Sistema";

        /// <summary>
        /// Only ID_Cap and GUID lack setters; ID_Cap passes -1 to GetValue as the fallback.
        /// </summary>
        public int ID_Cap => GetValue(_ID_Cap_, -1);

        public Guid GUID => (Guid)GetValue(_GUID_);

        /// <summary>
        /// GUID_Comune is a Guid column and Cod_Catasto is a string; both sit on the same row as
        /// Frazione, Indirizzo and Strada.
        /// </summary>
        public Guid GUID_Comune
        {
            get => (Guid)GetValue(_GUID_Comune_);
            set => SetValue(_GUID_Comune_, value);
        }

        public string Cod_Catasto
        {
            get => (string)GetValue(_Cod_Catasto_);
            set => SetValue(_Cod_Catasto_, value);
        }

        public string Frazione
        {
            get => (string)GetValue(_Frazione_);
            set => SetValue(_Frazione_, value);
        }

        public string Frazione_Alt
        {
            get => (string)GetValue(_Frazione_Alt_);
            set => SetValue(_Frazione_Alt_, value);
        }

        public string Indirizzo
        {
            get => (string)GetValue(_Indirizzo_);
            set => SetValue(_Indirizzo_, value);
        }

        public string Strada
        {
            get => (string)GetValue(_Strada_);
            set => SetValue(_Strada_, value);
        }

        public string Nota
        {
            get => (string)GetValue(_Nota_);
            set => SetValue(_Nota_, value);
        }

        /// <summary>
        /// Cap is read and written as a string, not as a number.
        /// </summary>
        public string Cap
        {
            get => (string)GetValue(_Cap_);
            set => SetValue(_Cap_, value);
        }

        /// <summary>
        /// Sistema is a bool column read by cast, like Soppresso and Sistema on Anag02ComuniRecord.
        /// </summary>
        public bool Sistema
        {
            get => (bool)GetValue(_Sistema_);
            set => SetValue(_Sistema_, value);
        }
    }
}
