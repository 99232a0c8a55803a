/*
 * Builds one registry row per imported Anagrafica, matches those rows against existing registry
 * records, and supplies lookup helpers for municipalities, mail domains, fiscal codes and street
 * addresses. AnagReadMMIT is the main path: it fills a new row of rsAnag, splits each address with
 * ParseIndirizzo, derives the domain with GetDominio, and for clients and suppliers calls
 * AnagSelect to find the parent company. The member rowsets (m_rsAnagCore, m_rsAnagCod,
 * m_rsAnagNazioni, m_rsBlackList, m_rsCapti and others), the m_indirizzi list and the m_localita
 * map are shared by these methods. AnagSaveEnd disposes the rowsets and sets them to null, so it
 * has to run after all reads and lookups.
 */
using System;
using System.Data;
using System.Net.Mail;
using ValroVex.DB;
using ValroVex.Data;
using System.Xml.Serialization;
using System.Linq;

namespace ValroVex.EDM
{
  internal sealed partial class AnagManager : IDisposable, IComAnagManager
  {
    private void AnagReadMMIT(Anagrafica anag, Data.Rowset rsAnag, int nID)
    {
      try
      {
        // Any exception in this block goes to the catch below, which logs it; rsAnag.Add is the
        // last step, so a record that fails partway is never added.
        using(Fault.ActionThrow(SeverityLevel.Warning))
        {
          string sNome, sCognome, sSesso, sCodFisc, sPIva, sValue;
          int nValue;
          System.Data.DataRow rwAnag = rsAnag.NewRow();
          rwAnag.SetValue("ID", nID);

          sCodFisc = _trimUp(anag.Codice_Fiscale);
          sPIva = _trimUp(anag.Partita_iva);

          sSesso = anag.Sesso;
          rwAnag.SetValue("Sesso", sSesso);

          // The record is a natural person when Sesso starts with M or F, or when its fiscal code
          // has 16 characters and differs from the VAT number. For example, Sesso "" with a
          // 16-character CodFisc and an empty PIva gives a person; a CodFisc equal to the PIva
          // keeps a legal entity.
          var isPersona = sSesso.Length > 0 && "MF".Contains(sSesso[0]);
          if(!isPersona && String.Compare(sPIva, sCodFisc, StringComparison.OrdinalIgnoreCase) != 0 && sCodFisc.Length == 16)
            isPersona = true;

          if(isPersona)
          {
            sCognome = _trimUp(anag.Cognome);
            sNome = _trimUp(anag.Nome);
            if(sCognome.Length == 0 && sNome.Length == 0)
            {
              // This runs only when both name fields are empty: ParseCFDenom splits Denominazione
              // into surname and name using the fiscal code, and both results are trimmed again.
              ParseCFDenom(anag.Denominazione, sCodFisc, ref sCognome, ref sNome);
              sCognome = _trimUp(sCognome);
              sNome = _trimUp(sNome);
            }

            string sCodComuneNascita = String.Empty;
            DateTime dataNascita = DateTime.MinValue;
            // ParseCFNascita may overwrite sSesso, the birth date and the birth municipality code
            // from the fiscal code. The imported Data_Nascita is used only when this leaves the
            // date at MinValue.
            ParseCFNascita(sCodFisc, ref sSesso, ref dataNascita, ref sCodComuneNascita);

            if(dataNascita == DateTime.MinValue)
              dataNascita = anag.Data_Nascita.To<DateTime>();

            if(dataNascita != DateTime.MinValue)
              rwAnag.SetValue("DataNascita", dataNascita);
            if(sCodComuneNascita.Length > 0)
              rwAnag.SetValue("CodComuneNascita", sCodComuneNascita);

            rwAnag.SetValue("FlagPF", true);
            rwAnag.SetValue("Cognome", sCognome);
            rwAnag.SetValue("Nome", sNome);

            //ragione sociale
            string sDenom = anag.Alias;
            // Alias falls back to Denominazione, then to surname and name joined by a space, e.g.
            // "A" and "B" give "A B".
            if(sDenom.Length == 0) sDenom = anag.Denominazione;
            if(sDenom.Length == 0) sDenom = sCognome + " " + sNome;
            //Fisica: Campo Alias + Campo Cognome + campo Nome
            rwAnag.SetValue("Alias", _trimUp(sDenom));
            // Sesso is written again because ParseCFNascita may have changed it after the first
            // write.
            rwAnag.SetValue("Sesso", sSesso);
          }
          else
          {
            // Legal entities get Sesso "*", and Alias copies the already trimmed Denominazione.
            rwAnag.SetValue("FlagPF", false);
            rwAnag.SetValue("Sesso", "*");
            rwAnag.SetValue("Denominazione", _trimUp(anag.Denominazione));
            rwAnag.SetValue("Alias", rwAnag.GetValue("Denominazione"));
          }

          sValue = anag.ID_Paese;
          // ID_Paese is matched against the Cod_2 column. With no match, IDPaese stays unset.
          Anag07NazioniRecord drNazione = m_rsAnagNazioni.SelectRow("Cod_2 = '" + sValue + "'");
          if(drNazione != null) rwAnag.SetValue("IDPaese", drNazione.IDNaz);

          rwAnag.SetValue("PIva", sPIva);
          rwAnag.SetValue("CodFisc", sCodFisc);
          //Ridotta: false se sia partita che codice fiscale sono valorizzati
          rwAnag.SetValue("Ridotta", (sPIva.Length == 0 && sCodFisc.Length == 0));

          rwAnag.SetValue("Email", anag.Email);
          rwAnag.SetValue("EmailPEC", anag.Pec);
          rwAnag.SetValue("Tel", anag.Tel);
          rwAnag.SetValue("Cell", anag.Cell);
          rwAnag.SetValue("Fax", anag.Fax);

          // GetDominio reads Email and EmailPEC back from the row, so it must run after they are
          // set.
          GetDominio(rwAnag);

          sValue = anag.Natura_Giuridica;
          // A non-numeric or zero Natura_Giuridica converts to 0 and leaves the column unset;
          // MatricolaINPS below follows the same rule.
          nValue = sValue.To<int>(0);
          if(nValue != 0)
            rwAnag.SetValue("NaturaGiuridica", nValue);

          // CodiceFiliale must be set before the address loop, because a "residenza" address uses
          // the Filiale columns when it is present and the Res columns when it is null.
          rwAnag.SetValue("CodiceFiliale", anag.Codice_Filiale);
          rwAnag.SetValue("DenominazioneIndirizzo", _trimUp(anag.Filiale));

          rwAnag.SetValue("CodiceIPA", anag.Codice_IPA);
          rwAnag.SetValue("CodiceAOO", anag.Codice_AOO);

          sValue = anag.Matricola_INPS;
          nValue = sValue.To<int>(0);
          if(nValue != 0)
            rwAnag.SetValue("MatricolaINPS", nValue);

          rwAnag.SetValue("PosINAIL", anag.Pos_INAIL);

          rwAnag.SetValue("CodCondPagamento", anag.CodCondPagamento);
          rwAnag.SetValue("CondPagamento", anag.CondPagamento);

          foreach(Indirizzo ind in anag.Indirizzo)
          {
            string sPrefix = "";
            // Only residenza, sede_legale and domicilio_fiscale map to row columns, and a later
            // address of the same type overwrites an earlier one. Every other type has an empty
            // prefix and goes to m_indirizzi.
            switch(ind.tipo)
            {
              case "residenza":
                sPrefix = (rwAnag.IsNull("CodiceFiliale")) ? "Res" : "Filiale";
                break;
              case "sede_legale":
                sPrefix = "Leg";
                break;
              case "domicilio_fiscale":
                sPrefix = "Fisc";
                break;
            }

            sValue = _trimUp(ind.Via);
            string _sTipoStrada = "";
            string _sNumero = _trimUp(ind.Numero_Civico);
            // ParseIndirizzo strips a recognised street-type word and a trailing civic number from
            // sValue. The Numero_Civico value is replaced only when the street text ends with a
            // number.
            ParseIndirizzo(ref sValue, ref _sTipoStrada, ref _sNumero);

            if(sPrefix.Length > 0)
            {
              rwAnag[sPrefix + "Strada"] = _sTipoStrada;
              rwAnag[sPrefix + "Via"] = sValue;
              rwAnag[sPrefix + "NumeroCivico"] = _sNumero;
              rwAnag[sPrefix + "Cap"] = _trimUp(ind.Cap);
              rwAnag[sPrefix + "Comune"] = _trimUp(ind.Comune);
              rwAnag[sPrefix + "Frazione"] = _trimUp(ind.Frazione);
            }
            else
            {
              // A generic address is kept only when at least one of its parts is non-empty.
              if(ind.Via.Length > 0 || ind.Numero_Civico.Length > 0 || _sNumero.Length > 0 ||
                 ind.Cap.Length > 0 || ind.Comune.Length > 0 || ind.Frazione.Length > 0)
              {
                IndirizzoGen idrg = new IndirizzoGen
                {
                  IdProg = nID,
                  Denominazione = _trimUp(ind.tipo),
                  Strada = _sTipoStrada,
                  Via = sValue,
                  NumeroCivico = _sNumero,
                  Cap = _trimUp(ind.Cap),
                  Comune = _trimUp(ind.Comune),
                  Frazione = _trimUp(ind.Frazione)
                };
                m_indirizzi.Add(idrg);
              }
            }
          }
          rwAnag.SetValue("Azie_Denominazione", _trimUp(anag.Azie_Denominazione));
          rwAnag.SetValue("Azie_Cod_Fisc", _trimUp(anag.Azie_Cod_Fisc));
          rwAnag.SetValue("Azie_P_Iva", _trimUp(anag.Azie_P_Iva));

          sValue = anag.Tipo_Anagrafica;

          bool isTSProcCod = false;
          AnagTipo eAnagTipo = AnagTipo.AnagUndef;
          // "C" and "F" store the code as CodCliFor and request the TSMulti code lookup below. "D"
          // and every other value store ContribuenteCodDitta, CodRedditi and CodPaghe, but only
          // "D" sets AnagMulti; the rest stay AnagUndef.
          switch(sValue)
          {
            case "C":
              eAnagTipo = AnagTipo.AnagClienti;
              rwAnag.SetValue("CodCliFor", anag.Codice);
              isTSProcCod = true;
              break;
            case "F":
              eAnagTipo = AnagTipo.AnagFornitori;
              rwAnag.SetValue("CodCliFor", anag.Codice);
              isTSProcCod = true;
              break;
            case "D":
              eAnagTipo = AnagTipo.AnagMulti;
              rwAnag.SetValue("ContribuenteCodDitta", anag.Codice);
              rwAnag.SetValue("CodRedditi", anag.Cod_R);
              rwAnag.SetValue("CodPaghe", anag.Cod_P);
              break;
            default:
              rwAnag.SetValue("ContribuenteCodDitta", anag.Codice);
              rwAnag.SetValue("CodRedditi", anag.Cod_R);
              rwAnag.SetValue("CodPaghe", anag.Cod_P);
              break;
          }
          rwAnag.SetValue("TipoAnagrafica", eAnagTipo);

          if(isTSProcCod)
          {
            Anag01AnagraficaRecord drAnag;
            // The parent company is looked up by its own VAT number, fiscal code and name. The
            // boolean result is ignored and a failed or empty search leaves drAnag null.
            AnagSelect(anag.Azie_P_Iva, anag.Azie_Cod_Fisc, anag.Azie_Denominazione, out drAnag);
            if(drAnag != null)
            {
              AnagProccodiciRecord[] drCodici =
                m_rsAnagCod.Select(string.Format("GUID_Anag = '{0}' and GUID_Procedura = '{1}'", drAnag.GUID,
                                                 EnumGuidAttribute.GuidOf(Procedure.TSMulti)));
              // When the company has codes for the TSMulti procedure, the first one replaces
              // ContribuenteCodDitta.
              if(drCodici.Length > 0) rwAnag.SetValue("ContribuenteCodDitta", drCodici[0].Codice);
            }
          }

          rsAnag.Add(rwAnag);
        }
      }
      catch(Exception ex)
      {
        Fault.CatchAndDebug(ex);
      }
    }

