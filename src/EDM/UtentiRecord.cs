/*
 * A row of the users table that is also the authenticated user itself. Column-name constants map
 * properties to fields. Identity features with no column here (GUIDs, expiry, lockout, login
 * retries, TSID) answer fixed values or ignore assignments, and anagraphic and AgID data is
 * exposed through a UtentiRecordCNIPA wrapper over the same row. Permission, group and archive
 * queries open Permessi, Aree, Gruppi or Utenti recordsets on Config, scan them sequentially and
 * return ItemData trees. The COM interface members forward to base-class helpers. Writes go
 * through OnUpdate, which reloads the row by name and copies values, and OnAddArchivioPermissions,
 * which links archives to permission sets.
 */
using System;
using System.Collections.Generic;
using ValroVex.DB;
using ValroVex.Data;
using ValroVex.Security;
using ValroVex.Threading;

namespace ValroVex.EDM
{
  using ValroVex.Security;

  public sealed class UtentiRecord : AuthUser<Utenti, UtentiRecord>, IAuthUser, IComAuthUser
  {
    #region Database properties
    public const string _ID_UTENTE_ = "ID_UTENTE";
    public const string _SYS_WEB_ = "SYS_WEB";
    public const string _UTENTE_ = "UTENTE";
    public const string _UTENTE_COMPLETO_ = "UTENTE_COMPLETO";
    public const string _PASSWORD_ = "PASSWORD";
    public const string _ADMIN_ = "ADMIN";
    public const string _SICUREZZA_ = "SICUREZZA";
    public const string _SECRET_KEY_ = "SECRET_KEY";
    public const string _SYS_LASTVIEWUPD_ = "SYS_LASTVIEWUPD";

    public const string _AIPA_COGNOME_ = "AIPA_COGNOME";
    public const string _AIPA_NOME_ = "AIPA_NOME";
    public const string _AIPA_COD_FISCALE_ = "AIPA_COD_FISCALE";
    public const string _AIPA_DATA_NASCITA_ = "AIPA_DATA_NASCITA";
    public const string _AIPA_LOCALITA_NASCITA_ = "AIPA_LOCALITA_NASCITA";
    public const string _AIPA_PROV_NASCITA_ = "AIPA_PROV_NASCITA";
    public const string _AIPA_STATO_NASCITA_ = "AIPA_STATO_NASCITA";
    public const string _AIPA_LOCALITA_RESIDENZA_ = "AIPA_LOCALITA_RESIDENZA";
    public const string _AIPA_INDIRIZZO_RESIDENZA_ = "AIPA_INDIRIZZO_RESIDENZA";
    public const string _AIPA_PROV_RESIDENZA_ = "AIPA_PROV_RESIDENZA";
    public const string _AIPA_CAP_RESIDENZA_ = "AIPA_CAP_RESIDENZA";
    public const string _AIPA_RESPONSABILE_ = "AIPA_RESPONSABILE";
    public const string _AIPA_INCARICO_AZIENDALE_ = "AIPA_INCARICO_AZIENDALE";
    public const string _AIPA_INIZIO_INCARICO_ = "AIPA_INIZIO_INCARICO";
    public const string _AIPA_FINE_INCARICO_ = "AIPA_FINE_INCARICO";
    public const string _AIPA_FIRMA_Q_ABILE_ = "AIPA_FIRMA_Q_ABILE";
    public const string _AIPA_FIRMA_S_ABILE_ = "AIPA_FIRMA_S_ABILE";
    public const string _AIPA_ORGANIZZAZIONE_ = "AIPA_ORGANIZZAZIONE";
    public const string _AIPA_CERT_STORE_ = "AIPA_CERT_STORE";
    public const string _AIPA_CERT_Q_DEFAULT_ = "AIPA_CERT_Q_DEFAULT";
    public const string _AIPA_CERT_S_DEFAULT_ = "AIPA_CERT_S_DEFAULT";
    public const string _AIPA_SYS_INFO_OK_ = "AIPA_SYS_INFO_OK";

