/*
 * Maintains module licence state and per-session usage counts on top of LicenseManager. OnAnalyze
 * turns each licence entry's product codes into per-module client limits and expiry in m_modules,
 * and into feature flags in m_flags. Load runs the base load and, when no base module results and
 * the legacy cutoff has not passed, builds a licence from the legacy .lic files through
 * ActivateByLic and activates it. Check and Use call ModuleInfo, which reloads and resolves a
 * module to its main module's info. Use, Release, ReleaseOwner and ReleaseSession keep m_used,
 * which holds the sessions counted against each module's client limit, and all of them run under
 * the shared lock.
 */
using System;
using System.Collections.Generic;
using ValroVex.OS;
using ValroVex.Security;

namespace ValroVex.EDM
{
    /// <summary>
    ///     Gestore licenze Quamezo
    /// </summary>
    internal sealed class QuamezoLicense : LicenseManager
    {
        /// <summary>
        ///     Messaggio di supporto
        /// </summary>
        public const string ContactIssuerMessage = "\nContattare il proprio fornitore per ottenere una licenza valida";
        /// <summary>
        ///     Messaggio di requisito Sql Extended
        /// </summary>
        public static readonly string NeedsSqlExtensionMessage = "La dimensione del database corrente supera i 2 GB, pertanto è necessario il modulo di licenza Estensione Sql" +
                                                               ContactIssuerMessage;
        /// <summary>
        ///     Info modulo
        /// </summary>
        private class _Info
        {
            /// <summary>
            /// Number of distinct sessions that Use admits for the module; it stays 0 until the end
            /// of OnAnalyze assigns it.
            /// </summary>
            public int Clients { get; set; }
            /// <summary>
            /// True only while every entry that enables the module is expired; any later entry that
            /// is still valid clears it.
            /// </summary>
            public bool IsExpired { get; set; }
        }

        /// <summary>
        ///     Sessioni d'uso
        /// </summary>
        private class _Used : Dictionary<Any, List<Guid>>
        {
            /// <summary>
            /// Drops one owner from a session's list and removes the session entry once the list is
            /// empty, which frees one of the module's client slots.
            /// </summary>
            public void Remove(Any key, Guid owner)
            {
                List<Guid> list;
                if (!TryGetValue(key, out list))
                    return;

                list.Remove(owner);
                // Remove(key) with a single argument resolves to the base Dictionary.Remove, not
                // to this overload.
                if (list.Count == 0)
                    Remove(key);
            }
        }

        /// <summary>
        /// Set only by an updating analysis that found a base code (5120, 5134 or 5136); Load
        /// relies on it to decide whether the legacy files are still needed.
        /// </summary>
        private bool m_hasQuamezo;
        /// <summary>
        /// Holds SqlExtension and, when the Gdpr code is present, the GDPR-related flags gathered
        /// during an updating analysis.
        /// </summary>
        private EdmLicenseFlags m_flags;
        private const string _QuamezoLic = "Quamezo.lic";
        private const string _ArchiMedLic = "ArchiMed.lic";
        private const string _ArchiScanLic = "ArchiScan.lic";
        /// <summary>
        /// Licence information keyed by main module; sub-modules share their main module's entry
        /// through ModuleInfo.
        /// </summary>
        private readonly Dictionary<EDMModule, _Info> m_modules = new Dictionary<EDMModule, _Info>();
        /// <summary>
        /// For each module as passed to Use, maps a session key to the owners in that session; the
        /// number of session keys is what is compared with the client limit.
        /// </summary>
        private readonly Dictionary<EDMModule, _Used> m_used = new Dictionary<EDMModule, _Used>();

        /// <summary>
        ///     Costruttore
        /// </summary>
        public QuamezoLicense(bool stage = false) : base(_Args(stage))
        {
        }