    private void AnagSaveEnd()
    {
      // Nel caso di import incompleto questi Rowset non sono stati aggiunti a
      //  Dataset pertanto non saranno chiusi quando viene usato CommitNoEdit
      m_rsAnagCore?.EndUpdates();
      // EndUpdates runs only on the four rowsets that receive writes, and always before any
      // disposal.
      m_rsAnagExt?.EndUpdates();
      m_rsAnagAtt?.EndUpdates();
      m_rsAnagInd?.EndUpdates();

      // Each rowset is disposed and its field set to null. A later lookup through these fields
      // will fail inside its try block and be logged.
      Any.DisposeAndNull(ref m_rsAnagCore);
      Any.DisposeAndNull(ref m_rsAnagExt);
      Any.DisposeAndNull(ref m_rsAnagAtt);
      Any.DisposeAndNull(ref m_rsAnagInd);
      Any.DisposeAndNull(ref m_rsAnagCod);
      Any.DisposeAndNull(ref m_rsAnagEmail);
      Any.DisposeAndNull(ref m_rsAnagComuni);
      Any.DisposeAndNull(ref m_rsAnagCap);
      Any.DisposeAndNull(ref m_rsAnagProvince);
      Any.DisposeAndNull(ref m_rsAnagRuoli);
      Any.DisposeAndNull(ref m_rsAnagCp);
      Any.DisposeAndNull(ref m_rsCondPag);
      Any.DisposeAndNull(ref m_rsAnagAttCod);
      Any.DisposeAndNull(ref m_rsAnagCpCod);

      Any.DisposeAndNull(ref m_rsNatGiuridica);
      Any.DisposeAndNull(ref m_rsRegFisc);
      Any.DisposeAndNull(ref m_rsLiq);
      Any.DisposeAndNull(ref m_rsAnagNazioni);

      Any.DisposeAndNull(ref m_rsCapti);
      Any.DisposeAndNull(ref m_rsCaptiNazione);
      // m_dbCapti is disposed here but its field is not cleared.
      m_dbCapti.DisposeIfValid();
    }