    public const string _EMAIL_ = "EMAIL";
    #endregion

    #region Initialization
    /// <summary>
    /// CNIPA receives this record, so its property reads and writes go to this same row; the
    /// inherited m_user is pointed at the record itself.
    /// </summary>
    public UtentiRecord()
    {
      CNIPA = new UtentiRecordCNIPA(this);
      m_user = this;
    }
    #endregion
    #region Properties

    public int Id
    {
      // Yields -1 when the column has no value, for example on a row not yet saved, instead of
      // throwing like the cast-based getters below.
      get { return GetValue<int>(_ID_UTENTE_, -1); }
    }

    /// <summary>
    /// This and the following explicit interface members return constants or ignore assignments.
    /// Callers therefore see a user that is always enabled, never expired, suspended or locked,
    /// with empty GUIDs and no TSID link.
    /// </summary>
    Guid IAuthUser.Guid
    {
      get { return Guid.Empty; }
    }

    string IComAuthUser.Guid
    {
      get { return ""; }
    }

    string IComAuthUser.GuidAnag
    {
      get { return ""; }
    }

    bool IAuthUser.Enabled
    {
      get { return true; }
      set { /* no-op */ }
    }

    public bool WebEnabled
    {
      // Unboxing cast with no default, so the column must hold a bool; Id and SecretKey use
      // GetValue<T> with a fallback instead.
      get { return (bool)GetValue(_SYS_WEB_); }
      set { SetValue(_SYS_WEB_, value); }
    }

    public string Name
    {
      get { return (string)GetValue(_UTENTE_); }
      set { SetValue(_UTENTE_, value); }
    }

    public string FullName
    {
      get { return (string)GetValue(_UTENTE_COMPLETO_); }
      set { SetValue(_UTENTE_COMPLETO_, value); }
    }

    public string Password
    {
      get { return (string)GetValue(_PASSWORD_); }
    }

    public override bool CheckPassword(string password)
    {
      // Compares with the stored column value as written by OnSetPassword, which stores the string
      // it receives unchanged.
      return password.EqualsCase(Password);
    }

    protected override void OnSetPassword(string password)
    {
      SetValue(_PASSWORD_, password);
    }

    /// <summary> Solo se l'utente deve cambiare password </summary>
    bool IAuthUser.PasswordExpire
    {
      get { return false; }
    }

    DateTime IAuthUser.PasswordTime
    {
      get { return DateTime.MinValue; }
    }

    bool IAuthUser.IsPasswordExpired
    {
      get { return false; }
    }

    int IAuthUser.LoginRetries
    {
      get { return 0; }
      set { /* no-op */ }
    }

    /** Datetime di utente bloccato fino a
      * @retval Null sblocca l'utente
      */
    Any IAuthUser.LockedUntil
    {
      get { return Any.Null; }
      set { /* no-op */ }
    }

    bool IAuthUser.IsSupended
    {
      get { return false; }
    }

    public bool IsAdmin
    {
      get { return (bool)GetValue(_ADMIN_); }
      set { SetValue(_ADMIN_, value); }
    }

    public bool IsSU
    {
      // True when the user name equals "ADMIN" ignoring case; it reuses the column-name constant
      // as the name to match and is independent of the IsAdmin flag.
      get { return Name.EqualsNoCase(_ADMIN_); }
    }

    DateTime IAuthUser.LoginTime
    {
      // Reports today's date at midnight rather than a recorded login time; the setter discards
      // the value.
      get { return DateTime.Today; }
      set { /* no-op */ }
    }

    bool IAuthUser.IsExpired
    {
      get { return false; }
    }

    public int SecurityLevel
    {
      get { return (int)GetValue(_SICUREZZA_); }
      set { SetValue(_SICUREZZA_, value); }
    }

    public int SecretKey
    {
      // Falls back to SecretLev.Tutte when the column is empty.
      get { return GetValue<int>(_SECRET_KEY_, SecretLev.Tutte); }
      set { SetValue(_SECRET_KEY_, value); }
    }

