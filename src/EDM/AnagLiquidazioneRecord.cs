using System;

namespace ValroVex.EDM
{
    internal sealed class AnagLiquidazioneRecord : EDMRecord<AnagLiquidazione, AnagLiquidazioneRecord>
    {
        public AnagLiquidazioneRecord()
        {
        }

        /// <summary>
        /// identificativo liquidazione
        /// </summary>
        public int ID_Liq
        {
            // Returns -1 when the column has no value, for example on a record not yet saved.
            get { return GetValue<int>(_ID_Liq_, -1); }
        }
        public const string _ID_Liq_ = "ID_Liq";

        /// <summary>
        /// identificativo univoco globale
        /// </summary>
        public Guid GUID
        {
            // Read only: the global identifier is not set through this record.
            get { return (Guid)GetValue(_GUID_); }
        }
        public const string _GUID_ = "GUID";

        /// <summary>
        /// codice
        /// </summary>
        public int Cod_Liq
        {
            // Converting cast, so a missing code reads as 0 instead of throwing.
            get { return (int)GetValue(_Cod_Liq_); }
            set { SetValue(_Cod_Liq_, value); }
        }
        public const string _Cod_Liq_ = "Cod_Liq";

        /// <summary>
        /// descrizione
        /// </summary>
        public string Descrizione
        {
            get { return (string)GetValue(_Descrizione_); }
            set { SetValue(_Descrizione_, value); }
        }
        public const string _Descrizione_ = "Descrizione";

        /// <summary>
        /// record di sistema o locale ?
        /// </summary>
        public bool Sistema
        {
            // Tells system rows apart from locally added ones; a missing value reads as false.
            get { return (bool)GetValue(_Sistema_); }
            set { SetValue(_Sistema_, value); }
        }
        public const string _Sistema_ = "Sistema";
    }
}
