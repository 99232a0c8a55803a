using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
#if WINFORM
using System.Windows.Forms;
#endif

using ValroVex;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.Threading;



namespace ValroVex.EDM
{
	internal sealed partial class AnagManager : IDisposable, IComAnagManager
	{
		public void AnagSaveInit()
		{ // prepara i recordset per il salvataggio dell'anagrafica
			m_rsAnagCore = new Anag01Anagrafica(m_cfg);
			m_rsAnagCore.Access = DataAccess.Updatable;

			m_rsAnagCore.Open("Anag_01_Anagrafica", false);
			m_rsAnagCore.BeginUpdates();

			m_rsAnagExt = new AnagAnagraficaext(m_cfg);
			m_rsAnagExt.Access = DataAccess.Updatable;

			m_rsAnagExt.Open("Anag_AnagraficaExt", false);
			m_rsAnagExt.BeginUpdates();

			m_rsAnagAtt = new AnagAttivita(m_cfg);
			m_rsAnagAtt.Access = DataAccess.Updatable;

			m_rsAnagAtt.Open("Anag_Attivita", false);
			m_rsAnagAtt.BeginUpdates();

			m_rsAnagInd = new AnagIndirizzi(m_cfg);
			m_rsAnagInd.Access = DataAccess.Updatable;

			m_rsAnagInd.Open("Anag_Indirizzi", false);
			m_rsAnagInd.BeginUpdates();

			m_rsAnagCod = new AnagProccodici(m_cfg);
			m_rsAnagCod.Access = DataAccess.Updatable;

			m_rsAnagCod.Open("Anag_ProcCodici", false);
			m_rsAnagCod.BeginUpdates();

			m_rsAnagEmail = new AnagEmail(m_cfg);
			m_rsAnagEmail.Access = DataAccess.Updatable;

			m_rsAnagEmail.Open("Anag_Email", false);
			m_rsAnagEmail.BeginUpdates();

			m_rsAnagComuni = new Anag02Comuni(m_cfg);
			// la ricerca è per ID_Catasto
			m_rsAnagComuni.IdColumn =  "ID_Catasto";
			m_rsAnagComuni.Open("Anag_02_Comuni", false);

			m_rsAnagCap = new Anag03Cap(m_cfg);
			m_rsAnagCap.Sort = "Cap";

			m_rsAnagProvince = new Anag04Province(m_cfg);
			m_rsAnagProvince.Open("Anag_04_Province", false);

			m_rsAnagRuoli = new AnagAnagruoli(m_cfg);
			m_rsAnagRuoli.Access = DataAccess.Updatable;

			m_rsAnagRuoli.Open("Anag_AnagRuoli", false);

			m_rsAnagCp = new AnagAnagcp(m_cfg);
			m_rsAnagCp.Access = DataAccess.Updatable;

			m_rsAnagCp.Open("Anag_AnagCP", false);
			m_rsAnagCp.BeginUpdates();

			m_rsCondPag = new AnagCondpagamento(m_cfg);
			m_rsCondPag.Access = DataAccess.Updatable;
			m_rsCondPag.Open("Anag_CondPagamento", false);

			m_rsCondPag.BeginUpdates();

			m_rsNatGiuridica = new AnagNaturagiuridica(m_cfg);
			m_rsNatGiuridica.Open("Anag_NaturaGiuridica", false);

			m_rsRegFisc = new AnagRegimefiscale(m_cfg);
			m_rsRegFisc.Open("Anag_RegimeFiscale", false);

			m_rsLiq = new AnagLiquidazione(m_cfg);
			m_rsLiq.Open("Anag_Liquidazione", false);


			m_rsAnagNazioni = new Anag07Nazioni(m_cfg);
			m_rsAnagNazioni.Open("Anag_07_Nazioni", false);

			Anag07NazioniRecord rowIta = m_rsAnagNazioni.SelectRowByGuid(GUID_ITA);
			if (rowIta != null)
			{
				m_nIDIta = rowIta.IDNaz;
			}

			m_rsAnagAttCod = new Recordset(m_cfg.GetDatabase(true));
			m_rsAnagAttCod.IdColumn =  "Cod_Attivita";

			m_rsAnagAttCod.Source = "select Anag_01_Anagrafica.[GUID] as GUID_Anag, " + "Anag_Attivita.[GUID] as GUID_Att, " + "Anag_Attivita.Cod_Attivita, " + "Anag_ProcCodici.GUID_Procedura, " + "Anag_ProcCodici.Codice " + "from (Anag_01_Anagrafica inner join Anag_Attivita on Anag_01_Anagrafica.[GUID] = Anag_Attivita.GUID_Anag) " + "inner join Anag_ProcCodici on Anag_01_Anagrafica.[GUID] = Anag_ProcCodici.GUID_Anag and Anag_Attivita.[GUID] = Anag_ProcCodici.GUID_Attivita";
			m_rsAnagAttCod.Open(null, false);


			m_rsAnagCpCod = new Recordset(m_cfg.GetDatabase(true));
			m_rsAnagCpCod.IdColumn =  "ID_AnagCP";
			m_rsAnagCpCod.Source = "select Anag_AnagCP.*, Anag_CondPagamento.CodCondPagamento " + "from Anag_AnagCP inner join Anag_CondPagamento on Anag_AnagCP.GUID_CondPag = Anag_CondPagamento.[GUID]";
			m_rsAnagCpCod.Open(null, false);

			if (CaptiSync)
			{
				m_dbCapti = new DatabaseSql();
				m_dbCapti.Server = m_cfg.Sql.Server;
				m_dbCapti.IntegratedSecurity = m_cfg.Sql.IntegratedSecurity;
				m_dbCapti.Name = CaptiDbName;
				m_dbCapti.User = m_cfg.Sql.User;
				m_dbCapti.Password = m_cfg.Sql.Password;
				CaptiSync = m_dbCapti.Exists();
				if (CaptiSync)
				{
					m_rsCapti = new Recordset(m_dbCapti);
					m_rsCapti.Access = DataAccess.Updatable;

					m_rsCaptiNazione = new Recordset(m_dbCapti);
					m_rsCaptiNazione.GuidColumn =  "Guid";
					m_rsCaptiNazione.Open("Stp_Paese", false);
				}
			}
		}