    // Restituisce true se la ricerca in anagrafica e' stata eseguita senza errori
    private bool AnagSelect(string sPIva, string sCF, string sDenom, out Anag01AnagraficaRecord drAnag)
    {
      // bAnagExist becomes true only when the whole search finishes without an exception, so true
      // with a null drAnag means no matching record was found.
      bool bAnagExist = false;
      string sFilter = string.Empty;
      drAnag = null;
      try
      {
        using(Fault.ActionThrow(SeverityLevel.Warning))
        {
          bool isPIva = sPIva.Length != 0;
          bool isCF = sCF.Length != 0;

          QueryExpression xqPiva = new QueryExpression();
          QueryExpression xqCF = new QueryExpression();

          // The single qc is reused for every column, and each expression gets a new
          // QueryCondition built from its current setting.
          QueryCondition qc = new QueryCondition();

          // genero due subquery per tener conto di abbinamenti P.I. e CF
          //  se ho P.I. & CF: Where PIva = :sP.I. AND CodFisc=:sCF
          //  se ho solo P.I.: Where PIva=:sP.I.
          //  se ho solo CF: Where CodFisc=:sCF
          //  se non ho nessuno dei due ricerco Denominazione:Where Denominazione=:sDenom

          if(isPIva || isCF)
          {
            // se ho parita' IVA eseguo la prima query
            if(isPIva)
            {
              qc.SetColumn("PIva", QueryOperator.Equal, sPIva);
              xqPiva.And(new QueryCondition(qc));
            }

            if(isCF)
            {
              qc.SetColumn("CodFisc", QueryOperator.Equal, sCF);
              xqCF.And(new QueryCondition(qc));
            }

            // With both codes present, an exact match on both is tried first; the single-code
            // searches below run only if it finds nothing.
            if(isPIva && isCF)
            {
              sFilter = (string)new QueryExpression
                        {
                          { QueryJunction.And, xqPiva },
                          { QueryJunction.And, xqCF }
                        };

              drAnag = m_rsAnagCore.SelectRow(sFilter);
            }

            if(drAnag == null && isPIva)
            {
              sFilter = (string)xqPiva;
              Anag01AnagraficaRecord[] drAnagPiva = m_rsAnagCore.Select(sFilter);
              // Several VAT matches are narrowed by adding the fiscal code condition, and then one
              // row is selected from the combined filter.
              switch(drAnagPiva.Length)
              {
                case 0: //no match per Partita Iva
                  break;
                case 1: //1 solo match, OK
                  drAnag = drAnagPiva[0];
                  break;
                default: //troppi match per Partita Iva, aggiungo filtro per codice fiscale anagrafica
                  qc.SetColumn("CodFisc", QueryOperator.Equal, sCF);
                  xqCF.And(new QueryCondition(qc));

                  sFilter = (string)new QueryExpression
                            {
                              { QueryJunction.And, xqPiva },
                              { QueryJunction.And, xqCF }
                            };

                  drAnag = m_rsAnagCore.SelectRow(sFilter);
                  break;
              }

              if(drAnag != null)
              {
                // A VAT match is rejected when its stored fiscal code is non-empty and differs
                // case-insensitively. For example, sought CF "X" with record CF "" is kept, while
                // record CF "Y" is dropped and the fiscal code search runs next.
                if(isCF && drAnag.CodFisc.Length != 0)
                {
                  if(sCF.CompareNoCaseTo(drAnag.CodFisc) != 0)
                  {
                    drAnag = null;
                  }
                }
              }
            }
            // This mirrors the VAT search with the roles swapped: several fiscal code matches are
            // narrowed by VAT, and a differing non-empty stored VAT rejects the match.
            if(drAnag == null && isCF)
            {
              sFilter = (string)xqCF;
              Anag01AnagraficaRecord[] drAnagCF = m_rsAnagCore.Select(sFilter);
              switch(drAnagCF.Length)
              {
                case 0: //no match per Codice Fiscale
                  break;
                case 1: // 1 solo match, OK
                  drAnag = drAnagCF[0];
                  break;
                default: //troppi match per Codice Fiscale, aggiungo filtro per P. Iva anagrafica
                  qc.SetColumn("PIva", QueryOperator.Equal, sPIva);
                  xqPiva.And(new QueryCondition(qc));

                  sFilter = (string)new QueryExpression
                            {
                              { QueryJunction.And, xqPiva },
                              { QueryJunction.And, xqCF }
                            };

                  drAnag = m_rsAnagCore.SelectRow(sFilter);
                  break;
              }

              if(drAnag != null)
              {
                if(isPIva && drAnag.PIVA.Length != 0)
                {
                  if(sPIva.CompareNoCaseTo(drAnag.PIVA) != 0)
                  {
                    drAnag = null;
                  }
                }
              }
            }
          }

          // The name fallback compares sDenom with the Alias column and only accepts records whose
          // PIva and CodFisc are both empty. A record identified by a tax code is never matched by
          // name alone.
          if(drAnag == null && sDenom.Length != 0)
          {
            // Se non trovato utilizzo la ragione sociale
            QueryExpression xqDenom = new QueryExpression();
            qc.SetColumn("Alias", QueryOperator.Equal, sDenom);
            xqDenom.And(new QueryCondition(qc));
            qc.SetColumn("PIva", QueryOperator.IsNullOrEmpty, default(Any));
            xqDenom.And(new QueryCondition(qc));
            qc.SetColumn("CodFisc", QueryOperator.IsNullOrEmpty, default(Any));
            xqDenom.And(new QueryCondition(qc));

            sFilter = (string)xqDenom;
            drAnag = m_rsAnagCore.SelectRow(sFilter);
          }
          bAnagExist = true;
        }
      }
      catch(Exception ex)
      {
        // The filter in use when the failure occurred is added to the debug message.
        Fault.CatchAndDebug(ex, "Condizione filtro: " + sFilter);
      }
      return bAnagExist;
    }

