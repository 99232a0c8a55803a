/*
 * Exposes the AIPA_* columns of a UtentiRecord as typed anagraphic and AgID properties. It reads
 * and writes straight through the owning record's GetValue and SetValue, so it holds no data of
 * its own and every change lands in the parent row. Explicit IAuthUserAnagrafica members give
 * read-only aliases for the fiscal code, the residence fields and the parent's EMail under the
 * interface's shorter names. Getters unbox directly with no default, so bool and DateTime
 * properties need the column to hold a value of that type.
 */
using System;
using ValroVex.DB;
using ValroVex.Data;
using ValroVex.Security;

namespace ValroVex.EDM
{
  public sealed class UtentiRecordCNIPA : IAuthUserAnagrafica, IAuthUserAgID
  {
    /// <summary>
    /// The owning row; UtentiRecord creates one wrapper per instance, passing itself, so both share
    /// the same values.
    /// </summary>
    private readonly UtentiRecord m_record;

    #region Initialization
    public UtentiRecordCNIPA(UtentiRecord record) { m_record = record; }
    #endregion
    #region Properties

    public string Cognome
    {
      get { return (string)m_record.GetValue(UtentiRecord._AIPA_COGNOME_); }
      set { m_record.SetValue(UtentiRecord._AIPA_COGNOME_, value); }
    }

    public string Nome
    {
      get { return (string)m_record.GetValue(UtentiRecord._AIPA_NOME_); }
      set { m_record.SetValue(UtentiRecord._AIPA_NOME_, value); }
    }

    public string CodFiscale
    {
      get { return (string)m_record.GetValue(UtentiRecord._AIPA_COD_FISCALE_); }
      set { m_record.SetValue(UtentiRecord._AIPA_COD_FISCALE_, value); }
    }

    /// <summary>
    /// Read-only through the interface; changes go through CodFiscale.
    /// </summary>
    string IAuthUserAnagrafica.CodFisc
    {
      get { return CodFiscale; }
    }

    public DateTime DataNascita
    {
      // No default is applied here, unlike UtentiRecord.Id, which uses GetValue<T> with a
      // fallback.
      get { return (DateTime)m_record.GetValue(UtentiRecord._AIPA_DATA_NASCITA_); }
      set { m_record.SetValue(UtentiRecord._AIPA_DATA_NASCITA_, value); }
    }

    public string LocalitaNascita
    {
      get { return (string)m_record.GetValue(UtentiRecord._AIPA_LOCALITA_NASCITA_); }
      set { m_record.SetValue(UtentiRecord._AIPA_LOCALITA_NASCITA_, value); }
    }

    public string ProvNascita
    {
      get { return (string)m_record.GetValue(UtentiRecord._AIPA_PROV_NASCITA_); }
      set { m_record.SetValue(UtentiRecord._AIPA_PROV_NASCITA_, value); }
    }

    public string StatoNascita
    {
      get { return (string)m_record.GetValue(UtentiRecord._AIPA_STATO_NASCITA_); }
      set { m_record.SetValue(UtentiRecord._AIPA_STATO_NASCITA_, value); }
    }

    public string LocalitaResidenza
    {
      get { return (string)m_record.GetValue(UtentiRecord._AIPA_LOCALITA_RESIDENZA_); }
      set { m_record.SetValue(UtentiRecord._AIPA_LOCALITA_RESIDENZA_, value); }
    }

    /// <summary>
    /// The interface's Localita, Indirizzo, Provincia and Cap all map to residence fields, not
    /// birth fields.
    /// </summary>
    string IAuthUserAnagrafica.Localita
    {
      get { return LocalitaResidenza; }
    }

    public string IndirizzoResidenza
    {
      get { return (string)m_record.GetValue(UtentiRecord._AIPA_INDIRIZZO_RESIDENZA_); }
      set { m_record.SetValue(UtentiRecord._AIPA_INDIRIZZO_RESIDENZA_, value); }
    }

    string IAuthUserAnagrafica.Indirizzo
    {
      get { return IndirizzoResidenza; }
    }