    public DateTime EditTime
    {
      get { return (DateTime)GetValue(_SYS_LASTVIEWUPD_); }
      set { SetValue(_SYS_LASTVIEWUPD_, value); }
    }

    public UtentiRecordCNIPA CNIPA { get; }

    public string EMail
    {
      get { return (string)GetValue(_EMAIL_); }
      set { SetValue(_EMAIL_, value); }
    }

    bool IAuthUser.IsTsidLinked
    {
      get { return false; }
    }

    ITsid IAuthUser.Tsid
    {
      get { return null; }
    }

    bool IAuthUser.IsTsid
    {
      get { return false; }
    }

    bool IComAuthUser.IsTsid
    {
      get { return false; }
    }
    #endregion
    #region Methods

    bool IAuthUser.LinkTsid(ITsid tsid, bool check)
    {
      return false;
    }

    bool IAuthUser.UnlinkTsid()
    {
      return false;
    }
    #endregion
    #region Record protected methods

    IAuthUserAnagrafica IAuthUser.Anagrafica
    {
      get { return CNIPA; }
    }

    IAuthUserAnagrafica IComAuthUser.Anagrafica
    {
      get { return CNIPA; }
    }

    IAuthUserAgID IAuthUser.AgID
    {
      get { return CNIPA; }
    }

    IAuthUserAgID IComAuthUser.AgID
    {
      get { return CNIPA; }
    }

    /// <summary>
    /// Works on a separate updatable Utenti opened in the given config. The lookup uses the current
    /// Name, so a record whose Name was changed is matched by its new name. Throws UserNotFound
    /// when no row matches, then copies this record's values over the found row and saves it.
    /// </summary>
    protected override void OnUpdate(EDMConfig config)
    {
      using (var utenti = new Utenti(config))
      {
        utenti.Access = DataAccess.Updatable;
        utenti.OpenRowByName(Name);
        if (utenti.IsEmpty)
          throw new AuthException(AuthExceptionCode.UserNotFound);
        CopyValuesTo(utenti.Row);
        utenti.Update();
      }
    }

    /// <summary>
    /// For any type other than Archivi this returns null. Otherwise it builds the area tree from
    /// Aree sorted by AREA, then walks the user's permission rows once and hangs each permitted
    /// archive under its area.
    /// </summary>
    protected override IItemData OnObjects<TPerms>(AuthType type, TPerms perms)
    {
      // Prima aggiungo le aree, poi le DB sfruttando il fatto che i permessi sono ordinati secondo l'area padre del DB
      // Le aree che non contengono DB vengono eliminate automaticamente dal sort()
      if (type != AuthType.Archivi)
        return null;
      using (var aree = new Aree(Config))
      using (var dbperms = new Permessi(Config))
      {
        aree.Sort = "AREA";
        aree.Open();
        dbperms.Sequential = true;
        dbperms.Open(Permessi.JointOpen(this));

        //Quando entro come ADMIN i permessi sono vuoti per cui li faccio tutti
        var items = aree.ToTree();
        // A zero perms value disables filtering, so every archive reachable through the user's
        // permission rows is included.
        bool any = perms.IsZeroFlag();
        while (dbperms.MoveNext())
        {
          var rec = dbperms.Row;
          // I permessi sono ordinati per GUID_Area, SYS_SERIALE annidati, quindi dovrei poter scandire
          // una sola volta senza rifare tutto il cammino dalla radice e verificare solo Branch o Leaf in base alla profondità
          // N.B.: Aree e DB possono avere lo stesso seriale!!!

          // Filtro se ho richiesto con permessi specifici o tutte le voci
          if (any || EnumExtensions.TestFlags(rec.ToNewPermissions().To<TPerms>(), perms, EnumFlag.All))
          {
            string seriaDb = (string)rec.GetValue("SYS_SERIALE");
            // An archive reached through several permission rows is added once; the Leaf option
            // keeps an area that shares the same serial from counting as a match.
            if (!items.Contains(seriaDb, ItemDataOptions.Leaf | ItemDataOptions.Nested))
            {
              // Archives whose area is not in the tree go under the root.
              var area = items.Find(rec.GetValue("GUID_Area"), ItemDataOptions.Branch | ItemDataOptions.Nested) ?? items;
              area.Add(seriaDb, (string)rec.GetValue("ARCHIVIO"));
            }
          }
        }

        // Areas left without any archive are dropped before the tree is returned.
        DbElenco.RemoveEmptyAree(items);
        return items;
      }
    }

