/*
 * Process-wide application state and services, exposed as lazily cached static members with no
 * instances. Culture settings sit in two layers, an explicit value over a default, stored under
 * string keys in AppSession.Data and pushed to AppThread whenever an effective value may change.
 * The entry assembly drives the main info, module handle, install folder, icon, version and title,
 * each computed on first read and then kept. The class also reads the current Windows user,
 * impersonates other users through advapi32 tokens, writes to the event log, preloads the shell
 * network folder on a background Job and tears everything down on process exit. Most operations
 * report failure as false, null or PathItem.Empty after passing the exception to Catch, rather
 * than throwing.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ValroVex.OS;
using ValroVex.Threading;
using System.Drawing;
using SmartAssembly.Attributes;
using ValroVex.Native;

namespace ValroVex
{
    //
    // Applicazione
    //
    internal static class AppCore
    {
        /// <summary>
        /// The static constructor runs before any member is used. It hooks ProcessExit so
        /// DisposeAll also runs when other threads are still alive.
        /// </summary>
        static AppCore()
        {
            // uscita dall'applicazione, non solo dal thread principale
            AppDomain.CurrentDomain.ProcessExit += delegate
            {
                DisposeAll();
            };

            // The system cultures must be captured before UpdateThreadCultures hands the app
            // cultures to AppThread. Otherwise SystemCulture and SystemUICulture would hold the
            // app's own choice.
            var thread = Thread.CurrentThread;
            SystemCulture = thread.CurrentCulture;
            SystemUICulture = thread.CurrentUICulture;
            ItalianCulture = GetCulture("it-IT", true);

            UpdateThreadCultures();
        }

        public static readonly CultureInfo SystemCulture, SystemUICulture, ItalianCulture;

        // helpers
        public static CultureInfo GetCulture(string name, bool specific = false)
        {
            CultureInfo culture = null;

            // Blank or whitespace-only input falls back to null, so the method returns null
            // without trying to build a culture.
            name = name.ValidTrimmedString(null);
            if (name != null)
            {
                try
                {
                    // Cuts off a trailing segment after ';'. For example, "it-IT;q=0.8" becomes
                    // "it-IT". A ';' at index 0 is left in place, and the lookup then fails into
                    // the catch, which yields null.
                    var i = name.IndexOf(';');
                    if (i > 0) name = name.Substring(0, i);

                    culture = specific ? CultureInfo.CreateSpecificCulture(name) : CultureInfo.GetCultureInfo(name);
                }
                catch (Exception ex) { ex.CatchAndDebug(); }
            }

            return culture;
        }
        public static string GetCultureName(CultureInfo culture) => culture?.Name ?? "";
        /// <summary>
        /// Neutral cultures are widened to a specific one, for example "en" through
        /// CreateSpecificCulture to "en-US". Null and already specific cultures pass through
        /// unchanged.
        /// </summary>
        public static CultureInfo GetSpecificCulture(CultureInfo culture)
        {
            if (culture == null || !culture.IsNeutralCulture) return culture;
            return GetCulture(culture.Name, true);
        }
        public static void UpdateThreadCultures()
        {
            AppThread.Culture = Culture;
            AppThread.UICulture = UICulture;
        }

        private const string s_defaultCulture = "AppCore_DefaultCulture", s_culture = "AppCore_Culture";

        /// <summary>
        /// These values live in session data rather than static fields, so each AppSession can hold
        /// its own culture choice.
        /// </summary>
        private static CultureInfo InternalDefaultCulture { get => AppSession.Data[s_defaultCulture].To<CultureInfo>(); set => AppSession.Data[s_defaultCulture] = value; }
        private static CultureInfo InternalCulture { get => AppSession.Data[s_culture].To<CultureInfo>(); set => AppSession.Data[s_culture] = value; }
        public static event EventHandler CultureChanged;

        /// <summary>
        /// The effective culture resolves in this order: the explicit Culture, then this default,
        /// then Italian.
        /// </summary>
        public static CultureInfo DefaultCulture
        {
            get => InternalDefaultCulture ?? ItalianCulture;
            set
            {
                var culture = GetSpecificCulture(value);
                // Comparing after the neutral-to-specific conversion means that assigning "it"
                // when "it-IT" is stored changes nothing. It also stops a handler that assigns the
                // same value from re-entering.
                if (Equals(culture, InternalDefaultCulture)) return; // evita ricorsione

                InternalDefaultCulture = culture;
                // Thread cultures are refreshed only when no explicit Culture hides the default.
                // No CultureChanged event is raised for a change of the default.
                if (InternalCulture == null) UpdateThreadCultures();
            }
        }
        public static CultureInfo Culture
        {
            get => InternalCulture ?? DefaultCulture;
            set
            {
                var culture = GetSpecificCulture(value);
                if (Equals(culture, InternalCulture)) return; // evita ricorsione

                InternalCulture = culture;
                UpdateThreadCultures();

                // The event fires only after the new value is stored and applied, so handlers
                // reading Culture see the new one.
                CultureChanged.Try(null, null);
            }
        }

        private const string s_defaultUICulture = "AppCore_DefaultUICulture", s_uiCulture = "AppCore_UICulture";

        private static CultureInfo InternalDefaultUICulture { get => AppSession.Data[s_defaultUICulture].To<CultureInfo>(); set => AppSession.Data[s_defaultUICulture] = value; }
        private static CultureInfo InternalUICulture { get => AppSession.Data[s_uiCulture].To<CultureInfo>(); set => AppSession.Data[s_uiCulture] = value; }
        public static event EventHandler UICultureChanged;

        /// <summary>
        /// Unlike the formatting culture, UI cultures are stored as given, without being widened
        /// from neutral to specific. They also fall back to the system UI culture rather than
        /// Italian.
        /// </summary>
        public static CultureInfo DefaultUICulture
        {
            get => InternalDefaultUICulture ?? SystemUICulture;
            set
            {
                if (Equals(value, InternalDefaultUICulture)) return; // evita ricorsione

                InternalDefaultUICulture = value;
                if (InternalUICulture == null) UpdateThreadCultures();
            }
        }
        public static CultureInfo UICulture
        {
            get => InternalUICulture ?? DefaultUICulture;
            set
            {
                if (Equals(value, InternalUICulture)) return; // evita ricorsione

                InternalUICulture = value;
                UpdateThreadCultures();

                UICultureChanged.Try(null, null);
            }
        }

        private static bool? s_obfuscated; // il valore independe dalla sessione
        public static bool IsObfuscated => (bool)(s_obfuscated ?? (s_obfuscated = !typeof(_Obfuscation).Name.EqualsNoCase(nameof(_Obfuscation))));

        // applicazione principale 
        private static Assembly s_mainAssembly;
        /// <summary>
        /// GetEntryAssembly returns null when the process was started from unmanaged code, so the
        /// getter falls back to the calling assembly. If both are null, it throws.
        /// </summary>
        public static Assembly MainAssembly => s_mainAssembly ?? (s_mainAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly()) ?? throw new InvalidOperationException("Assembly principale non trovato");
        /// <summary>
        /// Call this before MainInfo, MainInstance or MainPath is first read. Those values are
        /// cached from the assembly at that moment and are not recomputed here.
        /// </summary>
        public static void SetMainAssembly(Assembly assembly = null) => s_mainAssembly = assembly ?? Assembly.GetCallingAssembly();

        private static AssemblyInfo s_mainInfo;
        public static AssemblyInfo MainInfo => s_mainInfo ?? (s_mainInfo = new AssemblyInfo(MainAssembly));

        private static IntPtr s_mainInstance = IntPtr.Zero;
        public static IntPtr MainInstance
        {
            get
            {
                // IntPtr.Zero marks "not yet computed". The handle comes from the first module of
                // the main assembly.
                if (s_mainInstance == IntPtr.Zero) s_mainInstance = Marshal.GetHINSTANCE(MainAssembly.GetModules()[0]);
                return s_mainInstance;
            }
        }

        private static PathItem s_mainPath = PathItem.Empty;
        public static PathItem MainPath
        {
            get
            {
                // The main path is the folder of the main assembly's file. If that cannot be set,
                // it falls back to the current directory.
                if (!s_mainPath.IsSet) s_mainPath = MainInfo.Path.RemoveName();
                if (!s_mainPath.IsSet) s_mainPath = PathItem.Current;
                return s_mainPath;
            }
            private set => s_mainPath = value;
        }
        public static bool SetMainPath(PathItem path)
        {
            try
            {
                // An unset or missing folder is turned into an exception, so it goes through the
                // same Catch path and the method returns false.
                if (!path.IsSet || !path.DirectoryExists())
                    throw new DirectoryNotFoundException(string.Format("Percorso '{0}' inesistente o non accessibile", path));

                MainPath = path;
                return true;
            }
            catch (Exception ex) { ex.Catch(); return false; }
        }

        private static string[] s_params;
        public static string[] Params
        {
            get
            {
                // The array includes the program path as its first element. If reading the
                // arguments fails, it caches an empty array so it does not retry.
                if (s_params == null) try { s_params = Environment.GetCommandLineArgs(); } catch { s_params = new string[0]; }
                return s_params;
            }
        }
        /// <summary>
        /// The comparison ignores case. Because element 0 is the program path, a parameter equal to
        /// that path also counts as present.
        /// </summary>
        public static bool ParamExists(string param) => Params.Exists(_p => _p.EqualsNoCase(param));

        // percorso e icona dell'applicazione (di default principale)
        private static PathItem s_appPath = PathItem.Empty;
        /// <summary>
        /// A path to a missing file is stored as Empty, so the getter falls back to the main
        /// assembly path. The cached icon is cleared so the next read extracts it from the new
        /// file.
        /// </summary>
        public static PathItem ApplicationPath { get => s_appPath.ValidPath(MainInfo.Path); set { if (value == s_appPath) return; s_appPath = value.FileExists() ? value : PathItem.Empty; s_appIcon = null; } }

        private static Icon s_appIcon = null;
        public static Icon ApplicationIcon
        {
            get
            {
                if (s_appIcon != null) return s_appIcon;
                if (s_appPath.FileExists()) Fault.Try(delegate { s_appIcon = Icon.ExtractAssociatedIcon(s_appPath); });
                // When the file's icon is missing or cannot be extracted, the fallback order is
                // the main assembly icon, then the built-in resource icon.
                return s_appIcon ?? (s_appIcon = MainInfo.Icon ?? Properties.Resources.ts);
            }
        }
        /// <summary>
        /// This checks the stored field, not ApplicationPath. It reads the file's ProductVersion
        /// only when an explicit path exists, and otherwise uses the main assembly version.
        /// </summary>
        public static Version ApplicationVersion => s_appPath.FileExists() ? Version.Parse(FileVersionInfo.GetVersionInfo(s_appPath).ProductVersion) : MainInfo.Version;

        // titolo dell'applicazione (di default principale)
        private static string s_title = null;
        public static string Title { get => s_title ?? MainInfo.Title; set => s_title = value.ValidTrimmedString(null); }

        public static DataStore Cache { get; } = new DataStore();

        // informazioni sulla sessione corrente

        private static string s_currentUSID = null; // l'utente non può cambiare durante l'esecuzione
        public static string CurrentUSID
        {
            get
            {
                if (s_currentUSID == null)
                {
                    try
                    {
                        using (var identity = WindowsIdentity.GetCurrent()) s_currentUSID = identity.Name.ValidTrimmedString(string.Empty);
                    }
                    catch { }
                }
                return s_currentUSID;
            }
        }
        // altro utente
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, LogonType dwLogonType, int dwLogonProvider, ref IntPtr phToken);
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool DuplicateToken(IntPtr hToken, ImpersonationLevel impersonationLevel, ref IntPtr phNewToken);

        public static IDisposable Impersonate(LogonType type, string user, string password = null, string domain = null)
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    IntPtr hToken = IntPtr.Zero, hNewToken = IntPtr.Zero;

                    user = user.ValidTrimmedString(null) ?? throw new ArgumentException("Utente non specificato");
                    // A user given as user@domain is passed with a null domain, as LogonUser
                    // expects for that form. Otherwise a missing domain becomes ".", which selects
                    // the local account database.
                    domain = user.Contains("@") ? null : domain.ValidTrimmedString(".");

                    // The local function captures hToken and hNewToken as variables. It therefore
                    // closes whichever handles the ref calls below have actually filled in.
                    void dispose()
                    {
                        // inutile reimpostare ad IntPtr.Zero
                        if (!hToken.Equals(IntPtr.Zero)) API.CloseHandle(hToken);
                        if (!hNewToken.Equals(IntPtr.Zero)) API.CloseHandle(hNewToken);
                    };

                    try
                    {
                        // Tokens are obtained in order: log on, duplicate at impersonation level,
                        // then impersonate. Any failure closes the handles gathered so far and
                        // rethrows to the outer Catch, which returns null.
                        if (!LogonUser(user, domain, password, type, 0, ref hToken)) API.ThrowLastWin32();
                        if (!DuplicateToken(hToken, ImpersonationLevel.Impersonation, ref hNewToken)) API.ThrowLastWin32();
                        var context = WindowsIdentity.Impersonate(hNewToken);
                        // Disposing the result first undoes the impersonation and then closes both
                        // token handles. Callers can wrap it in using even when it is null.
                        return Fault.TryOnDispose(delegate { context.Undo(); dispose(); });
                    }
                    catch { dispose(); throw; }
                }
            }
            catch (Exception ex) { ex.Catch(); return null; }
        }
        public static IDisposable Impersonate(string user, string password = null, string domain = null) => Impersonate(LogonType.Interactive, user, password, domain);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool ImpersonateSelf(ImpersonationLevel impersonationLevel);
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool RevertToSelf();

        public static IDisposable Impersonate(ImpersonationLevel level = ImpersonationLevel.Impersonation)
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    if (!ImpersonateSelf(level)) API.ThrowLastWin32();
                    // Disposing reverts the thread with RevertToSelf. A failure at that point is
                    // reported at Warning severity.
                    return Fault.TryOnDispose(SeverityLevel.Warning, delegate { if (!RevertToSelf()) API.ThrowLastWin32(); });
                }
            }
            catch (Exception ex) { ex.Catch(); return null; }
        }

        private static MachineInfo s_machineInfo = null;
        public static MachineInfo MachineInfo { get => s_machineInfo ?? (s_machineInfo = MachineInfo.Current); set => s_machineInfo = value; }

        private static string s_machineId = null;
        /// <summary>
        /// The machine ID is computed once from MachineInfo. Later assignments to MachineInfo do
        /// not change an ID already cached.
        /// </summary>
        public static string GetMachineID() => s_machineId ?? (s_machineId = MachineInfo.ComputeID(false));

        private static EventLog s_log = null;
        public static bool LogEvent(string message, SeverityLevel severity = SeverityLevel.Information, int id = 0)
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    if (s_log == null) s_log = new EventLog();
    
                    // The source is set on every call, so a later change to Title applies to the
                    // next entry.
                    s_log.Source = Title;
                    // Severity is cast straight to EventLogEntryType, so the two enums must keep
                    // matching numeric values. The id wraps through ushort, for example 70000
                    // becomes 4464 and -1 becomes 65535.
                    s_log.WriteEntry(message, (EventLogEntryType)severity, (ushort)id);
                }                
                return true;
            }
            catch (Exception ex) { ex.Catch(); return false; }
        }

        // preload della cartella di rete
        private static Job s_preloadNetwork;
        public static void PreloadNetwork()
        {
            // Each call creates and starts a new Job and stores it in the field. DisposeAll
            // disposes only the Job stored there.
            s_preloadNetwork = new Job(nameof(PreloadNetwork));
            s_preloadNetwork.Start(delegate
            {
                using (Fault.ActionNone())
                {
                    using (var task = new TaskControl(null))
                    {
                        var folder = (ShellItem)ShellItems.NetworkFolder;
                        if (folder.EnumObjects(ShellItemEnums.Folders))
                        {
                            // The loop walks every network folder only to make the shell load
                            // them. It stops early when the TaskControl is canceled.
                            do { } while (!task.Canceled && folder.EnumNext() != null);
                        }
                    }
                }
            });
        }

        //
        // Risorse
        //
        public static void DisposeAll()
        {
            // Called from the ProcessExit handler and open to direct calls. The steps run in this
            // order: cache, remote clients, client file locks, running jobs, then the event log
            // and the preload Job.
            Cache.Dispose();
            Remote.RemoteClient.DisposeAll();

            PathManager.DisableClientLockByFiles();

            Job.DisposeAllRunning();

            Any.DisposeAndNull(ref s_log);
            Any.DisposeAndNull(ref s_preloadNetwork);
        }

        // helpers
        public static PathItem GetMSInfoPath()
        {
            try
            {
                using (var msinfoKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Shared Tools\MSINFO"))
                {
                    // If the first registry key is absent, the method returns Empty without
                    // checking the second location.
                    if (msinfoKey == null) return PathItem.Empty;

                    // A missing PATH value makes ToString throw. The outer catch then turns that
                    // into Empty.
                    var path = (PathItem)msinfoKey.GetValue("PATH").ToString();
                    if (path.FileExists()) return path;
                }

                using (var toolsLocationKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Shared Tools Location"))
                {
                    if (toolsLocationKey == null) return PathItem.Empty;

                    // The second location holds only a folder, so the executable name is appended
                    // before checking that the file exists.
                    var path = ((PathItem)toolsLocationKey.GetValue("MSINFO").ToString()).AppendTo("MSINFO32.EXE");
                    return path.FileExists() ? path : PathItem.Empty;
                }
            }
            catch { return PathItem.Empty; }
        }

        public static bool StartMSInfo()
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    var path = GetMSInfoPath();
                    if (!path.FileExists()) throw new InvalidOperationException("Microsoft System Information non trovato");

                    // Only a zero result from Execute.Start counts as success. A missing
                    // executable is reported through Catch and returns false.
                    return new Execute().Start(path) == 0;
                }
            }
            catch (Exception ex) { ex.Catch(); return false; }
        } 

        [DoNotPrune]
        private class _Obfuscation { }
    }
}