		internal static Guid FindNatGiu(string[] parts)
		{
			// prima prova a vedere se ci sono sigle note.
			// sono verifiche stringenti per non avere crash
			foreach (string sPart in parts)
			{
				// srl
				switch (sPart.ToLower())
				{
					case "srl":
					case "srls":
						return new Guid("{4BAC3980-E4B1-47FE-A78B-33D404362439}");
					case "spa":
						return new Guid("{765BD758-41F5-4930-9B46-E2EA941A9C22}");
					case "snc":
						return new Guid("{10960E8C-96E8-42B3-9EFD-27912F8B2BF2}");
					case "sas":
						return new Guid("{9EE382B2-47B8-48C1-BACF-C1321EF41EAA}");
					case "sdf":
						return new Guid("{C3B5DF0C-C05C-49EA-ABE0-37CC3CDF18D3}");
				}
			}

			// srl dal tedesco
			foreach (string sPart in parts)
			{
				switch (sPart.ToLower())
				{
					case "gmbh":
					case "mbh":
					// private company with limited liability = LLC
					// private limited company = Ltd
					case "kg":  // kommanditgesellschaft (public limited company - Ltd
					case "bv":  // besloten vennootschap ( = private company - LLC)
					case "sro": // spol s r o (limited)
					case "llc": // limited liability corporation (LLC)
					case "sarl":// societe a responsabilite limite
					case "kft": // korlatolt felelosegu tarsasag (Limited Liability) - LLC
					case "as":  // Amanvaralinen Tybl (anche NO) - limited company - LLC (al posto si Ltd?) 
					case "oy":  // Osakeyhtio (società in NO - diverso da Uhkyhtio che è partnership) - LLC  (al posto si Ltd?) 
					case "ltda": // Limitada - privately held company (LLC)
					case "spzoo": // limited liability company (Poland) (LLC)
					case "lda":  // sociedade por quotas - LLC (al posto si Ltd?)
					case "doo":  // societa con responsabilita limitata - Croazia and Slovenia
					case "aps":  // Anpartsselskah (Denmark)
					case "sl":   // sociedad fimitada - LLC (al posto si Ltd?)
					case "ltd":
						return new Guid("{4BAC3980-E4B1-47FE-A78B-33D404362439}");
					case "sa":   // public limited company (UK) - public partnership (more than one)
					case "ag":   // Aktiengesellschaft (or AG) (similar to GmbH) - joint stock company (similar to spa)
					case "ab":   // aktiebolag (Sweden) ( similar to SpA and AG)
					case "nv":   // naamloze vennootschap
					case "inc":
						return new Guid("{765BD758-41F5-4930-9B46-E2EA941A9C22}");
				}
			}

			return Guid.Empty;
		}