    // Restituisce la riga piu' recente trovata in Stp_Anagrafica, null se non trovata
    private DataRow AnagSelectCapti(string sPIva, string sCF, string sDenom)
    {
      // Each step reopens m_rsCapti with a full select on Stp_Anagrafica, which replaces the
      // previous rows. The newest row by CreatedAt is taken, and null is returned when every step
      // finds nothing or an exception occurs.
      DataRow drAnag = null;
      string sFilter = string.Empty;
      try
      {
        using(Fault.ActionThrow(SeverityLevel.Warning))
        {
          bool isPIva = sPIva.Length != 0;
          bool isCF = sCF.Length != 0;

          QueryExpression xqPiva = new QueryExpression();
          QueryExpression xqCF = new QueryExpression();
          QueryExpression xq;

          QueryCondition qc = new QueryCondition();

          // genero due subquery per tener conto di abbinamenti P.I. e CF
          //  se ho P.I. & CF: Where Partita_Iva = :sP.I. AND Codice_fiscale=:sCF
          //  se ho solo P.I.: Where Partita_Iva=:sP.I.
          //  se ho solo CF: Where Codice_fiscale=:sCF
          //  se non ho trovato nulla ricerco Ragione_sociale:Where Ragione_sociale=:sDenom

          if(isPIva || isCF)
          {
            // se ho parita' IVA eseguo la prima query
            if(isPIva)
            {
              qc.SetColumn("Partita_Iva", QueryOperator.Equal, sPIva);
              xqPiva.And(new QueryCondition(qc));
            }

            if(isCF)
            {
              qc.SetColumn("Codice_fiscale", QueryOperator.Equal, sCF);
              xqCF.And(new QueryCondition(qc));
            }

            // Unlike AnagSelect, a match is not cross-checked against the other code, and the name
            // fallback below does not require empty tax columns.
            if(isPIva && isCF)
            {
              xq = new QueryExpression
                   {
                     { QueryJunction.And, xqPiva },
                     { QueryJunction.And, xqCF }
                   };

              sFilter = $"select * from Stp_Anagrafica where {xq}";
              if(m_rsCapti.Open(sFilter, false))
              {
                DataRow[] arRows = m_rsCapti.Select(null, "CreatedAt desc");
                if(arRows.Length > 0) drAnag = arRows[0];
              }
            }

            if(drAnag == null && isPIva)
            {
              sFilter = $"select * from Stp_Anagrafica where {xqPiva}";
              if(m_rsCapti.Open(sFilter, false))
              {
                DataRow[] arRows = m_rsCapti.Select(null, "CreatedAt desc");
                if(arRows.Length > 0) drAnag = arRows[0];
              }
            }
            if(drAnag == null && isCF)
            {
              sFilter = $"select * from Stp_Anagrafica where {xqCF}";
              if(m_rsCapti.Open(sFilter, false))
              {
                DataRow[] arRows = m_rsCapti.Select(null, "CreatedAt desc");
                if(arRows.Length > 0) drAnag = arRows[0];
              }
            }
          }

          if(drAnag == null && sDenom.Length != 0)
          {
            qc.SetColumn("Ragione_sociale", QueryOperator.Equal, sDenom);

            xq = new QueryExpression();
            xq.And(new QueryCondition(qc));

            sFilter = $"select * from Stp_Anagrafica where {xq}";
            if(m_rsCapti.Open(sFilter, false))
            {
              DataRow[] arRows = m_rsCapti.Select(null, "CreatedAt desc");
              if(arRows.Length > 0) drAnag = arRows[0];
            }
          }
        }
      }
      catch(Exception ex)
      {
        Fault.CatchAndDebug(ex);
      }
      return drAnag;
    }