    /// <summary>
    /// Non-archive types get every flag set. For an archive, the result is the bitwise OR of all
    /// the user's permission rows for that serial; for example, rows 0b0011 and 0b0100 give 0b0111,
    /// and no rows give 0.
    /// </summary>
    protected override TPerms OnPermissions<TPerms>(AuthType type, Any value)
    {
      if (type != AuthType.Archivi)
        return EnumExtensions.AllFlagsValue<TPerms>();
      string seriale = (string)value;
      uint result = 0;
      using (var dbperms = new Permessi(Config))
      {
        dbperms.Sequential = true;
        dbperms.Open(Permessi.JointOpen(this, seriale));
        while (dbperms.MoveNext())
          result |= (uint)dbperms.Row.ToNewPermissions();
        return result.To<TPerms>();
      }
    }
    #endregion
    #region Utenti Permessi

    /// <summary>
    /// With a null serial, every permission set is listed sorted by PERMESSO. Otherwise only those
    /// joined to that archive are listed. The Contains check keeps one entry per id when the join
    /// repeats a set.
    /// </summary>
    protected override IItemData OnCollectRules(string seriale)
    {
      using (var permessi = new Permessi(Config))
      {
        permessi.Sequential = true;
        if (seriale == null)
          permessi.Sort = "PERMESSO";
        permessi.Open(seriale == null ? null : Permessi.JointOpen(null, seriale, false));
        var items = ItemData.NewBranch();
        while (permessi.MoveNext())
        {
          var record = permessi.Row;
          if (!items.Contains(record.Id))
            items.Add(record.Id, record.Permesso);
        }
        return items;
      }
    }

    IComItemData IComAuthUser.CollectRules(string seriale)
    {
      // The "as" cast yields null if the base result is not an IComItemData.
      return CollectRules(seriale) as IComItemData;
    }

    /// <summary>
    /// Lists the groups the user belongs to as id/name pairs by joining GRUPPI with UTENTE_GRUPPI
    /// and filtering on this user's Id.
    /// </summary>
    protected override IItemData OnCollectGruppi()
    {
      using (var gruppi = new Gruppi(Config))
      {
        gruppi.Sequential = true;
        // Only the two group columns are selected, prefixed with the g alias so ID_GRUPPO, present
        // in both joined tables, is unambiguous.
        var parms = new ParamCollection();
        parms.Add("g." + Query.FormatName("ID_GRUPPO"));
        parms.Add("g." + Query.FormatName("GRUPPO"));
        gruppi.SourceParams = parms;
        string tbl = Query.FormatName("GRUPPI");
        string col = Query.FormatName("ID_GRUPPO");
        string tbl2 = Query.FormatName("UTENTE_GRUPPI");
        string col2 = Query.FormatName("ID_GRUPPO");
        gruppi.Source = tbl + " AS g INNER JOIN " + tbl2 + " AS ug ON g." + col + " = ug." + col2;
        gruppi.Filter = new QueryCondition()
                                .SetColumn("ug." + _ID_UTENTE_, QueryOperator.Equal, Id);
        gruppi.Open();
        var items = ItemData.NewBranch();
        while (gruppi.MoveNext())
        {
          var record = gruppi.Row;
          items.Add(record.IdGruppo, record.Gruppo);
        }
        return items;
      }
    }