    public string ProvResidenza
    {
      get { return (string)m_record.GetValue(UtentiRecord._AIPA_PROV_RESIDENZA_); }
      set { m_record.SetValue(UtentiRecord._AIPA_PROV_RESIDENZA_, value); }
    }

    string IAuthUserAnagrafica.Provincia
    {
      get { return ProvResidenza; }
    }

    public string CapResidenza
    {
      get { return (string)m_record.GetValue(UtentiRecord._AIPA_CAP_RESIDENZA_); }
      set { m_record.SetValue(UtentiRecord._AIPA_CAP_RESIDENZA_, value); }
    }

    string IAuthUserAnagrafica.Cap
    {
      get { return CapResidenza; }
    }

    /// <summary>
    /// Not an AIPA column: it reads the parent record's EMAIL column through UtentiRecord.EMail.
    /// </summary>
    string IAuthUserAnagrafica.Email
    {
      get { return m_record.EMail; }
    }

    public bool Responsabile
    {
      get { return (bool)m_record.GetValue(UtentiRecord._AIPA_RESPONSABILE_); }
      set { m_record.SetValue(UtentiRecord._AIPA_RESPONSABILE_, value); }
    }

    public string IncaricoAziendale
    {
      get { return (string)m_record.GetValue(UtentiRecord._AIPA_INCARICO_AZIENDALE_); }
      set { m_record.SetValue(UtentiRecord._AIPA_INCARICO_AZIENDALE_, value); }
    }

    public DateTime InizioIncarico
    {
      get { return (DateTime)m_record.GetValue(UtentiRecord._AIPA_INIZIO_INCARICO_); }
      set { m_record.SetValue(UtentiRecord._AIPA_INIZIO_INCARICO_, value); }
    }

    /// <summary>
    /// Stored as given; nothing here checks it against InizioIncarico.
    /// </summary>
    public DateTime FineIncarico
    {
      get { return (DateTime)m_record.GetValue(UtentiRecord._AIPA_FINE_INCARICO_); }
      set { m_record.SetValue(UtentiRecord._AIPA_FINE_INCARICO_, value); }
    }

    public bool FirmaQAbile
    {
      get { return (bool)m_record.GetValue(UtentiRecord._AIPA_FIRMA_Q_ABILE_); }
      set { m_record.SetValue(UtentiRecord._AIPA_FIRMA_Q_ABILE_, value); }
    }

    public bool FirmaSAbile
    {
      get { return (bool)m_record.GetValue(UtentiRecord._AIPA_FIRMA_S_ABILE_); }
      set { m_record.SetValue(UtentiRecord._AIPA_FIRMA_S_ABILE_, value); }
    }

    public string Organizzazione
    {
      get { return (string)m_record.GetValue(UtentiRecord._AIPA_ORGANIZZAZIONE_); }
      set { m_record.SetValue(UtentiRecord._AIPA_ORGANIZZAZIONE_, value); }
    }

    public string CertStore
    {
      get { return (string)m_record.GetValue(UtentiRecord._AIPA_CERT_STORE_); }
      set { m_record.SetValue(UtentiRecord._AIPA_CERT_STORE_, value); }
    }

    public string CertQDefault
    {
      get { return (string)m_record.GetValue(UtentiRecord._AIPA_CERT_Q_DEFAULT_); }
      set { m_record.SetValue(UtentiRecord._AIPA_CERT_Q_DEFAULT_, value); }
    }

    public string CertSDefault
    {
      get { return (string)m_record.GetValue(UtentiRecord._AIPA_CERT_S_DEFAULT_); }
      set { m_record.SetValue(UtentiRecord._AIPA_CERT_S_DEFAULT_, value); }
    }

    public bool SysInfoOk
    {
      get { return (bool)m_record.GetValue(UtentiRecord._AIPA_SYS_INFO_OK_); }
      set { m_record.SetValue(UtentiRecord._AIPA_SYS_INFO_OK_, value); }
    }
    #endregion
  }
}
