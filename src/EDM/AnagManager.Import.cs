using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Xml;
using System.Xml.Resolvers;
using System.Xml.Serialization;

using ValroVex;
using ValroVex.Data;
using ValroVex.Forms;
using ValroVex.Threading;
using ValroVex.DB;
using ValroVex.OS;

namespace ValroVex.EDM
{
    internal sealed partial class AnagManager : IDisposable, IComAnagManager
    {
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Da anagrafiche fiscali a scDiag
        /// </summary>
        public Rowset AnagImportAM()
        {
            // The rowset is created before the try so that it is always returned, even when an
            // exception stops the import partway through.
            Rowset rsRet = RowsetInit();
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    using (FiscoAnagrafiche rsAnag = new FiscoAnagrafiche(this.m_cfg))
                    {
                        using (AnagNaturagiuridica rsNatGiu = new AnagNaturagiuridica(this.m_cfg))
                        {
                            // The blocked-domain table is assigned to the instance field instead
                            // of a local, so it is visible to any other member called inside this
                            // block. It is disposed when the block ends.
                            using (this.m_rsBlackList = new MailBlockeddomain(this.m_cfg))
                            {
                                using (TaskControl tc = new TaskControl("Importazione vecchie anagrafiche"))
                                {
                                    // If the legacy table cannot be opened, the loop is skipped.
                                    // The rowset stays empty, but Update and StatsCompute still
                                    // run on it.
                                    if (rsAnag.Open("FISCO_ANAGRAFICHE", false))
                                    {
                                        // nID is the sequential ID given to each output row,
                                        // starting at 0. It also serves as the progress position.
                                        int nID = 0;
                                        tc.Begin(0, rsAnag.Count, "Lettura vecchie anagrafiche...");
                                        this.m_rsBlackList.Open("Mail_BlockedDomain", false);
                                        rsNatGiu.Open("Anag_NaturaGiuridica", false);
                                        // A single dictionary is reused for every contributor: it
                                        // is filled, copied into the row, and then cleared.
                                        // Dictionary.Add throws on a duplicate key, so each column
                                        // is added at most once per contributor; a second Add of
                                        // the same key would end the import in the catch.
                                        Dictionary<string, object> dictFields = new Dictionary<string, object>();
                                        // This helper adds GUID_NaturaGiuridica only when
                                        // FindNatGiu returns a non-empty Guid, and reports whether
                                        // it did. The caller can then try a second tokenization
                                        // without the key being added twice.
                                        Func<string[], bool> _findNatGiu = (parts) =>
                                        {
                                            Guid guidNatGiu = FindNatGiu(parts);
                                            if (guidNatGiu.IsEmpty())
                                                return false;

                                            dictFields.Add("GUID_NaturaGiuridica", guidNatGiu);
                                            return true;
                                        };
                                        foreach (var contrib in rsAnag)
                                        {
                                            // The denomination is uppercased and trimmed before it
                                            // is split or parsed. The sex code is uppercased but
                                            // not trimmed.
                                            string sDenom = contrib.Contribuente.Denominazione.ToUpper().Trim();
                                            string sSesso = contrib.Contribuente.Sesso.ToUpper();
                                            string sCodFisc = contrib.Contribuente.CodFisc.Trim();
                                            // A contributor counts as a natural person only when
                                            // its flag is "S" and its tax code has at least 16
                                            // characters. For example, flag "S" with an 11-digit
                                            // code is treated as a company and goes to the
                                            // Denominazione branch.
                                            bool bPersonaFisica = contrib.Contribuente.PersonaFisica.ToUpper().Equals("S");
                                            if (bPersonaFisica)
                                                bPersonaFisica = sCodFisc.Length >= 16;

                                            // Progress is reported before the row is built, using
                                            // the number of rows already added.
                                            tc.Update(nID, null);

                                            dictFields.Add("TipoAnagrafica", AnagTipo.AnagAMLegacy);
                                            dictFields.Add("ContribuenteCodice", contrib.Contribuente.Codice);
                                            if (!contrib.Contribuente.CodDitta.IsNullOrEmpty())
                                                dictFields.Add("ContribuenteCodDitta", contrib.Contribuente.CodDitta);
                                            if (!contrib.CodPaghe.IsNullOrEmpty())
                                                dictFields.Add("CodPaghe", contrib.CodPaghe);
                                            if (!contrib.CodRedditi.IsNullOrEmpty())
                                                dictFields.Add("CodRedditi", contrib.CodRedditi);

                                            string sParIva = contrib.Contribuente.ParIva.Trim();
                                            long nRes;
                                            // A purely numeric VAT number is left-padded to 11
                                            // digits, so "1234567" becomes "00001234567". A
                                            // non-numeric value is kept as trimmed.
                                            if (!sParIva.IsNullOrEmpty())
                                                dictFields.Add("PIva", long.TryParse(sParIva, out nRes) ? sParIva.PadLeft(11, '0') : sParIva);
                                            if (!sCodFisc.IsNullOrEmpty())
                                                dictFields.Add("CodFisc", sCodFisc);

                                            dictFields.Add("FlagPF", bPersonaFisica);

                                            if (bPersonaFisica)
                                            {
                                                string sCognome = "";
                                                string sNome = "";
                                                // "ROSSI*MARIO" splits into surname ROSSI and name
                                                // MARIO, and any text after a second asterisk is
                                                // dropped. Without an asterisk, ParseCFDenom derives
                                                // both parts from the denomination and the tax code.
                                                if (sDenom.Contains("*"))
                                                {
                                                    string[] composite = sDenom.Split('*');
                                                    sCognome = composite[0].Trim();
                                                    sNome = composite[1].Trim();
                                                }
                                                else
                                                {
                                                    this.ParseCFDenom(sDenom, sCodFisc, ref sCognome, ref sNome);
                                                }
                                                // The alias is "Cognome Nome" trimmed, so a missing
                                                // name leaves just the surname.
                                                string sAlias = (sCognome + " " + sNome).Trim();
                                                if (sAlias.Length > 0)
                                                    dictFields.Add("Alias", sAlias);
                                                if (sCognome.Length > 0)
                                                    dictFields.Add("Cognome", sCognome);
                                                if (sNome.Length > 0)
                                                    dictFields.Add("Nome", sNome);

                                                string sCodComuneNascita = "";
                                                DateTime dtNascita = DateTime.MinValue;
                                                // sSesso is passed by ref, so ParseCFNascita can
                                                // overwrite the source value. The Sesso column
                                                // written later then reflects whatever the call
                                                // left.
                                                this.ParseCFNascita(sCodFisc, ref sSesso, ref dtNascita, ref sCodComuneNascita);

                                                // A birth date still at DateTime.MinValue means the
                                                // tax code gave none. The stored birth date is used
                                                // instead, and a note asking to check the tax code
                                                // is added.
                                                if (dtNascita == DateTime.MinValue)
                                                {
                                                    dtNascita = contrib.Contribuente.Nascita.Data;
                                                    dictFields.Add("Note", "Verificare CODICE FISCALE (data di nascita non ricavabile)");
                                                }

                                                dictFields.Add("DataNascita", dtNascita);

                                                if (sCodComuneNascita.Length > 0)
                                                    dictFields.Add("CodComuneNascita", sCodComuneNascita);
                                            }
                                            else
                                            {
                                                if (sDenom.Length > 0)
                                                {
                                                    dictFields.Add("Denominazione", sDenom);
                                                    dictFields.Add("Alias", sDenom);

                                                    // The first pass removes dots, so "ROSSI S.R.L."
                                                    // gives tokens ROSSI and SRL. If that finds no legal
                                                    // form, the second pass splits on dots as well,
                                                    // giving ROSSI, S, R, L and an empty token.
                                                    if (!_findNatGiu(sDenom.RemoveChars(".").Split(new char[] { ' ', '(', ')', '-', '*' })))
                                                        _findNatGiu(sDenom.Split(new char[] { ' ', '(', ')', '-', '*', '.' }));
                                                }
                                            }

                                            // Sesso is written for both persons and companies
                                            // whenever it is non-empty.
                                            if (sSesso.Length > 0)
                                                dictFields.Add("Sesso", sSesso);

                                            // Ridotta is true only when both the VAT number and
                                            // the tax code are empty after trimming.
                                            dictFields.Add("Ridotta", (sParIva.Length == 0 && sCodFisc.Length == 0));

                                            string sMail = contrib.Contribuente.EMailSimple.Trim();
                                            if (sMail.Length > 0)
                                                dictFields.Add("Email", sMail);

                                            // Unlike Email, the PEC, phone and fax columns are
                                            // written even when empty.
                                            sMail = contrib.Contribuente.EMailPEC.Trim();
                                            dictFields.Add("EmailPEC", sMail);

                                            string sTel = contrib.Contribuente.Phone.Trim();
                                            dictFields.Add("Tel", sTel);

                                            string sFax = contrib.Contribuente.Fax.Trim();
                                            dictFields.Add("Fax", sFax);

                                            string sFlagCongelato = contrib.AnagraficaCongelata.ToUpper();
                                            // Only "S", in either case, sets the frozen flag; any
                                            // other value gives false. The disabled flag below
                                            // follows the same rule.
                                            dictFields.Add("Congelata", (sFlagCongelato == "S"));

                                            string sFlagDisattivata = contrib.AnagraficaDisattivata.ToUpper();
                                            dictFields.Add("Disattivata", (sFlagDisattivata == "S"));

                                            string sFlagSemplificata = contrib.TipoContabilita.ToUpper();
                                            // Only codes "O" and "S" set RegimeFiscale. Any other
                                            // code leaves the column unset.
                                            switch (sFlagSemplificata)
                                            {
                                                case "O":
                                                    {
                                                        dictFields.Add("RegimeFiscale", (int)RegimeFiscale.Ordinario);
                                                        break;
                                                    }
                                                case "S":
                                                    {
                                                        dictFields.Add("RegimeFiscale", (int)RegimeFiscale.Semplificato);
                                                        break;
                                                    }
                                            }

                                            // The same steps run for residence, legal seat and
                                            // fiscal domicile. Street and house number are joined
                                            // with a space, and ParseIndirizzo splits the result
                                            // by ref into Strada, Via and NumeroCivico. That is
                                            // why Strada and NumeroCivico are reset to empty
                                            // before each call.
                                            string sRisStrada = "";
                                            string sRisVia = contrib.Contribuente.Residenza.Indirizzo.Trim() + " " + contrib.Contribuente.Residenza.NumCivico.Trim();
                                            string sRisNumeroCivico = "";
                                            this.ParseIndirizzo(ref sRisVia, ref sRisStrada, ref sRisNumeroCivico);
                                            if (sRisStrada.Length > 0)
                                                dictFields.Add("ResStrada", sRisStrada.ToUpper());
                                            if (sRisVia.Length > 0)
                                                dictFields.Add("ResVia", sRisVia.ToUpper());
                                            if (sRisNumeroCivico.Length > 0)
                                                dictFields.Add("ResNumeroCivico", sRisNumeroCivico.ToUpper());
                                            // sRisVia is reused as a scratch variable for CAP,
                                            // Comune and Frazione. The CAP is left-padded to five
                                            // digits, so "187" becomes "00187".
                                            sRisVia = contrib.Contribuente.Residenza.CAP.Trim();
                                            if (sRisVia.Length > 0)
                                                dictFields.Add("ResCap", sRisVia.PadLeft(5, '0'));
                                            sRisVia = contrib.Contribuente.Residenza.Comune.Trim();
                                            if (sRisVia.Length > 0)
                                                dictFields.Add("ResComune", sRisVia.ToUpper());
                                            sRisVia = contrib.Contribuente.Residenza.Frazione.Trim();
                                            if (sRisVia.Length > 0)
                                                dictFields.Add("ResFrazione", sRisVia.ToUpper());

                                            // The legal-seat address goes through the same parsing
                                            // with the Leg prefix.
                                            sRisStrada = "";
                                            sRisVia = contrib.Contribuente.SedeLeg.Indirizzo.Trim() + " " + contrib.Contribuente.SedeLeg.NumCivico.Trim();
                                            sRisNumeroCivico = "";
                                            this.ParseIndirizzo(ref sRisVia, ref sRisStrada, ref sRisNumeroCivico);
                                            if (sRisStrada.Length > 0)
                                                dictFields.Add("LegStrada", sRisStrada.ToUpper());
                                            if (sRisVia.Length > 0)
                                                dictFields.Add("LegVia", sRisVia.ToUpper());
                                            if (sRisNumeroCivico.Length > 0)
                                                dictFields.Add("LegNumeroCivico", sRisNumeroCivico.ToUpper());
                                            sRisVia = contrib.Contribuente.SedeLeg.CAP.Trim();
                                            if (sRisVia.Length > 0)
                                                dictFields.Add("LegCap", sRisVia.PadLeft(5, '0'));
                                            sRisVia = contrib.Contribuente.SedeLeg.Comune.Trim();
                                            if (sRisVia.Length > 0)
                                                dictFields.Add("LegComune", sRisVia.ToUpper());
                                            sRisVia = contrib.Contribuente.SedeLeg.Frazione.Trim();
                                            if (sRisVia.Length > 0)
                                                dictFields.Add("LegFrazione", sRisVia.ToUpper());

                                            // The fiscal-domicile address goes through the same
                                            // parsing with the Fisc prefix.
                                            sRisStrada = "";
                                            sRisVia = contrib.Contribuente.DomFisc.Indirizzo.Trim() + " " + contrib.Contribuente.DomFisc.NumCivico.Trim();
                                            sRisNumeroCivico = "";
                                            this.ParseIndirizzo(ref sRisVia, ref sRisStrada, ref sRisNumeroCivico);
                                            if (sRisStrada.Length > 0)
                                                dictFields.Add("FiscStrada", sRisStrada.ToUpper());
                                            if (sRisVia.Length > 0)
                                                dictFields.Add("FiscVia", sRisVia.ToUpper());
                                            if (sRisNumeroCivico.Length > 0)
                                                dictFields.Add("FiscNumeroCivico", sRisNumeroCivico.ToUpper());
                                            sRisVia = contrib.Contribuente.DomFisc.CAP.Trim();
                                            if (sRisVia.Length > 0)
                                                dictFields.Add("FiscCap", sRisVia.PadLeft(5, '0'));
                                            sRisVia = contrib.Contribuente.DomFisc.Comune.Trim();
                                            if (sRisVia.Length > 0)
                                                dictFields.Add("FiscComune", sRisVia.ToUpper());
                                            sRisVia = contrib.Contribuente.DomFisc.Frazione.Trim();
                                            if (sRisVia.Length > 0)
                                                dictFields.Add("FiscFrazione", sRisVia.ToUpper());

                                            string sRapprCF = contrib.Rappresentante.CodFisc.ToUpper().Trim();
                                            // Representative columns are written only when the
                                            // representative's tax code is non-empty. Unlike the
                                            // addresses above, the representative's street parts
                                            // are not uppercased and its CAP is not padded.
                                            if (sRapprCF.Length > 0)
                                            {
                                                dictFields.Add("RappresentanteCodFisc", sRapprCF);
                                                string sValue = contrib.Rappresentante.Cognome.ToUpper().Trim();
                                                if (sValue.Length > 0)
                                                    dictFields.Add("RappresentanteCognome", sValue);
                                                sValue = contrib.Rappresentante.Nome.ToUpper().Trim();
                                                if (sValue.Length > 0)
                                                    dictFields.Add("RappresentanteNome", sValue);
                                                sValue = contrib.Rappresentante.Nascita.Comune.ToUpper().Trim();
                                                if (sValue.Length > 0)
                                                    dictFields.Add("RappresentanteNascitaComune", sValue);
                                                sValue = contrib.Rappresentante.Nascita.Provincia.ToUpper().Trim();
                                                if (sValue.Length > 0)
                                                    dictFields.Add("RappresentanteNascitaProvincia", sValue);

                                                sRisStrada = "";
                                                sRisVia = contrib.Rappresentante.Indirizzo.Trim();
                                                sRisNumeroCivico = "";
                                                // The representative has no separate house-number
                                                // field, so ParseIndirizzo splits the number out of
                                                // Indirizzo alone.
                                                this.ParseIndirizzo(ref sRisVia, ref sRisStrada, ref sRisNumeroCivico);
                                                if (sRisStrada.Length > 0)
                                                    dictFields.Add("RappresentanteStrada", sRisStrada);
                                                if (sRisVia.Length > 0)
                                                    dictFields.Add("RappresentanteIndirizzo", sRisVia);
                                                if (sRisNumeroCivico.Length > 0)
                                                    dictFields.Add("RappresentanteNumeroCivico", sRisNumeroCivico);
                                                sValue = contrib.Rappresentante.CAP.Trim();
                                                if (sValue.Length > 0)
                                                    dictFields.Add("RappresentanteCAP", sValue);
                                                sValue = contrib.Rappresentante.Comune.ToUpper().Trim();
                                                if (sValue.Length > 0)
                                                    dictFields.Add("RappresentanteComune", sValue);
                                                sValue = contrib.Rappresentante.Provincia.ToUpper().Trim();
                                                if (sValue.Length > 0)
                                                    dictFields.Add("RappresentanteProvincia", sValue);
                                            }

                                            DataRow dataRow = rsRet.NewRow();
                                            // Post-increment numbers the rows 0, 1, 2… and leaves
                                            // nID equal to the count of rows added.
                                            dataRow.SetValue("ID", nID++);

                                            // Every accumulated key must name a column of the
                                            // rowset returned by RowsetInit.
                                            foreach (string strKey in dictFields.Keys)
                                            {
                                                dataRow[strKey] = dictFields[strKey];
                                            }
                                            // GetDominio runs after every field has been copied,
                                            // so it sees the complete row.
                                            this.GetDominio(dataRow);

                                            rsRet.Add(dataRow);
                                            // Clearing here keeps the next contributor's Add calls
                                            // from colliding with this row's keys.
                                            dictFields.Clear();

                                            // Cancellation is checked after the row is added, so
                                            // the current contributor is kept.
                                            if (tc.Canceled) break;
                                        }

                                        // The final progress update reports the total number of
                                        // rows added.
                                        tc.Update(nID, null);
                                    }

                                    // Update runs whether or not the source table opened.
                                    rsRet.Update();

                                    StatsCompute(rsRet);

                                    rsAnag.Close(false);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception does not leave this method; the rows built so far are returned.
                Fault.CatchAndDebug(ex);
            }

            return rsRet;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Da Captidoc a scDiag
        /// </summary>
        public Rowset AnagImportFromCapti(string sConn, string sSql)
        {
            // The rowset is created outside the try so that it is always returned.
            Rowset rsRet = RowsetInit();
            try
            {
                // The connection object is configured through FromString before the recordset's
                // Open call.
                DatabaseSql dbCapti = new DatabaseSql();
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    using(Recordset rsCapti = new Recordset(dbCapti))
                    {
                        using (TaskControl tc = new TaskControl("Importazione anagrafiche da CaptiDoc"))
                        {
                            dbCapti.FromString(sConn);
                            if (rsCapti.Open(sSql, false))
                            {
                                int nID = 0;
                                tc.Begin(0, rsCapti.Count, null);
                                foreach (DataRow srcRow in rsCapti.Table.Rows)
                                {
                                    // campi da fornire
                                    string strDenom = (string)srcRow.GetValue("Ragione_sociale");
                                    // The progress text uses the company name read from the
                                    // Ragione_sociale column.
                                    tc.Update(nID, $"Aggiornamento \"{strDenom}\"...");
                                    DataRow dataRow = rsRet.NewRow();
                                    // The ID comes from nID, which is incremented only after the
                                    // cancellation check at the end of the loop.
                                    dataRow.SetValue("ID", nID);
                                    string sCodFisc = (string)srcRow.GetValue("Codice_Fiscale");
                                    string sPIva = (string)srcRow.GetValue("Partita_IVA");
                                    dataRow.SetValue("PIva", sPIva);
                                    dataRow.SetValue("CodFisc", sCodFisc);
                                    dataRow.SetValue("Denominazione", strDenom);
                                    // A row is a natural person when the tax code differs from the
                                    // VAT number and has exactly 16 characters. A 16-character
                                    // personal code with an 11-digit VAT number gives true; a
                                    // company whose tax code equals its VAT number gives false.
                                    bool bPerFis = (sPIva != sCodFisc) && sCodFisc != null && sCodFisc.Length == 16;
                                    dataRow.SetValue("FlagPF", bPerFis);
                                    if (bPerFis)
                                    {
                                        string strCognome = "";
                                        string strNome = "";
                                        string strCodComuneNascita = "";
                                        string sSesso = "";
                                        DateTime dtNascita = DateTime.MinValue;
                                        // Unlike the legacy import, the alias here is not trimmed,
                                        // so an empty name leaves a trailing space.
                                        ParseCFDenom(strDenom, sCodFisc, ref strCognome, ref strNome);
                                        dataRow.SetValue("Cognome", strCognome);
                                        dataRow.SetValue("Nome", strNome);
                                        dataRow.SetValue("Alias", strCognome + " " + strNome);
                                        // sSesso starts empty, so Sesso comes only from
                                        // ParseCFNascita. DataNascita is written even if it is
                                        // still DateTime.MinValue.
                                        ParseCFNascita(sCodFisc, ref sSesso, ref dtNascita, ref strCodComuneNascita);
                                        dataRow.SetValue("Sesso", sSesso);
                                        dataRow.SetValue("DataNascita", dtNascita);
                                        dataRow.SetValue("CodComuneNascita", strCodComuneNascita);
                                    }
                                    else
                                    {
                                        // For companies, the alias is the denomination already
                                        // stored in the row.
                                        dataRow.SetValue("Alias", dataRow.GetValue("Denominazione"));
                                    }
                                    // A missing Semplificata value defaults to false, which maps
                                    // to the ordinary regime.
                                    dataRow.SetValue("RegimeFiscale", srcRow.GetValue<bool>("Semplificata",false) ? (int)RegimeFiscale.Semplificato : (int)RegimeFiscale.Ordinario);
                                    dataRow.SetValue("AttivitaDescrizione", srcRow.GetValue("Descrizione_Attivita"));

                                    // Codice and Indirizzo are optional source columns and are
                                    // checked before being read. The other source columns are read
                                    // unconditionally.
                                    if (srcRow.Table.Columns.Contains("Codice"))
                                        dataRow.SetValue("ContribuenteCodDitta", srcRow.GetValue("Codice"));

                                    // CodCapti keeps the source row's Guid, linking the imported
                                    // row back to CaptiDoc.
                                    dataRow.SetValue("CodCapti", srcRow.GetValue("Guid"));
                                    dataRow.SetValue("Ridotta", sCodFisc.IsNullOrEmpty() && sPIva.IsNullOrEmpty());
                                    if (srcRow.Table.Columns.Contains("Indirizzo"))
                                    {
                                        string sRisStrada = "";
                                        string sRisVia = srcRow.GetValue<string>("Indirizzo","").ToUpper();
                                        string sRisNumeroCivico = "";
                                        string sRisCap = (string)srcRow.GetValue("Cap");
                                        string sRisCitta = srcRow.GetValue<string>("Citta", "").ToUpper();
                                        // ParseIndirizzo splits the uppercased Indirizzo by ref
                                        // into street type, street name and house number.
                                        ParseIndirizzo(ref sRisVia, ref sRisStrada, ref sRisNumeroCivico);

                                        // The single source address becomes the residence for a
                                        // natural person and the legal seat otherwise.
                                        string sPrefix = (bPerFis ? "Res" : "Leg");
                                        if (sRisStrada.Length > 0)
                                            dataRow.SetValue(sPrefix+"Strada", sRisStrada);
                                        if (sRisVia.Length > 0)
                                            dataRow.SetValue(sPrefix + "Via", sRisVia);
                                        if (sRisNumeroCivico.Length > 0)
                                            dataRow.SetValue(sPrefix + "NumeroCivico", sRisNumeroCivico);
                                        if (!sRisCap.IsNullOrEmpty())
                                            dataRow.SetValue(sPrefix + "Cap", sRisCap);
                                        if (sRisCitta.Length > 0)
                                            dataRow.SetValue(sPrefix + "Comune", sRisCitta);
                                        // Estero is true when Provincia equals "EE" in any case. A
                                        // missing Provincia defaults to an empty string and gives
                                        // false.
                                        dataRow.SetValue(sPrefix + "Estero", srcRow.GetValue<string>("Provincia","").ToUpper().Equals("EE"));
                                    }

                                    rsRet.Add(dataRow);

                                    // On cancellation the current row has already been added. The
                                    // loop exits before nID is incremented, so the final progress
                                    // value equals that row's ID.
                                    if (tc.Canceled) break;

                                    nID++;
                                }

                                tc.Update(nID, null);
                            }

                            // Update runs whether or not the query opened.
                            rsRet.Update();

                            rsCapti.Close(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception does not leave this method; the rows built so far are returned.
                Fault.CatchAndDebug(ex);
            }
            return rsRet;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Da scDiag a CaptiDoc
        /// </summary>
        public bool AnagImportToCapti(PathItem piFile)
        {
            // The method returns false unless Job.Start completes and returns true.
            bool bRet = false;
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    using(Job jImport = new Job(null))
                    {
                        // The form manages the job's progress and asks for confirmation with
                        // CancelMessage when the user cancels. The using block below disposes it.
                        JobForm jobForm = new JobForm(JobFormCanceling.DoNotSuspend, null)
                        {
                            CancelMessage = "Annullare l'operazione?"
                        };
                        using(jobForm)
                        {
                            jImport.Title = "Importazione anagrafiche in CaptiDoc";
                            jImport.IsCancellable = true;
                            jImport.Manager = jobForm;

                            // The delegate passed to Start does the whole import, and Start's
                            // result becomes the method's return value.
                            bRet = jImport.Start(
                                delegate ()
                                {
                                    // The entire XML file is parsed into a rowset before any save,
                                    // so a cancellation during parsing saves nothing.
                                    Rowset srcAnag = this.AnagImportXml(piFile);
                                    
                                    if (!jImport.Canceled)
                                    {
                                        using (TaskControl tc = new TaskControl("Importazione anagrafiche in CaptiDoc"))
                                        {

                                            tc.Begin(0, srcAnag.Count, null);

                                            // AnagSaveInit is called once, before the first
                                            // AnagSave.
                                            this.AnagSaveInit();

                                            for (int i = 0; i < srcAnag.Count; i++)
                                            {
                                                // The progress text is shown before the cancellation
                                                // check. Once cancelled, the current row is not
                                                // saved, while earlier rows remain saved.
                                                tc.Update(i, $"Aggiornamento \"{srcAnag[i].GetValue("Alias")}\"...");
                                                if (jImport.Canceled)
                                                    break;

                                                // Each parsed row is passed to AnagSave with true as
                                                // the second argument.
                                                this.AnagSave(srcAnag[i], true);
                                            }

                                            tc.Complete(null);
                                        }
                                    }
                                }
                            );
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception leaves bRet at false unless Start had already returned true.
                Fault.CatchAndMessage(ex);
            }
            return bRet;
        }

        /// <summary>
        /// Parses the XML file with a freshly built AnagManager and throws one exception listing
        /// every row that lacks a usable name.
        /// </summary>
        public static void Check(PathItem piFile, EDMConfig cfg = null)
        {
            // Row positions are stored 1-based, so rows 0 and 3 are reported as "1, 4".
            var lWrongRows = new List<int>();
            using (Fault.ActionThrow())
            using (AnagManager am = new AnagManager(cfg))
            {
                // AnagImportXml catches its own exceptions and passes them to Fault.Catch, so this
                // check runs on whatever rows it returns.
                Rowset rsAnag = am.AnagImportXml(piFile);
                for (int i = 0; i < rsAnag.Count; i++)
                {
                    var row = rsAnag[i];
                    // A natural person needs both Nome and Cognome; any other row needs
                    // Denominazione. Each is tested with IsNullOrEmpty(true).
                    if (row.GetValue<bool>("FlagPF", false))
                    {
                        string cog = row.GetValue<string>("Cognome", "");
                        if (row.GetValue<string>("Nome", "").IsNullOrEmpty(true) ||
                            cog.IsNullOrEmpty(true))
                            lWrongRows.Add(i+1);
                    }
                    else
                    {
                        if (row.GetValue<string>("Denominazione", "").IsNullOrEmpty(true))
                            lWrongRows.Add(i+1);
                    }
                }
            }
            // The exception is thrown after the manager has been disposed by the using block.
            if (lWrongRows.Count > 0)
                throw new Exception($"Le anagrafiche con i seguenti id non presentanto denominazione e/o cognome e nome: {String.Join(", ", lWrongRows)}");
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Da ANAGRAFICHE.XML a scDiag
        /// </summary>
        public Rowset AnagImportXml(PathItem piFile)
        {
            // The rowset is created outside the try so that it is always returned.
            Rowset rsRet = RowsetInit();
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    using (TaskControl tc = new TaskControl(null))
                    {
                        // bOldFormat becomes true when the file deserializes as an Anagrafiche
                        // document. Otherwise rootElement holds the document root for the
                        // element-per-record path.
                        bool bOldFormat = false;
                        XmlElement rootElement = null;
                        Anagrafiche mmitAnag = null;
                        // The stream serves only the first deserialization attempt. The fallback
                        // paths reopen the file by path, so the position left by a failed attempt
                        // does not matter.
                        using (FileStream fs = new FileStream((string)piFile, FileMode.Open, FileAccess.Read))
                        {
                            // The lookup tables are assigned to instance fields so that
                            // AnagReadMMIT and AnagRead can reach them. They are disposed when
                            // these blocks end.
                            using (this.m_rsAnagCore = new Anag01Anagrafica(this.m_cfg))
                            {
                                using (this.m_rsAnagNazioni = new Anag07Nazioni(this.m_cfg))
                                {
                                    using (this.m_rsAnagCod = new AnagProccodici(this.m_cfg))
                                    {
                                        using (this.m_rsBlackList = new MailBlockeddomain(m_cfg))
                                        {
                                            XmlSerializer xmlSer = new XmlSerializer(typeof(Anagrafiche));
                                            try
                                            {
                                                mmitAnag = (Anagrafiche)xmlSer.Deserialize(fs);
                                                bOldFormat = true;
                                            }
                                            catch (Exception ex)
                                            {
                                                // When the inner exception is an XmlException, the
                                                // file is read again with DTD processing enabled.
                                                if (ex.InnerException != null && ex.InnerException.GetType() == typeof(XmlException))
                                                {
                                                    XmlNamespaceManager manager = new XmlNamespaceManager(new NameTable());
                                                    // The parser context supplies the XHTML 1.0 Strict
                                                    // doctype, and XmlPreloadedResolver serves the
                                                    // well-known DTDs from memory. Entities declared in
                                                    // that DTD can then be resolved without fetching
                                                    // anything.
                                                    XmlParserContext context = new XmlParserContext(null, manager, null, XmlSpace.None)
                                                    {
                                                        DocTypeName = "html",
                                                        PublicId = "-//W3C//DTD XHTML 1.0 Strict//EN",
                                                        SystemId = "xhtml1-strict.dtd",
                                                    };

                                                    XmlReaderSettings settings = new XmlReaderSettings()
                                                    {
                                                        DtdProcessing = DtdProcessing.Parse,
                                                        ValidationType = ValidationType.DTD,
                                                        XmlResolver = new XmlPreloadedResolver(XmlKnownDtds.All)
                                                    };

                                                    using (StreamReader fsxml = new StreamReader((string)piFile))
                                                    {
                                                        using (XmlReader xmlRead = XmlReader.Create(fsxml, settings, context))
                                                        {
                                                            // The same serializer reads through the DTD-aware
                                                            // reader. If this also fails, the exception leaves
                                                            // the catch and reaches the outer handler.
                                                            mmitAnag = (Anagrafiche)xmlSer.Deserialize(xmlRead);
                                                            xmlRead.Close();
                                                        }
                                                    }
                                                    bOldFormat = true;
                                                }

                                                // Any other failure is treated as the
                                                // element-per-record format and loaded as a plain
                                                // XmlDocument.
                                                if (!bOldFormat)
                                                {
                                                    string text = File.ReadAllText((string)piFile);
                                                    XmlDocument xmlDoc = new XmlDocument();
                                                    // With no resolver, loading the document does not
                                                    // fetch external resources such as DTDs.
                                                    xmlDoc.XmlResolver = null;
                                                    xmlDoc.LoadXml(text);
                                                    rootElement = xmlDoc.DocumentElement;
                                                }
                                            }

                                            // The blocked-domain and nation tables are opened for
                                            // both formats.
                                            this.m_rsBlackList.Open("Mail_BlockedDomain", false);

                                            this.m_rsAnagNazioni.Open(null, false);

                                            if (bOldFormat)
                                            {
                                                // The core registry and code tables are opened only
                                                // for the serialized format, which is the only path
                                                // that uses them.
                                                this.m_rsAnagCore.Open("Anag_01_Anagrafica", false);
                                                this.m_rsAnagCod.Open("Anag_ProcCodici", false);

                                                tc.Begin(mmitAnag.Anagrafica.Length);

                                                for (int i = 0; i < mmitAnag.Anagrafica.Length; i++)
                                                {
                                                    // Each Anagrafica element is handed to AnagReadMMIT
                                                    // with its index, and AnagReadMMIT adds the result
                                                    // to rsRet.
                                                    this.AnagReadMMIT(mmitAnag.Anagrafica[i], rsRet, i);
                                                    // Progress is set to i + 1 after each item, so it
                                                    // reaches the total on the last one.
                                                    tc.Update(i + 1);
                                                    if (tc.Canceled)
                                                        break;
                                                }

                                                this.m_rsAnagCod.Close(false);
                                                this.m_rsAnagCore.Close(false);
                                            }
                                            else
                                            {
                                                if (rootElement != null)
                                                {
                                                    tc.Begin(rootElement.ChildNodes.Count);

                                                    // The Italy row is looked up by GUID_ITA, and its
                                                    // IDNaz is stored in m_nIDIta before any AnagRead
                                                    // call runs.
                                                    var natItaRow = this.m_rsAnagNazioni.SelectRowByGuid(this.GUID_ITA);
                                                    this.m_nIDIta = natItaRow.IDNaz;

                                                    for (int i = 0; i < rootElement.ChildNodes.Count; i++)
                                                    {
                                                        // Every child node of the root element is passed to
                                                        // AnagRead with its index.
                                                        this.AnagRead(rootElement.ChildNodes[i], rsRet, i);
                                                        tc.Update(i + 1);
                                                        if (tc.Canceled)
                                                            break;
                                                    }
                                                }
                                            }

                                            this.m_rsAnagNazioni.Close(false);

                                            this.m_rsBlackList.Close(false);
                                        }
                                    }
                                }
                            }
                        }

                        // Update and StatsCompute run after all lookup tables have been disposed.
                        // They work only on the built rowset.
                        rsRet.Update();

                        StatsCompute(rsRet);


                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are passed to Fault.Catch, and the rows built so far are returned.
                Fault.Catch(ex);
            }
            return rsRet;
        }

    }
}
