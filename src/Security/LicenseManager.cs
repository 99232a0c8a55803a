/*
 * Keeps one encrypted license file for this installation and exchanges license, contract and
 * message data with a remote SOAP service over WCF. A derived class passes connection, encryption
 * and contract settings through Args and reacts to every license change in OnAnalyze. Most public
 * operations take m_lock, load the license from disk on first use through Load, and then download,
 * merge, save, verify a contract or send a message. Every remote call goes through Invoke, which
 * serializes, encrypts and signs the request and decodes the reply. Failures are wrapped in
 * LicenseException and passed to Catch, so callers see false, null or Guid.Empty rather than an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.IO;

using ValroVex.OS;

using SCDiag = ValroVex;

// ========================================================================
namespace ValroVex.Security
{
  /// <summary>
  /// Derived classes supply Args to the constructor and implement OnAnalyze. The base constructor
  /// already calls OnAnalyze, so it runs before the derived constructor body.
  /// </summary>
  public abstract class LicenseManager
  {
    #region Class Args

    /// <summary>
    /// Construction settings, read once by the LicenseManager constructor. With null args the
    /// manager uses production, the SaaS environment, no caller and service license 0, so every
    /// remote call fails with InvalidCaller.
    /// </summary>
    protected sealed class Args
    {
      #region Connection

      /// <summary>
      /// Ambiente di collaudo. Altrimenti produzione.
      /// </summary>
      public bool Stage { get; set; }

      /// <summary>
      /// Impostazione dell'applicazione chiamante. E' il chain di firma del certificato applicativo, recuperabile da gestione sistema.
      /// </summary>
      public string Caller { get; set; }

      /// <summary>
      /// Password statica di connessione
      /// </summary>
      public string Password { get; set; }

      #endregion

      #region Aes

      /// <summary>
      /// Passphrase per la cifratura Aes.
      /// </summary>
      public Passcode AesPasscode { get; set; }

      /// <summary>
      /// Vettore di inizializzazione per la cifratura Aes.
      /// </summary>
      public Passcode AesIv { get; set; }

      #endregion

      #region License

      /// <summary>
      /// Ambiente della installazione. Usato per effettuare il controllo della licenza e identificare la tipologia di contratto.
      /// </summary>
      public LicenseEnvironmentType EnvironmentType { get; set; }

      /// <summary>
      /// Codice chiave della licenza per servizi. Necessario per il controllo sui contratti.
      /// </summary>
      public int ServiceLicense { get; set; }

      #endregion

      #region Contract

      /// <summary>
      /// Nome prodotto contratto. Necessario per il controllo sui contratti.
      /// </summary>
      public string ContractProduct { get; set; }

      /// <summary>
      /// Nome specifico contratto. Opzionale per il controllo sui contratti.
      /// </summary>
      public string ContractName { get; set; }

      #endregion
    }

    #endregion

    #region TS Client

    /// <summary>
    /// WCF client for a single request. Invoke creates and disposes one per call, choosing the
    /// endpoint from the staging flag.
    /// </summary>
    private sealed class _TSC : System.ServiceModel.ClientBase<ITsInterface>, ITsInterface
    {
      #region Private members
      /// <summary>
      /// One binding is shared by all clients: 10 seconds to open or close, 60 seconds to send or
      /// receive. Replies larger than 0x40000 bytes are rejected by WCF.
      /// </summary>
      private static readonly System.ServiceModel.BasicHttpBinding _Binding = new System.ServiceModel.BasicHttpBinding() {
        Name = "ITsInterfaceBinding",
        CloseTimeout = TimeSpan.FromSeconds(10),
        OpenTimeout = TimeSpan.FromSeconds(10),
        ReceiveTimeout = TimeSpan.FromSeconds(60),
        SendTimeout = TimeSpan.FromSeconds(60),
        HostNameComparisonMode = System.ServiceModel.HostNameComparisonMode.StrongWildcard,
        MaxReceivedMessageSize = 0x40000,
        TextEncoding = System.Text.Encoding.UTF8,
        TransferMode = System.ServiceModel.TransferMode.Buffered,
        MessageEncoding = System.ServiceModel.WSMessageEncoding.Text
      };
      private static readonly System.ServiceModel.EndpointAddress _Endpoint = new System.ServiceModel.EndpointAddress("http://connector.licensing.example/TsInterface.svc");
      private static readonly System.ServiceModel.EndpointAddress _Stage = new System.ServiceModel.EndpointAddress("http://con-stage.licensing.example/TsInterface.svc");
      #endregion

      #region Public
      /// <summary>
      /// A true stage selects the staging address, and false selects production.
      /// </summary>
      public _TSC(bool stage) : base(_Binding, stage ? _Stage : _Endpoint)
      {
      }

      /// <summary>
      /// The three strings are the encrypted header, the encrypted body and the MAC, all built by
      /// Invoke.
      /// </summary>
      public string SendMessage(string headMessage, string bodyMessage, string MAC)
      {
        return Channel.SendMessage(headMessage, bodyMessage, MAC);
      }
      #endregion
    }

    #endregion

    #region Private members
    private readonly bool m_stage;
    private readonly string m_caller;
    private readonly string m_password;
    private readonly IEncryptor m_aes;

    /// <summary>
    /// Guards m_path, m_lic, m_license and the service fields. Because it is protected, derived
    /// classes can lock the same object.
    /// </summary>
    protected readonly object m_lock = new();
    private readonly LicenseEnvironmentType m_envType;

    private readonly int m_serviceLicense;
    private readonly string m_contractProduct;
    private readonly string m_contractName;
    /// <summary>
    /// m_lic is always m_path plus the license file name and is recomputed by the Path setter.
    /// m_license is null until a load or merge succeeds.
    /// </summary>
    private PathItem m_path;
    private PathItem m_lic;
    private License m_license;
    /// <summary>
    /// Set by Analyze to the first module whose LicenseCode equals m_serviceLicense and to that
    /// module's entry issuer. Otherwise both stay null and requests omit the license and reseller
    /// data.
    /// </summary>
    private ILicenseModule m_serviceModule;
    private ILicenseRegistry m_serviceIssuer;

    /// <summary>
    /// Computed once per process. It is stamped into the license by Analyze and also keys the local
    /// file encryption.
    /// </summary>
    public static string InstallationId { get; } = AppCore.GetMachineID();

    private const string _DateFormat = "yyyy-MM-ddTHH:mm:ss.fff";

    /// <summary>
    /// Encrypts and decrypts the local license file with a key made from InstallationId, which ties
    /// the stored file to that value.
    /// </summary>
    private static IEncryptor Encryptor { get; } = new RijndaelEncryptor((Passcode)InstallationId);

    /// <summary>
    /// Defaults to one day. The UpdateInterval setter clamps later changes.
    /// </summary>
    private TimeSpan m_updateInterval = TimeSpan.FromDays(1);
    #endregion

    #region Constructors
    /// <summary>
    /// Assigning PathItem.Empty makes the Path setter fall back to DefaultPath, compute m_lic and
    /// call Set(). Set() runs Analyze with no license, which calls OnAnalyze during construction.
    /// </summary>
    protected LicenseManager(Args args)
    {
      m_stage = args?.Stage ?? false;
      m_caller = args?.Caller.ValidTrimmedString(null);
      m_password = args?.Password;
      // An encryptor is created even without args, from default passcodes.
      m_aes = args == null ? new AesEncryptor(default(Passcode), default(Passcode)) : new AesEncryptor(args.AesPasscode, args.AesIv);
      m_envType = args?.EnvironmentType ?? LicenseEnvironmentType.SaaS;
      m_serviceLicense = args?.ServiceLicense ?? 0;
      m_contractProduct = args?.ContractProduct.ValidTrimmedString(null);
      m_contractName = args?.ContractName.ValidTrimmedString(null);
      Path = PathItem.Empty;
    }
    #endregion

    #region Connection
    /// <summary>
    /// Builds a header naming the application code, module and command, serializes the request,
    /// encrypts both and sends them with a MAC. The reply is decrypted and parsed as TResponse,
    /// then as an error envelope, then as a ticket envelope. Any failure becomes a LicenseException
    /// with code InvalidResponse unless it already is one, and is passed to Catch.
    /// </summary>
    private TResponse Invoke<TRequest, TResponse>(string code, string module, string command, TRequest request) where TResponse : ITSResponse
    {
      try {
        using(SCDiag.Fault.ActionThrow(SeverityLevel.Warning)) {
          // Eventualmente applica cifratura
          string head = Any.ISO_8859_1.Serialize(new _TSRequestHead {
            Command = command,
            Module = module,
            ApplicationCode = code,
            ApplicationCaller = m_caller ?? throw (new LicenseException(LicenseExceptionCode.InvalidCaller)),
            Version = "02.001.001"
          });
          // Only the encrypted header is sent. The plain header is kept because the MAC below is
          // computed from it.
          string encryptedHead = m_aes?.EncryptString(head) ?? head;
          string body = Any.ISO_8859_1.Serialize(request);
          if(m_aes != null)
            body = m_aes.EncryptString(body);
          // MD5 over the plain header concatenated with the static password, encoded as ASCII. The
          // MAC covers the header and the password but not the body.
          string mac = (head + m_password).ComputeHash(HashAlgorithmType.MD5, System.Text.Encoding.ASCII);

          // Effettua richiesta
          using(_TSC client = new(m_stage)) {
            string response = client.SendMessage(encryptedHead, body, mac);
            if(m_aes != null)
              response = m_aes.DecryptString(response);
            // Checked after decryption, so an empty decrypted reply is reported as
            // MissingResponse.
            if(response.IsNullOrEmpty())
              throw new LicenseException(LicenseExceptionCode.MissingResponse);

            TResponse result;
            // The expected response type is tried first and returned when it parses. An error
            // envelope is tried next, and its inner exception text becomes the details.
            using(SCDiag.Fault.ActionNone()) {
              result = Any.ISO_8859_1.Deserialize<TResponse>(response);
              if(result != null) {
                SCDiag.Fault.DebugWrite(command + ": " + result.Status.Description, SeverityLevel.Information);
                return result;
              }

              _TSResponseError error = Any.ISO_8859_1.Deserialize<_TSResponseError>(response);
              if(error != null)
                throw (new LicenseException(LicenseExceptionCode.InvalidResponse, error.InnerException));
            }

            // Last attempt: the reply is read as a ticket envelope, and its error description
            // becomes the exception's Ticket, shown by Message.
            _TSResponseTicket ticket = Any.ISO_8859_1.Deserialize<_TSResponseTicket>(response);
            throw (new LicenseException(LicenseExceptionCode.InvalidResponse, ticket: ticket.Error.Description));
          }
        }
      }
      catch(Exception exc) {
        // Non-license exceptions, such as WCF or parsing errors, keep only their message as
        // details.
        if(!(exc is LicenseException))
          exc = new LicenseException(LicenseExceptionCode.InvalidResponse, exc.Message);
        exc.Catch();
      }
      // Reached only when Catch returns without throwing, because every path in the try either
      // returns or throws.
      return default;
    }

    /// <summary>
    /// Licenses module: used for downloading licenses and for setting and deleting installation
    /// status.
    /// </summary>
    private TResponse InvokeLicenses<TRequest, TResponse>(string command, TRequest request) where TResponse : ITSResponse
    {
      return Invoke<TRequest, TResponse>("TEAMSYSTEM\\BBS", "Licenses", command, request);
    }

    /// <summary>
    /// Contracts module: used only by CheckContract.
    /// </summary>
    private TResponse InvokeContracts<TRequest, TResponse>(string command, TRequest request) where TResponse : ITSResponse
    {
      return Invoke<TRequest, TResponse>("TEAMSYSTEM\\MDAL", "Contracts", command, request);
    }

    /// <summary>
    /// Messages module: used only by SendMessage.
    /// </summary>
    private TResponse InvokeMessages<TRequest, TResponse>(string command, TRequest request) where TResponse : ITSResponse
    {
      return Invoke<TRequest, TResponse>("TEAMSYSTEM\\COMMUNICATIONS", "Application.Messages", command, request);
    }
    #endregion

    #region Validation
    /// <summary>
    /// Percorso di memorizzazione licenze predefinito corrispondente a una directory condivisa tra tutti gli utenti.
    /// </summary>
    public virtual PathItem DefaultPath => PathItem.AssemblySharedData();

    /// <summary>
    /// Percorso di memorizzazione delle licenze.
    /// </summary>
    public PathItem Path
    {
      get {
        lock(m_lock)
          return m_path;
      }
      // An unset value falls back to DefaultPath, and re-assigning the current set path does
      // nothing. Otherwise the file name becomes License.stage or License.dat, and Set() drops the
      // loaded license, so the next access reads from the new location.
      set {
        lock(m_lock) {
          bool wasSet = value.IsSet;
          if(wasSet && (value == m_path))
            return;
          m_path = wasSet ? value : DefaultPath;
          m_lic = m_path.Append("License." + (m_stage ? "stage" : "dat"));
          Set();
        }
      }
    }

    /// <summary>
    /// Restituisce la licenza corrente o <see cref="License.Empty"/> se licenza non definita.
    /// </summary>
    public ILicense Current {
      // Loads lazily without forcing, so after a successful load the disk is not read again.
      // License.Empty is returned instead of null when nothing is loaded.
      get {
        ILicense license;
        lock(m_lock) {
          using(SCDiag.Fault.ActionNone())
            Load();
          license = m_license;
          license ??= License.Empty;
        }
        return license;
      }
    }

    /// <summary>
    /// With no argument, refreshes from m_license: it clears the service module and issuer, stamps
    /// InstallationId and, only when m_serviceLicense is positive, searches the entries in order
    /// for a matching module. The break leaves the inner loop, and the following check leaves the
    /// outer loop. A non-null argument is passed through untouched with update false. Exceptions
    /// from OnAnalyze go to Fault.Try at Warning level.
    /// </summary>
    private void Analyze(License license = null)
    {
      bool update = license == null;
      if(update) {
        m_serviceIssuer = null;
        m_serviceModule = null;
        if(m_license != null) {
          m_license.InstallationId = InstallationId;
          if(m_serviceLicense > 0) {
            foreach(LicenseEntry entry in m_license) {
              foreach(LicenseModule module in entry) {
                if(module.LicenseCode == m_serviceLicense) {
                  m_serviceIssuer = entry.Issuer;
                  m_serviceModule = module;
                  break;
                }
              }
              if(m_serviceModule != null)
                break;
            }
          }
          license = m_license;
        }
      }
      // The license passed here is null when nothing is loaded, so OnAnalyze must accept null when
      // update is true.
      SCDiag.Fault.Try(SeverityLevel.Warning, () => OnAnalyze(license, update));
    }

    /// <summary>
    /// An update of true means the license is the manager's current one, or null. False means a
    /// downloaded license that has not been activated yet.
    /// </summary>
    protected abstract void OnAnalyze(License license, bool update);

    /// <summary>
    /// Set() with no argument is the reset used after failures and path changes. It leaves
    /// m_license null and runs Analyze.
    /// </summary>
    private void Set(License license = null)
    {
      m_license = license;
      Analyze();
    }

    /// <summary>
    /// Has no time zone suffix, so the meaning depends on the caller, which passes DateTime.UtcNow.
    /// </summary>
    private static string FormatDate(DateTime date) => date.ToString(_DateFormat);

    /// <summary>
    /// Returns a License keyed by the VAT code, built from every returned file. A zip file has each
    /// entry imported under its entry name, a txt file is imported under its own file name, and any
    /// other extension is logged and skipped. With no files, the license has no entries.
    /// </summary>
    private License TSLDownload(string vatCode)
    {
      License license = new(vatCode);
      _TSLDownloadResponse response = InvokeLicenses<_TSLDownload, _TSLDownloadResponse>("DownloadLicenses", new _TSLDownload { CompanyVatCode = vatCode });
      if(response.LicensesFiles != null) {
        foreach(_TSLLicensesFile file in response.LicensesFiles) {
          // Decodes the base64 content only inside the zip and txt cases, so skipped files are
          // never decoded.
          MemoryStream _GetContent() => new(file.Base64FileContent.Base64Data());
          // The extension is lower-cased, so a file ending in .ZIP or .Txt still matches.
          string extension = PathManager.ExtensionOf(file.FileName).ToLower();
          switch(extension) {
            case "zip": {
              using(MemoryStream mem = _GetContent()) {
                using(ICSharpCode.SharpZipLib.Zip.ZipInputStream zip = new(mem)) {
                  ICSharpCode.SharpZipLib.Zip.ZipEntry entry;
                  while((entry = zip.GetNextEntry()) != null) {
                    // After GetNextEntry, reads from the zip return only the current entry's data.
                    // The reader is not disposed because disposing it would close the zip stream
                    // before the next entry.
                    license.ImportFrom(new StreamReader(zip, System.Text.Encoding.Default), entry.Name);
                  }
                }
              }
              break;
            }
            case "txt": {
              using(MemoryStream mem = _GetContent()) {
                using(StreamReader reader = new(mem, System.Text.Encoding.Default)) {
                  license.ImportFrom(reader, file.FileName);
                }
              }
              break;
            }
            default: {
              SCDiag.Fault.DebugWrite($"Invalid license format: '{file.FileName}'", SeverityLevel.Information);
              break;
            }
          }
        }
      }
      return license;
    }

    /// <summary>
    /// Reports each downloaded entry to the service: status 0 when the entry's content was valid,
    /// or -1 with a zipped log of its invalid content. If NameOf(false) of an entry name yields
    /// "A_B", then VarVatCode is "A" and CompanyVatCode is "B".
    /// </summary>
    private void TSLSetStatus(License license)
    {
      using(SCDiag.Fault.ActionDebug(SeverityLevel.Information)) {
        foreach(LicenseEntry entry in license) {
          // Perdita stato nonostante messaggio di errore
          string[] nameParts = ((PathItem)entry.Name).NameOf(false).Split('_');
          // Any other number of underscore-separated parts stops the whole loop, so later entries
          // are not reported.
          if(nameParts.Length != 2) {
            SCDiag.Fault.DebugWrite($"Invalid license name: '{entry.Name}'", SeverityLevel.Information);
            return;
          }

          // Ulteriore perdita stato nonostante messaggio di errore
          _TSLSetStatus status = new() {
            CompanyVatCode = nameParts[1],
            VarVatCode = nameParts[0],
            InstallationDate = FormatDate(DateTime.UtcNow),
            StatusId = 0
          };
          if(entry.InvalidContent.Length > 0) {
            using(MemoryStream mem = new()) {
              using(ICSharpCode.SharpZipLib.Zip.ZipOutputStream zip = new(mem)) {
                zip.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(((PathItem)entry.Name).NewExtensionFor("log", false)));
                zip.WriteBytes(System.Text.Encoding.UTF8.GetBytesSafe(entry.InvalidContent));
                // Finish writes the zip directory while the stream is still open, so mem.ToArray
                // holds a complete archive.
                zip.Finish();
                mem.Position = 0;
                status.StatusId = -1;
                status.LogFileName = ((PathItem)entry.Name).NewExtensionFor("zip", false);
                status.LogFileBase64Content = Convert.ToBase64String(mem.ToArray());
              }
            }
          }
          InvokeLicenses<_TSLSetStatus, _TSLSetStatusResponse>("SetInstallationStatus", status);
        }
      }
    }

    /// <summary>
    /// Fetches the licenses for a VAT code without storing them. Analyze(license) lets OnAnalyze
    /// inspect them with update false, and the result can be passed to Activate. Returns null after
    /// Catch on failure.
    /// </summary>
    public License Download(string vatCode)
    {
      lock(m_lock) {
        try {
          using(SCDiag.Fault.ActionThrow(SeverityLevel.Warning)) {
            vatCode = vatCode.ValidTrimmedString(null) ?? throw (new LicenseException(LicenseExceptionCode.MissingVatCode));
            License license = TSLDownload(vatCode);
            Analyze(license);
            return license;
          }
        }
        catch(Exception exc) {
          exc.Catch();
          return null;
        }
      }
    }

    /// <summary>
    /// Without forced, returns true as soon as a license is in memory. With forced, re-reads the
    /// file and discards in-memory changes. A missing file resets state and returns false, unless
    /// forced, which raises NotFound. Every failure path calls Set() so m_license ends up null.
    /// </summary>
    public bool Load(bool forced = false)
    {
      lock(m_lock) {
        try {
          using(SCDiag.Fault.ActionThrow(SeverityLevel.Warning)) {
            if(!forced && (m_license != null)) {
              return true; // Già caricata
            }
            if(!m_lic.FileExists()) {
              if(forced)
                throw (new LicenseException(LicenseExceptionCode.NotFound));
              else {
                Set();
                return false;
              }
            }

            // Lettura licenza allocandola in memoria prima di cifratura e decompressione e deserializzazione
            BinaryData data;
            try {
              data = File.ReadAllBytes(m_lic);
            }
            catch(Exception exc) {
              throw (new LicenseException(LicenseExceptionCode.LoadFailure, exc.Message));
            }
            try {
              // Any exception from decryption or deserialization is reported as InvalidFormat,
              // whatever its cause.
              Set(data.Deserialize<License>(Encryptor));
            }
            catch {
              throw (new LicenseException(LicenseExceptionCode.InvalidFormat));
            }
            return true;
          }
        }
        catch(Exception exc) {
          Set();
          exc.Catch();
          return false;
        }
      }
    }

    /// <summary>
    /// Merges an incoming license into m_license without saving. If nothing is loaded, the incoming
    /// license is adopted as is. Unmatched entries are added whole. In a matched entry, each
    /// incoming module replaces the stored one unless its ReleaseDate is strictly earlier, so equal
    /// dates still replace it.
    /// </summary>
    private void UpdateWith(License license)
    {
      if(m_license == null) {
        m_license = license;
        return;
      }

      bool changed = false;
      foreach(LicenseEntry entryA in license) {
        LicenseEntry entryB = m_license.Find(entryA);
        if(entryB == null) {
          m_license.Add(entryA); // Il documento entry non appartiene a this
          changed = true;
          continue;
        }
        bool _changed = false;
        foreach(LicenseModule moduleA in entryA) {
          LicenseModule moduleB = entryB.Find(moduleA);
          if(moduleB != null) {
            if(moduleA.ReleaseDate < moduleB.ReleaseDate)
              continue;
            entryB.Remove(moduleB);
          }
          entryB.Add(moduleA); // Il documento module appartiene a oldModule.Owner
          _changed = true;
        }
        // The issuer is taken from the incoming entry only if one of its modules was applied. The
        // customer is copied only if anything changed.
        if(_changed) {
          changed = true;
          entryB.Issuer = entryA.Issuer;
        }
      }

      if(changed)
        m_license.Customer = license.Customer;
    }

    /// <summary>
    /// Stamps LastCheck, re-runs Analyze and writes the encrypted file. A write error becomes
    /// SaveFailure. On any failure, the file is force-reloaded to drop unsaved in-memory changes,
    /// and the exception is rethrown to the caller.
    /// </summary>
    private void Save(bool checkNeeded = false)
    {
      try {
        // MinValue makes the next Update download regardless of interval. Using the UTC date
        // measures the interval from midnight, so with a one-day interval, a save at 23:00 UTC
        // allows a new check one hour later.
        m_license.LastCheck = checkNeeded ? DateTime.MinValue : DateTime.UtcNow.Date;
        Analyze();
        try {
          m_lic.CreateParentDirectory();
          m_lic.InitDestinationFile(PathOverwrite.Forced);
          File.WriteAllBytes(m_lic, BinaryData.Serialize(Encryptor, m_license));
        }
        catch(Exception exc) {
          throw (new LicenseException(LicenseExceptionCode.SaveFailure, exc.Message));
        }
      }
      catch {
        using(SCDiag.Fault.ActionNone())
          Load(true);
        throw;
      }
    }

    /// <summary>
    /// Intervallo temporale tra controlli di aggiornamento della licenza, applicabile alla procedura automatica <see cref="Update"/>. <see cref="TimeSpan"/> stabilito tra <see cref="TimeSpan.FromMinutes(1)"/> e <see cref="TimeSpan.FromDays(30)"/>. Predefinito: 1 giorno.
    /// </summary>
    public TimeSpan UpdateInterval {
      get => m_updateInterval;
      // Values are passed through Any.InRange with bounds of one minute and thirty days, matching
      // the range stated above.
      set => m_updateInterval = Any.InRange(value, TimeSpan.FromMinutes(1), TimeSpan.FromDays(30));
    }

    /// <summary>
    /// Needs a loaded license with a VAT code; otherwise returns false. Skips the download while
    /// less than UpdateInterval has passed since LastCheck. For example, with LastCheck at
    /// midnight, a one-day interval and the time at 18:00, it returns true without contacting the
    /// service. Errors are only debug-logged, and the method returns false.
    /// </summary>
    public bool Update(bool forced = false)
    {
      lock(m_lock) {
        try {
          using(SCDiag.Fault.ActionThrow(SeverityLevel.Warning)) {
            using(SCDiag.Fault.ActionNone()) {
              if((Load() == false) || !m_license.HasVatCode)
                return false; // Nessuna licenza o non corrisponde a una licenza acquistata
            }

            if(!forced && (DateTime.UtcNow - m_license.LastCheck < m_updateInterval))
              return true; // Non necessaria

            try {
              License license = TSLDownload(m_license.VatCode);
              // With no downloaded entries, nothing is merged or reported, but the finally block
              // still saves.
              if(license.Count > 0) {
                UpdateWith(license);
                TSLSetStatus(license);
              }
            }
            finally {
              // Runs even when the download throws, so LastCheck moves to today and a failing
              // service is not retried until the interval passes again.
              Save(false);
            }
            return true;
          }
        }
        catch(Exception e) {
          SCDiag.Fault.DebugWrite("Update: " + e.Message, SeverityLevel.Information);
          return false;
        }
      }
    }

    /// <summary>
    /// Requires a license with a VAT code. If the stored license already has a VAT code, the new
    /// one must match it case-insensitively, or CustomerMismatch is raised. Save(true) resets
    /// LastCheck so the next Update contacts the service.
    /// </summary>
    public bool Activate(License license)
    {
      lock(m_lock) {
        try {
          using(SCDiag.Fault.ActionThrow(SeverityLevel.Warning)) {
            if(license == null)
              throw (new LicenseException(LicenseExceptionCode.LicenseNotSpecified));
            if(!license.HasVatCode)
              throw (new LicenseException(LicenseExceptionCode.MissingVatCode));
            Load();
            if(((m_license?.HasVatCode ?? false) == true) && !license.VatCode.EqualsNoCase(m_license.VatCode))
              throw (new LicenseException(LicenseExceptionCode.CustomerMismatch));
            UpdateWith(license);
            Save(true);
            return true;
          }
        }
        catch(Exception exc) {
          exc.Catch();
          return false;
        }
      }
    }

    public bool Activate(PathItem file)
    {
      License license = new();
      // The short-circuit skips activation when the import fails.
      return license.ImportFrom(file) && Activate(license);
    }

    /// <summary>
    /// Verifies the contract for the stored VAT code. The contract product is mandatory, while the
    /// user, the service module license and the contract name are optional. A negative status code
    /// throws with its description. Status 0 returns null, and any positive code returns
    /// status.Uri, or null without registry status.
    /// </summary>
    public string CheckContract(ITsid tsid = null)
    {
      lock(m_lock) {
        try {
          using(SCDiag.Fault.ActionThrow(SeverityLevel.Warning)) {
            Load();
            if(!m_license.HasVatCode)
              return null;

            _TSCVerify request = new() {
              Application = new _TSCApplication {
                Alias = (m_contractProduct ?? throw new LicenseException(LicenseExceptionCode.InvalidContractProduct)),
                Environment = new _TSCEnvironment {
                  Identifier = m_license.InstallationId,
                  Type = EnumStringAttribute.FirstStringOf(m_envType)
                }
              },
              Company = new _TSCompany {
                VatCode = m_license.VatCode,
                ResellerVatCode = m_serviceIssuer?.VatCode
              },
              TsRegistry = m_stage ? null : m_license.InstallationCodes // Per collaudo va passato tsRegistry null e utente in cui compare quello che possiede il contratto e non quello che firma le richieste
            };
            if(tsid != null) {
              request.CUser = new() {
                Code = tsid.UserCode,
                Email = tsid.Email,
                SessionToken = tsid.SessionToken,
                Surname = tsid.Surname,
                Name = tsid.Name
              };
            }
            if(m_serviceModule != null) {
              request.Application.License = new() {
                Code = m_serviceModule.Key,
                ActivationKey = m_serviceModule.ActivationKey
              };
            }
            if(m_contractName != null) {
              request.Contract = new() {
                Name = m_contractName
              };
            }

            _TSCVerifyResponse response = InvokeContracts<_TSCVerify, _TSCVerifyResponse>("VerifyStatus", request);
            int code = response.Status.Code;
            if(code < 0)
              throw (new LicenseException(response.Status.Description));
            _TSCRecistryStatus status = response.RegistryStatus;
            if(status == null)
              return null;
            // Outside staging, the installation codes from the reply are stored and saved.
            // Save(false) also sets LastCheck to today, which postpones the next automatic Update.
            if(!m_stage) { // In collaudo si usera filtro con TsRegistry null, se no filtra per installationId che risulterebbe fittizio
              m_license.InstallationCodes = new() {
                CompanyCode = status.CompanyCode,
                InstallationCode = status.InstallationCode,
                EnvironmentCode = status.EnvironmentCode
              };
              Save(false); // Commit installazioni TS
            }
            return code == 0 ? null : status.Uri;
          }
        }
        catch(Exception exc) {
          exc.Catch();
          return null;
        }
      }
    }

    /// <summary>
    /// Sends a message tied to the installation codes, which CheckContract stores outside staging
    /// and which persist through Save and Load. Without them it raises InvalidInstallation. Returns
    /// the service's message id, or Guid.Empty when there is no VAT code or on failure.
    /// </summary>
    public Guid SendMessage(ITsid tsid, LicenseMessage message)
    {
      lock(m_lock) {
        try {
          using(SCDiag.Fault.ActionThrow(SeverityLevel.Warning)) {
            Load();
            if(!m_license.HasVatCode)
              return Guid.Empty;
            if(tsid == null)
              throw (new LicenseException(LicenseExceptionCode.InvalidTsid));
            if(message == null)
              throw (new LicenseException(LicenseExceptionCode.MissingMessage));
            LicenseInstallationCodes installation = m_license.InstallationCodes;
            if(installation == null)
              throw (new LicenseException(LicenseExceptionCode.InvalidInstallation));

            _TSMMessage request = new() {
              Type = new() { Id = 10 }, // Problema di provenienza chiamata da software
              Priority = "Medium",
              UserCode = tsid.UserCode,
              UserEmail = tsid.Email,
              Message = message.Content,
              Description = message.Description,
              Subject = message.Subject,
              Company = new _TSCompany {
                VatCode = m_license.VatCode,
                ResellerVatCode = m_serviceIssuer?.VatCode
              },
              TSRegistry = installation,
              RandomValue = Rnd.NextId(16)
            };
            if(m_serviceModule != null) {
              request.License = new() {
                Code = m_serviceModule.Key,
                ActivationKey = m_serviceModule.ActivationKey
              };
            }
            _TSMMessageResponse response = InvokeMessages<_TSMMessage, _TSMMessageResponse>("SendMessage", request);
            if(response.Status.Code < 0)
              throw (new LicenseException(response.Status.Description));
            return response.MessageOid;
          }
        }
        catch(Exception exc) {
          exc.Catch();
          return Guid.Empty;
        }
      }
    }

    /// <summary>
    /// If a license with a VAT code loads, deletes the remote installation status once per entry,
    /// using the company VAT code and that entry's issuer VAT code. The local file is then deleted
    /// and state is reset whether or not a license was loaded.
    /// </summary>
    public void Deactivate()
    {
      lock(m_lock) {
        using(SCDiag.Fault.ActionNone()) {
          if(Load() && m_license.HasVatCode) {
            using(SCDiag.Fault.ActionDebug(SeverityLevel.Information)) {
              string vatCode = m_license.VatCode;
              foreach(LicenseEntry varInst in m_license) {
                InvokeLicenses<_TSLDeleteStatus, _TSLDeleteStatusResponse>("DeleteInstallationStatus", new _TSLDeleteStatus {
                  CompanyVatCode = vatCode,
                  VarVatCode = varInst.Issuer.VatCode
                });
              }
            }
          }
          m_lic.DeleteFile(true);
          m_license = null;
          // Runs OnAnalyze with a null license, so derived state learns that the license is gone.
          Analyze();
        }
      }
    }
    #endregion
  }

  /// <summary>
  /// Carries a code, details and a ticket. Details and ticket are passed through ValidTrimmedString
  /// with an empty default, and Message is assembled from all three.
  /// </summary>
  [Serializable]
  public sealed class LicenseException : Exception
  {
    #region Serialization
    #region Constants
    /// <summary>
    /// Keys used to write and read the three extra values in SerializationInfo.
    /// </summary>
    private const string _Code = "LicenseExceptionCode";
    private const string _Details = "LicenseExceptionDetails";
    private const string _Ticket = "LicenseExceptionTicket";
    #endregion

    #region Protected members
    private LicenseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
     : base(info, context)
    {
      // Code is written as the enum value and read back with GetInt32, so it round-trips through
      // its integer value.
      Code = (LicenseExceptionCode)info.GetInt32(_Code);
      Details = info.GetString(_Details);
      Ticket = info.GetString(_Ticket);
    }
    #endregion
    #endregion

    #region Properties
    public LicenseExceptionCode Code { get; }
    public string Details { get; }
    public string Ticket { get; }
    #endregion

    #region Constructors
    /// <summary>
    /// Passes a null message to the base class because Message is overridden and built from Code,
    /// Details and Ticket.
    /// </summary>
    public LicenseException(LicenseExceptionCode code = LicenseExceptionCode.Undefined, string details = null, string ticket = null) : base(null)
    {
      Code = code;
      Details = details.ValidTrimmedString("");
      Ticket = ticket.ValidTrimmedString("");
    }

    /// <summary>
    /// Uses the Undefined code, so Message shows the details alone.
    /// </summary>
    public LicenseException(string details, string ticket = null) : this(LicenseExceptionCode.Undefined, details, ticket)
    {
    }
    #endregion

    #region Public members
    public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue(_Code, Code);
      info.AddValue(_Details, Details);
      info.AddValue(_Ticket, Ticket);
    }

    /// <summary>
    /// Starts from the code's enum string. Details replace it for Undefined and are appended after
    /// ": " otherwise. A ticket is added on a new line. For example, Undefined with details
    /// "timeout" and ticket "T1" gives "timeout\nTicket: T1".
    /// </summary>
    public override string Message {
      get {
        string msg = EnumStringAttribute.FirstStringOf(Code);
        if(!Details.IsNullOrEmpty()) {
          if(Code == LicenseExceptionCode.Undefined)
            msg = Details;
          else
            msg += ": " + Details;
        }
        if(!Ticket.IsNullOrEmpty())
          msg += "\nTicket: " + Ticket;
        return msg;
      }
    }
    #endregion
  }

  /// <summary>
  /// User identity record. CheckContract and SendMessage read its UserCode, Email, Name, Surname
  /// and SessionToken through ITsid.
  /// </summary>
  [Serializable]
  public class Tsid : ITsid
  {
    public bool IsOffline { get; set; }
    public Guid UserCode { get; set; }
    public string Email { get; set; }
    public string Name { get; set; }
    public string Surname { get; set; }
    /// <summary>
    /// Concatenation turns null parts into empty text. For example, Name "N", Surname "S" and Email
    /// "e" with includeEmail give "N S (e)".
    /// </summary>
    public string FullName(bool includeEmail = false) => Name + " " + Surname + (includeEmail ? " (" + Email + ")" : "");
    public string Language { get; set; }
    public bool IsEmailVerified { get; set; }
    public bool IsValid { get; set; }
    public bool Enabled { get; set; }
    public string Token { get; set; }
    public Guid SessionToken { get; set; }
    public DateTime CreationDate { get; set; }
    public DateTime ExpiredDate { get; set; }
    public DateTime LastLogin { get; set; }
    public DateTime LastUpdate { get; set; }
    public DateTime LastChangePassword { get; set; }
  }
}