    IComItemData IComAuthUser.CollectGruppi()
    {
      return CollectGruppi() as IComItemData;
    }

    // EDM
    AuthAppsPerms IComAuthUser.AppPerms(EDMModule module)
    {
      return Permissions<AuthAppsPerms>(module);
    }

    // EDM
    bool IComAuthUser.HasAppPerms(EDMModule module, AuthAppsPerms perms)
    {
      return HasPermissions(module, perms);
    }

    bool IComAuthUser.AppPermsException(EDMModule module, AuthAppsPerms perms)
    {
      return ComPermissionsException(module, perms);
    }

    AuthArchiviPerms IComAuthUser.ArchivioPerms(string seriale)
    {
      return Permissions<AuthArchiviPerms>(seriale);
    }

    bool IComAuthUser.HasArchivioPerms(string seriale, AuthArchiviPerms perms)
    {
      return HasPermissions(seriale, perms);
    }

    bool IComAuthUser.ArchivioPermsException(string seriale, AuthArchiviPerms perms)
    {
      return ComPermissionsException(seriale, perms);
    }

    string IComAuthUser.DbElencoFilter(AuthArchiviPerms perms)
    {
      return ComDbElencoFilter(perms);
    }

    /// <summary>
    /// Builds SQL text, not a result. The base query returns the fiscal codes of anagraphics linked
    /// to this user through UTENTE_INTERMEDIARI, with Id written into the text as an integer.
    /// </summary>
    protected override string OnIntermediariQuery(bool ditte)
    {
      string anag = Query.FormatName("FISCO_ANAGRAFICHE");
      string codFisc = Query.FormatName("ContribuenteCodFisc");
      string codAnag = Query.FormatName("ContribuenteCodice");
      string codDitta = Query.FormatName("ContribuenteCodDitta");
      string utenteInt = Query.FormatName("UTENTE_INTERMEDIARI");
      string idAnag = Query.FormatName("ID_ANAG");
      string idUte = Query.FormatName(_ID_UTENTE_);
      string query = "SELECT " + codFisc + " FROM " + anag + " AS a" +
        " INNER JOIN " + utenteInt + " AS ui ON a." + codAnag + " = ui." + idAnag +
        $" WHERE ui.{idUte} = {Id}";
      if (ditte)
      {
        // With ditte, the base query becomes the IN subquery. For those intermediaries it follows
        // FISCO_INTERMEDIARI to the company anagraphics whose CodTrasmInt matches CodDIRED, and
        // returns the companies' fiscal codes instead.
        query = "SELECT aditte." + codFisc +
          " FROM " + anag + " aint" +
          // Qui prendo gli relativi ASC
          " INNER JOIN " + "FISCO_INTERMEDIARI" +
          " ON " + "FISCO_INTERMEDIARI" + ".CodAnag = aint." + codDitta +
          // Qui prendo i dati delle ditte dagli relativi ASC
          " INNER JOIN " + anag + " aditte" +
          " ON aditte.CodTrasmInt = " + "FISCO_INTERMEDIARI" + ".CodDIRED" +
          " WHERE aint." + codFisc + " IN (" + query + ")";
      }
      return query;
    }

    string IComAuthUser.ArchivioFilter(string seriale)
    {
      return ComArchivioFilter(seriale);
    }