		public void ParseCFDenom(string sDenom, string sCF, ref string sCognome, ref string sNome)
		{
			var bNameFirst = false;

			// per eliminare i '***'
			char[] partSep = sDenom.Contains("*") ? new[] { '*' } : new[] { ' ' };

			if (sDenom.StartsWith("DOTT.", true, AppCore.Culture))
			{
				sDenom = sDenom.Substring(5).Trim();
			}
			if (sDenom.StartsWith("ING.", true, AppCore.Culture))
			{
				sDenom = sDenom.Substring(4).Trim();
			}
			if (sDenom.StartsWith("AVV.", true, AppCore.Culture))
			{
				sDenom = sDenom.Substring(4).Trim();
			}

			// l'array delle denominazioni
			string[] sParts = sDenom.Split(partSep, StringSplitOptions.RemoveEmptyEntries);

			// un array speculare dove vengono memorizzati gli indici dei singoli membri dopo la rotazione
			var nIdx = new int[sParts.Length];
			for (int i = 0; i < sParts.Length; i++)
			{
				nIdx[i] = i;
			}



			// questo è il ciclo dove le parti dell'array vengono allineate sfalsate di 1 posto
			// per ogni iterazione
			for (int i = 0; i < sParts.Length; i++)
			{
				var sPartsRotated = new string[sParts.Length];
				for (int j = 0; j < sParts.Length; j++)
				{
					sPartsRotated[j] = sParts[nIdx[j]];
				}

				ParseCFDenom(sParts, sPartsRotated, nIdx, sCF, ref sCognome, ref sNome, bNameFirst);
				if (sCognome.Length != 0 && sNome.Length != 0)
				{
					break;
				}

				// solo per i nomi
				bNameFirst = true;

				// ruota gli elementi dell'array nIdx
				for (int j = sParts.Length - 1; j > 0; j -= 1)
				{
					int nData = nIdx[j];
					nIdx[j] = nIdx[j - 1];
					nIdx[j - 1] = nData;
				}
			}

		}

