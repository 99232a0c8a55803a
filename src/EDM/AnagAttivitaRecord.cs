using System;
using ValroVex.Data;
using ValroVex.EDM;

namespace ValroVex.EDM
{
    /// <summary>
    /// Record dati 'Attivita'
    /// </summary>
    public sealed class AnagAttivitaRecord : EDMRecord<AnagAttivita, AnagAttivitaRecord>
    {
        #region ID_Attivita
        /// <summary>
        /// Campo 'ID_Attivita'
        /// </summary>
        public const string _ID_Attivita_ = "ID_Attivita";
        /// <summary>
        /// Valore di 'ID_Attivita'
        /// </summary>
        public int ID_Attivita
        {
            // Gives -1 until the row has an ID.
            get { return GetValue<int>(_ID_Attivita_, -1); }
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
            // Read-only key; the address lookup filters on it.
            get { return (System.Guid)GetValue(_GUID_); }
        }
        #endregion
        #region GUID_Anag
        /// <summary>
        /// Campo 'GUID_Anag'
        /// </summary>
        public const string _GUID_Anag_ = "GUID_Anag";
        /// <summary>
        /// Proprietà del campo 'GUID_Anag'
        /// </summary>
        public System.Guid GUID_Anag
        {
            // The registry entry; the address lookup filters on it as well.
            get { return (System.Guid)GetValue(_GUID_Anag_); }
            set { SetValue(_GUID_Anag_, value); }
        }
        #endregion
        #region Descrizione
        /// <summary>
        /// Campo 'Descrizione'
        /// </summary>
        public const string _Descrizione_ = "Descrizione";
        /// <summary>
        /// Proprietà del campo 'Descrizione'
        /// </summary>
        public string Descrizione
        {
            get { return (string)GetValue(_Descrizione_); }
            set { SetValue(_Descrizione_, value); }
        }
        #endregion
        #region Cod_Attivita
        /// <summary>
        /// Campo 'Cod_Attivita'
        /// </summary>
        public const string _Cod_Attivita_ = "Cod_Attivita";
        /// <summary>
        /// Proprietà del campo 'Cod_Attivita'
        /// </summary>
        public int Cod_Attivita
        {
            // A missing value reads as 0.
            get { return (int)GetValue(_Cod_Attivita_); }
            set { SetValue(_Cod_Attivita_, value); }
        }
        #endregion

        /// <summary>
        /// Ritorna i dati relativi ad un indirizzo del ruolo dell'azienda.
        /// Se non esiste lo crea solo se <paramref name="onUpdate"/> non è null.
        /// </summary>
        /// <param name="ruolo"><see cref="IndirizzoRuolo"/></param>
        /// <param name="onUpdate">Se !=null il nuovo indirizzo viene aggiunto e passato a
        /// <paramref name="onUpdate"/>. Aggiungi la logica per la modifica
        /// e/o immissione dei dati.</param>
        public AnagIndirizziRecord GetIndirizzo(IndirizzoRuolo ruolo, Action<AnagIndirizziRecord> onUpdate = null)
        {
            // Any exception, including the ones thrown under the Fault scope, ends up returning
            // null.
            try
            {
                // Raises faults at warning level so that the catch below handles them.
                using (Fault.ActionThrow(SeverityLevel.Warning))
                using (AnagIndirizzi indirizzo = new AnagIndirizzi(Config))
                {
                    // With no callback the table is opened read-only and nothing is ever written.
                    bool update = onUpdate != null;
                    indirizzo.Access = update ? DataAccess.ReadWrite : DataAccess.ReadOnly;
                    // Turns the enum value into the GUID stored in GUID_Ruolo.
                    Guid guidRuolo = EnumGuidAttribute.GuidOf(ruolo);

                    // Filters on registry entry, activity and role together. These are expected to
                    // give at most one row, and OpenRow only takes the first.
                    QueryExpression query = new QueryExpression();
                    query.Add(new QueryCondition().SetColumn(AnagAttivitaRecord._GUID_Anag_, QueryOperator.Equal, GUID_Anag));
                    query.And(new QueryCondition().SetColumn(AnagIndirizziRecord._GUID_Attivita_, QueryOperator.Equal, GUID));
                    query.And(new QueryCondition().SetColumn(AnagIndirizziRecord._GUID_Ruolo_, QueryOperator.Equal, guidRuolo));
                    // The query is turned into a filter string for the recordset.
                    indirizzo.Filter = (string)query;
                    indirizzo.OpenRow();
                    // In read-only mode this returns null when no address exists, and otherwise a
                    // copy that stays usable after the recordset is disposed.
                    if (!update) return indirizzo.Row?.Copy();
                    // se l'indirizzo non esiste viene aggiunto
                    AnagIndirizziRecord row = indirizzo.IsEmpty ?
                        indirizzo.AddNewRow(new AnagIndirizziRecord()
                        {
                            GUID_Anag = GUID_Anag,
                            GUID_Attivita = GUID,
                            GUID_Ruolo = guidRuolo,
                        }) : indirizzo.Row;
                    // The callback changes the row before it is saved. A new row has only its
                    // three keys set up to this point.
                    onUpdate(row);
                    // Writes both the new and the changed rows.
                    indirizzo.Update();
                    // Returns a copy because the recordset is disposed when the using block ends.
                    return row.Copy();
                }
            }
            catch (Exception e)
            {
                Fault.Catch(e);
                // Failures are reported through Fault, and the caller only gets null.
                return null;
            }
        }
    }
}
