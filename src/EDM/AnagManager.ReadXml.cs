/*
 * Turns one XML registry record into a new row of a Rowset. AnagRead first picks a record kind
 * from which tags the node carries. It then collects values into a dictionary keyed by column
 * name: codes, tax data, names, contacts and up to four address blocks, with many tags tried under
 * several spellings. Blank text is mostly skipped, so an unset column usually means the tag was
 * absent or empty. At the end the entries are copied into a row with the caller's ID, GetDominio
 * is called on it, and it is added to the Rowset; any exception is caught and reported with the
 * last text read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Windows;
using System.Xml;
using ValroVex.Data;
#pragma warning disable CS7035, CS3023, CS0219

using System.Runtime.CompilerServices;
namespace ValroVex.EDM;

internal sealed partial class AnagManager : IDisposable, IComAnagManager
{
	/// <summary>
	/// Reads the child elements of nodeAnag into a new row of rsAnag whose ID is nID, written as
	/// given. Every key goes in through Dictionary.Add, which throws on a repeated key, so each key
	/// such as Alias or PIva must be written at most once per record. Such a throw, like any other,
	/// ends in the catch below and no row is added.
	/// </summary>
	private void AnagRead(XmlNode nodeAnag, Rowset rsAnag, int nID)
	{
		// value is scratch text reused by almost every step; because the catch passes it to
		// Fault.CatchAndDebug, it holds the last text read when something throws.
		string value = "";
		// AnagUndef lasts only until the detection below; every path through it ends in a concrete
		// kind before TipoAnagrafica is stored.
		AnagTipo anagTipo = AnagTipo.AnagUndef;
		// Keys must match column names of the row built at the end, since each one is assigned
		// through the row indexer there.
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		try
		{
			checked
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					// Kind detection, in order: a Codice_Multi tag in either casing gives
					// AnagRedditi; else Tipologia_Cli-For chooses clients or suppliers; else a
					// record with neither Ragione_sociale tag is AnagRedditi; else the Undef
					// branch below looks for Matricola, then Azienda, and falls back to AnagMulti.
					XmlNode xmlNode = nodeAnag.SelectSingleNode("Codice_Multi") ?? nodeAnag.SelectSingleNode("Codice_multi");
					if (xmlNode != null)
					{
						anagTipo = AnagTipo.AnagRedditi;
					}
					else
					{
						xmlNode = nodeAnag.SelectSingleNode("Tipologia_Cli-For");
						if (xmlNode != null)
						{
							// Only a To(0) result of 1 gives AnagClienti; any other result, such
							// as 2 or 0, gives AnagFornitori.
							anagTipo = ((xmlNode.InnerText.Trim().To(0) == 1) ? AnagTipo.AnagClienti : AnagTipo.AnagFornitori);
							xmlNode = nodeAnag.SelectSingleNode("Codice");
							if (xmlNode != null)
							{
								// For clients and suppliers Codice is stored even when blank,
								// unlike the other code lookups below.
								dictionary.Add("CodClifor", _trimUp(xmlNode.InnerText));
							}
						}
						else
						{
							xmlNode = nodeAnag.SelectSingleNode("Ragione_sociale__anagrafica") ?? nodeAnag.SelectSingleNode("Rag._soc._anagrafica");
							if (xmlNode == null)
							{
								anagTipo = AnagTipo.AnagRedditi;
							}
						}
					}
					if (anagTipo == AnagTipo.AnagRedditi)
					{
						// Codice wins over Codice_Dichiarante, and both over Codice_Ditta; a blank
						// code is not stored.
						xmlNode = nodeAnag.SelectSingleNode("Codice") ?? nodeAnag.SelectSingleNode("Codice_Dichiarante");
						if (xmlNode == null)
						{
							xmlNode = nodeAnag.SelectSingleNode("Codice_Ditta");
						}
						if (xmlNode != null && xmlNode.InnerText.Trim().Length != 0)
						{
							dictionary.Add("CodRedditi", _trimUp(xmlNode.InnerText));
						}
					}
					else if (anagTipo == AnagTipo.AnagUndef)
					{
						xmlNode = nodeAnag.SelectSingleNode("Matricola");
						if (xmlNode != null)
						{
							anagTipo = AnagTipo.AnagDipendenti;
							if (xmlNode.InnerText.Trim().Length != 0)
							{
								// The matricola is stored as the To(0) result of the raw text, not
								// as normalized text like the other codes.
								dictionary.Add("DipMatricola", xmlNode.InnerText.To(0));
							}
							xmlNode = nodeAnag.SelectSingleNode("Azienda");
							if (xmlNode != null && xmlNode.InnerText.Trim().Length != 0)
							{
								dictionary.Add("DipAzienda", _trimUp(xmlNode.InnerText));
							}
							xmlNode = nodeAnag.SelectSingleNode("Filiale");
							if (xmlNode != null && xmlNode.InnerText.Trim().Length != 0)
							{
								dictionary.Add("DipFiliale", _trimUp(xmlNode.InnerText));
							}
							xmlNode = nodeAnag.SelectSingleNode("Data_assunzione");
							if (xmlNode != null)
							{
								string dataAssunzioneText = xmlNode.InnerText.Trim();
								// Only text of exactly eight characters is parsed as yyyyMMdd. The
								// parse does not throw, so a bad date leaves
								// DateTime.MinValue, and the check below then skips it. The same
								// pattern is used for the dismissal date.
								if (dataAssunzioneText.Length == 8)
								{
									DateTime dataAssunzione = DateTime.MinValue;
									using (Fault.ActionNone())
									{
										DateTime.TryParseExact(dataAssunzioneText, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dataAssunzione);
									}
									if (dataAssunzione != DateTime.MinValue)
									{
										dictionary.Add("Dal", dataAssunzione);
									}
								}
							}
							xmlNode = nodeAnag.SelectSingleNode("Data_licenziamento");
							if (xmlNode != null)
							{
								string dataLicenziamentoText = xmlNode.InnerText.Trim();
								if (dataLicenziamentoText.Length == 8)
								{
									DateTime dataLicenziamento = DateTime.MinValue;
									using (Fault.ActionNone())
									{
										DateTime.TryParseExact(dataLicenziamentoText, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dataLicenziamento);
									}
									if (dataLicenziamento != DateTime.MinValue)
									{
										dictionary.Add("Al", dataLicenziamento);
									}
								}
							}
						}
						else
						{
							xmlNode = nodeAnag.SelectSingleNode("Azienda");
							if (xmlNode != null)
							{
								// Azienda is read only because Matricola was absent, so a record
								// carrying both tags becomes AnagDipendenti, not AnagPaghe.
								anagTipo = AnagTipo.AnagPaghe;
								if (xmlNode.InnerText.Trim().Length != 0)
								{
									dictionary.Add("CodPaghe", _trimUp(xmlNode.InnerText));
								}
								xmlNode = nodeAnag.SelectSingleNode("Filiale");
								if (xmlNode != null && xmlNode.InnerText.Trim().Length != 0)
								{
									dictionary.Add("CodiceFiliale", _trimUp(xmlNode.InnerText));
								}
								xmlNode = nodeAnag.SelectSingleNode("Nome_filiale");
								if (xmlNode != null && xmlNode.InnerText.Trim().Length != 0)
								{
									dictionary.Add("DenominazioneIndirizzo", _trimUp(xmlNode.InnerText));
								}
							}
							else
							{
								// AnagMulti is the kind left when none of the marker tags is
								// present.
								anagTipo = AnagTipo.AnagMulti;
								xmlNode = nodeAnag.SelectSingleNode("Codice");
								if (xmlNode != null && xmlNode.InnerText.Trim().Length != 0)
								{
									dictionary.Add("ContribuenteCodDitta", _trimUp(xmlNode.InnerText));
								}
							}
						}
					}
					// TipoAnagrafica is stored for every record, whatever other tags are missing.
					dictionary.Add("TipoAnagrafica", anagTipo);
					string pIva = "";
					// pIva stays empty when the tag is missing or blank; each case of the switch
					// decides how, and whether, it is stored.
					xmlNode = nodeAnag.SelectSingleNode("Partita_iva") ?? nodeAnag.SelectSingleNode("Partita_IVA");
					if (xmlNode != null && xmlNode.InnerText.Trim().Length != 0)
					{
						pIva = _trimUp(xmlNode.InnerText);
					}
					string codFisc = "";
					xmlNode = nodeAnag.SelectSingleNode("Codice_fiscale") ?? nodeAnag.SelectSingleNode("Codice_Fiscale");
					if (xmlNode != null)
					{
						// codFisc keeps the raw, untrimmed text because it is later handed to
						// ParseCFDenom and ParseCFNascita; only the copy stored as CodFisc goes
						// through _trimUp.
						codFisc = xmlNode.InnerText;
						if (codFisc.Trim().Length != 0)
						{
							dictionary.Add("CodFisc", _trimUp(codFisc));
						}
					}
					string denominazione = "";
					string sesso = "";
					bool personaFisica = false;
					string cfRappresentante = "";
					// result is only the out target of long.TryParse; the parsed number itself is
					// never used.
					long result;
					switch (anagTipo)
					{
					case AnagTipo.AnagPaghe:
						// A numeric VAT number is left-padded to 11 digits, e.g. 1234567 becomes
						// 00001234567; non-numeric text, and an empty string, which does not
						// parse, are stored unchanged.
						dictionary.Add("PIva", long.TryParse(pIva, out result) ? pIva.PadLeft(11, '0') : pIva);
						xmlNode = nodeAnag.SelectSingleNode("Rag._sociale_fiscale");
						if (xmlNode != null)
						{
							denominazione = xmlNode.InnerText.ToUpper().Trim();
						}
						xmlNode = nodeAnag.SelectSingleNode("Sesso");
						if (xmlNode != null)
						{
							sesso = xmlNode.InnerText;
						}
						// Only a Sesso of exactly * marks a non-person here, so a missing or empty
						// Sesso still gives personaFisica true.
						personaFisica = !sesso.Equals("*");
						xmlNode = nodeAnag.SelectSingleNode("Codice_fiscale_l.r.");
						if (xmlNode != null)
						{
							cfRappresentante = xmlNode.InnerText.ToUpper().Trim();
						}
						if (cfRappresentante.Length != 0)
						{
							xmlNode = nodeAnag.SelectSingleNode("Cognome_nome_l.r.");
							if (xmlNode != null)
							{
								string repCognome = "";
								string repNome = "";
								value = _trimUp(xmlNode.InnerText);
								// ParseCFDenom fills repCognome and repNome by reference from the
								// combined name and the representative code; both keys below
								// depend only on the combined text being non-empty, so either may
								// be stored as an empty string.
								ParseCFDenom(value, cfRappresentante, ref repCognome, ref repNome);
								if (value.Length != 0)
								{
									dictionary.Add("RappresentanteCognome", repCognome);
								}
								if (value.Length != 0)
								{
									dictionary.Add("RappresentanteNome", repNome);
								}
							}
						}
						break;
					case AnagTipo.AnagRedditi:
						dictionary.Add("PIva", long.TryParse(pIva, out result) ? pIva.PadLeft(11, '0') : pIva);
						// Name lookup order is Denominazione, Nominativo_per_ricerca,
						// Ragione_Sociale, then Ragione_Sociale_per_ricerca; the first tag present
						// wins even if its text is blank.
						xmlNode = nodeAnag.SelectSingleNode("Denominazione") ?? nodeAnag.SelectSingleNode("Nominativo_per_ricerca");
						if (xmlNode == null)
						{
							xmlNode = nodeAnag.SelectSingleNode("Ragione_Sociale");
						}
						if (xmlNode == null)
						{
							xmlNode = nodeAnag.SelectSingleNode("Ragione_Sociale_per_ricerca");
						}
						if (xmlNode != null)
						{
							denominazione = _trimUp(xmlNode.InnerText);
						}
						xmlNode = nodeAnag.SelectSingleNode("Sesso");
						// Here the mere presence of Sesso marks a person; without it sesso becomes
						// *, which is later stored as Sesso like any non-empty value.
						personaFisica = xmlNode != null;
						sesso = (personaFisica ? xmlNode.InnerText : "*");
						xmlNode = nodeAnag.SelectSingleNode("Codice_fiscale_del_rappresenta");
						if (xmlNode != null)
						{
							cfRappresentante = _trimUp(xmlNode.InnerText);
						}
						if (cfRappresentante.Length != 0)
						{
							xmlNode = nodeAnag.SelectSingleNode("Cognome_del_rappresentante");
							if (xmlNode != null)
							{
								value = _trimUp(xmlNode.InnerText);
								if (value.Length != 0)
								{
									dictionary.Add("RappresentanteCognome", value);
								}
							}
							xmlNode = nodeAnag.SelectSingleNode("Nome_del_rappresentante");
							if (xmlNode != null)
							{
								value = _trimUp(xmlNode.InnerText);
								if (value.Length != 0)
								{
									dictionary.Add("RappresentanteNome", value);
								}
							}
						}
						// The intermediary code is stored even when its text is blank.
						xmlNode = nodeAnag.SelectSingleNode("Codice_intermediario");
						if (xmlNode != null)
						{
							dictionary.Add("CodTrasmInt", _trimUp(xmlNode.InnerText));
						}
						break;
					case AnagTipo.AnagDipendenti:
						dictionary.Add("PIva", long.TryParse(pIva, out result) ? pIva.PadLeft(11, '0') : pIva);
						// Cognome, Nome and Alias are all set in this case, which is why the name
						// split after the switch skips AnagDipendenti: adding them again would
						// repeat keys.
						xmlNode = nodeAnag.SelectSingleNode("Cognome");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("Cognome", value);
								denominazione = value;
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Nome");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("Nome", value);
								// Alias example: Cognome X and Nome Y give X Y; with one part
								// blank, the other is used alone without a space.
								if (denominazione.Length != 0)
								{
									denominazione = string.Concat(denominazione, " ");
								}
								denominazione = string.Concat(denominazione, value);
							}
						}
						if (denominazione.Length != 0)
						{
							dictionary.Add("Alias", denominazione);
						}
						// Employees are always treated as natural persons, with no check of sex or
						// fiscal code.
						personaFisica = true;
						break;
					case AnagTipo.AnagMulti:
						xmlNode = nodeAnag.SelectSingleNode("Ragione_sociale__anagrafica");
						if (xmlNode != null)
						{
							denominazione = _trimUp(xmlNode.InnerText);
						}
						xmlNode = nodeAnag.SelectSingleNode("Sesso");
						if (xmlNode != null)
						{
							sesso = _trimUp(xmlNode.InnerText);
						}
						// Only M or F mark a person; any other or missing value leaves
						// personaFisica false, yet a non-empty value is still stored as Sesso.
						personaFisica = sesso == "M" || sesso == "F";
						xmlNode = nodeAnag.SelectSingleNode("Stato_estero_residenza");
						if (xmlNode != null)
						{
							string statoEstero = xmlNode.InnerText;
							// A value of 0 stores m_nIDIta and pads the VAT number to 11
							// characters without a numeric check; any other value is looked up by
							// its Cod_2 code, and IDPaese is omitted when no country row matches.
							// Without this tag AnagMulti stores no PIva at all.
							if (statoEstero == "0")
							{
								dictionary.Add("IDPaese", m_nIDIta);
								dictionary.Add("PIva", pIva.PadLeft(11, '0'));
							}
							else
							{
								// Apostrophes are doubled so that a code containing one stays
								// inside the quoted filter literal.
								Anag07NazioniRecord anag07NazioniRecord = m_rsAnagNazioni.SelectRow("Cod_2 = '" + statoEstero.Replace("'", "''") + "'");
								if (anag07NazioniRecord != null)
								{
									dictionary.Add("IDPaese", anag07NazioniRecord.IDNaz);
								}
								dictionary.Add("PIva", pIva);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Codice_fiscale_1");
						if (xmlNode != null)
						{
							cfRappresentante = _trimUp(xmlNode.InnerText);
						}
						// For AnagMulti, a non-empty Codice_fiscale_1 makes the Cognome and Nome
						// tags count as the representative names.
						if (cfRappresentante.Length != 0)
						{
							xmlNode = nodeAnag.SelectSingleNode("Cognome");
							if (xmlNode != null)
							{
								value = _trimUp(xmlNode.InnerText);
								if (value.Length != 0)
								{
									dictionary.Add("RappresentanteCognome", value);
								}
							}
							xmlNode = nodeAnag.SelectSingleNode("Nome");
							if (xmlNode != null)
							{
								value = _trimUp(xmlNode.InnerText);
								if (value.Length != 0)
								{
									dictionary.Add("RappresentanteNome", value);
								}
							}
						}
						break;
					case AnagTipo.AnagClienti:
					case AnagTipo.AnagFornitori:
						dictionary.Add("PIva", long.TryParse(pIva, out result) ? pIva.PadLeft(11, '0') : pIva);
						// Ditta is stored even when its text is blank.
						xmlNode = nodeAnag.SelectSingleNode("Ditta");
						if (xmlNode != null)
						{
							dictionary.Add("ContribuenteCodDitta", _trimUp(xmlNode.InnerText));
						}
						xmlNode = nodeAnag.SelectSingleNode("Ragione_sociale___attivita");
						if (xmlNode != null)
						{
							denominazione = _trimUp(xmlNode.InnerText);
						}
						if (dictionary.ContainsKey("CodFisc"))
						{
							// A stored code of exactly 16 characters marks a natural person; any
							// other length, such as 11, or no CodFisc at all, leaves personaFisica
							// false.
							personaFisica = dictionary["CodFisc"].ToString().Length == 16;
						}
						break;
					}
					// From here value holds the name, so a failure in the name parsing below is
					// reported with it.
					value = denominazione;
					// FlagPF is stored for every record, true or false.
					dictionary.Add("FlagPF", personaFisica);
					if (personaFisica)
					{
						if (anagTipo != AnagTipo.AnagDipendenti)
						{
							string cognome = "";
							string nome = "";
							// A * separates surname and name: X*Y gives cognome X and nome Y, and
							// text after a second * is ignored. Because Contains was checked,
							// Split always yields at least two parts.
							if (denominazione.Contains("*"))
							{
								string[] array = denominazione.Split('*');
								cognome = array[0].Trim();
								nome = array[1].Trim();
							}
							else
							{
								// With no name so far, the Cognome and Nome tags are joined, e.g.
								// X and Y give X Y, before ParseCFDenom splits the text against
								// the fiscal code.
								if (denominazione.Length == 0)
								{
									xmlNode = nodeAnag.SelectSingleNode("Cognome");
									if (xmlNode != null)
									{
										cognome = _trimUp(xmlNode.InnerText);
									}
									xmlNode = nodeAnag.SelectSingleNode("Nome");
									if (xmlNode != null)
									{
										nome = _trimUp(xmlNode.InnerText);
									}
									denominazione = (cognome + " " + nome).Trim();
								}
								ParseCFDenom(denominazione, codFisc, ref cognome, ref nome);
							}
							// Alias is rebuilt from the split parts, so for persons it can differ
							// from the raw name text.
							string alias = (cognome + " " + nome).Trim();
							if (alias.Length != 0)
							{
								dictionary.Add("Alias", alias);
							}
							if (cognome.Length != 0)
							{
								dictionary.Add("Cognome", cognome);
							}
							if (nome.Length != 0)
							{
								dictionary.Add("Nome", nome);
							}
						}
						string loCatCod = "";
						DateTime dataNascita = DateTime.MinValue;
						// ParseCFNascita is given the raw fiscal code and receives sesso, the
						// birth date and the birthplace code by reference; a date still at
						// DateTime.MinValue afterwards sends the code to the Data_di_nascita tag
						// instead.
						ParseCFNascita(codFisc, ref sesso, ref dataNascita, ref loCatCod);
						if (dataNascita != DateTime.MinValue)
						{
							dictionary.Add("DataNascita", dataNascita);
						}
						else
						{
							bool dataTrovata = false;
							xmlNode = nodeAnag.SelectSingleNode("Data_di_nascita");
							if (xmlNode != null)
							{
								using (Fault.ActionNone())
								{
									// dataTrovata is set only if the text parses as a date. A
									// failure leaves it false, and the note below is added
									// instead.
									dataTrovata = DateTime.TryParseExact(xmlNode.InnerText.Trim(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dataNascita);
								}
								if (dataTrovata)
								{
									dictionary.Add("DataNascita", dataNascita);
								}
							}
							// The note is added only when neither the fiscal code nor a yyyyMMdd
							// Data_di_nascita produced a date.
							if (!dataTrovata)
							{
								dictionary.Add("Note", "Verificare CODICE FISCALE (data di nascita non ricavabile)");
							}
						}
						if (loCatCod.Length != 0)
						{
							dictionary.Add("CodComuneNascita", _trimUp(loCatCod));
						}
					}
					else if (denominazione.Length != 0)
					{
						dictionary.Add("Denominazione", denominazione);
						dictionary.Add("Alias", denominazione);
					}
					// Sesso is stored for persons and non-persons alike whenever some text was
					// found, including the * set for AnagRedditi.
					if (sesso.Length != 0)
					{
						dictionary.Add("Sesso", sesso);
					}
					// Ridotta is stored as false for every record.
					dictionary.Add("Ridotta", false);
					// The email lookup tries five tag spellings in order; the first present tag is
					// used even if blank, and then no Email is stored.
					xmlNode = nodeAnag.SelectSingleNode("E-mail") ?? nodeAnag.SelectSingleNode("Indirizzo_Email");
					if (xmlNode == null)
					{
						xmlNode = nodeAnag.SelectSingleNode("Indirizzo_e-mail");
					}
					if (xmlNode == null)
					{
						xmlNode = nodeAnag.SelectSingleNode("E-Mail_del_dichiarante");
					}
					if (xmlNode == null)
					{
						xmlNode = nodeAnag.SelectSingleNode("indirizzo_e-mail");
					}
					if (xmlNode != null)
					{
						value = xmlNode.InnerText.Trim();
						if (value.Length != 0)
						{
							dictionary.Add("Email", value);
						}
					}
					// pecLegale records whether the legal-seat PEC was stored, so the
					// operating-seat PEC goes to EmailPEC_1 next to it, or takes EmailPEC itself
					// when the legal one is missing or blank.
					bool pecLegale = false;
					xmlNode = nodeAnag.SelectSingleNode("Email_PEC_sede_legale");
					if (xmlNode != null)
					{
						value = xmlNode.InnerText.Trim();
						if (value.Length != 0)
						{
							dictionary.Add("EmailPEC", value);
							pecLegale = true;
						}
					}
					xmlNode = nodeAnag.SelectSingleNode("Email_PEC_sede_operativa");
					if (xmlNode != null)
					{
						value = xmlNode.InnerText.Trim();
						if (value.Length != 0)
						{
							dictionary.Add(pecLegale ? "EmailPEC_1" : "EmailPEC", value);
						}
					}
					xmlNode = nodeAnag.SelectSingleNode("Numero_telefonico");
					if (xmlNode != null)
					{
						value = xmlNode.InnerText.Trim();
						if (value.Length != 0)
						{
							dictionary.Add("Tel", value);
						}
					}
					xmlNode = nodeAnag.SelectSingleNode("cellulare");
					if (xmlNode != null)
					{
						value = xmlNode.InnerText.Trim();
						if (value.Length != 0)
						{
							dictionary.Add("Cell", value);
						}
					}
					xmlNode = nodeAnag.SelectSingleNode("Numero_del_fax");
					if (xmlNode != null)
					{
						value = xmlNode.InnerText.Trim();
						if (value.Length != 0)
						{
							dictionary.Add("Fax", value);
						}
					}
					// Natura_giuridica is kept as the To(0) result; a result of 0, which includes
					// a missing tag, stores nothing.
					int naturaGiuridica = 0;
					xmlNode = nodeAnag.SelectSingleNode("Natura_giuridica");
					if (xmlNode != null)
					{
						value = xmlNode.InnerText.Trim();
						naturaGiuridica = value.To(0);
					}
					if (naturaGiuridica != 0)
					{
						dictionary.Add("NaturaGiuridica", naturaGiuridica);
					}
					value = "";
					xmlNode = nodeAnag.SelectSingleNode("Tipo_contabilita__ditta");
					if (xmlNode != null)
					{
						value = xmlNode.InnerText.Trim();
					}
					// Matching ignores case but not inner spacing: ordinaria gives 1, semplificata
					// gives 2, and anything else stores no RegimeFiscale.
					string tipoContabilita = value.ToLower();
					if (tipoContabilita == "ordinaria")
					{
						dictionary.Add("RegimeFiscale", 1);
					}
					else if (tipoContabilita == "semplificata")
					{
						dictionary.Add("RegimeFiscale", 2);
					}
					value = "";
					xmlNode = nodeAnag.SelectSingleNode("Liquidazione");
					if (xmlNode != null)
					{
						value = xmlNode.InnerText.Trim();
					}
					// The four values map to 1 through 4 in the order listed; any other text, or a
					// missing tag, stores no LiquidazioneIVA.
					string liquidazione = value.ToLower();
					if (liquidazione == "mensile")
					{
						dictionary.Add("LiquidazioneIVA", 1);
					}
					else if (liquidazione == "mensile posticipata")
					{
						dictionary.Add("LiquidazioneIVA", 2);
					}
					else if (liquidazione == "trimestrale")
					{
						dictionary.Add("LiquidazioneIVA", 3);
					}
					else if (liquidazione == "quattrimestrale")
					{
						dictionary.Add("LiquidazioneIVA", 4);
					}
					// Clients and suppliers have a single address stored in the Leg columns; every
					// other kind reads residence, legal-seat and fiscal-domicile blocks in the
					// else branch.
					if (anagTipo == AnagTipo.AnagClienti || anagTipo == AnagTipo.AnagFornitori)
					{
						xmlNode = nodeAnag.SelectSingleNode("Indirizzo__att.");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							string strada = "";
							string civico = "";
							// ParseIndirizzo takes the full address by reference and may split off
							// a street type and a house number, leaving the rest in value; each
							// part is stored only if non-empty.
							ParseIndirizzo(ref value, ref strada, ref civico);
							if (value.Length != 0)
							{
								dictionary.Add("LegVia", value);
							}
							if (strada.Length != 0)
							{
								dictionary.Add("LegStrada", strada);
							}
							if (civico.Length != 0)
							{
								dictionary.Add("LegNumeroCivico", civico);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Cap");
						if (xmlNode != null)
						{
							value = xmlNode.InnerText.Trim();
							if (value.Length != 0)
							{
								// Postal codes are left-padded with zeros to five characters, e.g.
								// 123 becomes 00123.
								dictionary.Add("LegCap", value.PadLeft(5, '0'));
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Citta___att.");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("LegComune", value);
							}
						}
					}
					else
					{
						// In each lookup chain below, ?? takes the first tag that exists; if that
						// tag is blank, later spellings are not tried and the column stays unset.
						xmlNode = nodeAnag.SelectSingleNode("Tipologia__att.") ?? nodeAnag.SelectSingleNode("Tipologia_Indirizzo") ?? nodeAnag.SelectSingleNode("Ana.Denominazione_urbanistica");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("ResStrada", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Nome_via__att.") ?? nodeAnag.SelectSingleNode("Nome_via___att.") ?? nodeAnag.SelectSingleNode("Indirizzo_di_residenza") ?? nodeAnag.SelectSingleNode("Ana.Indirizzo_DUG") ?? nodeAnag.SelectSingleNode("Indirizzo");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("ResVia", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Numero_civico__att.") ?? nodeAnag.SelectSingleNode("Numero_civico___att.") ?? nodeAnag.SelectSingleNode("Numero_Civico") ?? nodeAnag.SelectSingleNode("Ana.Civico_DUG");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("ResNumeroCivico", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Cap") ?? nodeAnag.SelectSingleNode("Cap_residenza") ?? nodeAnag.SelectSingleNode("CAP_di_residenza") ?? nodeAnag.SelectSingleNode("C.A.P._anagrafico");
						if (xmlNode != null)
						{
							value = xmlNode.InnerText.Trim();
							if (value.Length != 0)
							{
								dictionary.Add("ResCap", value.PadLeft(5, '0'));
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Cod.comune_ANAG") ?? nodeAnag.SelectSingleNode("Codice_comune_residenza") ?? nodeAnag.SelectSingleNode("Codice_comune_di_residenza");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("ResCodComune", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Localita___att.") ?? nodeAnag.SelectSingleNode("Descrizione_comune_residenza") ?? nodeAnag.SelectSingleNode("Comune_anagrafico") ?? nodeAnag.SelectSingleNode("Comune_di_residenza");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("ResComune", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Frazione__att.") ?? nodeAnag.SelectSingleNode("Frazione___att.") ?? nodeAnag.SelectSingleNode("Frazione") ?? nodeAnag.SelectSingleNode("Ana.Frazione_DUG");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("ResFrazione", value);
							}
						}
						// The legal-seat block uses the same Leg columns that clients and
						// suppliers fill, which cannot clash because the two branches exclude each
						// other.
						xmlNode = nodeAnag.SelectSingleNode("Tipologia__leg.") ?? nodeAnag.SelectSingleNode("Tipologia_Indirizzo_sede_legal");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("LegStrada", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Nome_via__leg.") ?? nodeAnag.SelectSingleNode("Nome_via___leg.") ?? nodeAnag.SelectSingleNode("Indirizzo_sede_legale");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("LegVia", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Numero_civico__leg.") ?? nodeAnag.SelectSingleNode("Numero_civico___leg.") ?? nodeAnag.SelectSingleNode("Numero_civico_sede_legale");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("LegNumeroCivico", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Cap__leg.") ?? nodeAnag.SelectSingleNode("Codice_avviamento_post_comune") ?? nodeAnag.SelectSingleNode("CAP_comune_sede_legale") ?? nodeAnag.SelectSingleNode("CAP_sede_legale");
						if (xmlNode != null)
						{
							value = xmlNode.InnerText.Trim();
							if (value.Length != 0)
							{
								dictionary.Add("LegCap", value.PadLeft(5, '0'));
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Codice_comune_sede_legale");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("LegCodComune", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Localita___leg.") ?? nodeAnag.SelectSingleNode("Descrizione_comune_sede_legale");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("LegComune", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Frazione__leg.") ?? nodeAnag.SelectSingleNode("Frazione___leg.") ?? nodeAnag.SelectSingleNode("Frazione_sede_legale");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("LegFrazione", value);
							}
						}
						// The fiscal-domicile block follows the same rules: blank text is skipped
						// and the postal code is zero-padded.
						xmlNode = nodeAnag.SelectSingleNode("Tipologia__anagr.") ?? nodeAnag.SelectSingleNode("Tipologia_Indirizzo_sede_fisca") ?? nodeAnag.SelectSingleNode("Fis.Denominazione_urbanistica");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("FiscStrada", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Nome_via__anagr.") ?? nodeAnag.SelectSingleNode("Nome_via___anagr.") ?? nodeAnag.SelectSingleNode("Indirizzo_domicilio_fiscale") ?? nodeAnag.SelectSingleNode("Fis.Indirizzo_DUG");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("FiscVia", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Numero_civico__anagr.") ?? nodeAnag.SelectSingleNode("Numero_civico___anagr.") ?? nodeAnag.SelectSingleNode("Numero_civico_domicilio_fiscal") ?? nodeAnag.SelectSingleNode("Fis.Civico_DUG");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("FiscNumeroCivico", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Cap__anagr.") ?? nodeAnag.SelectSingleNode("Codice_avvi._postale_domicilio") ?? nodeAnag.SelectSingleNode("CAP_domicilio_fiscale") ?? nodeAnag.SelectSingleNode("CAP_sede_fiscale") ?? nodeAnag.SelectSingleNode("C.A.P._fiscale");
						if (xmlNode != null)
						{
							value = xmlNode.InnerText.Trim();
							if (value.Length != 0)
							{
								dictionary.Add("FiscCap", value.PadLeft(5, '0'));
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Fis.Cod.comune") ?? nodeAnag.SelectSingleNode("Codice_comune_domicilio_fiscal");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("FiscCodComune", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Localita___anagr.") ?? nodeAnag.SelectSingleNode("Descrizione_comune_domicilio_f") ?? nodeAnag.SelectSingleNode("Fis.Comune");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("FiscComune", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Frazione__anagr.") ?? nodeAnag.SelectSingleNode("Frazione___anagr.") ?? nodeAnag.SelectSingleNode("Frazione_domicilio_fiscale") ?? nodeAnag.SelectSingleNode("Fis.Frazione_DUG");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("FiscFrazione", value);
							}
						}
					}
					// The representative block runs only when a representative code was found,
					// which the AnagPaghe, AnagRedditi and AnagMulti cases can set; clients,
					// suppliers and employees never reach it.
					if (cfRappresentante.Length != 0)
					{
						dictionary.Add("RappresentanteCodFisc", cfRappresentante);
						xmlNode = nodeAnag.SelectSingleNode("Tipologia_Indirizzo_del_rappre");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("RappresentanteStrada", value);
							}
						}
						// When the address is split, the street type found here is added as
						// RappresentanteStrada only if Tipologia_Indirizzo_del_rappre did not
						// already supply one. A house number found here is replaced by the
						// separate tag read below when that tag is filled.
						xmlNode = nodeAnag.SelectSingleNode("Indirizzo__anagr.") ?? nodeAnag.SelectSingleNode("Indirizzo_l.r.") ?? nodeAnag.SelectSingleNode("Indirizzo_residenza_del_rappre");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								string repStrada = "";
								string repCivico = "";
								ParseIndirizzo(ref value, ref repStrada, ref repCivico);
								dictionary.Add("RappresentanteIndirizzo", value);
								if (repStrada.Length != 0 && !dictionary.ContainsKey("RappresentanteStrada"))
								{
									dictionary.Add("RappresentanteStrada", repStrada);
								}
								if (repCivico.Length != 0)
								{
									dictionary.Add("RappresentanteNumeroCivico", repCivico);
								}
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Numero_civico_del_rappresentan") ?? nodeAnag.SelectSingleNode("Numero_civico_del_raprresentan");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								// The indexer, unlike Add, replaces a house number split off the
								// address above instead of throwing on the repeated key.
								dictionary["RappresentanteNumeroCivico"] = value;
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Cap__anagr._1") ?? nodeAnag.SelectSingleNode("Cap_l.r.") ?? nodeAnag.SelectSingleNode("Cod_avv_post_residenza_del_rap") ?? nodeAnag.SelectSingleNode("CAP_resid._rappresentante");
						if (xmlNode != null)
						{
							// The representative CAP is stored as found, without the zero padding
							// applied to the other postal codes.
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("RappresentanteCAP", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Comune__anagr.") ?? nodeAnag.SelectSingleNode("Citta__l.r.") ?? nodeAnag.SelectSingleNode("Comune_di_residenza_del_rappre");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("RappresentanteComune", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Frazione_del_rappresentante");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("RappresentanteFrazione", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Provincia__anagr._1") ?? nodeAnag.SelectSingleNode("Prov._l.r.") ?? nodeAnag.SelectSingleNode("Provincia_residenza_del_rappre");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("RappresentanteProvincia", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Comune_di_nascita_1") ?? nodeAnag.SelectSingleNode("comune_nascita_l.r.") ?? nodeAnag.SelectSingleNode("Comune_di_nascita_del_rapprese");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("RappresentanteNascitaComune", value);
							}
						}
						xmlNode = nodeAnag.SelectSingleNode("Codice_Prov._nasc.") ?? nodeAnag.SelectSingleNode("provincia_nascita_l.r.") ?? nodeAnag.SelectSingleNode("Provincia_di_nascita_del_rappr");
						if (xmlNode != null)
						{
							value = _trimUp(xmlNode.InnerText);
							if (value.Length != 0)
							{
								dictionary.Add("RappresentanteNascitaProvincia", value);
							}
						}
					}
					// ID is set first, then every collected key is copied to the column of the
					// same name; GetDominio runs on the complete row, and only then is it added,
					// so a throw before Add leaves no row in rsAnag.
					DataRow dataRow = rsAnag.NewRow();
					dataRow.SetValue("ID", nID);
					foreach (string key in dictionary.Keys)
					{
						dataRow[key] = dictionary[key];
					}
					GetDominio(dataRow);
					rsAnag.Add(dataRow);
				}
			}
		}
		catch (Exception x)
		{
			// Any exception, including a repeated key or an unknown column, is passed to
			// Fault.CatchAndDebug together with the last text held in value.
			Fault.CatchAndDebug(x, value);
		}
	}
}