		private void ParseCFDenom(string[] sParts, string[] sPartsRotated, int[] nIdx, string sCF, ref string sCognome, ref string sNome, bool bNameFirst)
		{

			switch (sPartsRotated.Length)
			{
				case 0:
				case 1:
					{

						// non è strano così sicuramente è un cognome o un nome oppure entrambi
						break;
					}

				case 2:
					{

						// possiamo provare a vedere se i 2 casi corrispondono al CF
						sCognome = sPartsRotated[0].Trim();
						sNome = sPartsRotated[1].Trim();
						break;
					}

				default:
					{

						// le prime 3 lettere sono consonanti del cognome
						// le alter 3 i vocali e quindi lettere del nome
						string sCCogn = sCF.Substring(0, 3);
						string sCNome = sCF.Substring(3, 3);

						int i = 0;
						int nLastCognomeIdx = 0;
						int nFirstNomeIdx = 0;

						int nLastNomeIdx = 0;

						// le lettere precedenti dei CF
						var nLtPreC = 0;
						var nLtPreN = 0;

						// indice di confronto con CF se cognome prima di nome
						var bCognomeFound = false;

						string sCodCheck, sVocali, sConsonanti;


						// loop dove viene costruito l'eventuale cognome (da sinistra)
						// i è l'indice da dove sinistra avrà inizio
						// j è l'indice fino a dove SX potrà arrivare
						for (i = 0; i < sPartsRotated.Length; i++)
						{
							nLastCognomeIdx = i;
							do
							{
								sCodCheck = "";
								sVocali = "";
								sConsonanti = "";
								for (var k = i; k <= nLastCognomeIdx; k++)
								{
									sCodCheck += sPartsRotated[k];
								}

								for (var k = 0; k < sCodCheck.Length; k++)
								{
									if ("AEIOU".Contains(sCodCheck.Substring(k, 1).ToUpper(AppCore.Culture)))
									{
										sVocali += sCodCheck[k];
									}
									else if ("ABCDEFGHIJKLMNOPQRSTUVWXYZ".Contains(sCodCheck.Substring(k, 1).ToUpper(AppCore.Culture)))
									{
										sConsonanti += sCodCheck[k];
									}
								} // per ogni lettere della stringa creata da più parole (cercando le vocali e consonanti)

								if (sConsonanti.Length > 2)
								{
									sCodCheck = sConsonanti;
								}
								else
								{
									sCodCheck = sConsonanti + sVocali;
								}

								// completa o taglia a 3 poszioni se necessario
								if (sCodCheck.Length >= 3)
								{
									sCodCheck = sCodCheck.Substring(0, 3);
								}
								else
								{
									sCodCheck = sCodCheck.PadRight(3, 'X');
								}

								nLastCognomeIdx += 1;

								// confronta con CF
								if (string.Compare(sCCogn, sCodCheck, StringComparison.OrdinalIgnoreCase) == 0)
								{
									bCognomeFound = true;
									nLtPreC = i;
									break;
								}
							} while (nLastCognomeIdx <= sPartsRotated.Length - 1);

							// se cognome è stato trovato basta
							if (bCognomeFound)
							{
								break;
							}
						} // indice i da sinistra


						// sulle parti rimanenti si cerca il nome
						nFirstNomeIdx = nLastCognomeIdx;
						var bFirstNameReachedEnd = nLastCognomeIdx > sPartsRotated.Length - 1;


						var nNomeFound = false;


						// loop da sinistra
						while (!bFirstNameReachedEnd)
						{
							for (var i2 = nLastCognomeIdx; i2 < sPartsRotated.Length; i2++)
							{
								var sCodChk = "";
								var sVocaliChk = "";
								var sConsonantiChk = "";

								for (var j2 = nFirstNomeIdx; j2 <= i2; j2++)
								{
									sCodChk += sPartsRotated[j2];
								}

								for (var j2 = 0; j2 < sCodChk.Length; j2++)
								{
									if ("AEIOU".Contains(sCodChk.Substring(j2, 1).ToUpper(AppCore.Culture)))
									{
										sVocaliChk += sCodChk[j2];
									}
									else if ("ABCDEFGHIJKLMNOPQRSTUVWXYZ".Contains(sCodChk.Substring(j2, 1).ToUpper(AppCore.Culture)))
									{
										sConsonantiChk += sCodChk[j2];
									}
								}


								switch (sConsonantiChk.Length)
								{
									case 0:
									case 1:
									case 2:
										{
											sCodChk = sConsonantiChk + sVocaliChk;
											break;
										}

									default:
										{
											if (sConsonantiChk.Length == 3)
											{
												sCodChk = sConsonantiChk;
											}
											else
											{
												sCodChk = new string(new[] { sConsonantiChk[0], sConsonantiChk[2], sConsonantiChk[3] });
											}
											break;
										}
								}



								// completa o taglia a 3 poszioni se necessario
								sCodChk = sCodChk.Length >= 3 ? sCodChk.Substring(0, 3) : sCodChk.PadRight(3, 'X');

								nLtPreN = nFirstNomeIdx;
								nLastCognomeIdx += 1;

								// confronta con CF
								if (string.Compare(sCNome, sCodChk, StringComparison.OrdinalIgnoreCase) == 0)
								{
									nNomeFound = true;
									bFirstNameReachedEnd = true;
								}

								if (!bFirstNameReachedEnd)
								{
									if (nLastCognomeIdx > sPartsRotated.Length - 1)
									{
										nFirstNomeIdx += 1;
										nLastCognomeIdx = nFirstNomeIdx;
										// trovato primo permutazione
										if (nFirstNomeIdx > sPartsRotated.Length - 1)
										{
											bFirstNameReachedEnd = true;
										}
									}
								}

								if (bFirstNameReachedEnd)
								{
									nLastNomeIdx = i2;
									break;
								}
							} // per ogni parola da sinistra
						} // loop da sinistra

						if (bNameFirst)
						{
							nLtPreC = nIdx[nLtPreC];
							nLtPreN = nIdx[nLtPreN];
							nLastCognomeIdx = nLtPreC - 1;

							if (bCognomeFound)
							{
								sCognome = "";
								for (var x = nLtPreC; x < sParts.Length; x++)
								{
									if (x > nLtPreC)
									{
										sCognome += " ";
									}
									sCognome += sParts[x].Trim();
								}
							}

							if (nNomeFound)
							{
								sNome = "";
								for (var x = nLtPreN; x <= nLastCognomeIdx; x++)
								{
									if (x > nLtPreN)
									{
										sNome += " ";
									}
									sNome += sParts[x].Trim();
								}
							}
						}
						else
						{
							if (nFirstNomeIdx != 0 && nLastNomeIdx != 0)
							{
								if (bCognomeFound)
								{
									sCognome = "";
									for (var x = nLtPreC; x < nFirstNomeIdx; x++)
									{
										if (x > nLtPreC)
										{
											sCognome += " ";
										}
										sCognome += sPartsRotated[x].Trim();
									}
								}

								if (nNomeFound)
								{
									sNome = "";
									for (var x = nFirstNomeIdx; x <= nLastNomeIdx; x++)
									{
										if (x > nFirstNomeIdx)
										{
											sNome += " ";
										}
										sNome += sPartsRotated[x].Trim();
									}

									// se rimane roba, normalmente sono + nomi
									if (nLastNomeIdx < sPartsRotated.Length - 1)
									{
										for (var x = nLastNomeIdx + 1; x < sPartsRotated.Length; x++)
										{
											sNome += " " + sPartsRotated[x].Trim();
										}
									}
								}
							}
						}
						break;
					}
			}

			if (sCognome.EndsWith("."))
			{
				sCognome = sCognome.TrimEnd(dots);
			}
			if (sNome.EndsWith("."))
			{
				sNome = sNome.TrimEnd(dots);
			}
		} // ParseCFDenom(sCF,sCognome,sNome)