    private bool GetCodCatasto(object oCap, string sLocalita)
    {
      bool bRet = false;
      try
      {
        using(Fault.ActionThrow(SeverityLevel.Warning))
        {
          string sCodCatasto = "";
          string sNomeComune = "";
          string sNomeFrazione = "";

          // The first attempt needs exactly one municipality with this Italian name. On that path
          // NomeComune and NomeFrazione stay empty in the cached entry.
          Anag02ComuniRecord[] drComune = m_rsAnagComuni.Select("Denom_ITA = '" + sLocalita.DoubleChars('\'') + "'");
          bRet = (drComune.Length == 1);
          if(bRet)
            sCodCatasto = drComune[0].Cod_Catasto;
          else
          {
            // The postal code table is opened filtered by the given postal code, and the locality
            // is matched against both hamlet name columns.
            m_rsAnagCap.Filter = $"Cap = '{Convert.ToString(oCap).DoubleChars('\'')}'";
            // From here bRet only reports whether the table opened, so a locality that resolves to
            // no code is still cached with empty fields.
            bRet = m_rsAnagCap.Open("Anag_03_Cap", false);
            if(bRet)
            {
              Anag03CapRecord[] drCapRow =
                m_rsAnagCap.Select(
                  "Frazione = '" + sLocalita.DoubleChars('\'') + "' or Frazione_Alt = '" + sLocalita.DoubleChars('\'') +
                  "'");

              switch(drCapRow.Length)
              {
                case 0:
                  {
                    drCapRow = m_rsAnagCap.Select(null);
                    // With no hamlet match, the postal code is accepted only when all its rows
                    // share one cadastral code. For example, three rows with the same code
                    // resolve, two different codes leave it empty, and no rows give a count of 0,
                    // which also leaves it empty.
                    if(drCapRow.AsEnumerable().Select(row => row.Cod_Catasto).Distinct().ToList().Count == 1)
                    {
                      sCodCatasto = drCapRow[0].Cod_Catasto;
                      sNomeComune = m_rsAnagComuni.SelectRow("Cod_Catasto = '" + sCodCatasto + "'").Denom_ITA;
                      sNomeFrazione = sLocalita;
                    }
                    break;
                  }
                case 1:
                  sCodCatasto = drCapRow[0].Cod_Catasto;
                  sNomeComune = m_rsAnagComuni.SelectRow("Cod_Catasto = '" + sCodCatasto + "'").Denom_ITA;
                  sNomeFrazione = sLocalita;
                  break;
              }
            }
            // The filtered table is closed so the next call reopens it with its own postal code
            // filter.
            m_rsAnagCap.Close(false);
          }
          if(bRet)
          {
            // The result is cached under the locality name.
            m_localita.Add(sLocalita, new LocalitaInfo
            {
              CodCatasto = sCodCatasto,
              NomeComune = sNomeComune,
              NomeFrazione = sNomeFrazione
            });
          }
        }
      }
      catch(Exception ex)
      {
        Fault.CatchAndDebug(ex);
      }
      return bRet;
    }

