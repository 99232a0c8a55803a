/*
 * Imports one registry row into the local registry tables and, when CaptiSync is set, into the
 * Capti table, returning whether the import succeeded. AnagSave finds or creates the record
 * through AnagSelect and merges the row into it. It then saves, in turn, the e-mails, the
 * extension record, the current activity, the addresses, the procedure codes, the roles, the legal
 * representative and the intermediary code, all keyed by guidAnag and guidAtt, which the local
 * functions capture. The stages are chained through bSave, so a failed Update stops the later
 * ones. PrepareIndir writes resolved town data back into the import row, so it must run before
 * SaveIndir and the Capti block read those columns.
 */
using System;
using System.Data;
using System.Linq;
using ValroVex.Data;

namespace ValroVex.EDM {
  internal sealed partial class AnagManager : IDisposable, IComAnagManager {
    /// <summary>
    /// Returns true when the gating saves succeed, when bOnlyCapti skips the local tables, and also
    /// when the row has no VAT number, tax code or name, in which case nothing is written. Returns
    /// false when AnagSelect rejects the row, when a gating Update fails, or when any exception is
    /// thrown.
    /// </summary>
    public bool AnagSave(DataRow drAnagImp, bool bOnlyCapti = false) {
      bool bSave    = false;
      // Declared outside the try so the catch can report which row failed; it stays empty if the
      // failure comes before the name is read.
      string anagImp = "";

      try {
        using (Fault.ActionThrow(SeverityLevel.Warning)) {
          var piva = drAnagImp.GetValue<string>("PIva", "").Trim();

          // A VAT number of eleven zeros is treated as missing, so it neither matches a record nor
          // fills PIVA. The raw column is not changed, so the IsNull checks on PIva further down
          // still see it as present.
          if (piva.Equals("00000000000")) {
            piva = "";
          }

          var codFisc     = drAnagImp.GetValue<string>("CodFisc", "").Trim();
          var denom       = drAnagImp.GetValue<string>("Denominazione", "").Trim();
          string cognome  = drAnagImp.GetValue("Cognome");
          string nome     = drAnagImp.GetValue("Nome");
          var flagPF      = drAnagImp.GetValue<bool>("FlagPF", false);
          anagImp    = denom;
          var guidAtt     = Guid.Empty;
          var anagTipo    = drAnagImp.GetValue<AnagTipo>("TipoAnagrafica", AnagTipo.AnagUndef);

          // A row with none of the three identifiers is skipped and counts as saved (see the else
          // near the end).
          if (piva.Length > 0 || codFisc.Length > 0 || denom.Length > 0) {
            if (!bOnlyCapti) {
              // Ricerca dell'anagrafica
              var guidAnag = Guid.Empty;
              // bSelect decides whether the record may be written at all. recAnagOrig is the
              // record found, or null when a new one must be created.
              var bSelect  = AnagSelect(piva, codFisc, denom, out var recAnagOrig);

              if (bSelect) {
                var recAnagCore = recAnagOrig ?? m_rsAnagCore.NewRow();
                // n holds each optional field in turn, and IsEmpty tells a missing value, so only
                // present values overwrite the record.
                var n      = drAnagImp.GetValue("IDPaese");

                if (!n.IsEmpty) {
                  recAnagCore.ID_Paese = n;
                }

                // VAT number and tax code only fill empty fields, so an identifier already on the
                // record is never replaced. Denominazione, Alias, FlagPF and Sesso are overwritten
                // every time, even with empty values; the other fields change only when the import
                // has a value.
                if (piva.Length > 0 && recAnagCore.PIVA.IsNullOrEmpty()) {
                  recAnagCore.PIVA = piva;
                }

                if (codFisc.Length > 0 && recAnagCore.CodFisc.IsNullOrEmpty()) {
                  recAnagCore.CodFisc = codFisc;
                }

                // guidAnag is read from the record before it is added or saved, and it keys every
                // dependent row written below.
                guidAnag           = recAnagCore.GUID;
                recAnagCore.Denominazione = denom;

                if (!cognome.IsNullOrEmpty()) {
                  recAnagCore.Cognome = cognome;
                }

                if (!nome.IsNullOrEmpty()) {
                  recAnagCore.Nome = nome;
                }

                recAnagCore.Alias  = drAnagImp.GetValue("Alias");
                recAnagCore.FlagPF = flagPF;
                recAnagCore.Sesso  = drAnagImp.GetValue("Sesso");
                var dt        = drAnagImp.GetValue("DataNascita");

                if (!dt.IsEmpty) {
                  var dataNascita = (DateTime) dt;

                  // A birth date equal to DateTime.MinValue is treated as absent and never reaches
                  // the record.
                  if (dataNascita != DateTime.MinValue) {
                    recAnagCore.DataNascita = dataNascita;
                  }
                }

                n = drAnagImp.GetValue("CodComuneNascita");

                if (!n.IsEmpty) {
                  recAnagCore.CodComuneNascita = n;
                }

                n = drAnagImp.GetValue("Tel");

                if (!n.IsEmpty) {
                  recAnagCore.Tel = n;
                }

                n = drAnagImp.GetValue("Cell");

                if (!n.IsEmpty) {
                  recAnagCore.Cell = n;
                }

                n = drAnagImp.GetValue("Fax");

                if (!n.IsEmpty) {
                  recAnagCore.Fax = n;
                }

                n = drAnagImp.GetValue("Note");

                if (!n.IsEmpty) {
                  recAnagCore.Note = n;
                }

                n = drAnagImp.GetValue("Dominio");

                if (!n.IsEmpty) {
                  recAnagCore.Dominio = n;
                }

                // The test runs on the record after the merge: with no VAT number and no tax code
                // from either source, the record is always marked Ridotta, whatever the import
                // says.
                if (recAnagCore.PIVA.Length > 0 || recAnagCore.CodFisc.Length > 0) {
                  recAnagCore.Ridotta = drAnagImp.GetValue<bool>("Ridotta", false);
                }
                else {
                  recAnagCore.Ridotta = true;
                }

                // Detached means the row came from NewRow and is not in the set yet. Only then are
                // Congelata and Disattivata taken from the import, so an existing record keeps its
                // flags.
                if (recAnagCore.Row.RowState == DataRowState.Detached) {
                  recAnagCore.Congelata    = drAnagImp.GetValue<bool>("Congelata", false);
                  recAnagCore.Disattivata = drAnagImp.GetValue<bool>("Disattivata", false);
                  m_rsAnagCore.Add(recAnagCore);
                }

                // This result gates every later stage; the Update after the e-mails does not
                // change it.
                bSave = m_rsAnagCore.Update();

                // Aggiorna le mail
                if (bSave) {
                  // Each list is split on semicolons and spaces: "A; B" yields "A", "" and "B",
                  // and every piece, the empty one included, is passed on trimmed. The last
                  // argument marks PEC addresses, which come from both EmailPEC and EmailPEC_1.
                  foreach (var email in drAnagImp.GetValue<string>("Email", "").Split(new [] {
                    ';',
                    ' '
                  })) {
                    AnagEmailSave(recAnagCore, guidAnag, email.Trim(), false);
                  }

                  foreach (var email in drAnagImp.GetValue<string>("EmailPEC", "").Split(new [] {
                    ';',
                    ' '
                  })) {
                    AnagEmailSave(recAnagCore, guidAnag, email.Trim(), true);
                  }

                  foreach (var email in drAnagImp.GetValue<string>("EmailPEC_1", "").Split(new [] {
                    ';',
                    ' '
                  })) {
                    AnagEmailSave(recAnagCore, guidAnag, email.Trim(), true);
                  }

                  // Persists whatever AnagEmailSave changed in the core set; its result is not
                  // checked.
                  m_rsAnagCore.Update();
                }
              }

              if (bSelect && bSave) {
                // Aggiorna anagrafica EXT
                var recAnagExt = m_rsAnagExt.SelectRow($"{"GUID_Anag"} = '{guidAnag}'");

                if (recAnagExt == null) {
                  recAnagExt          = m_rsAnagExt.NewRow();
                  recAnagExt.GUID_Anag = guidAnag;
                }

                // The legal form is resolved in up to three steps: an explicit GUID, then the
                // numeric id NaturaGiuridica looked up in m_rsNatGiuridica, then a guess from the
                // words of the name.
                var guidNatGiu = drAnagImp.GetValue<Guid>("GUID_NaturaGiuridica", Guid.Empty);

                if (guidNatGiu.IsEmpty()) {
                  var nIdApp = drAnagImp.GetValue<int>("NaturaGiuridica", 0);

                  if (nIdApp != 0) {
                    var recNatGiu = m_rsNatGiuridica.SelectRowById(nIdApp);

                    if (recNatGiu != null) {
                      guidNatGiu = recNatGiu.GUID;
                    }
                  }
                }

                if (guidNatGiu.IsEmpty()) {
                  // The name is first split with dots removed, so "Alfa S.p.A." gives "Alfa" and
                  // "SpA". Only if that finds nothing is it split on dots too, giving "Alfa", "S",
                  // "p", "A" and an empty string.
                  guidNatGiu = FindNatGiu(denom.RemoveChars(".").Split(new [] {
                    ' ',
                    '(',
                    ')',
                    '-',
                    '*'
                  }));

                  if (guidNatGiu.IsEmpty()) {
                    guidNatGiu = FindNatGiu(denom.Split(new [] {
                      ' ',
                      '(',
                      ')',
                      '-',
                      '*',
                      '.'
                    }));
                  }
                }

                // The legal form is only ever set, never cleared, so a record keeps its old value
                // when nothing matches.
                if (!guidNatGiu.IsEmpty()) {
                  recAnagExt.GUID_NaturaGiuridica = guidNatGiu;
                }

                // The tax regime and the VAT settlement code default to 1 and are always written.
                // Their GUIDs change only when the lookup table has that code, so an unknown code
                // leaves the old GUID in place.
                var nRf = drAnagImp.GetValue<int>("RegimeFiscale", 1);
                recAnagExt.RegimeFiscale = nRf;
                var recRegFisc = m_rsRegFisc.SelectRowById(nRf);

                if (recRegFisc != null) {
                  recAnagExt.GUID_RegimeFiscale = recRegFisc.GUID;
                }

                var nLiqIVA = drAnagImp.GetValue<int>("LiquidazioneIVA", 1);
                recAnagExt.LiquidazioneIVA = nLiqIVA;
                var recLiq = m_rsLiq.SelectRow($"{"Cod_Liq"} = {nLiqIVA}");

                if (recLiq != null) {
                  recAnagExt.GUID_LiqIVA = recLiq.GUID;
                }

                if (recAnagExt.Row.RowState == DataRowState.Detached) {
                  m_rsAnagExt.Add(recAnagExt);
                }

                bSave = m_rsAnagExt.Update();
              }

              if (bSelect && bSave) {
                // Next the activity for codes and addresses (guidAtt) is chosen. A record with no
                // procedure codes uses its first activity, or gets a default one with Cod_Attivita
                // 0.
                var procedCodici =
                  m_rsAnagCod.Select($"{"GUID_Anag"} = '{guidAnag}'");

                if (procedCodici.Length == 0) {
                  var codiciAtt =
                    m_rsAnagAtt.Select($"GUID_Anag = '{guidAnag}'");

                  if (codiciAtt.Length == 0) {
                    var recAttDef = m_rsAnagAtt.NewRow();
                    recAttDef.GUID_Anag      = guidAnag;
                    recAttDef.Cod_Attivita   = 0;
                    recAttDef.Descrizione = "Attività predefinita";
                    m_rsAnagAtt.Add(recAttDef);
                    bSave             = m_rsAnagAtt.Update();
                    // Later stages use the GUID of this new activity.
                    guidAtt         = recAttDef.GUID;
                  }
                  else {
                    guidAtt = codiciAtt[0].GUID;
                  }
                }
                else {
                  // With procedure codes, the candidates are the activities those codes point to,
                  // searched across the whole activity table.
                  var attGUIDs = procedCodici.Select(code => code.GUID_Attivita).ToList<Guid>();
                  var rows = m_rsAnagAtt.Table.Rows.ToArray<DataRow>()
                    .Where(row => attGUIDs.Contains(row.GetValue<Guid>("GUID")))
                    .OrderBy(row => row.GetValue("Cod_Attivita")).ToArray<DataRow>();
                  // rows contains the activities referenced by this record's procedure codes. With
                  // no rows nAttMax is 0, and with no row matching recAttMax is null.
                  int nAttMax     = rows.Select(rec => rec.GetValue<int>("Cod_Attivita", 0)).DefaultIfEmpty(0).Max();
                  // The first candidate whose Codice is 1 becomes the current activity, though the
                  // code match below can replace it.
                  var recAttMax = rows.FirstOrDefault<DataRow>(rec => rec.GetValue<int>("Codice", 0) == 1);
                  var bFoundAtt = recAttMax != null;

                  if (bFoundAtt) { guidAtt = recAttMax.GetValue("GUID"); }

                  var codField = "";
                  var codProc  = Guid.Empty;

                  // For the five listed types, codField names the import column holding the
                  // procedure code and codProc is set. For any other type codProc stays empty and
                  // the lookup is skipped, so codField is never empty when the row is indexed with
                  // it.
                  switch (anagTipo) {
                    case AnagTipo.AnagMulti:
                      codField = "ContribuenteCodDitta";
                      codProc  = EnumGuidAttribute.GuidOf<Procedure>(Procedure.TSMulti);
                      break;

                    case AnagTipo.AnagPaghe:
                      codField = "CodPaghe";
                      codProc  = EnumGuidAttribute.GuidOf<Procedure>(Procedure.TSPaghe);
                      break;

                    case AnagTipo.AnagRedditi:
                      codField = "CodRedditi";
                      codProc  = EnumGuidAttribute.GuidOf<Procedure>(Procedure.TSRedditi);
                      break;

                    case AnagTipo.AnagClienti:
                      codField = "CodCliFor";
                      codProc  = EnumGuidAttribute.GuidOf<Procedure>(Procedure.IntCli);
                      break;

                    case AnagTipo.AnagFornitori:
                      codField = "CodCliFor";
                      codProc  = EnumGuidAttribute.GuidOf<Procedure>(Procedure.IntFor);
                      break;
                  }

                  if (codProc != Guid.Empty) {
                    if (drAnagImp[codField] != DBNull.Value) {
                      DataRow[] attCodRows;

                      // For other types, mapping rows are matched by type and code, ignoring case.
                      // Clients and suppliers match rows of this record by code, with exact case.
                      // A mapping row with no Codice is compared as "All".
                      if (anagTipo != AnagTipo.AnagClienti && anagTipo != AnagTipo.AnagFornitori) {
                        attCodRows = m_rsAnagAttCod.Where(atCode => (int)anagTipo
                                   == atCode.GetValue<int>("GUID_TipoAnagrafica")
                               && atCode.GetValue<string>("Codice",
                                    "All")
                               .Equals(drAnagImp
                                    .GetValue<string>(codField,
                                       "All")
                                    .Trim(), StringComparison.OrdinalIgnoreCase))
                         .ToArray();
                      }
                      else {
                        attCodRows = m_rsAnagAttCod.Where(atCode => guidAnag.Equals(
                              atCode.GetValue<Guid>("GUID_Anag"))
                               && atCode.GetValue<string>("Codice",
                                    "All")
                               .Equals(drAnagImp
                                    .GetValue<string>(codField,
                                       "All")
                                    .Trim(), StringComparison.Ordinal))
                         .ToArray();
                      }

                      if (attCodRows.Length != 0) {
                        // The first match wins when several mapping rows fit.
                        guidAtt   = attCodRows[0].GetValue<Guid>("GUID_Att", Guid.Empty);
                        bFoundAtt =   true;
                      }
                    }
                    else {
                      // With no code in the import, the first row of the mapping set is taken,
                      // whatever its type or record.
                      m_rsAnagAttCod.MoveFirst();
                      guidAtt   = m_rsAnagAttCod.Row.GetValue<Guid>("GUID_Att", Guid.Empty);
                      bFoundAtt =   true;
                    }
                  }

                  // When nothing matched, a new activity numbered one past the highest candidate
                  // is created. Candidates numbered 0 and 2 give Cod_Attivita 3 and the
                  // description "Attività 3"; with no candidates the new one is 1.
                  if (!bFoundAtt) {
                    var recAtt = m_rsAnagAtt.NewRow();
                    recAtt.GUID_Anag      = guidAnag;
                    recAtt.Cod_Attivita   = nAttMax + 1;
                    recAtt.Descrizione = $"Attività {nAttMax + 1}";
                    m_rsAnagAtt.Add(recAtt);
                    bSave           = m_rsAnagAtt.Update();
                    guidAtt       = recAtt.GUID;
                  }
                }
              }

              if (bSelect && bSave) {
                // PrepareIndir writes into the same import columns that SaveIndir reads, so it
                // runs first. AcceptChanges then commits those edits on the import row itself.
                PrepareIndir("Res");
                PrepareIndir("Leg");
                PrepareIndir("Fisc");
                drAnagImp.AcceptChanges();
                // Aggiorna indirizzi
                SaveIndir("Res", IndirizzoRuolo.Residenza);
                SaveIndir("Leg", IndirizzoRuolo.SedeLegale);
                SaveIndir("Fisc", IndirizzoRuolo.DomicilioFiscale);

                // Dati da aggiorna a secondo della tipologia delle anagrafiche
                if (anagTipo != AnagTipo.AnagClienti && anagTipo != AnagTipo.AnagFornitori) {
                  // Codice ditta
                  AnagCodSave(guidAnag, guidAtt, EnumGuidAttribute.GuidOf<Procedure>(Procedure.TSMulti),
                    drAnagImp.GetValue("ContribuenteCodDitta"),
                    drAnagImp.GetValue("Disattivata"));
                  // Codice paghe
                  AnagCodSave(guidAnag, guidAtt, EnumGuidAttribute.GuidOf<Procedure>(Procedure.TSPaghe),
                    drAnagImp.GetValue("CodPaghe"),
                    drAnagImp.GetValue("Disattivata"));
                  // Codice redditi
                  AnagCodSave(guidAnag, guidAtt, EnumGuidAttribute.GuidOf<Procedure>(Procedure.TSRedditi),
                    drAnagImp.GetValue("CodRedditi"),
                    drAnagImp.GetValue("Disattivata"));
                }

                // AnagFilialeSave can move guidAtt to the activity of an existing branch; the base
                // addresses above were already saved under the activity chosen before it.
                switch (anagTipo) {
                  case AnagTipo.AnagMulti:
                    AnagRuoloSave(guidAnag, EnumGuidAttribute.GuidOf<AnagraficaRuolo>(
                      AnagraficaRuolo.Ditta));
                    break;

                  // Matricola dipendente
                  case AnagTipo.AnagDipendenti:
                    AnagDipeSave(guidAnag, drAnagImp.GetValue("DipMatricola"),
                      drAnagImp.GetValue("DipAzienda"),
                      drAnagImp.GetValue("DipFiliale"),
                      drAnagImp.GetValue("Dal"),
                      drAnagImp.GetValue("Al"));
                    break;

                  case AnagTipo.AnagPaghe:
                    AnagFilialeSave(drAnagImp.GetValue<int>("CodiceFiliale"),
                      drAnagImp.GetValue<string>("DenominazioneIndirizzo"), ref guidAtt);
                    AnagRuoloSave(guidAnag, EnumGuidAttribute.GuidOf<AnagraficaRuolo>(
                      AnagraficaRuolo.Ditta));
                    break;

                  case AnagTipo.AnagClienti:
                    // Clients and suppliers store their code under their own procedure, and its
                    // disabled flag is always false.
                    AnagCodSave(guidAnag, guidAtt, EnumGuidAttribute.GuidOf<Procedure>(Procedure.IntCli),
                      drAnagImp.GetValue("CodClifor"), false);
                    AnagCliForSave(guidAnag, drAnagImp);
                    break;

                  case AnagTipo.AnagFornitori:
                    AnagCodSave(guidAnag, guidAtt, EnumGuidAttribute.GuidOf<Procedure>(Procedure.IntFor),
                      drAnagImp.GetValue("CodClifor"), false);
                    AnagCliForSave(guidAnag, drAnagImp);
                    break;

                  case AnagTipo.AnagRedditi:
                    AnagRuoloSave(guidAnag, EnumGuidAttribute.GuidOf<AnagraficaRuolo>(
                      AnagraficaRuolo.Contribuente));
                    break;

                  // Legacy rows get roles from which columns are non-null. IsNull tests the raw
                  // column, so a PIva of eleven zeros still counts as present here.
                  case AnagTipo.AnagAMLegacy:
                    if (!drAnagImp.IsNull("CodRedditi")) {
                      AnagRuoloSave(guidAnag, EnumGuidAttribute.GuidOf<AnagraficaRuolo>(
                        AnagraficaRuolo.Contribuente));
                    }

                    if (!drAnagImp.IsNull("PIva")) {
                      if (!drAnagImp.IsNull("ContribuenteCodDitta")
                          || !drAnagImp.IsNull("CodPaghe")) {
                        AnagRuoloSave(guidAnag, EnumGuidAttribute.GuidOf<AnagraficaRuolo>(
                          AnagraficaRuolo.Ditta));
                      }
                    }

                    break;

                  // Any other type, AnagUndef included, gets branch 1 named SEDE unless it is a
                  // natural person.
                  default:
                    if (!flagPF) {
                      AnagFilialeSave(1, "SEDE", ref guidAtt);
                    }

                    break;
                }

                // Rappresentante
                string codFiscRapp = drAnagImp.GetValue("RappresentanteCodFisc");
                // A legal representative already linked to this record takes precedence over a
                // match by tax code. A new person is created when neither gives a record,
                // including when the linked role points at a GUID that SelectRowByGuid does not
                // find.
                if (codFiscRapp.Length != 0) {
                  Anag01AnagraficaRecord recAnag = null;
                  var recAnagRapp = m_rsAnagRuoli.SelectRow(
                    $"{"GUID_AnagPadre"} = '{guidAnag}' and {"GUID_Ruolo"} = '{EnumGuidAttribute.GuidOf<AnagraficaRuolo>(AnagraficaRuolo.RappLegale)}'");

                  if (recAnagRapp != null) {
                    recAnag = m_rsAnagCore.SelectRowByGuid(recAnagRapp.GUID_Anag);
                  }
                  else {
                    var rows = m_rsAnagCore.Select("CodFisc = '" + codFiscRapp + "'");
                    if (rows.Length != 0) {
                      recAnag = rows[0];
                    }
                  }

                  Guid guidRApp;

                  if (recAnag == null) {
                    var sesso       = "";
                    var comune      = "";
                    var dataNascita = DateTime.MinValue;
                    // Sex, birth date and birth town are taken from the tax code; the date is
                    // stored only if parsing moved it off DateTime.MinValue.
                    ParseCFNascita(codFiscRapp, ref sesso, ref dataNascita, ref comune);
                    recAnag               = m_rsAnagCore.NewRow();
                    recAnag.CodFisc       = codFiscRapp;
                    recAnag.Cognome       = drAnagImp.GetValue("RappresentanteCognome");
                    recAnag.Nome          = drAnagImp.GetValue("RappresentanteNome");
                    // Denominazione and Alias are "Cognome Nome" trimmed, so a missing first name
                    // leaves just the surname.
                    recAnag.Denominazione = (recAnag.Cognome + " " + recAnag.Nome).Trim();
                    recAnag.Alias         = (recAnag.Cognome + " " + recAnag.Nome).Trim();
                    recAnag.Sesso         = sesso;

                    if (dataNascita != DateTime.MinValue) {
                      recAnag.DataNascita = dataNascita;
                    }

                    recAnag.CodComuneNascita = comune;
                    recAnag.ID_Paese         = m_nIDIta;
                    recAnag.FlagPF           = true;
                    recAnag.Ridotta          = false;
                    m_rsAnagCore.Add(recAnag);
                    m_rsAnagCore.Update();
                    guidRApp = recAnag.GUID;
                    // The new person gets its own default activity, and the Rappresentante address
                    // columns are saved under it as its registered office, marked as not foreign.
                    var recAttDef = m_rsAnagAtt.NewRow();
                    recAttDef.GUID_Anag      = guidRApp;
                    recAttDef.Cod_Attivita   = 0;
                    recAttDef.Descrizione = "Attività predefinita";
                    m_rsAnagAtt.Add(recAttDef);
                    m_rsAnagAtt.Update();
                    var recIndirRapp = new AnagIndirizziRecord {
                      GUID_Anag     = guidRApp,
                      GUID_Attivita = recAttDef.GUID,
                      GUID_Ruolo    = EnumGuidAttribute.GuidOf<IndirizzoRuolo>(IndirizzoRuolo.SedeLegale),
                      Strada        = drAnagImp.GetValue("RappresentanteStrada"),
                      Via           = drAnagImp.GetValue("RappresentanteIndirizzo"),
                      NumeroCivico = drAnagImp.GetValue("RappresentanteNumeroCivico"),
                      Cap           = drAnagImp.GetValue("RappresentanteCAP"),
                      Comune        = drAnagImp.GetValue("RappresentanteComune"),
                      Frazione      = drAnagImp.GetValue("RappresentanteFrazione")
                    };

                    AnagIndirizzoSave(recIndirRapp, false);
                  }
                  else {
                    guidRApp = recAnag.GUID;
                  }

                  // The link is saved whether the representative was found or created.
                  AnagRappSave(guidAnag, guidRApp);
                }

                // For legacy rows, the DIRED code of the matching old intermediary is copied into
                // an IntInt procedure code. An existing code row only gets the new code; a new one
                // is created under the current activity.
                if (anagTipo == AnagTipo.AnagAMLegacy
                    && m_rsIntermediariOld != null) {
                  // Cerca intermediario e riporta codice dired
                  var where = $"ContribuenteCodice = {drAnagImp.GetValue("ContribuenteCodice")}";
                  var recInter = m_rsIntermediariOld.SelectRow(where);

                  if (recInter != null) {
                    var guidProci = EnumGuidAttribute.GuidOf<Procedure>(Procedure.IntInt);
                    where = $"GUID_Anag = '{guidAnag}' and GUID_Procedura = '{guidProci}'";
                    var recProci = m_rsAnagCod.SelectRow(where);

                    if (recProci == null) {
                      recProci              = m_rsAnagCod.NewRow();
                      recProci.GUID_Anag     = guidAnag;
                      recProci.GUID_Attivita = guidAtt;
                      recProci.GUID_Procedura = guidProci;
                      recProci.Codice       = recInter.GetValue("CodDIRED");
                      m_rsAnagCod.Add(recProci);
                    }
                    else {
                      recProci.Codice = recInter.GetValue("CodDIRED");
                    }

                    m_rsAnagCod.Update();
                  }
                }
              }

              // Completes an Italian address that has a town but no cadastral code. The town is
              // looked up by name, or else as a hamlet of its postal code: then the hamlet moves
              // to Frazione, when that is empty, and the town it belongs to takes its place.
              void PrepareIndir(string prefix) {
                // Foreign addresses are left as imported.
                if (drAnagImp.GetValue<bool>(prefix + "Estero", false)) {
                  return;
                }

                string comune = drAnagImp.GetValue<string>(prefix + "Comune", "");

                // There is nothing to resolve without a town, and an address that already has a
                // cadastral code is not changed.
                if (comune.Length == 0 || drAnagImp.GetValue<string>(prefix + "CodComune", "").Length != 0) {
                  return;
                }

                // Lookups are cached by town name, so each town is searched once per import.
                if (!m_localita.TryGetValue(comune, out var localita)) {
                  // The code reads m_localita[comune] right after a true result, so GetCodCatasto
                  // must leave an entry there; on false the address stays as imported.
                  if (!GetCodCatasto(drAnagImp.GetValue<string>(prefix + "Cap", ""), comune)) {
                    return;
                  }

                  localita = m_localita[comune];
                }

                // A cached entry without a cadastral code leaves the row unchanged.
                if (localita.CodCatasto.IsNullOrEmpty()) {
                  return;
                }

                // The resolved values go back into the import row, where SaveIndir and, for the
                // Leg prefix, the Capti block read them.
                drAnagImp.SetValue(prefix + "CodComune", localita.CodCatasto);

                if (!localita.NomeComune.IsNullOrEmpty()) {
                  drAnagImp.SetValue(prefix + "Comune", localita.NomeComune);

                  if (drAnagImp.GetValue<string>(prefix + "Frazione", "").Length == 0) {
                    drAnagImp.SetValue(prefix + "Frazione", localita.NomeFrazione);
                  }
                }
              }

              // Saves one of the base addresses under the current activity.
              void SaveIndir(string prefix, IndirizzoRuolo ruolo) {
                // Missing columns become empty strings, and the Estero flag of the same prefix
                // tells AnagIndirizzoSave whether the address is foreign. guidAtt is read at each
                // call, so the address goes under the activity current at that moment.
                var recIndir = new AnagIndirizziRecord {
                  GUID_Anag     = guidAnag,
                  GUID_Attivita = guidAtt,
                  GUID_Ruolo    = EnumGuidAttribute.GuidOf<IndirizzoRuolo>(ruolo),
                  Strada        = drAnagImp.GetValue<string>(prefix + "Strada", ""),
                  Via           = drAnagImp.GetValue<string>(prefix + "Via", ""),
                  NumeroCivico  = drAnagImp.GetValue<string>(prefix + "NumeroCivico", ""),
                  Cap           = drAnagImp.GetValue<string>(prefix + "Cap", ""),
                  Cod_Comune    = drAnagImp.GetValue<string>(prefix + "CodComune", ""),
                  Comune        = drAnagImp.GetValue<string>(prefix + "Comune", ""),
                  Frazione      = drAnagImp.GetValue<string>(prefix + "Frazione", "")
                };

                AnagIndirizzoSave(recIndir, drAnagImp.GetValue<bool>(prefix + "Estero", false));
              }

              // Saves the branch with the given code and the Filiale address columns under the
              // current activity. When the record already has that branch under another activity,
              // that activity becomes the current one.
              void AnagFilialeSave(int nCodFiliale, string sDescFiliale, ref Guid guidAttFiliale) {
                var guidRuolo = EnumGuidAttribute.GuidOf<IndirizzoRuolo>(IndirizzoRuolo.Filiale);
                // Only current rows are searched, so deleted branch rows are not matched.
                var filiali   = m_rsAnagInd.Select(
                  $"GUID_Anag = '{guidAnag}' and GUID_Ruolo = '{guidRuolo}' and CodiceFiliale = {nCodFiliale}",
                  null, DataViewRowState.CurrentRows);

                // An existing branch with this code moves the caller's activity, through the ref
                // parameter, to the activity that branch belongs to.
                if (filiali.Length != 0) {
                  guidAttFiliale = filiali[0].GUID_Attivita;
                }

                var address = new AnagIndirizziRecord {
                  Strada        = drAnagImp.GetValue<string>("FilialeStrada", ""),
                  Via           = drAnagImp.GetValue<string>("FilialeVia", ""),
                  NumeroCivico  = drAnagImp.GetValue<string>("FilialeNumeroCivico", ""),
                  Cap           = drAnagImp.GetValue<string>("FilialeCap", ""),
                  Cod_Comune    = drAnagImp.GetValue<string>("FilialeCodComune", ""),
                  Comune        = drAnagImp.GetValue<string>("FilialeComune", ""),
                  Frazione      = drAnagImp.GetValue<string>("FilialeFrazione", ""),
                  CodiceIPA     = drAnagImp.GetValue<string>("CodiceIPA", ""),
                  CodiceAOO     = drAnagImp.GetValue<string>("CodiceAOO", ""),
                  MatricolaINPS = drAnagImp.GetValue<int>("MatricolaINPS", 0),
                  PosINAIL      = drAnagImp.GetValue<string>("PosINAIL", "")
                };

                // this. is needed because the local function hides the class member of the same
                // name. A null description is stored as an empty string.
                this.AnagFilialeSave(guidAnag, guidAttFiliale, guidRuolo, nCodFiliale, sDescFiliale ?? "", address);
              }
            }
            else {
              // bOnlyCapti skips every local table and goes straight to the Capti sync.
              bSave = true;
            }

            // The Capti record is synced only after a successful local save or in bOnlyCapti mode.
            // Its Update result does not affect the return value.
            if (bSave && CaptiSync) {
              var recCapti = AnagSelectCapti(piva, codFisc, denom);

              if (recCapti == null) {
                recCapti = m_rsCapti.NewRow();
                recCapti.SetValue("GUID", Guid.NewGuid());
              }

              // Aggiorna numero di riferimento/codice fiscale
              if (recCapti.IsNull("Codice_fiscale")) {
                // Tax code and VAT number fill only empty Capti fields. The fields below are
                // overwritten on every sync, and Ragione_sociale comes from Alias, not
                // Denominazione.
                recCapti.SetValue("Codice_fiscale", codFisc);
              }

              // Aggiorna P.I
              if (recCapti.IsNull("Partita_Iva")) {
                recCapti.SetValue("Partita_Iva", piva);
              }

              recCapti.SetValue("Ragione_sociale", drAnagImp.GetValue("Alias"));
              recCapti.SetValue("Nome",            nome);
              recCapti.SetValue("Cognome",         cognome);

              string legCap    = drAnagImp.GetValue("LegCap");
              string legComune = drAnagImp.GetValue("LegComune");

              // The residence postal code and town are used only when both registered-office
              // values are empty.
              if (legCap.Length == 0 && legComune.Length == 0) {
                legCap    = drAnagImp.GetValue("ResCap");
                legComune = drAnagImp.GetValue("ResComune");
              }

              recCapti.SetValue("Cap",    legCap);
              recCapti.SetValue("Citta", legComune);
              // The parts are joined with spaces and the hamlet is appended after a dash: "Via",
              // "Roma", "10" and hamlet "Lido" give "Via Roma 10 - Lido".
              var strIndirLegale =
                $"{drAnagImp.GetValue("LegStrada")} {drAnagImp.GetValue("LegVia")} {drAnagImp.GetValue("LegNumeroCivico")}";

              if (drAnagImp.GetValue<string>("LegFrazione", "").Length != 0) {
                strIndirLegale += $" - {drAnagImp.GetValue("LegFrazione")}";
              }

              recCapti.SetValue("Indirizzo", strIndirLegale);

              // The province abbreviation is found from the cadastral code through the town and
              // province tables; it is left unset when either lookup fails.
              if (drAnagImp.GetValue<string>("LegCodComune", "").Length != 0) {
                var recComPerIndir = m_rsAnagComuni.SelectRow(
                  $"Cod_Catasto = '{drAnagImp.GetValue("LegCodComune")}'");
                var recProvPerIndir = recComPerIndir != null
                  ? m_rsAnagProvince.SelectRowByGuid(recComPerIndir.GUID_Provincia)
                  : null;

                if (recProvPerIndir != null) {
                  recCapti.SetValue("Provincia", recProvPerIndir.Sigla);
                }
              }

              // 0 means no country. The country's two-letter code must match exactly one Capti
              // country for Paese to be set.
              int idPaese = drAnagImp.GetValue("IDPaese");
              if (idPaese != 0) {
                var recNazione = m_rsAnagNazioni.SelectRowById(idPaese);

                if (recNazione != null) {
                  var capPaesi = m_rsCaptiNazione.Select($"ISO = '{recNazione.Cod_2}'");

                  if (capPaesi.Length == 1) {
                    recCapti.SetValue("Paese", capPaesi[0].GetValue("Guid"));
                  }
                }
              }

              // Source, person flag, sync flag and local creation time are written only on a new
              // row, so an existing Capti row keeps them.
              if (recCapti.RowState == DataRowState.Detached) {
                recCapti.SetValue("Sorgente", 0);
                recCapti.SetValue("Persona_fisica", flagPF);
                recCapti.SetValue("Synced", false);
                recCapti.SetValue("CreatedAt", DateTime.Now);
                m_rsCapti.Add(recCapti);
              }

              m_rsCapti.Update();
            }
          }
          else {
            // With no identifiers at all, nothing is written and the row counts as saved.
            bSave = true;
          }
        }
      }
      catch (Exception e) {
        // An exception from any stage makes the import fail; the name held in anagImp is passed to
        // the logger with it.
        bSave = false;
        Fault.CatchAndDebug(e, new Any[] {
          anagImp
        });
      }
      finally {
        // Runs on every path, including after an exception.
        m_rsAnagCap.Close(false);
      }

      return bSave;
    }
  }
}
