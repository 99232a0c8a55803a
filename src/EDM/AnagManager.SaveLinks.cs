/*
 * Saves a record's address and role links into two record sets, m_rsAnagInd for addresses and
 * m_rsAnagRuoli for roles. Each method first looks for a matching current row and adds a new row
 * only when none is found. Address lookups are built from QueryCondition and QueryExpression
 * objects and cast to a filter string, while role lookups use a formatted filter string. Every
 * change is followed by Update() on the record set that was touched. All work runs inside
 * Fault.ActionThrow(), and any exception is handed to Fault.CatchAndDebug.
 */
using System;
using System.Linq;
using System.Data;
using ValroVex.Data;

namespace ValroVex.EDM {
	internal sealed partial class AnagManager : IDisposable, IComAnagManager {
		/// <summary>
		/// Serve per il salvataggio delle informazioni relative alla filiale di un cliente
		/// </summary>
		/// <param name="guidAnag">Guid del cliente</param>
		/// <param name="guidAtt">Guid dell'attivita del cliente</param>
		/// <param name="guidRole">Guid del ruolo del cliente</param>
		/// <param name="nCodFiliale">Codice della filiale</param>
		/// <param name="sDescFiliale">Descrizione della filiale</param>
		/// <param name="address">Indirizzo della filiale</param>
		private void AnagFilialeSave(Guid guidAnag, Guid guidAtt, Guid guidRole, int nCodFiliale, string sDescFiliale, AnagIndirizziRecord address) {
			// qcnd is reused for every column: SetColumn overwrites it and a new QueryCondition is
			// built from it before each And, giving the filter GUID_Anag AND GUID_Attivita AND
			// GUID_Ruolo AND CodiceFiliale.
			QueryCondition qcnd = new QueryCondition();
			QueryExpression qex = new QueryExpression();

			qcnd.SetColumn("GUID_Anag", QueryOperator.Equal, guidAnag);
			qex.And(new QueryCondition(qcnd));
			qcnd.SetColumn("GUID_Attivita", QueryOperator.Equal, guidAtt);
			qex.And(new QueryCondition(qcnd));
			qcnd.SetColumn("GUID_Ruolo", QueryOperator.Equal, guidRole);
			qex.And(new QueryCondition(qcnd));
			qcnd.SetColumn("CodiceFiliale", QueryOperator.Equal, nCodFiliale);
			qex.And(new QueryCondition(qcnd));
			try {
				using (Fault.ActionThrow()) {
					AnagIndirizziRecord indTrovato = null;
					AnagIndirizziRecord[] indSelected;
					// Only CurrentRows are searched, so deleted rows cannot match. If several rows
					// match, only the first one is used.
					indSelected = m_rsAnagInd.Select((string)qex, null, DataViewRowState.CurrentRows);
					if (indSelected.Length != 0) {
						indTrovato = indSelected[0];
					}
					// No branch row exists yet, so one is created. Only non-empty address fields
					// are copied, which leaves the new row's defaults in place for the others.
					// MatricolaINPS is numeric, and zero is treated as absent.
					if (indTrovato == null) {
						indTrovato = m_rsAnagInd.NewRow();
						indTrovato.GUID_Anag = guidAnag;
						indTrovato.GUID_Attivita = guidAtt;
						indTrovato.GUID_Ruolo = guidRole;
						indTrovato.CodiceFiliale = nCodFiliale;
						if (address.Strada.Length != 0) {
							indTrovato.Strada = address.Strada;
						}
						if (address.Via.Length != 0) {
							indTrovato.Via = address.Via;
						}
						if (address.NumeroCivico.Length != 0) {
							indTrovato.NumeroCivico = address.NumeroCivico;
						}
						if (address.Cap.Length != 0) {
							indTrovato.Cap = address.Cap;
						}
						if (address.Cod_Comune.Length != 0) {
							indTrovato.Cod_Comune = address.Cod_Comune;
						}
						if (address.Comune.Length != 0) {
							indTrovato.Comune = address.Comune;
						}
						if (address.Frazione.Length != 0) {
							indTrovato.Frazione = address.Frazione;
						}
						if (address.CodiceIPA.Length != 0) {
							indTrovato.CodiceIPA = address.CodiceIPA;
						}
						if (address.CodiceAOO.Length != 0) {
							indTrovato.CodiceAOO = address.CodiceAOO;
						}
						if (address.MatricolaINPS != 0) {
							indTrovato.MatricolaINPS = address.MatricolaINPS;
						}
						if (address.PosINAIL.Length != 0) {
							indTrovato.PosINAIL = address.PosINAIL;
						}
						if (sDescFiliale.Length != 0) {
							indTrovato.DenominazioneIndirizzo = sDescFiliale;
						}
						// The row is added to the set before Update, so the new row is included
						// when changes are written.
						m_rsAnagInd.Add(indTrovato);
						m_rsAnagInd.Update();
					} else if (indTrovato.DenominazioneIndirizzo.Length == 0 && sDescFiliale.Length != 0) {
						indTrovato.DenominazioneIndirizzo = sDescFiliale;
						m_rsAnagInd.Update();
					}
				}
			} catch(Exception e) {
				Fault.CatchAndDebug(e);
			}
		}