    private void GetDominio([System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0#", Justification = "<In sospeso>")] DataRow drAnag)
    {
      try
      {
        using(Fault.ActionThrow(SeverityLevel.Warning))
        {
          string sMailDom = "";
          void _setDomain(string address)
          {
            //considero solo il primo account email
            address = address.Split(';')[0].Trim();
            if(address.IsNullOrEmpty()) return;

            // MailAddress throws on a malformed address. The outer catch then logs it, the
            // remaining fallbacks are skipped and Dominio stays unset.
            var addr = new MailAddress(address);
            if(m_rsBlackList.Select($"Domain = '{addr.Host}'").Length == 0)
              sMailDom = addr.Host;
          }

          // Email, EmailPEC and EmailPEC_1 are tried in that order, and the first accepted host
          // wins.
          _setDomain((string)drAnag.GetValue("Email"));
          if(sMailDom.Length == 0)
            _setDomain((string)drAnag.GetValue("EmailPEC"));
          if(sMailDom.Length == 0)
            _setDomain((string)drAnag.GetValue("EmailPEC_1"));

          if(sMailDom.Length != 0)
            drAnag.SetValue("Dominio", sMailDom);
        }
      }
      catch(Exception ex)
      {
        Fault.CatchAndDebug(ex);
      }
    }

    internal static string ParseCFOmocodia(string sCF)
    {
      bool bOk = false;
      string sCFFormat = sCF;
      char[] newValue = sCF.ToCharArray();
      // Each position listed in nReplaceIdx that falls inside the string is checked. A character
      // found in REPLACE_CHARS becomes the digit equal to its index there, so index 0 gives '0'
      // and index 3 gives '3'. Positions beyond the string length are skipped.
      for(int n = 0; n < nReplaceIdx.Length; n++)
      {
        int nIdx = nReplaceIdx[n];
        if(nIdx < 0 || nIdx >= newValue.Length)
          continue;
        int nResult = REPLACE_CHARS.IndexOf(newValue[nIdx]);
        if(nResult != -1)
        {
          char c = (char) ('0' + nResult);
          newValue[nIdx] = c;
          bOk = true;
        }
      }
      // When nothing is replaced, the input string itself is returned.
      if(bOk)
        sCFFormat = new string(newValue);

      return sCFFormat;
    }

    // Parsa tipo strada e numero civico dall'indirizzo
    internal void ParseIndirizzo(ref string sIndirizzo, ref string sTipoStrada, ref string sNumero)
    {
      // An empty address leaves all three references unchanged.
      if(0 != sIndirizzo.Length)
      {
        int nPos = sIndirizzo.IndexOf(' ');
        if(-1 != nPos)
        {
          string sPrefisso = sIndirizzo.Substring(0, nPos);
          // m_sStrada and STRADA_CONV are parallel arrays: when the first word is found at index
          // n, sTipoStrada becomes STRADA_CONV[n] and that word is removed from the address.
          int n = Array.IndexOf(m_sStrada, sPrefisso);
          if(-1 != n)
          {
            sTipoStrada = STRADA_CONV[n];
            sIndirizzo = sIndirizzo.Substring(nPos + 1).Trim();
          }
        }

        // With a comma, the text after the last comma is the number if it starts with a digit or
        // is "SNC" or "SN". For example, "ROMA, 12B" gives number "12B" and address "ROMA".
        nPos = sIndirizzo.LastIndexOf(',');
        if(-1 != nPos)
        {
          string sEnd = sIndirizzo.Substring(nPos + 1).Trim();
          if(0 != sEnd.Length)
          {
            if((-1 != "0123456789".IndexOf(sEnd[0])) || sEnd.Equals("SNC") || sEnd.Equals("SN"))
            {
              sNumero = sEnd;
              sIndirizzo = sIndirizzo.Substring(0, nPos).Trim();
            }
          }
        }
        else
        {
          // Without a comma, the last space-separated word is the number only if it starts with a
          // digit or is "SNC"; "SN" is not accepted here. For example, "ROMA 5" gives "5".
          nPos = sIndirizzo.LastIndexOf(' ');
          if(-1 != nPos)
          {
            string sEnd = sIndirizzo.Substring(nPos + 1);
            if(0 != sEnd.Length)
            {
              if((-1 != "0123456789".IndexOf(sEnd[0])) || sEnd.Equals("SNC"))
              {
                sNumero = sEnd;
                sIndirizzo = sIndirizzo.Substring(0, nPos).Trim();
              }
            }
          }
        }
      }
    }
  }
}