        /// <summary>
        ///     Modalità STAGE
        /// </summary>
        private static Args _Args(bool stage)
        {
            // Settings handed to the base manager; stage selects between the two stored passwords,
            // and every other value is the same in both modes.
            return new Args
            {
                Stage = stage,
                Caller = "EXTERNAL\\ARCHIVIAPLUS",
                Password = stage ? "uytD4ej5q3yClUHvnPxtjUmMKxvTq1CnEWrFg8IIWGk=".Decrypt() : "WiB4Jeawn1m0ituEFJdh+7zXy4fsWGswx/tEn3qYNHK=".Decrypt(),
                AesPasscode = "gDgkRIVzVzDKHDlzOSz4KTOgS0tU4GKDwptVczoGCuo=".Decrypt(),
                AesIv = "gDgkRIVzVzDKHDlzOSz4KQ==".Decrypt(),
                ServiceLicense = 5141,
                ContractProduct = "Quamezo Plus",
                ContractName = "Quamezo"

            };
        }

        /// <summary>
        ///     Verifica se la licenza precedente è scaduta
        /// </summary>
        private static bool IsOldExpired
        {
            // Expiry test for entries analysed as legacy, that is, entries with no issuer VAT code
            // and the licence built from the legacy files.
            get { return DateTime.Today > new DateTime(2019, 6, 30); }
        }

        /// <summary>
        ///     Percorso predefinito dei file di licenza
        /// </summary>
        public override PathItem DefaultPath
        {
            get { return EDMCore.SharedDataPath; }
        }

        /// <summary>
        ///     Legge la presenza di uno speciale flag
        /// </summary>
        public bool HasFlag(EdmLicenseFlags flag)
        {
            // None is rejected explicitly so that asking for no flag returns false instead of a
            // trivially true bit test.
            return flag != EdmLicenseFlags.None && m_flags.TestFlags(flag);
        }

