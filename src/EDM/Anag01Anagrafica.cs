/*
 * Reads and writes party records in Anag_01_Anagrafica. The recordset class has static helpers
 * that return a record read by GUID, insert or partially update one, pick a list icon, and group
 * the loaded rows into a selection tree by the first letter of their alias. The record class gives
 * typed access to each column through GetValue and SetValue. It also implements
 * IAuthUserAnagrafica by looking up, and caching, the residence address of the party's activity
 * with code 0. Each helper runs inside a Fault.ActionThrow scope, catches any exception, hands it
 * to Fault.Catch and returns null or false instead of throwing.
 */
using System;
using System.Linq;
using ValroVex.Data;
namespace ValroVex.EDM
{
    public sealed class Anag01Anagrafica : EDMRecordset<Anag01Anagrafica, Anag01AnagraficaRecord>
    {
        public const string _TABLE_ = "Anag_01_Anagrafica";

        /// <summary>
        /// IdColumn and GuidColumn tell the base recordset which columns hold the numeric id and
        /// the GUID.
        /// </summary>
        public Anag01Anagrafica(EDMConfig config = null) : base(config, _TABLE_)
        {
            IdColumn = Anag01AnagraficaRecord._ID_Anag_;
            GuidColumn = Anag01AnagraficaRecord._GUID_;
        }

        /// <summary>
        /// Legge i dati di un'anagrafica da database.
        /// </summary>
        public static Anag01AnagraficaRecord GetAnagrafica(EDMConfig config, Guid guid)
        {
            // Row?.Copy() yields null whenever Row is null. Any exception is handed to Fault.Catch
            // and also yields null. The copy is taken inside the using block, before the recordset
            // is disposed.
            try
            {
                using (Fault.ActionThrow())
                {
                    using (Anag01Anagrafica anag = new Anag01Anagrafica(config))
                    {
                        anag.OpenRowByGuid(guid);

                        return anag.Row?.Copy();
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);

                return null;
            }
        }

        /// <summary>
        /// Aggiorna PARZIALMENTE i dati di un'anagrafica su database.
        /// </summary>
        public static bool UpdateAnagrafica(EDMConfig config, Anag01AnagraficaRecord anagrafica)
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    using (Anag01Anagrafica anag = new Anag01Anagrafica(config))
                    {
                        // Access is set before either Open call below, so the table is opened for
                        // writing in both branches.
                        anag.Access = DataAccess.Updatable;

                        // A null record raises RowsetException, which the catch below reports and
                        // turns into a false result.
                        if (anagrafica == null)
                            throw new RowsetException(RowsetExceptionCode.RowNotSpecified);

                        // An empty GUID means the record has no stored row yet: SkipLoad is set
                        // before Open, and the record is appended with AddNewRow. Any other GUID
                        // opens that stored row, and the caller's values are copied onto it with
                        // CopyValuesTo.
                        if (anagrafica.GUID.IsEmpty())
                        {
                            // Nuovo Record
                            anag.SkipLoad = true;
                            anag.Open();
                            anag.AddNewRow(anagrafica);
                        }
                        else
                        {
                            // Aggiornamento
                            anag.OpenRowByGuid(anagrafica.GUID);
                            anagrafica.CopyValuesTo(anag.Row);
                        }

                        return anag.Update();
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);

                return false;
            }
        }

        /// <summary>
        /// Restituisce l'icona per i record della lista.
        /// </summary>
        public static System.Drawing.Image CustomIcon(ItemIconType type, bool large)
        {
            // Only leaf items get an icon; every other type gets null. large picks the id_card
            // image from PNGx24, otherwise from PNGx16.
            if (type != ItemIconType.Leaf)
                return null;

            return large ? Quamezo.PNGx24.id_card : Quamezo.PNGx16.id_card;
        }