		public void ParseCFNascita(string sCodFisc, ref string sGenere, ref DateTime dtNascita, ref string sCodComune)
		{
			int nYear = 0, nMonth = 0, nDay = 0;

			if (sCodFisc.Length != 16)
			{
				return;
			}

			try
			{
				using (Fault.ActionThrow())
				{
					string sCF = sCodFisc;
					// verifica se ci sono cifre omocodiche nella data
					for (int i = 0; i < nReplaceIdx.Length; i++)
					{
						if (REPLACE_CHARS.Contains(sCodFisc[nReplaceIdx[i]]))
						{
							sCF = ParseCFOmocodia(sCodFisc);
							break;
						}
					}

					// estrae l'anno di nascita
					int.TryParse(sCF.Substring(6, 2), out nYear);

					// mese di nascita
					switch (sCF[8])
					{
						case 'A': nMonth = 1; break;
						case 'B': nMonth = 2; break;
						case 'C': nMonth = 3; break;
						case 'D': nMonth = 4; break;
						case 'E': nMonth = 5; break;
						case 'H': nMonth = 6; break;
						case 'L': nMonth = 7; break;
						case 'M': nMonth = 8; break;
						case 'P': nMonth = 9; break;
						case 'R': nMonth = 10; break;
						case 'S': nMonth = 11; break;
						case 'T': nMonth = 12; break;
					}

					// giorni di nascita e genere
					int.TryParse(sCF.Substring(9, 2), out nDay);
					if (nDay < 40)
					{
						sGenere = "M";
					}
					else
					{
						sGenere = "F";
						nDay -= 40;
					}

					// codice comune
					sCodComune = sCF.Substring(11, 4);

					// creazione della data
					if (nYear != 0 && nMonth != 0 && nDay != 0)
					{
						nYear = AppCore.Culture.Calendar.ToFourDigitYear(nYear);
						for (int i = DateTime.Today.Year; nYear > i; nYear -= 100)
							;
						dtNascita = new DateTime(nYear, nMonth, nDay);
					}
				}
			}
			catch (Exception ex)
			{
				Fault.CatchAndDebug(ex, nYear, nMonth, nDay);
			}
		}