        /// <summary>
        ///     Ottiene i parametri della licenza
        /// </summary>
        protected override void OnAnalyze(License license, bool update)
        {
            // Only an updating analysis rebuilds the state; a non-updating one still sets entry
            // statuses and may drop the unwarranted entry, but leaves the fields alone.
            if (update)
            {
                m_modules.Clear();
                m_hasQuamezo = false;
                m_flags = EdmLicenseFlags.None;
            }

            // The reset above happens first, so analysing a null licence leaves no module active.
            if (license == null)
                return;

            // Receives the infos of modules whose limit is the shared client count; Firma and Scan
            // skip it because they get their own capped limits.
            var moduleList = new List<_Info>();
            // quamezo is 0 when there is no base, 1 when only 5136 was seen and 2 when 5120 or
            // 5134 was seen; it is added to clients as the seats the base includes.
            int quamezo = 0, clients = 0, firma = 0, scan = 0;
            // Only the last entry without an issuer VAT code is kept here; it is analysed only
            // when nothing else supplied a base.
            LicenseEntry noWarranty = null;
            // GDPR-related codes are collected apart and applied at the end only if the Gdpr code
            // itself is present.
            var gdpr = EdmLicenseFlags.None;

            void _Gdpr(EdmLicenseFlags _flag)
            {
                gdpr |= _flag;
            }

            void _Flag(EdmLicenseFlags _flag)
            {
                if (update)
                    m_flags |= _flag;
            }

            // Classifies every module of one entry, updating counters and module infos and setting
            // the module's status.
            void _Analyze(LicenseEntry _le, bool _isOld)
            {
                foreach (var m in _le)
                {
                    bool _isExpired;
                    // A regular module expires on March 1 of the year after its release year, so a
                    // release at any time in year Y stays valid until the end of February of Y+1.
                    if (!_isOld)
                        _isExpired = DateTime.Today >= new DateTime(m.ReleaseDate.Year + 1, 3, 1);
                    else
                        _isExpired = IsOldExpired;

                    // Creates the module info the first time a module appears, using this entry's
                    // expiry; later entries can only turn an expired info back to valid.
                    void _Update(EDMModule _module, bool _skipList)
                    {
                        if (!update)
                            return;

                        if (!m_modules.TryGetValue(_module, out var info))
                        {
                            m_modules[_module] = info = new _Info { IsExpired = _isExpired };
                            if (!_skipList)
                                moduleList.Add(info);
                        }
                        else if (info.IsExpired)
                            info.IsExpired = _isExpired;
                    }

                    // A zero count is read as one, so a client or scan line without a count still
                    // adds a seat.
                    var count = m.Count;
                    if (count == 0) count = 1;

                    var isOk = true;
                    switch (m.LicenseCode)
                    {
                        // Sets quamezo to 2 whatever an earlier 5136 set, so the base contributes
                        // two seats.
                        case 5120: // Quamezo Plus Base 2 | 5 | 10                              
                            _Update(EDMModule.Quamezo, false);
                            quamezo = 2;
                            break;

                        case 5134: // Quamezo Plus Base Comprende 1 Utente                              
                            quamezo = 2;
                            _Update(EDMModule.Quamezo, false);
                            _Update(EDMModule.Spool, false);
                            _Update(EDMModule.Master, false);
                            _Update(EDMModule.Join, false);
                            _Update(EDMModule.Proto, false);
                            _Update(EDMModule.Print, false);
                            break;

                        // Only raises quamezo to 1 when no two-seat base has been seen, and
                        // guarantees the signature module at least one seat.
                        case 5136: // Quamezo Plus Base Comprende Ord. e Contabilità                              
                            if (quamezo == 0) quamezo = 1;
                            _Update(EDMModule.Quamezo, false);
                            _Update(EDMModule.Master, false);
                            _Update(EDMModule.Join, false);
                            _Update(EDMModule.Print, false);
                            _Update(EDMModule.Firma, true);

                            if (firma < 1) firma = 1;
                            break;

                        // Extra seats added on top of the base seats; it does not create a module
                        // info.
                        case 5121: // Quamezo Plus Client
                            clients += count;
                            break;
                        case 5122: // Quamezo Plus Master
                            _Update(EDMModule.Master, false);
                            break;
                        case 5123: // Quamezo Plus Join
                            _Update(EDMModule.Join, false);
                            break;
                        case 5124: // Quamezo Plus Proto
                            _Update(EDMModule.Proto, false);
                            break;
                        case 5125: // Quamezo Plus Fax
                            _Update(EDMModule.Fax, false);
                            break;
                        case 5126: // Quamezo Plus History
                            _Update(EDMModule.Storico, false);
                            break;
                        case 5127: // Quamezo Plus
                            _Update(EDMModule.Spool, false);
                            break;
                        case 5128: // Quamezo Plus Print
                            _Update(EDMModule.Print, false);
                            break;
                        case 5129: // Quamezo Plus Invia
                            _Update(EDMModule.Send, false);
                            break;
                        // int.MaxValue stands for no own limit, so _Fix later reduces it to the
                        // total client count.
                        case 5131: // ArchiFirm@ Multiutenza | Monoutenza
                            _Update(EDMModule.Firma, true);
                            firma = int.MaxValue;
                            break;
                        case 5132: // ArchiFirm@ - Lite 2 Utenti
                            _Update(EDMModule.Firma, true);
                            if (firma < 2) firma = 2;
                            break;
                        case 5133: // ArchiFirm@ - Lite 5 Utenti
                            _Update(EDMModule.Firma, true);
                            if (firma < 5) firma = 5;
                            break;

                        // The three seat codes are summed, so counts 1, 1 and 2 give scan = 4.
                        case 5130: // ArchiScan Base - 1° posto
                        case 5138: // ArchiScan Base - 2° posto
                        case 5139: // ArchiScan Base - Posti Aggiuntivi
                            _Update(EDMModule.Scan, true);
                            scan += count;
                            break;
                        // Applied immediately, and only when updating, unlike the GDPR-related
                        // flags below.
                        case 5135: // Quamezo Plus Suite Estensione Sql
                            _Flag(EdmLicenseFlags.SqlExtension);
                            break;
                        case 5141: // Quamezo Plus Privacy GDPR | Estensione Sql
                            _Gdpr(EdmLicenseFlags.Gdpr);
                            break;
                        case 5031: // Quamezo Rimozione Landing Page
                            _Gdpr(EdmLicenseFlags.DisableLandingPage);
                            break;
                        case 5032: // Quamezo Rimozione TSID
                            _Gdpr(EdmLicenseFlags.DisableTsid);
                            break;
                        case 5033: // Quamezo Rimozione AlbenixLog
                            _Gdpr(EdmLicenseFlags.DisableAlbenixLog);
                            break;
                        // Recognised codes with no effect; they are marked Valid or Expired
                        // instead of Unused.
                        case 5137:
                        case 5140:
                            break;

                        // Any other code leaves the state untouched and its module is marked
                        // Unused.
                        default:
                            isOk = false;
                            break;
                    }

                    // The status is written on the entry's module object even when not updating.
                    m.Status = !isOk
                        ? LicenseModuleStatus.Unused
                        : _isExpired ? LicenseModuleStatus.Expired : LicenseModuleStatus.Valid;
                }
            }

            // Caps a module's own seat count at the total client count, e.g. firma = 5 with 3
            // clients gives 3.
            int _Fix(int _qty)
            {
                return _qty <= clients ? _qty : clients;
            }

            //-- Calcolo licenze
            foreach (var le in license)
            {
                // An entry whose issuer has no VAT code is set aside instead of being analysed
                // with the others.
                if (le.Issuer.VatCode.IsNullOrEmpty())
                    noWarranty = le;
                else
                    _Analyze(le, false);
            }

            if (noWarranty != null)
            {
                // The unwarranted entry is used, with legacy expiry, only as a fallback when no
                // other entry gave a base; otherwise it is taken out of the licence.
                if (update && quamezo == 0)
                    _Analyze(noWarranty, true);
                else
                    license.Remove(noWarranty);
            }

            // Without a base nothing is activated: m_hasQuamezo stays false and the infos keep
            // Clients = 0, so Use rejects every session.
            if (!update || quamezo == 0)
                return;

            m_hasQuamezo = true;
            // Base seats are added to the extra clients, e.g. a 5120 line plus a 5121 line with
            // count 3 gives 5 for every listed module.
            clients += quamezo;
            foreach (var info in moduleList)
                info.Clients = clients;

            // The Firma and Scan infos exist here, because firma and scan only grow in cases that
            // also called _Update for those modules.
            if (firma > 0)
                m_modules[EDMModule.Firma].Clients = _Fix(firma);
            if (scan > 0)
                m_modules[EDMModule.Scan].Clients = _Fix(scan);

            // Landing page, TSID and log removal flags only take effect together with the Gdpr
            // code.
            if (gdpr.TestFlags(EdmLicenseFlags.Gdpr))
                _Flag(gdpr);
        }

