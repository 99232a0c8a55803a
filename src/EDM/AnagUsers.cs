/*
 * Keeps the user table as a recordset of AnagUsersRecord rows. It gives new rows default values
 * and writes a log entry when a user is added, changed or deleted. It also keeps a lazily built
 * cache of the registry rows that users point to. Static helpers fetch one user or a sorted list,
 * compute the share of users with TSID credentials, seed an ADMIN account into an empty table and
 * stamp every row's edit time. Migrate moves data from the legacy tables in a fixed order: groups
 * become roles, users are recreated with their legacy ids, permissions are folded into rules,
 * protocol rows are repointed to roles, and registry links and sections are moved. It then renames
 * the legacy tables with a leading underscore, and a revert run undoes that rename.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.Security;
using ValroVex.Threading;

namespace ValroVex.EDM;

public sealed class AnagUsers : EDMRecordset<AnagUsers, AnagUsersRecord>
{
    /// <summary>
    /// Besides naming the recordset's source, this name is the FROM source of the subquery in
    /// GetUserAnagrafica and the table counted by GetTsidPercentage.
    /// </summary>
    public const string _TABLE_ = "Anag_Users";

    /// <summary>
    /// Registry rows referenced by any user, opened on the first GetUserAnagrafica call and reused
    /// afterwards; OnClose, OnLoading, OnUpdate and a failed lookup dispose it and set it to null
    /// so the next call rebuilds it from current data.
    /// </summary>
    private Anag01Anagrafica m_anagrafica;

    public AnagUsers(EDMConfig? config = null) : base(config, _TABLE_)
    {
        // These column names are what the base lookups by id, GUID, parent and name resolve
        // against, including OpenRowById, OpenRowByGuid, OpenRowByName and SelectRowById used
        // below.
        IdColumn = "ID_Rec";
        GuidColumn = "GUID";
        ParentIdColumn = "GUID_Anag";
        NameColumn = "Name";
    }

    protected override void OnClose()
    {
        Any.DisposeAndNull(ref m_anagrafica);
        base.OnClose();
    }

    protected override void OnRowCreating(DataTableNewRowEventArgs e)
    {
        // The base handler runs first; then every new row is enabled, gets its password through
        // SetPassword(null, false), takes the expiry flag from the configuration settings and has
        // its login time set to now.
        base.OnRowCreating(e);
        var record = this[e.Row];
        record.Enabled = true;
        record.SetPassword(null, false);
        record.PasswordExpire = Config.Settings.PasswordExpire;
        record.LoginTime = DateTime.Now;
    }

    protected override void OnLoading(TaskControl tc)
    {
        base.OnLoading(tc);
        // A reload can change which GUID_Anag values users hold, so the cached registry set is
        // dropped here and rebuilt on the next lookup.
        Any.DisposeAndNull(ref m_anagrafica);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        // Saving can change which registry rows are linked to users, so the cache is discarded for
        // the same reason as on reload.
        Any.DisposeAndNull(ref m_anagrafica);
    }

    /// <summary>
    /// Writes one ChangeMode log entry per saved row; Added, Modified and Deleted are handled, and
    /// any other row state writes nothing.
    /// </summary>
    protected override void OnLog(AnagUsersRecord record, DataRowState state)
    {
        // The details text is appended after a colon only when it is non-null, so adds and deletes
        // log just the action and the user name.
        void _Log(AlbenixLogOperation _operation, string _action, string? _details) =>
            Config.Log(AlbenixLogAction.ChangeMode,
                       _operation,
                       $"{_action} utente '{record.Name}'{(_details == null ? "" : $": {_details}")}");

        switch (state)
        {
            case DataRowState.Added:
                _Log(AlbenixLogOperation.Create, "Aggiunto", null);
                break;
            case DataRowState.Modified:
                var details = new ParamCollection(", ");
                // Each changed column becomes Caption=current value, and the pieces are joined by
                // ", ", e.g. a rename plus a disable yields "Name=ADMIN2, Enabled=False".
                foreach (var change in record.Row.GetChanges())
                    details.Add($"{change.Column.Caption}={change.Current}");
                _Log(AlbenixLogOperation.Update, "Modificato", (string)details);
                break;
            case DataRowState.Deleted:
                _Log(AlbenixLogOperation.Delete, "Eliminato", null);
                break;
        }
    }

    internal Anag01AnagraficaRecord? GetUserAnagrafica(AnagUsersRecord? user)
    {
        // A null user, an empty registry GUID or a closed recordset returns null without touching
        // the cache.
        if (user == null || user.GuidAnag.IsEmpty() || !IsOpen)
            return null;
        try
        {
            using var log = Fault.ActionThrow(SeverityLevel.Warning);

            // The registry set is built only once; later calls skip this block and only look up
            // the GUID in the set that is already open.
            if (m_anagrafica == null)
            {
                m_anagrafica = new Anag01Anagrafica(Config);
                var select = new QuerySelect();
                select.Columns.Add(Query.FormatName("GUID_Anag"));
                select.From.Source = _TABLE_;
                // The filter reads as GUID IN (SELECT GUID_Anag FROM Anag_Users), so only registry
                // rows linked to some user are loaded.
                m_anagrafica.Filter = new QueryCondition().SetColumn("GUID", QueryOperator.In, select.ToString());
                m_anagrafica.Open();
            }
            return m_anagrafica.SelectRowByGuid(user.GuidAnag).Copy();
        }
        catch (Exception e)
        {
            // Any failure discards the half-built cache, hands the exception to Catch and returns
            // null, so callers never see an exception from this lookup.
            Any.DisposeAndNull(ref m_anagrafica);
            e.Catch();
            return null;
        }
    }

    public static int GetTsidPercentage(EDMConfig config)
    {
        // A missing database, like an empty table, yields 0; the empty-table check also keeps the
        // division below from dividing by zero.
        if (!config.CheckExists())
            return 0;
        using var log = Fault.ActionDebug(SeverityLevel.Information);
        var count = _GetRecordCount(config, _TABLE_);
        if (count == 0)
            return 0;
        var filter = new QueryExpression();
        // A user counts as TSID-enabled only when TSID_Code is not null and TSID_Token is neither
        // null nor empty.
        filter.Add(new QueryCondition().SetColumn("TSID_Code", QueryOperator.IsNotNull));
        filter.And(new QueryCondition().SetColumn("TSID_Token", QueryOperator.IsNotNullOrEmpty));
        // The ratio is truncated, not rounded: 7 enabled users out of 9 gives 77.77, which becomes
        // 77.
        return (int)((100.0 * _GetRecordCount(config, _TABLE_, filter)) / count);
    }

    /// <summary>
    /// Picks the lookup by the runtime type of value: an int is an id, a Guid is a GUID, a string
    /// is a name, a record is reloaded by its name, and an ITsid is matched on code and token; any
    /// other type returns null.
    /// </summary>
    public static AnagUsersRecord? GetUser(EDMConfig config, object? value)
    {
        if (value == null)
            return null;
        using var log = Fault.ActionDebug(SeverityLevel.Information);
        using var rs = new AnagUsers(config);
        // Returns a Copy() of the current row with Tsid set, or null when the open failed or left
        // no current row; the copy is what survives the disposal of rs at the end of the method.
        AnagUsersRecord? _Row(bool _result, ITsid? _tsid)
        {
            if (!_result || rs.Row == null)
                return null;
            var row = rs.Row.Copy();
            row.Tsid = _tsid;
            return row;
        }
        switch (value)
        {
            case int idUser:
                return _Row(rs.OpenRowById(idUser), null);
            case Guid guidUser:
                // The && short-circuits, so an empty GUID returns null without querying the table.
                return _Row(!guidUser.IsEmpty() && rs.OpenRowByGuid(guidUser), null);
            case string name:
                return _Row(rs.OpenRowByName(name), null);
            // This case is tested before the ITsid case, so a record is always reloaded by name,
            // and the Tsid it carried is put back on the result.
            case AnagUsersRecord user:
                return _Row(rs.OpenRowByName(user.Name), user.Tsid);
            case ITsid tsid:
                // The token is trimmed, and a missing or blank token or an empty user code returns
                // null before any query is built.
                var secretToken = tsid.Token.ValidTrimmedString(null);
                if (tsid.UserCode.IsEmpty() || secretToken == null)
                    return null;
                var filter = new QueryExpression();
                filter.Add(new QueryCondition().SetColumn("TSID_Code", QueryOperator.Equal, tsid.UserCode));
                filter.And(new QueryCondition().SetColumn("TSID_Token", QueryOperator.Equal, secretToken));
                rs.Filter = filter.ToString();
                return _Row(rs.OpenRow(), tsid);
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns users sorted by Name: All applies no filter, Admins keeps rows whose Is_Admin equals
    /// true, and any other type keeps rows where it is not true. A failed open yields an empty
    /// array.
    /// </summary>
    public static AnagUsersRecord[] GetUsers(EDMConfig config, AuthUsersType type = AuthUsersType.All)
    {
        using var log = Fault.ActionDebug(SeverityLevel.Information);
        using var rs = new AnagUsers(config);

        rs.Sequential = true;
        rs.Sort = "Name";
        if (type != AuthUsersType.All)
            rs.Filter = new QueryCondition().SetColumn("Is_Admin", type == AuthUsersType.Admins ? QueryOperator.Equal : QueryOperator.NotEqual, true).ToString();
        return rs.Open() ? rs.ToArray() : new AnagUsersRecord[0];
    }

    /// <summary>
    /// Finds the registry row for a legacy user by tax code, or adds a new reduced one, fills only
    /// fields that are still blank and saves it. It then passes callbacks that describe activity 0
    /// and fill the blank residence fields from the CNIPA data. The returned GUID becomes the
    /// user's GuidAnag.
    /// </summary>
    private Guid UpdateAnagrafica(UtentiRecord? utente)
    {
        // The legacy user's configuration wins when present; with no user (the Init path), this
        // recordset's configuration is used.
        using var rs = new Anag01Anagrafica(utente?.Config ?? Config);

        rs.Access = DataAccess.Updatable;
        var cnipa = utente?.CNIPA;
        var codFisc = cnipa?.CodFiscale.ValidTrimmedString("");
        if (codFisc.IsNullOrEmpty())
            rs.SkipLoad = true;
        else
            rs.Filter = new QueryCondition().SetColumn("CodFisc", QueryOperator.Equal, codFisc).ToString();
        rs.Open();
        // When several registry rows share the tax code, the first one loaded is used.
        var row = rs.Count == 0 ? rs.AddNewRow(new Anag01AnagraficaRecord { Ridotta = true }) : rs[0];
        if (cnipa != null)
        {
            if (row.Nome.IsNullOrEmpty())
                row.Nome = cnipa.Nome;
            if (row.Cognome.IsNullOrEmpty())
                row.Cognome = cnipa.Cognome;
            if (row.CodFisc.IsNullOrEmpty())
                row.CodFisc = codFisc;
        }
        if (row.Alias.IsNullOrEmpty())
            row.Alias = utente != null ? utente.FullName : "Amministratore Generale";
        if (row.Email.IsNullOrEmpty())
            row.Email = utente?.EMail;
        row.FlagPF = true;
        // The registry row is saved before its activity and residence address are requested
        // through the row.
        rs.Update();

        row.GetAttivita(0, _row => _row.Descrizione = "Attività predefinita")
           .GetIndirizzo(IndirizzoRuolo.Residenza, _row =>
           {
               if (cnipa != null)
               {
                   if (_row.Via.IsNullOrEmpty())
                       _row.Via = cnipa.IndirizzoResidenza;
                   if (_row.Comune.IsNullOrEmpty())
                       _row.Comune = cnipa.LocalitaResidenza;
                   if (_row.Cap.IsNullOrEmpty())
                       _row.Cap = cnipa.CapResidenza;
               }
           });

        return row.GUID;
    }

    /// <summary>
    /// Adds an ADMIN row pinned to id 1 and to AuthUsers.AdminGuid, with password "ADMIN" and a
    /// registry row from UpdateAnagrafica. The row is not saved here; callers call Update.
    /// </summary>
    private AnagUsersRecord AddAdmin(UtentiRecord? utente = null)
    {
        // ID_Rec is normally read-only, so it is unlocked first; without this the SetValue on the
        // fixed id below could not be applied.
        Columns["ID_Rec"].ReadOnly = false;
        var admin = AddNewRow(new AnagUsersRecord
        {
            GuidAnag = UpdateAnagrafica(utente),
            Enabled = true,
            WebEnabled = false,
            Name = "ADMIN",
            IsAdmin = true,
            PasswordExpire = false,
            SecurityLevel = 1,
            SecretKey = 1
        });
        admin.SetValue("ID_Rec", 1);
        admin.SetValue("GUID", AuthUsers.AdminGuid);
        admin.SetPassword("ADMIN", false);
        return admin;
    }

    /// <summary>
    /// Seeds the table only when it is empty: with SkipLoad no rows are read, and GetSourceCount
    /// asks the database whether any exist. A non-empty table returns true unchanged; otherwise the
    /// admin is added and Update's result is returned, and any exception yields false.
    /// </summary>
    internal static bool Init(EDMConfig config)
    {
        try
        {
            using var log = Fault.ActionThrow(SeverityLevel.Warning);
            using var rs = new AnagUsers(config);

            rs.Access = DataAccess.Updatable;
            rs.SkipLoad = true;
            rs.Open();
            if (rs.GetSourceCount() != 0)
                return true;
            rs.AddAdmin();
            return rs.Update();
        }
        catch (Exception e)
        {
            e.Catch();
            return false;
        }
    }

    /// <summary>
    /// Legacy tables that _RenameOld moves aside by prefixing "_" on a normal migration, and moves
    /// back on a revert; names with no matching table are skipped.
    /// </summary>
    static readonly string[] Old = { "DB_PERMESSI", "PERMESSI", "UTENTI", "UTENTE_GRUPPI", "UTENTE_INTERMEDIARI", "UTENTE_PERMESSI", "UTENTE_PROFILO", "FISCO_ANAGRAFICHE", "AGEN_DBDELEGATI", "AGEN_LUOGHICONS", "FISCO_ANAG_PERCORSI", "FISCO_ANAG_SEZIO", "FISCO_INTERMEDIARI", "FISCO_SEZIONALI" };

    /// <summary>
    /// Collects all legacy permission rows that share one permission id: the permissions and
    /// description come from the first row, while user ids and archive serials accumulate without
    /// duplicates across every row.
    /// </summary>
    private class PermData
    {
        private readonly List<int> m_utenti = new();
        private readonly List<string> m_seriali = new();

        public PermData(PermessiRecord permesso)
        {
            Perms = permesso.ToNewPermissions();
            Desc = permesso.Permesso.ValidTrimmedString("")!;
            Add(permesso);
        }

        public AuthArchiviPerms Perms { get; }
        public string Desc { get; }
        public IEnumerable<int> Utenti => m_utenti;
        public IEnumerable<string> Seriali => m_seriali;

        public void Add(PermessiRecord permesso)
        {
            var utente = (int)permesso.GetValue("ID_UTENTE")!;
            if (!m_utenti.Contains(utente))
                m_utenti.Add(utente);
            // Serials are upper-cased before the duplicate check, so "ab12" and "AB12" count as
            // one archive.
            var serial = ((string)permesso.GetValue("SYS_SERIALE")!).ToUpper();
            if (!m_seriali.Contains(serial))
                m_seriali.Add(serial);
        }
    }

    /// <summary>
    /// Requires an administrator configuration. Revert and UndoRevert only rename tables; the
    /// default run migrates every section and renames the legacy tables last. Any exception,
    /// including a cancellation or a duplicate key, ends the run with false.
    /// </summary>
    internal static bool Migrate(EDMConfig config, MigrateType type = MigrateType.Default)
    {
        try
        {
            using var log = Fault.ActionThrow(SeverityLevel.Warning);
            using var tc = new TaskControl();
            config.IsNotAdminException();
            bool revert = type == MigrateType.Revert;

            void _RenameOld()
            {
                using var dm = config.InternalGetDatabase().NewDatabaseManager(DataAccess.Updatable);
                foreach (var table in Old)
                {
                    var temp = $"_{table}";
                    // On a normal run UTENTI becomes _UTENTI; on a revert _UTENTI goes back to
                    // UTENTI, and a source that does not exist is ignored.
                    var from = revert ? temp : table;
                    if (dm.TableExists(from))
                        dm.RenameTable(from, revert ? table : temp);
                }
            }

            // UndoRevert calls _RenameOld with revert false, so it only repeats the forward rename
            // and migrates no data.
            if (revert || type == MigrateType.UndoRevert)
            {
                _RenameOld();
                return true;
            }

            // 1) Gruppi
            //
            // In old Groups are stored as 'Gruppo' and 'ID_Gruppo' hold an Id.
            // New tables permits to store ROLES of any KIND so ID_Gruppo is
            // equal to a GUID_Ruolo. Here we migrate each group to a role with
            // type 'Gruppo'.

            var dict_ruoli = new Dictionary<int, Guid>();
            using (var gruppi = new Gruppi(config))
            {
                using var ruoli = new AnagRuoli(config);

                ruoli.Access = DataAccess.Updatable;
                var guidTipoRuolo = AnagManager.TipoRuoloGuid(AnagTipoRuolo.Gruppi);
                // Only roles of the Gruppi type are loaded, so a group reuses an existing role
                // only when that role has the same name and this type.
                ruoli.Filter = new QueryCondition().SetColumn("GUID_TipoRuolo", QueryOperator.Equal, guidTipoRuolo);
                ruoli.Open();
                gruppi.Sequential = true;
                gruppi.Open();
                int u = 0;
                tc.Begin(gruppi.GetSourceCount(), "Migrazione gruppi");

                // Search/Add ruolo
                while (gruppi.MoveNext())
                {
                    var gruppo = gruppi.Row;
                    var ruoliTrovati = ruoli.Select(new QueryCondition().SetColumn("Ruolo", QueryOperator.Equal, gruppo.Gruppo));
                    var ruolo = ruoliTrovati.Length != 0 ? ruoliTrovati[0] : ruoli.AddNewRow(new AnagRuoliRecord { Ruolo = gruppo.Gruppo, GUID_TipoRuolo = guidTipoRuolo });
                    ruoli.Update();
                    // The map is keyed by legacy group id; a repeated IdGruppo makes Add throw,
                    // which ends the whole migration with false.
                    dict_ruoli.Add(gruppo.IdGruppo, ruolo.GUID);
                    tc.Update(++u);
                    // This cancellation check runs after every row in each loop of this method, so
                    // a cancel stops the run between rows, after the previous row was saved.
                    tc.CanceledException();
                }
            }

            // 2) Preparazione utenti migrati
            //
            // Importante: La migrazione utenti utilizza le variabili definite in questo blocco,
            // mantenere il blocco prima della migrazione utenti.

            var dict_users = new Dictionary<int, Guid>();
            using (var newUsers = new AnagUsers(config))
            using (var oldUtenti = new Utenti(config))
            using (var oldUtenteGruppi = new UtenteGruppi(config))
            using (var anagRuoli = new AnagAnagruoli(config))
            using (var certs = new AnagCert(config))
            {
                newUsers.Access = DataAccess.Updatable;
                newUsers.Sequential = true;
                newUsers.Open();
                int u = 0;
                tc.Begin(newUsers.GetSourceCount(), "Preparazione utenti");
                // Every existing user row is deleted and saved one at a time, then Clear empties
                // the in-memory set, so the legacy users are recreated into an empty table.
                while (newUsers.MoveNext())
                {
                    newUsers.Row.Delete();
                    newUsers.Update();
                    tc.Update(++u);
                    tc.CanceledException();
                }
                newUsers.Clear();

                // Utenti
                oldUtenti.Sequential = true;
                oldUtenti.Open();
                oldUtenteGruppi.Open();
                anagRuoli.Access = DataAccess.Updatable;
                anagRuoli.Open();
                certs.Access = DataAccess.Updatable;
                certs.Open();
                u = 0;
                tc.Begin(oldUtenti.GetSourceCount(), "Migrazione utenti");
                while (oldUtenti.MoveNext())
                {
                    var oldUser = oldUtenti.Row;
                    // A legacy superuser goes through AddAdmin and so gets the fixed admin GUID;
                    // every other user gets a new row linked to a registry row built from its own
                    // data.
                    var newUser = oldUser.IsSU ? newUsers.AddAdmin(oldUser) : newUsers.AddNewRow(new AnagUsersRecord
                    {
                        GuidAnag = newUsers.UpdateAnagrafica(oldUser),
                        WebEnabled = oldUser.WebEnabled,
                        Name = oldUser.Name,
                        IsAdmin = oldUser.IsAdmin,
                        PasswordExpire = false,
                        SecurityLevel = oldUser.SecurityLevel,
                        SecretKey = oldUser.SecretKey
                    });
                    // Keeping the legacy id lets dict_users and the later SelectRowById by legacy
                    // IdUtente find the new row; for a superuser it replaces the id 1 set by
                    // AddAdmin.
                    newUser.SetValue("ID_Rec", oldUser.Id);
                    // The stored password comes from the legacy PASSWORD column and replaces the
                    // default set when the row was created.
                    newUser.SetPassword((string?)oldUser.GetValue("PASSWORD"), false);
                    newUsers.Update();
                    // The key is the row id just set to the legacy id, so permission rows that
                    // name legacy user ids map straight to the new user GUIDs.
                    dict_users.Add(newUser.Id, newUser.Guid);

                    // Gruppi/Ruoli
                    var oldUserGruppi = oldUtenteGruppi.Select(new QueryCondition().SetColumn("ID_UTENTE", QueryOperator.Equal, oldUser.Id));
                    for (int i = 0; i < oldUserGruppi.Length; i++)
                    {
                        var oldUserGruppo = oldUserGruppi[i];
                        // Memberships in groups that have no role in dict_ruoli are skipped, and a
                        // registry-role link that already exists is not added again.
                        if (dict_ruoli.TryGetValue(oldUserGruppo.IdGruppo, out var guidRuolo))
                        {
                            var filter = new QueryExpression();
                            filter.Add(new QueryCondition().SetColumn("GUID_Anag", QueryOperator.Equal, newUser.GuidAnag));
                            filter.And(new QueryCondition().SetColumn("GUID_Ruolo", QueryOperator.Equal, guidRuolo));
                            if (anagRuoli.Select(filter).Length == 0)
                            {
                                anagRuoli.AddNewRow(new AnagAnagruoliRecord { GUID_Anag = newUser.GuidAnag, GUID_Ruolo = guidRuolo });
                                anagRuoli.Update();
                            }
                        }
                    }

                    // Cert
                    var cnipa = oldUser.CNIPA;
                    // Each migrated user gets exactly one certificate row, copied field by field
                    // from its legacy CNIPA data.
                    certs.AddNewRow(new AnagCertRecord
                    {
                        GUID_User = newUser.Guid,
                        Responsabile = cnipa.Responsabile,
                        Organizzazione = cnipa.Organizzazione,
                        IncaricoAziendale = cnipa.IncaricoAziendale,
                        InizioIncarico = cnipa.InizioIncarico,
                        FineIncarico = cnipa.FineIncarico,
                        FirmaQAbile = cnipa.FirmaQAbile,
                        CertQDefault = cnipa.CertQDefault,
                        FirmaSAbile = cnipa.FirmaSAbile,
                        CertSDefault = cnipa.CertSDefault,
                        SysInfoOk = cnipa.SysInfoOk
                    });
                    certs.Update();

                    tc.Update(++u);
                    tc.CanceledException();
                }
            }

            // 3) Autorizzazioni

            using (var rules = new AuthRules(AuthType.Archivi, config))
            {
                rules.Access = DataAccess.Updatable;
                rules.Sequential = true;
                rules.Open();
                int u = 0;
                tc.Begin(rules.GetSourceCount(), "Preparazione autorizzazioni");
                // All existing archive rules are deleted and the set is cleared before rules are
                // rebuilt, so re-running the migration does not duplicate them.
                while (rules.MoveNext())
                {
                    rules.Row.Delete();
                    rules.Update();
                    tc.Update(++u);
                    tc.CanceledException();
                }
                rules.Clear();

                // Vecchie autorizzazioni per archivi
                var dict_perms = new Dictionary<int, PermData>();
                using (var permessi = new Permessi(config))
                {
                    permessi.Sequential = true;
                    permessi.Open(Permessi.JointOpen());
                    u = 0;
                    tc.Begin(permessi.GetSourceCount(), "Lettura permessi");
                    while (permessi.MoveNext())
                    {
                        var permesso = permessi.Row;
                        var id = permesso.Id;
                        // Rows are grouped by permission id, so each id yields a single rule whose
                        // user and archive lists combine all of its rows.
                        if (dict_perms.TryGetValue(id, out var data))
                            data.Add(permesso);
                        else
                            dict_perms.Add(id, new PermData(permesso));
                        tc.Update(++u);
                        tc.CanceledException();
                    }
                }

                // Nuove autorizzazioni
                u = 0;
                tc.Begin(dict_perms.Count, "Creazione regole");
                // One rule is created per permission id, named after the permission description
                // and tagged so migrated rules can be told apart.
                foreach (var data in dict_perms.Values)
                {
                    var row = rules.AddNewRow(new AuthRulesRecord
                    {
                        Name = data.Desc,
                        Permissions = data.Perms,
                        Tags = new[] { "Migrata" },
                        Notes = "Regola migrata da vecchia gestione utenti"
                    });

                    var usersDef = row.ParseUsersDef();
                    foreach (var utente in data.Utenti)
                        if (dict_users.TryGetValue(utente, out var guidUtente))
                            usersDef.Or(usersDef.NewCondition().Set(AuthUsersAttr.Utente, QueryOperator.Equal, guidUtente));
                    row.UsersDef = usersDef.ToString();

                    // The rules were opened for the Archivi type, so the parsed objects definition
                    // is cast to AuthArchivi, and each serial is ORed in as an archive condition.
                    var objectsDef = (AuthArchivi)row.ParseObjectsDef();
                    foreach (var serial in data.Seriali)
                        objectsDef.Or(objectsDef.NewCondition().Set(AuthArchiviAttr.Archivio, QueryOperator.Equal, serial));
                    row.ObjectsDef = objectsDef.ToString();
                    rules.Update();
                    tc.Update(++u);
                    tc.CanceledException();
                }
            }

            // 5) Migrazione archivio protocollo
            //
            // Archivio che contiene le impostazioni del registro protocollo
            // per i percorsi e dei parametri di numerazione della registrazione
            // sia per la parte SCI che per la parte Archivi. E' associato a
            // utenti (non più così) e gruppi (ora ruoli) Tra le altre cose:
            //      Gestione percorsi protocollo
            //      Gestione parametri per assegnazione numero di protocollo
            //      Gestione clausole blocco documenti
            //      Gestione riservatezza registrazioni di PI

            ProtoDb rsProto = new(config);
            rsProto.Access = DataAccess.Updatable;
            rsProto.Sequential = true;
            // The recordset was configured before this block, and the using block still disposes
            // it when the block ends.
            using (rsProto)
            {
                rsProto.Open();
                int u = 0;
                tc.Begin(rsProto.GetSourceCount(), "Migrazione protocollo");
                while (rsProto.MoveNext())
                {
                    var proto = rsProto.Row;

                    // Gruppi -> Ruoli
                    if (dict_ruoli.TryGetValue(proto.IdGruppo, out var guidRuolo))
                    {
                        proto.GuidGruppo = guidRuolo;
                        rsProto.Update();
                    }

                    tc.Update(++u);
                    tc.CanceledException();
                }
            }

            // 6) Migrazione anagrafiche e intermediari.
            //
            // FISCO_ANAGRAFICHE viene armonizzata in ANAG_01_ANAG
            // UTENTE_INTERMEDIARI viene trasformato in ANAG_ANAGRUOLI per il ruolo AnagRuolo.ConservazioneUtente
            // FISCO_SEZIONALI e FISCO_ANAG_SEZIO vengono trasformate in ANAG_ATTIVITASEZIO

            using (var manager = new AnagManager(config))
            {
                // Doubles single quotes so a value can sit inside the quoted filter literals
                // below, e.g. a'b becomes a''b, and null becomes an empty string.
                static string _Escape(string? value) => value?.Replace("'", "''") ?? "";

                using var anagRuoli = new AnagAnagruoli(config);

                anagRuoli.Access = DataAccess.Updatable;
                using var fiscoAnag = new FiscoAnagrafiche(config);
                using var anagrafiche = new Anag01Anagrafica(config);
                using var attivita = new AnagAttivita(config);
                using var users = new AnagUsers(config);

                using var utenteIntermediari = new UtenteIntermediari(config) { Sequential = true };
                using var attivitaSezio = new AnagAttivitasezio(config);

                attivitaSezio.Access = DataAccess.Updatable;
                // IDRec is set as the id column so SelectRowById below matches FISCO_SEZIONALI
                // rows on that column.
                using var fiscoSezionali = new DB.Recordset(config.GetDatabase(true)) { IdColumn = "IDRec" }; // FISCO_SEZIONALI
                using var fiscoAnagSezio = new DB.Recordset(config.GetDatabase(true)) { Sequential = true }; // FISCO_ANAG_SEZIO

                tc.Begin("Migrazione anagrafiche");
                manager.AnagFromOld();

                fiscoAnag.Open();
                anagrafiche.Open();

                int u = 0;
                utenteIntermediari.Open();
                users.Open();
                anagRuoli.Open();
                tc.Begin(utenteIntermediari.GetSourceCount(), "Lettura associazioni utenti/intermediari");
                while (utenteIntermediari.MoveNext())
                {
                    var utenteIntermediario = utenteIntermediari.Row;
                    var fiscoAnagRow = fiscoAnag.SelectRowById(utenteIntermediario.IdAnag); // Anag
                    // A registry match needs both tax code and VAT number to be equal, and only
                    // the first match is used.
                    var anag01s = fiscoAnagRow == null ? null : anagrafiche.Select($"CodFisc = '{_Escape(fiscoAnagRow.Contribuente.CodFisc)}' and PIva = '{_Escape(fiscoAnagRow.Contribuente.ParIva)}'");
                    if (anag01s != null && anag01s.Length != 0) // Anag
                    {
                        // The lookup uses the legacy user id, which still matches because step 2
                        // kept legacy ids as ID_Rec.
                        var user = users.SelectRowById(utenteIntermediario.IdUtente);
                        if (user != null)
                        {
                            // The matched registry row is linked under the user's own registry row
                            // with the ConservazioneUtente role.
                            anagRuoli.AddNewRow(new AnagAnagruoliRecord { GUID_Anag = anag01s[0].GUID, GUID_AnagPadre = user.GuidAnag, GUID_Ruolo = EnumGuidAttribute.GuidOf(AnagRuolo.ConservazioneUtente) });
                            anagRuoli.Update();
                        }
                    }
                    tc.Update(++u);
                    tc.CanceledException();
                }

                u = 0;
                attivitaSezio.Open();
                attivita.Open();
                fiscoSezionali.Open("FISCO_SEZIONALI");
                fiscoAnagSezio.Open("FISCO_ANAG_SEZIO");
                tc.Begin(fiscoAnagSezio.GetSourceCount(), "Lettura definizioni sezionali");
                while (fiscoAnagSezio.MoveNext())
                {
                    var row_anag_sezi = fiscoAnagSezio.Row; // FISCO_ANAG_SEZIO
                    var fiscoAnagRow = fiscoAnag.SelectRowById(row_anag_sezi.GetValue("ID_Anag")); // Anag
                    var anag01s = fiscoAnagRow == null ? null : anagrafiche.Select($"CodFisc = '{_Escape(fiscoAnagRow.Contribuente.CodFisc)}' and PIva = '{_Escape(fiscoAnagRow.Contribuente.ParIva)}'");
                    if (anag01s != null && anag01s.Length != 0) // Anag
                    {
                        // The section is attached to the first activity of the matched registry
                        // row, with its fields copied from the FISCO_SEZIONALI row that ID_Sezio
                        // points to.
                        var attivitas = attivita.Select($"GUID_Anag = '{anag01s[0].GUID}'");
                        var row_sezio = fiscoSezionali.SelectRowById(row_anag_sezi.GetValue("ID_Sezio")); // FISCO_SEZIONALI
                        attivitaSezio.AddNewRow(new AnagAttivitasezioRecord
                        {
                            GUID_Attivita = attivitas[0].GUID,
                            CodTipoDocF = (int)row_sezio.GetValue("ID_TipoDoc"),
                            SezDescr = (string)row_sezio.GetValue("Sez_descr"),
                            SezCarta = (int)row_sezio.GetValue("Sez_carta"),
                            SezElett = (int)row_sezio.GetValue("Sez_elett")
                        });
                        attivitaSezio.Update();
                    }
                    tc.Update(++u);
                    tc.CanceledException();
                }
            }

            // The rename runs only after every step has finished; an exception earlier leaves the
            // legacy tables under their original names.
            _RenameOld();

            return true;
        }
        catch (Exception e)
        {
            e.CatchAndDebug();
            return false;
        }
    }

    /// <summary>
    /// Sets EditTime to the current time on every user row, saving each one as it goes; returns
    /// true when all rows are done and false on any exception.
    /// </summary>
    internal static bool Invalidate(EDMConfig config)
    {
        try
        {
            using var log = Fault.ActionThrow(SeverityLevel.Warning);
            using var rs = new AnagUsers(config);

            rs.Access = DataAccess.Updatable;
            rs.Sequential = true;
            rs.Open();
            while (rs.MoveNext())
            {
                rs.Row.EditTime = DateTime.Now;
                rs.Update();
            }
            return true;
        }
        catch (Exception e)
        {
            e.Catch();
            return false;
        }
    }
}
