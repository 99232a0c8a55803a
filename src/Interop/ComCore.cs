/*
 * COM-facing core object. Init checks a code and an optional main path, then marks the library
 * initialised in static state shared by every instance. Most other members forward to AppCore,
 * ThemeManager and Fault. FaultCheck is the scope wrapped around COM calls here and in Database:
 * it refuses to run before Init, clears the last caught exception, and on dispose stores whatever
 * its Fault scope caught. HasException, ExceptionMessage and the formatting members then expose
 * that stored exception. Rnd and PathManager are created once on first use and shared.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ValroVex.DB;
using ValroVex.OS;
using ValroVex.Security;

#pragma warning disable 0219, 0414

namespace ValroVex.Interop
{
	internal sealed class ComCore : IComCore
	{
		/// <summary>
		/// These fields are static, so every ComCore instance sees the same initialisation state
		/// and last exception.
		/// </summary>
		private static bool s_init = false;
		/// <summary>
		/// Holds the exception from the most recently disposed FaultCheck scope, or null.
		/// </summary>
		private static Exception s_caught = null;
		private static Rnd s_rnd;
		private static PathManager s_path;

		////////////////////////////////////////////////////////////

		public bool IsInit
		{
			get { return s_init; }
		}

		public bool Init(string code, PathItem path = default(PathItem))
		{
			try {
				using (Fault.ActionThrow()) {
					// The code must equal Encryptor.DefaultPassword.Scramble() under EqualsCase;
					// any other code fails initialisation.
					if (!code.EqualsCase(Encryptor.DefaultPassword.Scramble())) {
						throw new InvalidOperationException("Inizializzazione fallita");
					}
					if (path.IsSet) {
						AppCore.SetMainPath(path); // throws
					}
					Application.EnableVisualStyles();
					Application.DoEvents();
					s_init = true;
					return true;
				}
			} catch (Exception ex) {
				// A failed Init also clears an earlier successful one.
				s_init = false;
				Fault.Catch(ex);
				return false;
			}
		}

		////////////////////////////////////////////////////////////

		private class ComDisposable : IComDisposable
		{
			////////////////////////////////////////////////////////////

			private readonly IDisposable m_disposable;

			////////////////////////////////////////////////////////////

			public ComDisposable(IDisposable disposable)
			{
				// Adapts a .NET IDisposable so COM clients can end a scope by calling Dispose.
				m_disposable = disposable;
			}

			////////////////////////////////////////////////////////////

			public void Dispose()
			{
				m_disposable.Dispose();
			}
		}

		////////////////////////////////////////////////////////////

		public static IComDisposable Disposable(IDisposable disposable)
		{
			return new ComDisposable(disposable);
		}

		////////////////////////////////////////////////////////////

		public void Uninit()
		{
			// Only clears the flag. Later FaultCheck calls throw until Init succeeds again.
			s_init = false;
		}

		////////////////////////////////////////////////////////////

		public FaultDebugLog DebugLog
		{
			get { return Fault.DebugLog; }
			set { Fault.DebugLog = value; }
		}

		////////////////////////////////////////////////////////////

		[ComVisible(false)]
		public static IDisposable FaultCheck(bool initCheck = true)
		{
			// Passing initCheck false lets a call run before Init.
			if (initCheck && !s_init) {
				throw new InvalidOperationException("COM non inizializzato");
			}
			Fault f = Fault.ActionNone();
			// Clears the previous result so a stale exception is not reported. On dispose, the
			// inner Fault's Caught is copied before that Fault is disposed.
			s_caught = null;
			return Fault.TryOnDispose(() => { s_caught = f.Caught; f.Dispose(); });
		}

		////////////////////////////////////////////////////////////

		public bool HasException
		{
			// True after a FaultCheck-wrapped call whose Fault scope caught an exception.
			get { return s_caught != null; }
		}

		public string ExceptionMessage
		{
			// Returns an empty string, not null, when nothing was caught.
			get { return (s_caught != null ? s_caught.Message : null) ?? ""; }
		}

		public int ExceptionErrorNumber
		{
			get { return s_caught.GetErrorNumber(); }
		}

		public string FormatException(ExceptionFormat format)
		{
			return s_caught.Format(format);
		}

		public void ShowException(SeverityLevel severity = SeverityLevel.Warning, ExceptionFormat format = ExceptionFormat.Full)
		{
			s_caught.ShowMessage(severity, format);
		}

		////////////////////////////////////////////////////////////

		public string MainPath
		{
			get { return AppCore.MainPath; }
		}

		public string CurrentUserName
		{
			get { return AppCore.CurrentUSID; }
		}

		public string ApplicationPath
		{
			get { return AppCore.ApplicationPath; }
			set { AppCore.ApplicationPath = value; }
		}

		public string Title
		{
			get { return AppCore.Title; }
			set { AppCore.Title = value; }
		}

		public bool LogEvent(string message, SeverityLevel severity = SeverityLevel.Information, int id = 0)
		{
			using (FaultCheck()) {
				return AppCore.LogEvent(message, severity, id);
			}
		}

		////////////////////////////////////////////////////////////

		public void PreloadNetwork()
		{
			AppCore.PreloadNetwork();
		}

		////////////////////////////////////////////////////////////

		public void ShowAboutForm(ILicense license)
		{
			using (var f = new Forms.AboutForm(license)) {
				f.ShowDialog();
			}
		}

		void IComCore.ShowAboutForm()
		{
			ShowAboutForm(null);
		}

		////////////////////////////////////////////////////////////

		public object NewGuid()
		{
			return System.Guid.NewGuid(); // object
		}

		public bool IsGuid(object guid)
		{
			return (guid is System.Guid);
		}

		public object ParseGuid(string guid)
		{
			// Converts with Guid.Empty as the fallback value.
			return guid.To(System.Guid.Empty); // object
		}

		public string FormatGuid(object guid, string format = null)
		{
			// A blank format falls back to "B", the braced form such as
			// {00000000-0000-0000-0000-000000000000}.
			return guid.To(System.Guid.Empty).ToString(format.ValidTrimmedString("B"));
		}

		////////////////////////////////////////////////////////////

		public IComRnd Rnd
		{
			// Created on first access and then shared by all ComCore instances.
			get { return s_rnd ?? (s_rnd = new Rnd()); }
		}

		public IComPathManager Path
		{
			get { return s_path ?? (s_path = new PathManager()); }
		}

		////////////////////////////////////////////////////////////

		public void DisposeAll()
		{
			AppCore.DisposeAll();
		}

		////////////////////////////////////////////////////////////

		public bool LoadThemes(string directory)
		{
			using (FaultCheck()) {
				return ThemeManager.Load(directory);
			}
		}

		public bool ApplyThemesToTemplates(string templatesDirectory, string destination, PathOverwrite overwrite = PathOverwrite.None)
		{
			using (FaultCheck()) {
				return ThemeManager.ApplyToTemplates(templatesDirectory, destination, overwrite);
			}
		}

		////////////////////////////////////////////////////////////

		public string GetMSInfoPath()
		{
			return AppCore.GetMSInfoPath();
		}

		public bool StartMSInfo()
		{
			using (FaultCheck()) {
				return AppCore.StartMSInfo();
			}
		}
	}
}
