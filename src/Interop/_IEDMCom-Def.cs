/*
 * Declares the COM-visible main interface of the EDM component and its dispatch event interface.
 * _IEDMCom exposes initialisation by code and module, settings storage with optional encryption,
 * configuration and database setup, update and licence checks, login, user and authorisation
 * forms, and image and anag managers, with the shared core services reached through its Core
 * property.
 */
namespace ValroVex.Interop {
	using ValroVex.EDM;
	using System;
	using System.Drawing;
	using System.Runtime;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;
	using System.Security;
	using System.Windows.Forms;

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface _IEDMCom {
		IComCore Core { get; }
		
		bool IsInit { get; }
		EDMModule FindModule(string title);
		bool Init(string code, string path = null, EDMModule module = EDMModule.Default);

		string ProductTitle { get; }
		EDMModule Module { get; }
		string SharedDataPath { get; }
		string UserDataPath { get; }

		object GetSetting(string section, string key, object defValue = null);
		bool SetSetting(string section, string key, object value, DataEncrypt encryption = DataEncrypt.None);
		string LastSharedPath { get; set; }
		string FindDbPath(string dbSeriale);
		string NewId(object guid = null);

		bool InitConfig(string sharedPath = null, EDM.EDMConfigMode mode = EDMConfigMode.Default);
		void ShowServerForm();
		void ShowRecentsForm(bool allowCreate = false);
		string ShowCreateForm();
		string ShowConnectForm();

		IComEDMConfig Config { get; }
		bool ConfigExists { get; }

		bool ExecuteUpdateCheck(bool manual = true);

		bool CreateDatabase();
		bool UpdateDatabase();

		bool CheckLicense(EDMModule module = EDMModule.Default, bool expiry = false);
		bool CheckSqlExtensionNeeds();

		void ShowUsersForm();
		void ShowAuthRulesForm(AuthType type);
		/// <summary>
		/// The login form kind defaults to LoginFormType.Login; that enum is marked COM-visible so
		/// it can appear in this COM interface.
		/// </summary>
		bool ShowLoginForm(Forms.LoginFormType type = Forms.LoginFormType.Login);
		bool ShowNewPasswordForm();

		void ShowLogForm();
		
		void DisposeConfig();
		void ShowAboutForm();
		void ShowLicenseForm();

		ValroVex.IMG.IComImageManager Image { get; }
		ValroVex.EDM.IComAnagManager AnagMgr { get; }

		DateTime SchemaTime { get; }
	}

	/// <summary>
	/// The event interface is IDispatch-based, and DispId(1) fixes the dispatch number of
	/// ExclusiveAccessRequested so late-bound event sinks can bind to it by number.
	/// </summary>
	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	internal interface _IEDMComEvents {
		[DispId(1)]
		void ExclusiveAccessRequested();
	}
}
