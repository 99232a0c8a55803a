/*
 * Declares the COM-visible core service interface and a minimal disposable interface. IComCore
 * gathers exception reporting and display, application paths and title, event logging, GUID
 * helpers, random and path-manager access, theme loading and applying, and system-information
 * launching, with DisposeAll as a single release call.
 */
namespace ValroVex.Interop {
	using System;
	using System.IO;
	using System.Runtime.ConstrainedExecution;
	using System.Runtime.InteropServices;
	using System.Security;
	using System.Windows.Forms;
	using System.Xml.Serialization;

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IComCore {
		FaultDebugLog DebugLog { get; set; }
		bool HasException { get; }
		string ExceptionMessage { get; }
		int ExceptionErrorNumber { get; }
		string FormatException(ExceptionFormat format = ExceptionFormat.Full);
		void ShowException(SeverityLevel severity = SeverityLevel.Warning, ExceptionFormat format = ExceptionFormat.Full);

		string MainPath { get; }
		string CurrentUserName { get; }
		string ApplicationPath { get; set; }
		string Title { get; set; }

		bool LogEvent(string message, SeverityLevel severity = SeverityLevel.Information, int id = 0);
		void PreloadNetwork();
		void ShowAboutForm();

		/// <summary>
		/// GUIDs cross the COM boundary as object rather than System.Guid, so NewGuid, IsGuid,
		/// ParseGuid and FormatGuid all take or return object.
		/// </summary>
		object NewGuid();
		bool IsGuid(object guid);
		object ParseGuid(string guid);
		string FormatGuid(object guid, string format = null);

		IComRnd Rnd { get; }
		ValroVex.OS.IComPathManager Path { get; }
		void DisposeAll();

		bool LoadThemes(string directory);
		bool ApplyThemesToTemplates(string templatesDirectory, string destination, ValroVex.OS.PathOverwrite overwrite = ValroVex.OS.PathOverwrite.None);

		string GetMSInfoPath();
		bool StartMSInfo();
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IComDisposable {
		/// <summary>
		/// IComDisposable gives COM callers an explicit Dispose because the interface does not
		/// derive from IDisposable.
		/// </summary>
		void Dispose();
	}
}