        /// <summary>
        /// Costruisce l'albero di selezione dei corrispondenti.
        /// </summary>
        public ItemData ToTree()
        {
            // A disposed recordset gives null instead of an exception. The tree is built from the
            // rows this recordset currently holds, enumerated directly.
            if (IsDisposed)
                return null;

            try
            {
                using (Fault.ActionThrow())
                {
                    ItemData tree = ItemData.NewBranch();

                    foreach (Anag01AnagraficaRecord anag in this)
                    {
                        // The alias is trimmed with "-" passed as fallback, and its first
                        // character, upper-cased, names the group. For example, alias "rossi" goes
                        // under "R". An alias starting with a digit, "-", or an accented letter
                        // such as "È" falls outside A–Z and goes under "#".
                        string alias = StringExtensions.ValidTrimmedString(anag.Alias, "-");
                        char ini = alias[0];
                        string group = ini.ToString().ToUpper();
                        
                        if (!"ABCDEFGHIJKLMNOPQRSTUVWXYZ".Contains(group))
                            group = "#";

                        // Reuses the group's branch if one exists, otherwise creates it, so each
                        // group appears once. The leaf is added with the record's GUID and its
                        // alias.
                        ItemData branch = tree.Find(group, ItemDataOptions.Branch) ?? tree.AddBranch(group);
                        branch.Add(anag.GUID, alias);
                    }
                    
                    tree.Sort(false);

                    return tree;
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);

                return null;
            }
        }
    }

    public sealed class Anag01AnagraficaRecord : EDMRecord<Anag01Anagrafica, Anag01AnagraficaRecord>, IAuthUserAnagrafica
    {
        /// <summary>
        /// Column-name constants used by the typed properties below and by Anag01Anagrafica for
        /// IdColumn and GuidColumn. Each value must match the database column name.
        /// </summary>
        public const string _ID_Anag_ = "ID_Anag";
        public const string _GUID_ = "GUID";
        public const string _Denominazione_ = "Denominazione";
        public const string _Cognome_ = "Cognome";
        public const string _Nome_ = "Nome";
        public const string _Alias_ = "Alias";
        public const string _PIva_ = "PIva";
        public const string _CodFisc_ = "CodFisc";
        public const string _CodiceEstero_ = "CodiceEstero";
        public const string _ID_Paese_ = "ID_Paese";
        public const string _FlagPF_ = "FlagPF";
        public const string _Sesso_ = "Sesso";
        public const string _DataNascita_ = "DataNascita";
        public const string _CodComuneNascita_ = "CodComuneNascita";
        public const string _EmailPEC_ = "EmailPEC";
        public const string _EmailPECNome_ = "EmailPECNome";
        public const string _Email_ = "Email";
        public const string _EmailNome_ = "EmailNome";
        public const string _Dominio_ = "Dominio";
        public const string _Tel_ = "Tel";
        public const string _Cell_ = "Cell";
        public const string _Fax_ = "Fax";
        public const string _ID_Titolo_ = "ID_Titolo";
        public const string _NaturaGiuridica_ = "NaturaGiuridica";
        public const string _Ridotta_ = "Ridotta";
        public const string _Note_ = "Note";
        public const string _Congelata_ = "Congelata";
        public const string _Disattivata_ = "Disattivata";

        /// <summary>
        /// Read-only; -1 is passed to GetValue as the fallback value.
        /// </summary>
        public int ID_Anag => GetValue(_ID_Anag_, -1);

        /// <summary>
        /// Casts on these getters convert, so a DBNull column reads as the default.
        /// </summary>
        public Guid GUID => (Guid)GetValue(_GUID_);

        public string Denominazione
        {
            get => (string)GetValue(_Denominazione_);
            set => SetValue(_Denominazione_, value);
        }

        public string Cognome
        {
            get => (string)GetValue(_Cognome_);
            set => SetValue(_Cognome_, value);
        }

        public string Nome
        {
            get => (string)GetValue(_Nome_);
            set => SetValue(_Nome_, value);
        }

        public string Alias
        {
            get => (string)GetValue(_Alias_);
            set => SetValue(_Alias_, value);
        }

        /// <summary>
        /// The property is named PIVA but reads and writes the column PIva.
        /// </summary>
        public string PIVA
        {
            get => (string)GetValue(_PIva_);
            set => SetValue(_PIva_, value);
        }

        public string CodFisc
        {
            get => (string)GetValue(_CodFisc_);
            set => SetValue(_CodFisc_, value);
        }

        public string CodiceEstero
        {
            get => (string)GetValue(_CodiceEstero_);
            set => SetValue(_CodiceEstero_, value);
        }

        public int ID_Paese
        {
            get => (int)GetValue(_ID_Paese_);
            set => SetValue(_ID_Paese_, value);
        }

        public bool FlagPF
        {
            get => (bool)GetValue(_FlagPF_);
            set => SetValue(_FlagPF_, value);
        }

        public string Sesso
        {
            get => (string)GetValue(_Sesso_);
            set => SetValue(_Sesso_, value);
        }

        public DateTime DataNascita
        {
            get => (DateTime)GetValue(_DataNascita_);
            set => SetValue(_DataNascita_, value);
        }

        public string CodComuneNascita
        {
            get => (string)GetValue(_CodComuneNascita_);
            set => SetValue(_CodComuneNascita_, value);
        }

        public string EmailPEC
        {
            get => (string)GetValue(_EmailPEC_);
            set => SetValue(_EmailPEC_, value);
        }

        public string EmailPECNome
        {
            get => (string)GetValue(_EmailPECNome_);
            set => SetValue(_EmailPECNome_, value);
        }

        public string Email
        {
            get => (string)GetValue(_Email_);
            set => SetValue(_Email_, value);
        }

        public string EmailNome
        {
            get => (string)GetValue(_EmailNome_);
            set => SetValue(_EmailNome_, value);
        }

        public string Dominio
        {
            get => (string)GetValue(_Dominio_);
            set => SetValue(_Dominio_, value);
        }

        public string Tel
        {
            get => (string)GetValue(_Tel_);
            set => SetValue(_Tel_, value);
        }

        public string Cell
        {
            get => (string)GetValue(_Cell_);
            set => SetValue(_Cell_, value);
        }

        public string Fax
        {
            get => (string)GetValue(_Fax_);
            set => SetValue(_Fax_, value);
        }

        public int ID_Titolo
        {
            get => (int)GetValue(_ID_Titolo_);
            set => SetValue(_ID_Titolo_, value);
        }

        public int NaturaGiuridica
        {
            get => (int)GetValue(_NaturaGiuridica_);
            set => SetValue(_NaturaGiuridica_, value);
        }

        public bool Ridotta
        {
            get => (bool)GetValue(_Ridotta_);
            set => SetValue(_Ridotta_, value);
        }

        public string Note
        {
            get => (string)GetValue(_Note_);
            set => SetValue(_Note_, value);
        }

        public bool Congelata
        {
            get => (bool)GetValue(_Congelata_);
            set => SetValue(_Congelata_, value);
        }

        public bool Disattivata
        {
            get => (bool)GetValue(_Disattivata_);
            set => SetValue(_Disattivata_, value);
        }

        /// <summary>
        /// Legge l'attività della relation.
        /// </summary>
        public AnagAttivitaRecord GetAttivita(int cod = 0, Action<AnagAttivitaRecord> onUpdate = null)
        {
            // Finds the AnagAttivita row whose GUID_Anag is this record's GUID and whose
            // Cod_Attivita equals cod. Without onUpdate, it opens read-only and returns a copy of
            // the row, or null. With onUpdate, it opens for writing, adds a row if none matched,
            // lets the callback change it, saves, and returns a copy. For example, GetAttivita(2,
            // r => ...) creates activity 2 on first use.
            try
            {
                using (Fault.ActionThrow())
                {
                    using (AnagAttivita aa = new AnagAttivita(Config))
                    {
                        bool upd = (onUpdate != null);

                        aa.Access = upd ? DataAccess.Updatable : DataAccess.ReadOnly;
                        QueryExpression filter = new QueryExpression();
                        filter.Add(new QueryCondition().SetColumn(AnagAttivitaRecord._GUID_Anag_, QueryOperator.Equal, GUID));
                        filter.And(new QueryCondition().SetColumn(AnagAttivitaRecord._Cod_Attivita_, QueryOperator.Equal, cod));
                        aa.Filter = filter;

                        aa.OpenRow();

                        if (!upd)
                            return aa.Row?.Copy();

                        // Utilizzo in scrittura (upd == true)
                        AnagAttivitaRecord rec = aa.IsEmpty ? aa.AddNewRow(new AnagAttivitaRecord { GUID_Anag = GUID, Cod_Attivita = cod }) : aa.Row;
                        
                        onUpdate(rec);
                        aa.Update();

                        return rec.Copy();
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);

                return null;
            }
        }

        /// <summary>
        /// Cache for Residenza. A null lookup result is not stored, so the ?? below repeats the
        /// lookup on every access until a residence is found.
        /// </summary>
        AnagIndirizziRecord m_residenza;
        private AnagIndirizziRecord Residenza
        {
            get
            {
                // Reads the activity with code 0 read-only, then takes its Residenza address.
                using (Fault.ActionDebug())
                    return m_residenza ?? (m_residenza = GetAttivita()?.GetIndirizzo(IndirizzoRuolo.Residenza));
            }
        }

        /// <summary>
        /// These IAuthUserAnagrafica members are explicit, so they are visible only through that
        /// interface; each returns null when no residence address is found.
        /// </summary>
        string IAuthUserAnagrafica.Indirizzo => Residenza?.Indirizzo;

        string IAuthUserAnagrafica.Localita => Residenza?.Localita;

        /// <summary>
        /// A null Residenza, or a residence whose Provincia is null, gives null here.
        /// </summary>
        string IAuthUserAnagrafica.Provincia => Residenza?.Provincia?.Sigla;

        string IAuthUserAnagrafica.Cap => Residenza?.Cap;
    }
}