        /// <summary>
        /// Deletes the three legacy licence files; it is called once the current licence holds a
        /// base or the legacy data has been migrated.
        /// </summary>
        private void PurgeLic(PathItem sharedPath)
        {
            //-- Vecchio sistema: cancellazione lic -------------------------------------------------------------------
            using (Fault.ActionNone())
            {
                sharedPath.Append(_QuamezoLic).DeleteFile(true);
                sharedPath.Append(_ArchiMedLic).DeleteFile(true);
                sharedPath.Append(_ArchiScanLic).DeleteFile(true);
            }
        }

        private void ActivateByLic(PathItem sharedPath, bool check = true)
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    // The first legacy file is preferred; the second is read only when the first
                    // is missing, and the method does nothing when neither exists.
                    var licFile = sharedPath.Append(_QuamezoLic);
                    var app = "Quamezo Plus";
                    if (!licFile.FileExists())
                    {
                        licFile = sharedPath.Append(_ArchiMedLic);
                        app = "ArchiMedia";
                    }

                    if (!licFile.FileExists())
                        return;

                    // Check(true) validates the loaded file; an exception from it or from the type
                    // switch reaches the outer catch, so no licence is activated.
                    var lic = new Lic(app, 900);
                    lic.Load(licFile);
                    lic.Check(true);
                    switch (lic.Type)
                    {
                        case LicType.Demo:
                        case LicType.Entry:
                        case LicType.Professional:
                        case LicType.Enterprice:
                            break;
                        default:
                            throw new LicException(LicExceptionCode.InvalidType);
                    }