		/// <summary>
		/// Serve per salvare un indirizzo del cliente
		/// </summary>
		/// <param name="indNew">Indirizzo da salvare</param>
		private void AnagIndirizzoSave(AnagIndirizziRecord indNew, bool bEstero) {
			// The lookup always starts from the record, activity and role GUIDs. What is added
			// next depends on whether the role is one of the three base roles tested below.
			QueryCondition qcnd = new QueryCondition();
			QueryExpression qex = new QueryExpression(), qex1 = new QueryExpression();

			qcnd.SetColumn("GUID_Anag", QueryOperator.Equal, indNew.GUID_Anag);
			qex.And(new QueryCondition(qcnd));
			qcnd.SetColumn("GUID_Attivita", QueryOperator.Equal, indNew.GUID_Attivita);
			qex.And(new QueryCondition(qcnd));
			qcnd.SetColumn("GUID_Ruolo", QueryOperator.Equal, indNew.GUID_Ruolo);
			qex.And(new QueryCondition(qcnd));
			bool is_base = indNew.GUID_Ruolo == EnumGuidAttribute.GuidOf(IndirizzoRuolo.Residenza) ||
				indNew.GUID_Ruolo == EnumGuidAttribute.GuidOf(IndirizzoRuolo.SedeLegale) ||
				indNew.GUID_Ruolo == EnumGuidAttribute.GuidOf(IndirizzoRuolo.DomicilioFiscale);

			// For Residenza, SedeLegale and DomicilioFiscale the filter stays on the three GUIDs,
			// so there is one row per role. The address is saved only if at least one of six
			// fields is non-empty; Cod_Comune and DenominazioneIndirizzo do not count toward this.
			if (is_base) {
				is_base = !indNew.Strada.IsNullOrEmpty() ||
					!indNew.Via.IsNullOrEmpty() ||
					!indNew.NumeroCivico.IsNullOrEmpty() ||
					!indNew.Cap.IsNullOrEmpty() ||
					!indNew.Comune.IsNullOrEmpty() ||
					!indNew.Frazione.IsNullOrEmpty();
			} else {
				// For other roles, each non-empty field adds a "(field = value OR field IS NULL)"
				// term. For example, Via "Roma" and Cap "00100" add (Via='Roma' OR Via IS NULL)
				// AND (Cap='00100' OR Cap IS NULL), so a stored row with the same values or with
				// gaps still matches.
				if (!indNew.Strada.IsNullOrEmpty()) {
					// qex1 is cleared and reused for each field, and a new QueryExpression is
					// built from it before it is ANDed into qex.
					qex1.Clear();
					qcnd.SetColumn("Strada", QueryOperator.Equal, indNew.Strada);
					qex1.Or(new QueryCondition(qcnd));
					qcnd.SetColumn("Strada", QueryOperator.IsNull);
					qex1.Or(new QueryCondition(qcnd));
					qex.And(new QueryExpression(qex1));
				}

				if (!indNew.Via.IsNullOrEmpty()) {
					qex1.Clear();
					qcnd.SetColumn("Via", QueryOperator.Equal, indNew.Via);
					qex1.Or(new QueryCondition(qcnd));
					qcnd.SetColumn("Via", QueryOperator.IsNull);
					qex1.Or(new QueryCondition(qcnd));
					qex.And(new QueryExpression(qex1));
				}

				if (!indNew.NumeroCivico.IsNullOrEmpty()) {
					qex1.Clear();
					qcnd.SetColumn("NumeroCivico", QueryOperator.Equal, indNew.NumeroCivico);
					qex1.Or(new QueryCondition(qcnd));
					qcnd.SetColumn("NumeroCivico", QueryOperator.IsNull);
					qex1.Or(new QueryCondition(qcnd));
					qex.And(new QueryExpression(qex1));
				}

				if (!indNew.Cap.IsNullOrEmpty()) {
					qex1.Clear();
					qcnd.SetColumn("Cap", QueryOperator.Equal, indNew.Cap);
					qex1.Or(new QueryCondition(qcnd));
					qcnd.SetColumn("Cap", QueryOperator.IsNull);
					qex1.Or(new QueryCondition(qcnd));
					qex.And(new QueryExpression(qex1));
				}

				if (!indNew.Comune.IsNullOrEmpty()) {
					qex1.Clear();
					qcnd.SetColumn("Comune", QueryOperator.Equal, indNew.Comune);
					qex1.Or(new QueryCondition(qcnd));
					qcnd.SetColumn("Comune", QueryOperator.IsNull);
					qex1.Or(new QueryCondition(qcnd));
					qex.And(new QueryExpression(qex1));
				}

				if (!indNew.Frazione.IsNullOrEmpty()) {
					qex1.Clear();
					qcnd.SetColumn("Frazione", QueryOperator.Equal, indNew.Frazione);
					qex1.Or(new QueryCondition(qcnd));
					qcnd.SetColumn("Frazione", QueryOperator.IsNull);
					qex1.Or(new QueryCondition(qcnd));
					qex.And(new QueryExpression(qex1));
				}

				is_base = qex.Count != 0;
			}

			if (is_base) {
				try {
					using (Fault.ActionThrow()) {
						AnagIndirizziRecord[] indSelected;
						indSelected = m_rsAnagInd.Select((string)qex, null, DataViewRowState.CurrentRows);
						// When no row matches, a new row is created with the three GUIDs and only
						// the non-empty fields of indNew.
						if (indSelected.Length == 0) {
							AnagIndirizziRecord indTrovato = m_rsAnagInd.NewRow();
							indTrovato.GUID_Anag = indNew.GUID_Anag;
							indTrovato.GUID_Attivita = indNew.GUID_Attivita;
							indTrovato.GUID_Ruolo = indNew.GUID_Ruolo;
							if (!indNew.Strada.IsNullOrEmpty()) {
								indTrovato.Strada = indNew.Strada;
							}
							if (!indNew.Via.IsNullOrEmpty()) {
								indTrovato.Via = indNew.Via;
							}
							if (!indNew.NumeroCivico.IsNullOrEmpty()) {
								indTrovato.NumeroCivico = indNew.NumeroCivico;
							}
							if (!indNew.Cap.IsNullOrEmpty()) {
								indTrovato.Cap = indNew.Cap;
							}
							if (!indNew.Cod_Comune.IsNullOrEmpty()) {
								indTrovato.Cod_Comune = indNew.Cod_Comune;
							}
							if (!indNew.Comune.IsNullOrEmpty()) {
								indTrovato.Comune = indNew.Comune;
							}
							if (!indNew.Frazione.IsNullOrEmpty()) {
								indTrovato.Frazione = indNew.Frazione;
							}
							if (!indNew.DenominazioneIndirizzo.IsNullOrEmpty()) {
								indTrovato.DenominazioneIndirizzo = indNew.DenominazioneIndirizzo;
							}
							m_rsAnagInd.Add(indTrovato);
							m_rsAnagInd.Update();
						} else {
							//modifica
							m_rsAnagInd.Row = indSelected[0];
							// A matched row is overwritten field by field with the values from
							// indNew, including empty or null ones. A value missing from indNew
							// therefore replaces the stored value.
							m_rsAnagInd.Row.Strada = indNew.Strada;
							m_rsAnagInd.Row.Via = indNew.Via;
							m_rsAnagInd.Row.NumeroCivico = indNew.NumeroCivico;
							m_rsAnagInd.Row.Cap = indNew.Cap;
							// Cod_Comune is the exception: it is written only if the stored code
							// is empty, the address is not foreign (bEstero false), and indNew
							// carries a code.
							if (m_rsAnagInd.Row.Cod_Comune.Length == 0 && !bEstero && indNew.Cod_Comune.Length != 0) {
								m_rsAnagInd.Row.Cod_Comune = indNew.Cod_Comune;
							}
							m_rsAnagInd.Row.Comune = indNew.Comune;
							m_rsAnagInd.Row.Frazione = indNew.Frazione;
							m_rsAnagInd.Row.DenominazioneIndirizzo = indNew.DenominazioneIndirizzo;
							// Because GUID_Ruolo was part of the lookup, this writes back the
							// value the matched row already has.
							m_rsAnagInd.Row.GUID_Ruolo = indNew.GUID_Ruolo;
							m_rsAnagInd.Update();
						}
					}
				} catch(Exception e) {
					Fault.CatchAndDebug(e);
				}
			}
		}