		private void AnagCliForSave(Guid guidAnag, DataRow drAnagImp)
		{
			string sSql = "";
			void _setCliFor(Guid guidAnagMain)
			{
				var GUID_RUOLO_CLI = EnumGuidAttribute.GuidOf(AnagraficaRuolo.Cliente);
				var GUID_RUOLO_FOR = EnumGuidAttribute.GuidOf(AnagraficaRuolo.Fornitore);
				var tipoAna = drAnagImp.GetValue<AnagTipo>("TipoAnagrafica");
				var guidRuoloAna = tipoAna == AnagTipo.AnagClienti ? GUID_RUOLO_CLI : GUID_RUOLO_FOR;

				sSql = string.Format("{0} = '{1}' and {2} = '{3}' and {4} = '{5}'",
					"GUID_Anag", guidAnag,
					"GUID_AnagPadre", guidAnagMain,
					"GUID_Ruolo", guidRuoloAna);
				var rowAnagRel = m_rsAnagRuoli.SelectRow(sSql);
				if (rowAnagRel == null)
				{
					rowAnagRel = m_rsAnagRuoli.NewRow();
					rowAnagRel.GUID_Anag = guidAnag;
					rowAnagRel.GUID_AnagPadre = guidAnagMain;
					rowAnagRel.GUID_Ruolo = guidRuoloAna;

					m_rsAnagRuoli.Add(rowAnagRel);
					m_rsAnagRuoli.Update();
				}

				// se è stato definito codice e descrizione di cond.pagamento li importa
				string sCodCP = (string)drAnagImp.GetValue("CodCondPagamento");
				string sCP = (string)drAnagImp.GetValue("CondPagamento");

				if (sCodCP.Length != 0 || sCP.Length != 0)
				{
					sSql = string.Format("{0} = '{1}' and {2} = '{3}'", "CodCondPagamento", sCodCP.Replace("'", "''"), "GUID_Anag", guidAnagMain);
					var rowCondPagamento = m_rsCondPag.SelectRow(sSql);
					if (rowCondPagamento != null)
					{
						// se la descrizione non corrisponde inseriscila
						if (!rowCondPagamento.CondPagamento.EqualsCase(sCP))
						{
							rowCondPagamento.CondPagamento = sCP;
							m_rsCondPag.Update();
						}
					}
					else
					{
						// inseriscilo co prop di default
						rowCondPagamento = m_rsCondPag.NewRow();
						rowCondPagamento.GUID_Anag = guidAnagMain;
						rowCondPagamento.CodCondPagamento = sCodCP;
						rowCondPagamento.CondPagamento = sCP;
						rowCondPagamento.Sistema = false;
						
						m_rsCondPag.Add(rowCondPagamento);
						m_rsCondPag.Update();
					}

					// verifica se esiste la relazione per il fornitore
					sSql = string.Format("{0} = '{1}' and {2} = '{3}' and {4} = '{5}'",
						"GUID_AnagFor", guidAnag,
						"GUID_AnagDitta", guidAnagMain,
						"CodCondPagamento", sCodCP.Replace("'", "''"));

					var dr = m_rsAnagCpCod.SelectRow(sSql);
					if (dr == null)
					{
						// il fornitore non ha il codice di condizione di pagamento
						sSql = string.Format("{0} = '{1}' and {2} = '{3}'",
							"GUID_AnagFor", guidAnag,
							"GUID_AnagDitta", guidAnagMain);
						dr = m_rsAnagCpCod.SelectRow(sSql);
						var rowAnagCP = default(AnagAnagcpRecord);
						if (dr != null)
						{
							// modifica il record (ditta+fornitore)
							sSql = string.Format("{0} = '{1}' and {2} = '{3}' ",
								"GUID_AnagFor", guidAnag,
								"GUID_AnagDitta", guidAnagMain) +
								string.Format("and {0} = '{1}'", "GUID_CondPag", dr.GetValue("GUID_CondPag"));

							rowAnagCP = m_rsAnagCp.SelectRow(sSql);
							rowAnagCP.GUID_CondPag = rowCondPagamento.GUID;
						}
						else
						{
							// inserisci il record
							rowAnagCP = m_rsAnagCp.NewRow();
							rowAnagCP.GUID_AnagFor = guidAnag;
							rowAnagCP.GUID_AnagDitta = guidAnagMain;
							rowAnagCP.GUID_CondPag = rowCondPagamento.GUID;
							m_rsAnagCp.Add(rowAnagCP);
						}

						m_rsAnagCp.Update();
						m_rsAnagCpCod.Reload();
					}
					else
					{
						// il fornitore già ce l'ha
						// modifica il record (vecchio fornitore + ditta etc. - new cond. pag)
						if (!rowCondPagamento.GUID.Equals((Guid)dr.GetValue("GUID_CondPag")))
						{
							sSql = string.Format("{0} = '{1}' and {2} = '{3}' and {4} = '{5}'",
								"GUID_AnagFor", guidAnag,
								"GUID_AnagDitta", guidAnagMain,
								"GUID_CondPag", dr.GetValue("GUID_CondPag"));

							var rowAnagCP = m_rsAnagCp.SelectRow(sSql);
							rowAnagCP.GUID_CondPag = rowCondPagamento.GUID;
							m_rsAnagCp.Update();
							m_rsAnagCpCod.Reload();
						}
					}
				}
			} // set_cliFor()

			try
			{
				using (Fault.ActionThrow())
				{
					// se la ditta ha un codice cliente/fornitore
					string imCodDitta = (string)drAnagImp.GetValue("ContribuenteCodDitta");
					if (imCodDitta.Length == 0)
					{
						// non ha il codice ditta allora abbina all'anag di TS
						sSql = string.Format("{0} = '{1}' AND {2} = '{3}'",
							"CodFisc", drAnagImp.GetValue<string>("Azie_Cod_Fisc", "").Replace("'", "''"),
							"PIva", drAnagImp.GetValue<string>("Azie_P_Iva", "").Replace("'", "''"));

						var rowAnagCore = m_rsAnagCore.SelectRow(sSql);
						if (rowAnagCore != null)
						{
							_setCliFor(rowAnagCore.GUID);
						}
					}
					else
					{
						// ha il codice della ditta (cliente)
						sSql = string.Format("{0} = '{1}' and {2} = '{3}'",
							"GUID_Procedura", EnumGuidAttribute.GuidOf(Procedure.TSMulti),
							"Codice", imCodDitta.Replace("'", "''"));

						// in Database tutte le dittte devono essere rappresentati da un solo codice.
						// in caso contrario può esserci il rischio di clienti doppi (2 rc con lo stesso controparte)
						var aRows = m_rsAnagCod.Select(sSql, null, DataViewRowState.CurrentRows);

						// aggiorna la scheda del cli/for
						if (aRows.Length == 1)
						{
							_setCliFor(aRows[0].GUID_Anag);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Fault.CatchAndDebug(ex, sSql);
			}
		} // setCliFor

		// salva i codici delle procedure se sono presenti
		// relazione: Anag-Attività-Proc_Codici
		private void AnagCodSave(Guid guidAnag, Guid guidAtt, Guid guidProc, Any oCod, bool bInactive)
		{
			// se non son presenti codici 'esce'
			if (oCod.IsDBNull)
				return;

			string sCodice = oCod.ToString().Trim();
			if (sCodice.Length == 0)
				return;

			try
			{
				using (Fault.ActionThrow())
				{
					bool bPagheRedditi = false;
					var qe = new QueryExpression(null);
					var qc = new QueryCondition(null);

					qc.SetColumn("GUID_Anag", QueryOperator.Equal, guidAnag);
					qe.And(new QueryCondition(qc));

					qc.SetColumn("GUID_Attivita", QueryOperator.Equal, guidAtt);
					qe.And(new QueryCondition(qc));

					qc.SetColumn("GUID_Procedura", QueryOperator.Equal, guidProc);
					qe.And(new QueryCondition(qc));

					// nel caso dell'anagrafica dei dip i codici sono uguale per le 2 procedure (CB,TS)
					// nel caso di paghe/red salto l'unicità del codice dato per utilizzarlo come aggiornamento su file di matricola errata
					if (guidProc != EnumGuidAttribute.GuidOf(Procedure.TSPaghe) &&
						guidProc != EnumGuidAttribute.GuidOf(Procedure.TSRedditi))
					{
						qc.SetColumn("Codice", QueryOperator.Equal, sCodice);
						qe.And(new QueryCondition(qc));
					}
					else
					{
						bPagheRedditi = true;
					}

					// se per l'anag,proc,att non esiste il codice esegui il salvataggio
					var rows = m_rsAnagCod.Select(qe.ToString(), null, DataViewRowState.CurrentRows);
					if (rows.Length == 0)
					{
						var rowCod = m_rsAnagCod.NewRow();
						rowCod.GUID_Anag = guidAnag;
						rowCod.GUID_Attivita = guidAtt;
						rowCod.GUID_Procedura = guidProc;
						rowCod.Codice = sCodice;
						rowCod.Disattivato = bInactive;

						m_rsAnagCod.Add(rowCod);
						m_rsAnagCod.Update();
					}
					else if (bPagheRedditi)
					{
						rows[0].Codice = sCodice;
						rows[0].Disattivato = bInactive;
						m_rsAnagCod.Update();
					}
				}
			}
			catch (Exception ex)
			{
				Fault.CatchAndDebug(ex, sCodice);
			}
		}

		private void AnagDipeSave(Guid guidAnag, object oMatricola, object oCodPaghe, object oFiliale, object dDal, object dAl)
		{
			try
			{
				using (Fault.ActionThrow())
				{
					// recupera se già presente l'anagrafica della ditta
					string sSql = "select Anag_01_Anagrafica.[GUID] from Anag_ProcCodici inner join Anag_01_Anagrafica on Anag_ProcCodici.GUID_Anag = Anag_01_Anagrafica.[GUID] " +
						"inner join Anag_Attivita on Anag_01_Anagrafica.[GUID] = Anag_Attivita.GUID_Anag inner join Anag_Indirizzi on Anag_01_Anagrafica.[GUID] = Anag_Indirizzi.GUID_Anag and Anag_Attivita.[GUID] = Anag_Indirizzi.GUID_Attivita " +
						string.Format("and Anag_Indirizzi.GUID_Ruolo = '{0}' ", EnumGuidAttribute.GuidOf(IndirizzoRuolo.Filiale)) +
						string.Format("where Anag_ProcCodici.Codice = '{0}' ", Convert.ToString(oCodPaghe).Replace("'", "''")) +
						string.Format("and Anag_ProcCodici.GUID_Procedura = '{0}' and Anag_Indirizzi.CodiceFiliale = {1}", EnumGuidAttribute.GuidOf(Procedure.TSPaghe), oFiliale.To<int>());

					Any oGuidDitta = m_cfg.GetDatabase(true).ExecuteScalar(sSql, DataAccess.Read, -1);

					var guidRuolo = EnumGuidAttribute.GuidOf(AnagraficaRuolo.Dipendente);

					sSql = (!oGuidDitta.IsDBNull)
					           ? string.Format("GUID_Anag = '{0}' and GUID_AnagPadre = '{1}' and GUID_Ruolo = '{2}' and DipMatricola = {3}",
					                           guidAnag, oGuidDitta, guidRuolo, oMatricola.To<int>())
					           : string.Format("GUID_Anag = '{0}' and GUID_Ruolo = '{1}' and DipMatricola = {2}", guidAnag, guidRuolo, oMatricola.To<int>());
					var rowRuoli = m_rsAnagRuoli.SelectRow(sSql);
					if(rowRuoli == null)
					{
						rowRuoli = m_rsAnagRuoli.NewRow();
						rowRuoli.GUID_Anag = guidAnag;

						if (!oGuidDitta.IsDBNull)
						{
							rowRuoli.GUID_AnagPadre = new Guid((string)oGuidDitta);
						}

						rowRuoli.GUID_Ruolo = guidRuolo;
						rowRuoli.DipMatricola = oMatricola.To<int>();
						if (!((Any)dDal).IsDBNull)
						{
							rowRuoli.Dal = dDal.To<DateTime>();
						}
						if (!((Any)dAl).IsDBNull)
						{
							rowRuoli.Al = dAl.To<DateTime>();
						}

						m_rsAnagRuoli.Add(rowRuoli);
						m_rsAnagRuoli.Update();
					}
				}
			}
			catch (Exception ex)
			{
				Fault.CatchAndDebug(ex);
			}
		}

		private void AnagEmailSave(Anag01AnagraficaRecord anag, Guid guidAnag, Any email, bool bPec)
		{
			string sEmail = email.ToString();
			bool bValidEmailtoSave = (sEmail.Length != 0 && sEmail.IsValidEMail());

			// se la mail è valida sicuramente la devo registrare ma è da verificare in
			// dove inserirla
			if (bValidEmailtoSave)
			{
				bool bEditPrimary;
				if (bPec)
				{
					bEditPrimary = !anag.EmailPEC.IsNullOrEmpty(true);
				}
				else
				{
					bEditPrimary = !anag.Email.IsNullOrEmpty(true);
				}

				if (bEditPrimary)
				{
					if (bPec)
					{
						bValidEmailtoSave = !anag.EmailPEC.Equals(sEmail);
					}
					else
					{
						bValidEmailtoSave =  !anag.Email.Equals(sEmail);
					}

					if (bValidEmailtoSave)
					{
						var rows = m_rsAnagEmail.Select(string.Format("GUID_Anag = '{0}' and Email = '{1}' and PEC = {2}", guidAnag, sEmail.Replace("'", "''"), bPec?1:0), null, DataViewRowState.CurrentRows);
						if (rows.Length == 0)
						{
							try
							{
								using (Fault.ActionThrow())
								{
									var dr = m_rsAnagEmail.NewRow();
									dr.GUID_Anag = guidAnag;
									dr.Email = sEmail;
									dr.PEC = bPec;
									m_rsAnagEmail.Add(dr);
									m_rsAnagEmail.Update();
								}
							}
							catch (Exception ex)
							{
								Fault.CatchAndDebug(ex);
							}
						}
					}
				}
				else
				{
					if (bPec)
					{
						anag.EmailPEC = email.ToString();
					}
					else
					{
						anag.Email = email.ToString();
					}
				}
			}
		}
	}
}