                    //-- ArchiScan
                    var scanFile = sharedPath.Append(_ArchiScanLic);
                    Lic scan = null;
                    // The scan file is optional, and a failure to read it or a customer mismatch
                    // with the main file only drops the scan seats instead of aborting the
                    // migration.
                    if (scanFile.FileExists())
                    {
                        try
                        {
                            scan = new Lic("ArchiScan", 900);
                            scan.Load(scanFile);
                            scan.Check(true);
                            if (!lic.PartitaIVA.EqualsCase(scan.PartitaIVA) ||
                                !lic.RagioneSociale.EqualsCase(scan.RagioneSociale))
                            {
                                throw new LicException(LicExceptionCode.LicenseViolation,
                                   "Rilevata incongruenza tra i file di registrazione licenza");
                            }
                        }
                        catch (Exception e)
                        {
                            Fault.DebugWrite("Errore nella lettura della licenza di ArchiScan: " + e.Message);
                            scan = null;
                        }
                    }

                    var entry = new LicenseEntry();
                    // The file creation dates become the release dates, so the March 1 expiry rule
                    // in OnAnalyze is counted from them.
                    var date = licFile.GetFileTime(PathTimeType.Creation, false).Date;
                    var scanDate = scan == null ? DateTime.MinValue : scanFile.GetFileTime(PathTimeType.Creation, false).Date;

                    foreach (var pars in EDMCore.EnumerateModules())
                    {
                        var code = pars.LicenseCode;
                        if (code == 0) continue;

                        // Scan seats come from the scan file and every other module reads the main
                        // file; the scan file can be null here.
                        var scanModule = pars.Module == EDMModule.Scan;
                        var li = scanModule ? scan : lic;
                        // The name falls back to the module's licence name and then to LIC plus
                        // the last two digits of the code, e.g. 5128 gives LIC28.
                        void _Add(int _code, string _description, string name, int _count)
                        {
                            entry.Add(new LicenseModule
                            {
                                Name = name ?? pars.LicenseName ?? $"LIC{_code%100:D2}",
                                LicenseCode = _code,
                                Code = _code,
                                Description = _description,
                                ActivationKey = li.Key,
                                Count = _count,
                                Key = li.Key,
                                ReleaseDate = scanModule ? scanDate : date
                            });
                        }

                        // Skips Scan when no valid scan file was read.
                        if (li == null)
                            continue;

                        var main = pars.Module == EDMModule.Quamezo || scanModule;
                        // The base and scan modules read index 0 of their file, while other
                        // modules read the index given by their main module's LicModule; a zero
                        // quantity adds nothing.
                        var qty = li[main ? 0 : EDMCore.ParamsOf(pars.MainModule).LicModule];
                        if (qty == 0)
                            continue;

                        switch (pars.Module)
                        {
                            case EDMModule.Quamezo:
                                _Add(5120, "Quamezo Plus Base 2 Utenti", null, 0);
                                // Seats beyond the two included are written as a client line, e.g.
                                // qty 5 gives count 3, which OnAnalyze adds to the 2 base seats.
                                if (qty > 2) _Add(5121, "Quamezo Plus Client", "ARP02", qty - 2);
                                // Always reads the main file, even though li is the main file in
                                // this case anyway.
                                if (lic[10] > 0) _Add(5135, "Quamezo Plus Suite Estensione SQL", "ARP51", 0);
                                break;
                            case EDMModule.Firma:
                                // Only quantities 2 and 5 map to the limited codes; any other
                                // quantity becomes 5131, whose limit OnAnalyze caps at the client
                                // count.
                                if (qty == 2)
                                    _Add(5132, "ArchiFirm@ - Lite 2 Utenti", "ARP41", 0);
                                else if (qty == 5)
                                    _Add(5133, "ArchiFirm@ - 5 Utenti", "ARP42", 0);
                                else
                                    _Add(5131, "ArchiFirm@ - Multiutenza", null, 0);
                                break;
                            // Quantity 4 produces the first seat, the second seat and 2 additional
                            // seats, which OnAnalyze sums back to 4 because zero counts count as
                            // one.
                            case EDMModule.Scan:
                                _Add(5130, "ArchiScan Base - 1° posto", null, 0);
                                if (qty > 1) _Add(5138, "ArchiScan Base - 2° posto", "ARP33", 0);
                                if (qty > 2) _Add(5139, "ArchiScan Base - Posti Aggiuntivi", "ARP34", qty - 2);
                                break;
                            default:
                                _Add(code, pars.Title, null, 0);
                                break;
                        }
                    }