		/// <summary>
		/// Serve per salvare il rappresentante legale dell'azienda
		/// </summary>
		/// <param name="guidAnag"></param>
		/// <param name="guidRapp"></param>
		private void AnagRappSave(Guid guidAnag, Guid guidRapp) {
			try {
				using (Fault.ActionThrow()) {
					// The legal representative is tracked as one role row per parent record. It is
					// looked up by GUID_AnagPadre and the RappLegale role GUID.
					Guid guidAnagRole = EnumGuidAttribute.GuidOf(AnagraficaRuolo.RappLegale);
					AnagAnagruoliRecord anagRuolo = m_rsAnagRuoli.SelectRow(
						string.Format("GUID_AnagPadre = '{0}' and GUID_Ruolo = '{1}'", guidAnag, guidAnagRole)
					);

					if (anagRuolo == null) {
						anagRuolo = m_rsAnagRuoli.NewRow();
						anagRuolo.GUID_AnagPadre = guidAnag;
						anagRuolo.GUID_Ruolo = guidAnagRole;
					}
					// Whether the row was found or just created, GUID_Anag is pointed at guidRapp,
					// so a new call replaces the previous representative instead of adding another
					// row.
					anagRuolo.GUID_Anag = guidRapp;

					// Detached marks a row created by NewRow and not yet in the set. Only such
					// rows are added; found rows are just updated.
					if (anagRuolo.Row.RowState == DataRowState.Detached) {
						m_rsAnagRuoli.Add(anagRuolo);
					}
					m_rsAnagRuoli.Update();
				}
			} catch(Exception e) {
				Fault.CatchAndDebug(e);
			}
		}

		/// <summary>
		/// Serve per salvare un ruolo dell'anagrafica; un ruolo gi&agrave; presente non viene duplicato
		/// </summary>
		/// <param name="guidAnag">Guid dell'anagrafica</param>
		/// <param name="guidRuolo">Guid del ruolo</param>
		private void AnagRuoloSave(Guid guidAnag, Guid guidRuolo) {
			try {
				using (Fault.ActionThrow()) {
					// The lookup is by GUID_Anag and role. A row is inserted only when none
					// exists, so repeated calls create no duplicates, and an existing row triggers
					// no Update.
					AnagAnagruoliRecord anagRuolo = m_rsAnagRuoli.SelectRow(
						string.Format("GUID_Anag = '{0}' and GUID_Ruolo = '{1}'", guidAnag, guidRuolo)
					);

					if (anagRuolo == null) {
						anagRuolo = m_rsAnagRuoli.NewRow();
						anagRuolo.GUID_Anag = guidAnag;
						anagRuolo.GUID_Ruolo = guidRuolo;
						m_rsAnagRuoli.Add(anagRuolo);
						m_rsAnagRuoli.Update();
					}
				}
			} catch(Exception e) {
				Fault.CatchAndDebug(e);
			}
		}
	}
}