    /// <summary>
    /// Makes sure two links exist: user to permission set in UtentePermessi, and archive to
    /// permission set in DbPermessi. Each row is inserted only when the filter finds none, so
    /// repeated calls add nothing new.
    /// </summary>
    private void AddPermessi(string seriale, int idPermesso)
    {
      using (var utentePermessi = new UtentePermessi(Config))
      {
        utentePermessi.Access = DataAccess.Updatable;
        var expr = new QueryExpression();
        expr.Add(new QueryCondition().SetColumn(UtentiRecord._ID_UTENTE_, QueryOperator.Equal, Id));
        expr.And(new QueryCondition().SetColumn("ID_PERMESSO", QueryOperator.Equal, idPermesso));
        utentePermessi.Filter = expr;

        // Loads the row matching the filter, if any; a null Row means the link is missing.
        utentePermessi.OpenRow();
        if (utentePermessi.Row == null)
        {
          utentePermessi.AddNewRow(new UtentePermessiRecord() { IdUtente = Id, IdPermesso = idPermesso });
          utentePermessi.Update();
        }
      }

      using (var dbpermBase = new DbPermessi(Config))
      {
        dbpermBase.Access = DataAccess.Updatable;
        var expr = new QueryExpression();
        expr.Add(new QueryCondition().SetColumn("SYS_SERIALE", QueryOperator.Equal, seriale));
        expr.And(new QueryCondition().SetColumn("ID_PERMESSO", QueryOperator.Equal, idPermesso));
        dbpermBase.Filter = expr;

        dbpermBase.OpenRow();
        if (dbpermBase.Row == null)
        {
          dbpermBase.AddNewRow(new DbPermessiRecord() { SysSeriale = seriale, IdPermesso = idPermesso });
          dbpermBase.Update();
        }
      }
    }

    /// <summary>
    /// Three paths. If ids are given, each valid permission set id is linked to the archive. If
    /// not, the user's personal set is reused when it exists, or else created with every listed
    /// right and then linked.
    /// </summary>
    protected override void OnAddArchivioPermissions(string seriale, IEnumerable<Any> ids)
    {
      using (var permessi = new Permessi(Config))
      {
        // Only custom permissions
        if (ids != null)
        {
          foreach (Any id in ids)
          {
            // Ids that do not convert become -1 and, like ids with no matching permission row, are
            // skipped without error.
            int idPermesso = id.To(-1);
            if (idPermesso >= 0 && permessi.OpenRowById(idPermesso) && !permessi.IsEmpty)
              AddPermessi(seriale, idPermesso);
          }
          // A non-null list, even an empty one, ends here, so the personal set is never created on
          // this path.
          return;
        }

        // Otherwise add user's permissions
        permessi.Access = DataAccess.Updatable;
        // The personal set is found by the name "<user name> Personale"; renaming the user means a
        // new set is created on the next call.
        string name = Name + " Personale";
        permessi.OpenRowByName(name);
        if (!permessi.IsEmpty)
        {
          AddPermessi(seriale, permessi.Row.Id);
          return;
        }

        // Create user's permissions
        var record = permessi.AddNewRow(new PermessiRecord()
        {
          Permesso = name,
          ApriDb = true,
          CreaDb = true,
          VariaDb = true,
          CancellaDb = true,
          SbloccaDb = true,
          ImportDb = true,
          ExportDb = true,
          StampaFile = true,
          CreaRec = true,
          VariaRec = true,
          CancellaRec = true,
          StampaRec = true
        });
        // The new set is saved before record.Id is passed to AddPermessi.
        permessi.Update();

        // Add user's permissions
        AddPermessi(seriale, record.Id);
      }
    }

    bool IComAuthUser.AddArchivioPermissions(string seriale, ValroVex.Interop.ComList ids)
    {
      return ComAddArchivioPermissions(seriale, ids);
    }

    /// <summary>
    /// Lists the users joined to the archive's permission sets; a user holding several sets for the
    /// same archive appears once.
    /// </summary>
    protected override IItemData OnArchivioUsers(string seriale)
    {
      var items = ItemData.NewBranch();
      using (var utenti = new Utenti(Config))
      {
        utenti.Sequential = true;
        utenti.Open(Permessi.JointOpen(null, seriale, true));
        while (utenti.MoveNext())
        {
          var record = utenti.Row;
          if (!items.Contains(record.Id))
            items.Add(record.Id, record.Name);
        }
      }
      return items;
    }

    IComItemData IComAuthUser.ArchivioUsers(string seriale)
    {
      return ComArchivioUsers(seriale);
    }

    #endregion
  }
}