                    var newLic = new License
                    {
                        Customer = new LicenseRegistry
                        {
                            Name = lic.RagioneSociale,
                            VatCode = lic.PartitaIVA,
                        }
                    };

                    // The legacy files are deleted only after Activate returns, so a failed
                    // activation leaves them in place for a later attempt.
                    newLic.Add(entry);
                    Activate(newLic);
                    PurgeLic(sharedPath);
                }
            }
            catch (Exception e)
            {
                // Errors are handled here and not rethrown, so Load carries on and returns true.
                Fault.CatchAndDebug(e);
            }
        }

        /// <summary>
        ///     Carica la licenza
        /// </summary>
        /// <remarks>
        ///     Migra il vecchio formato in quello nuovo se necessario
        /// </remarks>
        public bool Load(PathItem sharedPath = default(PathItem), bool forced = false)
        {
            lock (m_lock)
            {
                try
                {
                    using (Fault.ActionThrow())
                    {
                        // Legacy migration is possible only when the shared folder exists and the
                        // legacy cutoff has not passed.
                        var hasPath = sharedPath.DirectoryExists();
                        var isOldValid = hasPath && !IsOldExpired;
                        // The scope is opened only when migration is possible; otherwise a null
                        // resource is passed, which using accepts, and the base load runs under
                        // the outer ActionThrow scope.
                        using (isOldValid ? Fault.ActionNone() : null)
                        {
                            // A loaded licence without a base module is treated like no licence
                            // and falls through to migration.
                            if (base.Load(forced) && m_hasQuamezo)
                            {
                                if (hasPath)
                                    PurgeLic(sharedPath);
                                return true;
                            }
                        }

                        if (isOldValid)
                            ActivateByLic(sharedPath, false);
                        // Returns true even when no base module was found; ModuleInfo detects that
                        // case through the missing module info.
                        return true;
                    }
                }
                catch (Exception e)
                {
                    Fault.Catch(e);
                    return false;
                }
            }
        }

        /// <summary>
        ///     Ottiene le informazione della licenza di un modulo
        /// </summary>
        private _Info ModuleInfo(ref EDMModule module, bool expiry = false)
        {
            // The module is normalised through the ref parameter, so callers such as Use key their
            // usage by the same value as Release.
            module = EDMCore.ValidModule(module);
            // Licence data is stored only for main modules, so a sub-module is checked against its
            // main module's info.
            var main = EDMCore.ParamsOf(module).MainModule;

            string _Message(string _reason)
            {
                var title = EDMCore.ParamsOf(main).Title;
                return "Licenza d'uso per il modulo '" + title + "' " + _reason + ContactIssuerMessage;
            }

            using (Fault.ActionNone())
            {
                // Load runs on every lookup, with default arguments; the lock taken by callers is
                // re-entered without blocking because C# lock is re-entrant.
                if (!Load() || !m_modules.TryGetValue(main, out var info))
                    throw new LicenseException(_Message("non attivata"));
                // Expiry is enforced only on request; Use calls without it, so an expired module
                // can still be used.
                if (expiry && info.IsExpired)
                    throw new LicenseException(_Message("scaduta"));
                return info;
            }
        }

        /// <summary>
        ///     Verifica se il modulo specifico è attivo
        /// </summary>
        public bool Check(EDMModule module = EDMModule.Default, bool expiry = false)
        {
            lock (m_lock)
            {
                try
                {
                    using (Fault.ActionThrow())
                        return ModuleInfo(ref module, expiry) != null;
                }
                catch (Exception e)
                {
                    Fault.Catch(e);
                    return false;
                }
            }
        }

        /// <summary>
        ///     Verifica se il modulo predefinito è attivo
        /// </summary>
        public bool Check(bool expiry)
        {
            return Check(EDMModule.Default, expiry);
        }

        /// <summary>
        ///     Imposta l'utilizzo per il modulo specifico
        /// </summary>
        public bool Use(EDMModule module = EDMModule.Default, Guid owner = default(Guid))
        {
            lock (m_lock)
            {
                try
                {
                    using (Fault.ActionThrow())
                    {
                        var info = ModuleInfo(ref module);
                        // The limit comes from the main module's info, while usage is counted
                        // separately for each normalised module.
                        var clientsCount = info.Clients;

                        if (!m_used.TryGetValue(module, out var used))
                            m_used.Add(module, used = new _Used());

                        // Sessions, not owners, take client slots: one application session can
                        // register any number of owners on one slot.
                        Any sessionKey = AppSession.Id;
                        if (!used.TryGetValue(sessionKey, out var list))
                        {
                            // A new session is refused when the number of sessions already counted
                            // reaches the limit, e.g. with Clients = 2 and two sessions present, a
                            // third gets the "already 2 copies" message.
                            if (used.Count >= clientsCount)
                            {
                                var title = EDMCore.ParamsOf(module).Title;
                                throw new LicenseException(clientsCount == 1
                                    ? "C'è già una copia di " + title + " in uso"
                                    : $"Ci sono già {clientsCount} copie di {title} in uso");
                            }

                            used.Add(sessionKey, list = new List<Guid>());
                        }

                        // Duplicate owners are ignored, so a single Release is enough to remove an
                        // owner.
                        if (!list.Contains(owner))
                            list.Add(owner);

                        return true;
                    }
                }
                catch (Exception e)
                {
                    // Every failure, including a module that is not activated, is reported as a
                    // licence exception with the original message appended, and the method returns
                    // false.
                    Fault.Catch(new LicenseException("Operazione non consentita\n" + e.Message));
                    return false;
                }
            }
        }

        /// <summary>
        ///     Rilascia dell'utilizzo per il modulo specifico
        /// </summary>
        public void Release(EDMModule module = EDMModule.Default, Guid owner = default(Guid))
        {
            lock (m_lock)
            {
                // The module is normalised the same way as in Use so that the same usage table is
                // found; an unknown module is ignored.
                if (m_used.TryGetValue(EDMCore.ValidModule(module), out var used))
                    used.Remove(AppSession.Id, owner);
            }
        }

        /// <summary>
        ///     Sgancia l'owner indipendentemente dalla sessione corrente
        /// </summary>
        public void ReleaseOwner(Guid owner)
        {
            lock (m_lock)
            {
                // Removes the owner from the current session's list in every module, freeing each
                // slot whose list becomes empty.
                Any sessionKey = AppSession.Id;
                foreach (var used in m_used.Values)
                    used.Remove(sessionKey, owner);
            }
        }

        /// <summary>
        ///     Rilascia l'utilizzo di tutti i moduli con la sessione corrente
        /// </summary>
        public void ReleaseSession()
        {
            lock (m_lock)
            {
                // Drops the current session from every module whatever owners it still had,
                // freeing all of its slots at once.
                Any sessionKey = AppSession.Id;
                foreach (var used in m_used.Values)
                    used.Remove(sessionKey);
            }
        }
    }
}
