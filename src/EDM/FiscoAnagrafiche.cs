/*
 * Maps the FISCO_ANAGRAFICHE table as a Dizionario whose rows are FiscoAnagraficheRecord objects.
 * A filtered opening keeps only rows whose AnagraficaDisattivata flag is null or not "S". For a
 * logged-in user with intermediaries, it also keeps only rows whose CodTrasmInt appears in that
 * user's UTENTE_INTERMEDIARI entries; the Dizionario base then turns the ten filtered columns into
 * source parameters. Each record groups its columns through small view objects: Contribuente with
 * its Nascita, Residenza, SedeLeg and DomFisc parts, and Rappresentante with its Nascita part. The
 * views keep only a reference to the owning record, so every read or write lands on that record's
 * columns by name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ValroVex.Data;
using ValroVex.Threading;

namespace ValroVex.EDM {

  /// <summary>
  /// Passed as its own TDizionario argument, so the inherited typed lookups such as
  /// SelectEntryByColumn return FiscoAnagraficheRecord directly rather than the interface type.
  /// </summary>
  public sealed class FiscoAnagrafiche : Dizionario<FiscoAnagrafiche, FiscoAnagraficheRecord> {
    /// <summary>
    /// Table name handed to the Dizionario base as the source.
    /// </summary>
    public const string _TABLE_ = "FISCO_ANAGRAFICHE";

    /// <summary>
    /// Nomi delle colonne usati nei filtri
    /// </summary>
    public static class Fields {
      /// <summary>
      /// Public alias for the ContribuenteCodice column, equal to the record constant, so callers
      /// can pass it to SelectEntryByColumn or SelectEntriesByColumn. A name missing from Table
      /// makes those calls return null or an empty array.
      /// </summary>
      public const string ContribuenteCodice = FiscoAnagraficheRecord._ContribuenteCodice_;
    }

    public FiscoAnagrafiche(EDMConfig config) : base(_TABLE_, config) {
      // Rows are identified by ContribuenteCodice, the same column that Contribuente.Codice reads.
      IdColumn = FiscoAnagraficheRecord._ContribuenteCodice_;
      // These ten columns are joined by Dizionario.OnOpening when the table is opened filtered and
      // no SourceParams were set, giving "ContribuenteCodice, ContribuenteCodDitta,
      // ContribuenteDenominazione, ..." in this order. The assignment goes through the
      // _FilteredColumns setter and its _ClosedOnlyException check.
      _FilteredColumns = new[] { 
        FiscoAnagraficheRecord._ContribuenteCodice_, 
        FiscoAnagraficheRecord._ContribuenteCodDitta_, 
        FiscoAnagraficheRecord._ContribuenteDenominazione_,
        FiscoAnagraficheRecord._ContribuenteParIva_,
        FiscoAnagraficheRecord._ContribuenteCodFisc_,
        FiscoAnagraficheRecord._RappresentanteCognome_,
        FiscoAnagraficheRecord._RappresentanteNome_,
        FiscoAnagraficheRecord._CodPaghe_, 
        FiscoAnagraficheRecord._CodRedditi_,
        FiscoAnagraficheRecord._Mat_Inps_Ditta_,
      };
    }

    /// <summary>
    /// Only a filtered opening adds restrictions; an unfiltered one goes straight to the Dizionario
    /// base. The conditions are joined to m_filter before base.OnOpening, so the Dizionario step
    /// (source parameters, timer reset) and the recordset opening run with the filter already in
    /// place.
    /// </summary>
    protected override void OnOpening(TaskControl tc) {
      if(Filtered) {
        // Builds (AnagraficaDisattivata IS NULL) OR (AnagraficaDisattivata <> 'S'): the first
        // condition is added with And to the empty expression, the second with Or. A row flagged
        // "S" is left out, while rows with the flag null or set to, say, "N" stay. The separate
        // null test keeps unflagged rows, since a null column does not satisfy a plain <>
        // comparison in SQL.
        var notDeleted = new QueryExpression(null);
        notDeleted.And(new QueryCondition(null).SetColumn(FiscoAnagraficheRecord._AnagraficaDisattivata_, QueryOperator.IsNull, default(Any)));
        notDeleted.Or(new QueryCondition(null).SetColumn(FiscoAnagraficheRecord._AnagraficaDisattivata_, QueryOperator.NotEqual, "S"));
        // notDeleted goes first and is joined with And, so any filter already set on the recordset
        // must also hold.
        m_filter = QueryExpression.Concat(notDeleted, m_filter, QueryJunction.And);

        // The intermediary restriction applies only with a logged-in configuration and a user for
        // whom HasIntermediari is true. Otherwise only the deactivation condition is added.
        if(Config.IsLogin) {
          var user = Config.User;
          if(user.HasIntermediari) {
            // NOTA: Select dei soli anag che utilizzano intermediari descritti da user->ID_ANAG 
            var intermediari = QuerySelect.Simple(Query.FormatName("ID_ANAG"), Query.FormatName("UTENTE_INTERMEDIARI"), new QueryCondition(null).SetColumn("ID_UTENTE", QueryOperator.Equal, user.Id));
            // Adds CodTrasmInt IN (subquery) with And. For a user with Id 7 whose
            // UTENTE_INTERMEDIARI rows hold ID_ANAG 12 and 15, only taxpayers with CodTrasmInt 12
            // or 15 that are also not flagged "S" are loaded.
            m_filter = QueryExpression.Concat(m_filter, new QueryCondition(null).SetColumn(FiscoAnagraficheRecord._CodTrasmInt_, QueryOperator.In, intermediari), QueryJunction.And);
          }
        }
      }

      base.OnOpening(tc);
    }

  }

  /// <summary>
  /// Typed row of FISCO_ANAGRAFICHE. The constants are column names, and the scalar properties read
  /// and write them through the base GetValue and SetValue. The grouped taxpayer and representative
  /// columns are reached through the Contribuente and Rappresentante views. Implementing
  /// IDizionarioEntry lets the record be returned through the untyped IDizionario members of the
  /// base class.
  /// </summary>
  public sealed class FiscoAnagraficheRecord : EDMRecord<FiscoAnagrafiche, FiscoAnagraficheRecord>, IDizionarioEntry {
    /// <summary>
    /// Each constant's value is the column name it stands for. FiscoAnagrafiche, Fields and the
    /// view classes refer to these constants rather than to literals, so renaming a column means
    /// changing only its value here.
    /// </summary>
    public const string _ContribuenteCodice_ = "ContribuenteCodice";
    public const string _ContribuentePersonaFisica_ = "ContribuentePersonaFisica";
    public const string _ContribuenteSocCapitali_ = "ContribuenteSocCapitali";
    public const string _ContribuenteDenominazione_ = "ContribuenteDenominazione";
    public const string _ContribuenteCognome_ = "ContribuenteCognome";
    public const string _ContribuenteNome_ = "ContribuenteNome";
    public const string _ContribuenteNascitaData_ = "ContribuenteNascitaData";
    public const string _ContribuenteNascitaComune_ = "ContribuenteNascitaComune";
    public const string _ContribuenteNascitaProvincia_ = "ContribuenteNascitaProvincia";
    public const string _ContribuenteParIva_ = "ContribuenteParIva";
    public const string _ContribuenteCodFisc_ = "ContribuenteCodFisc";
    public const string _ContribuenteSesso_ = "ContribuenteSesso";
    public const string _ContribuenteResidenzaIndirizzo_ = "ContribuenteResidenzaIndirizzo";
    public const string _ContribuenteResidenzaNumCivico_ = "ContribuenteResidenzaNumCivico";
    public const string _ContribuenteResidenzaFrazione_ = "ContribuenteResidenzaFrazione";
    public const string _ContribuenteResidenzaCAP_ = "ContribuenteResidenzaCAP";
    public const string _ContribuenteResidenzaComune_ = "ContribuenteResidenzaComune";
    public const string _ContribuenteResidenzaProvincia_ = "ContribuenteResidenzaProvincia";
    public const string _ContribuenteSedeLegIndirizzo_ = "ContribuenteSedeLegIndirizzo";
    public const string _ContribuenteSedeLegNumCivico_ = "ContribuenteSedeLegNumCivico";
    public const string _ContribuenteSedeLegFrazione_ = "ContribuenteSedeLegFrazione";
    public const string _ContribuenteSedeLegCAP_ = "ContribuenteSedeLegCAP";
    public const string _ContribuenteSedeLegComune_ = "ContribuenteSedeLegComune";
    public const string _ContribuenteSedeLegProvincia_ = "ContribuenteSedeLegProvincia";
    public const string _ContribuenteDomFiscIndirizzo_ = "ContribuenteDomFiscIndirizzo";
    public const string _ContribuenteDomFiscNumCivico_ = "ContribuenteDomFiscNumCivico";
    public const string _ContribuenteDomFiscFrazione_ = "ContribuenteDomFiscFrazione";
    public const string _ContribuenteDomFiscCAP_ = "ContribuenteDomFiscCAP";
    public const string _ContribuenteDomFiscComune_ = "ContribuenteDomFiscComune";
    public const string _ContribuenteDomFiscProvincia_ = "ContribuenteDomFiscProvincia";
    public const string _ContribuenteCodDitta_ = "ContribuenteCodDitta";
    public const string _ContribuenteEMailPEC_ = "ContribuenteEMailPEC";
    public const string _ContribuenteEMailSimple_ = "ContribuenteEMailSimple";
    public const string _ContribuentePhone_ = "ContribuentePhone";
    public const string _ContribuenteFax_ = "ContribuenteFax";
    public const string _ContribuenteIBAN_ = "ContribuenteIBAN";
    public const string _CodPaghe_ = "CodPaghe";
    public const string _CodRedditi_ = "CodRedditi";
    public const string _Mat_Inps_Ditta_ = "Mat_Inps_Ditta";
    public const string _RappresentanteCognome_ = "RappresentanteCognome";
    public const string _RappresentanteNome_ = "RappresentanteNome";
    public const string _RappresentanteIndirizzo_ = "RappresentanteIndirizzo";
    public const string _RappresentanteCAP_ = "RappresentanteCAP";
    public const string _RappresentanteComune_ = "RappresentanteComune";
    public const string _RappresentanteProvincia_ = "RappresentanteProvincia";
    public const string _RappresentanteNascitaData_ = "RappresentanteNascitaData";
    public const string _RappresentanteNascitaComune_ = "RappresentanteNascitaComune";
    public const string _RappresentanteNascitaProvincia_ = "RappresentanteNascitaProvincia";
    public const string _RappresentanteCodFisc_ = "RappresentanteCodFisc";
    public const string _RappresentanteSesso_ = "RappresentanteSesso";
    /// <summary>
    /// Read by the filtered opening: only rows where this column is null or differs from "S" are
    /// loaded.
    /// </summary>
    public const string _AnagraficaDisattivata_ = "AnagraficaDisattivata";
    public const string _AnagraficaCongelata_ = "AnagraficaCongelata";
    public const string _CodConcBanca_ = "CodConcBanca";
    public const string _CodAgenziaEnt_ = "CodAgenziaEnt";
    /// <summary>
    /// Compared with IN against the ID_ANAG values of the current user's intermediaries during a
    /// filtered opening.
    /// </summary>
    public const string _CodTrasmInt_ = "CodTrasmInt";
    public const string _CodRespCons_ = "CodRespCons";
    public const string _TipoLuogoCons_ = "TipoLuogoCons";
    public const string _CodLuogo_ = "CodLuogo";
    public const string _FlagAutoResp_ = "FlagAutoResp";
    public const string _TipoContabilita_ = "TipoContabilita";
    public const string _TipoAnag_ = "TipoAnag";
    public const string _ImpegnoNumero_ = "ImpegnoNumero";
    public const string _ImpegnoData_ = "ImpegnoData";
    public const string _NumIscrCAF_ = "NumIscrCAF";
    public const string _ImpTipoSoggettoObbl_ = "ImpTipoSoggettoObbl";
    /// <summary>
    /// The last constant names the PWD_Remote column, which the PwdRemote property below exposes;
    /// it is also usable as a column name.
    /// </summary>
    public const string _PWD_Remote_ = "PWD_Remote";

    /// <summary>
    /// Both views are created here and handed this record. Their setters are private, so nothing
    /// outside the class can swap them for views over another record.
    /// </summary>
    public FiscoAnagraficheRecord() {
      Contribuente = new FiscoAnagraficheRecordContribuente(this);
      Rappresentante = new FiscoAnagraficheRecordRappresentante(this);
    }
    /// <summary>
    /// Taxpayer view created by the constructor; it holds Codice, names, contacts, birth data and
    /// the three addresses.
    /// </summary>
    public FiscoAnagraficheRecordContribuente Contribuente { get; private set; }

    public string CodPaghe {
      get { return (string)GetValue(_CodPaghe_); }
      set { SetValue(_CodPaghe_, value); }
    }

    public string CodRedditi {
      get { return (string)GetValue(_CodRedditi_); }
      set { SetValue(_CodRedditi_, value); }
    }

    public string MatInpsDitta {
      get { return (string)GetValue(_Mat_Inps_Ditta_); }
      set { SetValue(_Mat_Inps_Ditta_, value); }
    }

    /// <summary>
    /// Representative view, also created by the constructor over this same record.
    /// </summary>
    public FiscoAnagraficheRecordRappresentante Rappresentante { get; private set; }

    /// <summary>
    /// Once a value of "S" is stored, the row drops out of later filtered openings of
    /// FiscoAnagrafiche.
    /// </summary>
    public string AnagraficaDisattivata {
      get { return (string)GetValue(_AnagraficaDisattivata_); }
      set { SetValue(_AnagraficaDisattivata_, value); }
    }

    public string AnagraficaCongelata {
      get { return (string)GetValue(_AnagraficaCongelata_); }
      set { SetValue(_AnagraficaCongelata_, value); }
    }

    /// <summary>
    /// The int, bool and DateTime getters convert through Any, so a null or unconvertible value
    /// reads as the default (0, false, DateTime.MinValue) instead of throwing.
    /// </summary>
    public int CodConcBanca {
      get { return (int)GetValue(_CodConcBanca_); }
      set { SetValue(_CodConcBanca_, value); }
    }

    public int CodAgenziaEnt {
      get { return (int)GetValue(_CodAgenziaEnt_); }
      set { SetValue(_CodAgenziaEnt_, value); }
    }

    /// <summary>
    /// Its stored value decides whether a user with intermediaries sees this row in a filtered
    /// opening.
    /// </summary>
    public int CodTrasmInt {
      get { return (int)GetValue(_CodTrasmInt_); }
      set { SetValue(_CodTrasmInt_, value); }
    }

    public int CodRespCons {
      get { return (int)GetValue(_CodRespCons_); }
      set { SetValue(_CodRespCons_, value); }
    }

    public int TipoLuogoCons {
      get { return (int)GetValue(_TipoLuogoCons_); }
      set { SetValue(_TipoLuogoCons_, value); }
    }

    public int CodLuogo {
      get { return (int)GetValue(_CodLuogo_); }
      set { SetValue(_CodLuogo_, value); }
    }

    public bool FlagAutoResp {
      get { return (bool)GetValue(_FlagAutoResp_); }
      set { SetValue(_FlagAutoResp_, value); }
    }

    public string TipoContabilita {
      get { return (string)GetValue(_TipoContabilita_); }
      set { SetValue(_TipoContabilita_, value); }
    }

    public int TipoAnag {
      get { return (int)GetValue(_TipoAnag_); }
      set { SetValue(_TipoAnag_, value); }
    }

    public int ImpegnoNumero {
      get { return (int)GetValue(_ImpegnoNumero_); }
      set { SetValue(_ImpegnoNumero_, value); }
    }

    /// <summary>
    /// The cast converts through Any; a null ImpegnoData reads as DateTime.MinValue, no throw.
    /// </summary>
    public DateTime ImpegnoData {
      get { return (DateTime)GetValue(_ImpegnoData_); }
      set { SetValue(_ImpegnoData_, value); }
    }

    public string NumIscrCAF {
      get { return (string)GetValue(_NumIscrCAF_); }
      set { SetValue(_NumIscrCAF_, value); }
    }

    public int ImpTipoSoggettoObbl {
      get { return (int)GetValue(_ImpTipoSoggettoObbl_); }
      set { SetValue(_ImpTipoSoggettoObbl_, value); }
    }

    public string PwdRemote {
      get { return (string)GetValue(_PWD_Remote_); }
      set { SetValue(_PWD_Remote_, value); }
    }

    /// <summary>
    /// Explicit interface member forwarding to the inherited GetColumnsNames, so IDizionarioEntry
    /// callers get the same column list.
    /// </summary>
    string[] IDizionarioEntry.GetColumnsNames() { return GetColumnsNames(); }
  }

  /// <summary>
  /// View over the taxpayer columns of one FiscoAnagraficheRecord. It holds no values of its own:
  /// each property forwards to the record, so a change made here shows up in the record and in any
  /// other view of it.
  /// </summary>
  public sealed class FiscoAnagraficheRecordContribuente {
    /// <summary>
    /// The only state; the record it points to owns the data.
    /// </summary>
    private readonly FiscoAnagraficheRecord m_record;

    public FiscoAnagraficheRecordContribuente(FiscoAnagraficheRecord record) {
      m_record = record;

      // The four sub-views receive the record itself, not this object, so they read and write the
      // same columns directly.
      Nascita = new FiscoAnagraficheRecordContribuenteNascita(record);
      Residenza = new FiscoAnagraficheRecordContribuenteResidenza(record);
      SedeLeg = new FiscoAnagraficheRecordContribuenteSedeLeg(record);
      DomFisc = new FiscoAnagraficheRecordContribuenteDomFisc(record);
    }

    public int Codice {
      // Read-only: there is no setter, and ContribuenteCodice is the IdColumn of FiscoAnagrafiche.
      // Unlike the other getters, it uses GetValue<int> with -1 as the fallback argument.
      get { return m_record.GetValue<int>(FiscoAnagraficheRecord._ContribuenteCodice_, -1); }

    }

    public string PersonaFisica {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuentePersonaFisica_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuentePersonaFisica_, value); }
    }

    public string SocCapitali {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteSocCapitali_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteSocCapitali_, value); }
    }

    public string Denominazione {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteDenominazione_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteDenominazione_, value); }
    }

    public string Cognome {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteCognome_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteCognome_, value); }
    }

    public string Nome {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteNome_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteNome_, value); }
    }

    public FiscoAnagraficheRecordContribuenteNascita Nascita { get; private set; }

    public string ParIva {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteParIva_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteParIva_, value); }
    }

    public string CodFisc {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteCodFisc_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteCodFisc_, value); }
    }

    public string Sesso {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteSesso_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteSesso_, value); }
    }

    /// <summary>
    /// Residenza, SedeLeg and DomFisc expose the same six members over three separate column sets,
    /// told apart by prefix. For example, CAP maps to ContribuenteResidenzaCAP,
    /// ContribuenteSedeLegCAP or ContribuenteDomFiscCAP.
    /// </summary>
    public FiscoAnagraficheRecordContribuenteResidenza Residenza { get; private set; }

    public FiscoAnagraficheRecordContribuenteSedeLeg SedeLeg { get; private set; }

    public FiscoAnagraficheRecordContribuenteDomFisc DomFisc { get; private set; }

    public string CodDitta {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteCodDitta_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteCodDitta_, value); }
    }

    public string EMailPEC {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteEMailPEC_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteEMailPEC_, value); }
    }

    public string EMailSimple {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteEMailSimple_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteEMailSimple_, value); }
    }

    public string Phone {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuentePhone_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuentePhone_, value); }
    }

    public string Fax {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteFax_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteFax_, value); }
    }

    public string IBAN {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteIBAN_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteIBAN_, value); }
    }
  }

  /// <summary>
  /// Taxpayer birth data: the date, comune and province, each forwarding to its ContribuenteNascita
  /// column.
  /// </summary>
  public sealed class FiscoAnagraficheRecordContribuenteNascita {
    private readonly FiscoAnagraficheRecord m_record;

    public FiscoAnagraficheRecordContribuenteNascita(FiscoAnagraficheRecord record) { m_record = record; }

    /// <summary>
    /// Converting cast: a null birth date returns DateTime.MinValue instead of throwing.
    /// </summary>
    public DateTime Data {
      get { return (DateTime)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteNascitaData_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteNascitaData_, value); }
    }

    public string Comune {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteNascitaComune_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteNascitaComune_, value); }
    }

    public string Provincia {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteNascitaProvincia_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteNascitaProvincia_, value); }
    }
  }

  /// <summary>
  /// Residence address. When adding a member to one of the three address views, the constant it
  /// passes must carry that view's prefix, or reads and writes land on another address.
  /// </summary>
  public sealed class FiscoAnagraficheRecordContribuenteResidenza {
    private readonly FiscoAnagraficheRecord m_record;

    public FiscoAnagraficheRecordContribuenteResidenza(FiscoAnagraficheRecord record) { m_record = record; }

    public string Indirizzo {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteResidenzaIndirizzo_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteResidenzaIndirizzo_, value); }
    }

    public string NumCivico {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteResidenzaNumCivico_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteResidenzaNumCivico_, value); }
    }

    public string Frazione {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteResidenzaFrazione_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteResidenzaFrazione_, value); }
    }

    public string CAP {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteResidenzaCAP_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteResidenzaCAP_, value); }
    }

    public string Comune {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteResidenzaComune_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteResidenzaComune_, value); }
    }

    public string Provincia {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteResidenzaProvincia_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteResidenzaProvincia_, value); }
    }
  }

  /// <summary>
  /// Registered office address, backed by the ContribuenteSedeLeg columns.
  /// </summary>
  public sealed class FiscoAnagraficheRecordContribuenteSedeLeg {
    private readonly FiscoAnagraficheRecord m_record;

    public FiscoAnagraficheRecordContribuenteSedeLeg(FiscoAnagraficheRecord record) { m_record = record; }

    public string Indirizzo {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteSedeLegIndirizzo_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteSedeLegIndirizzo_, value); }
    }

    public string NumCivico {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteSedeLegNumCivico_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteSedeLegNumCivico_, value); }
    }

    public string Frazione {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteSedeLegFrazione_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteSedeLegFrazione_, value); }
    }

    public string CAP {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteSedeLegCAP_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteSedeLegCAP_, value); }
    }

    public string Comune {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteSedeLegComune_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteSedeLegComune_, value); }
    }

    public string Provincia {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteSedeLegProvincia_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteSedeLegProvincia_, value); }
    }
  }

  /// <summary>
  /// Tax domicile address, backed by the ContribuenteDomFisc columns.
  /// </summary>
  public sealed class FiscoAnagraficheRecordContribuenteDomFisc {
    private readonly FiscoAnagraficheRecord m_record;

    public FiscoAnagraficheRecordContribuenteDomFisc(FiscoAnagraficheRecord record) { m_record = record; }

    public string Indirizzo {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteDomFiscIndirizzo_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteDomFiscIndirizzo_, value); }
    }

    public string NumCivico {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteDomFiscNumCivico_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteDomFiscNumCivico_, value); }
    }

    public string Frazione {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteDomFiscFrazione_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteDomFiscFrazione_, value); }
    }

    public string CAP {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteDomFiscCAP_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteDomFiscCAP_, value); }
    }

    public string Comune {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteDomFiscComune_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteDomFiscComune_, value); }
    }

    public string Provincia {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._ContribuenteDomFiscProvincia_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._ContribuenteDomFiscProvincia_, value); }
    }
  }

  /// <summary>
  /// View over the representative columns. Its address has only Indirizzo, CAP, Comune and
  /// Provincia, without the NumCivico or Frazione that the taxpayer addresses have. Birth data sits
  /// in a separate Nascita view.
  /// </summary>
  public sealed class FiscoAnagraficheRecordRappresentante {
    private readonly FiscoAnagraficheRecord m_record;

    public FiscoAnagraficheRecordRappresentante(FiscoAnagraficheRecord record) {
      m_record = record;

      // Built over the same record, like the taxpayer's Nascita view.
      Nascita = new FiscoAnagraficheRecordRappresentanteNascita(record);
    }

    public string Cognome {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._RappresentanteCognome_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._RappresentanteCognome_, value); }
    }

    public string Nome {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._RappresentanteNome_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._RappresentanteNome_, value); }
    }

    public string Indirizzo {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._RappresentanteIndirizzo_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._RappresentanteIndirizzo_, value); }
    }

    public string CAP {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._RappresentanteCAP_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._RappresentanteCAP_, value); }
    }

    public string Comune {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._RappresentanteComune_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._RappresentanteComune_, value); }
    }

    public string Provincia {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._RappresentanteProvincia_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._RappresentanteProvincia_, value); }
    }

    public FiscoAnagraficheRecordRappresentanteNascita Nascita { get; private set; }

    public string CodFisc {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._RappresentanteCodFisc_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._RappresentanteCodFisc_, value); }
    }

    public string Sesso {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._RappresentanteSesso_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._RappresentanteSesso_, value); }
    }
  }

  /// <summary>
  /// Representative birth data; Comune and Provincia forward to the RappresentanteNascita columns
  /// of the shared record.
  /// </summary>
  public sealed class FiscoAnagraficheRecordRappresentanteNascita {
    private readonly FiscoAnagraficheRecord m_record;

    public FiscoAnagraficheRecordRappresentanteNascita(FiscoAnagraficheRecord record) { m_record = record; }

    /// <summary>
    /// Same as the taxpayer birth date, a null value reads as DateTime.MinValue.
    /// </summary>
    public DateTime Data {
      get { return (DateTime)m_record.GetValue(FiscoAnagraficheRecord._RappresentanteNascitaData_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._RappresentanteNascitaData_, value); }
    }
    public string Comune {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._RappresentanteNascitaComune_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._RappresentanteNascitaComune_, value); }
    }
    public string Provincia {
      get { return (string)m_record.GetValue(FiscoAnagraficheRecord._RappresentanteNascitaProvincia_); }
      set { m_record.SetValue(FiscoAnagraficheRecord._RappresentanteNascitaProvincia_, value); }
    }
  }
}
