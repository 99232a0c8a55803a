/*
 * Authenticates a user through a native client library via P/Invoke and copies the user's profile
 * fields into a Tsid. Login sets staging mode, asks whether the service is reachable, then
 * authenticates either online with the AES key and IV or offline without them. Any native status
 * other than OK becomes a TsidException. Settings arrive once through the protected constructor
 * from an Args object, so subclasses supply them. The class also carries Italian display texts
 * with HTML-like tags and link constants for a GDPR sign-in screen.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;


namespace ValroVex.Security
{
	#region TsidManager
	public class TsidManager
	{
		#region Import
		/// <summary>
		/// Bit flags named after libcurl's CURLAUTH options. ANY sets every bit except DIGEST_IE,
		/// and ANYSAFE also clears BASIC. GSSNEGOTIATE and GSSAPI are aliases of NEGOTIATE.
		/// </summary>
		private const UInt32 CURLAUTH_NONE = 0;
		private const UInt32 CURLAUTH_BASIC = 1 << 0;
		private const UInt32 CURLAUTH_DIGEST = 1 << 1;
		private const UInt32 CURLAUTH_NEGOTIATE = 1 << 2;
		private const UInt32 CURLAUTH_GSSNEGOTIATE = CURLAUTH_NEGOTIATE;
		private const UInt32 CURLAUTH_GSSAPI = CURLAUTH_NEGOTIATE;
		private const UInt32 CURLAUTH_NTLM = 1 << 3;
		private const UInt32 CURLAUTH_DIGEST_IE = 1 << 4;
		private const UInt32 CURLAUTH_NTLM_WB = 1 << 5;
		private const UInt32 CURLAUTH_ONLY = 1u << 31;
		private const UInt32 CURLAUTH_ANY = ~CURLAUTH_DIGEST_IE;
		private const UInt32 CURLAUTH_ANYSAFE = (~CURLAUTH_BASIC & ~CURLAUTH_DIGEST_IE);

		/// <summary>
		/// Values mirror libcurl's proxy type numbers: HTTP through HTTPS are 0 to 2, and SOCKS4
		/// through SOCKS5_HOSTNAME are 4 to 7.
		/// </summary>
		private enum CurlProxyType
		{
			HTTP,
			HTTP_1_0,
			HTTPS,
			SOCKS4 = 4,
			SOCKS5,
			SOCKS4A,
			SOCKS5_HOSTNAME
		}
		/// <summary>
		/// Setting identifiers for tsidSetConfig, numbered from 1, so USE_STAGE is 5.
		/// </summary>
		private enum ConfigFlag
		{
			PROXY = 1,
			PROXY_USERPWD,
			PROXY_TYPE,
			PROXY_AUTH,
			USE_STAGE
		}
		[DllImport("tsidclnt.dll", CharSet = CharSet.Ansi)]
		private static extern TsidExceptionCode tsidSetProxy(String url);
		[DllImport("tsidclnt.dll", CharSet = CharSet.Ansi)]
		private static extern TsidExceptionCode tsidSetProxyUserPwd(String userPwd);
		[DllImport("tsidclnt.dll", CharSet = CharSet.Ansi)]
		private static extern TsidExceptionCode tsidSetProxyType(CurlProxyType type);
		[DllImport("tsidclnt.dll", CharSet = CharSet.Ansi)]
		private static extern TsidExceptionCode tsidSetProxyAuth(UInt32 auth);
		[DllImport("tsidclnt.dll", CharSet = CharSet.Ansi)]
		private static extern TsidExceptionCode tsidSetConfig(ConfigFlag flag, Int32 value);
		[DllImport("tsidclnt.dll", CharSet = CharSet.Ansi)]
		private static extern TsidExceptionCode tsidSetConfig(ConfigFlag flag, String value);
		[DllImport("tsidclnt.dll", CharSet = CharSet.Ansi)]
		private static extern TsidExceptionCode tsidCheckService();
		[DllImport("tsidclnt.dll", CharSet = CharSet.Ansi)]
		private static extern TsidExceptionCode tsidOfflineAuth(String appCode, String email, String password);
		[DllImport("tsidclnt.dll", CharSet = CharSet.Ansi)]
		private static extern TsidExceptionCode tsidOnlineAuth(String appCode, String appAESKey, String appAESIV, String email, String password);
		/// <summary>
		/// Login treats a return of 0 from either user-data overload as success. One overload fills
		/// a text buffer, the other a single byte used for flags.
		/// </summary>
		[DllImport("tsidclnt.dll", CharSet = CharSet.Ansi)]
		private static extern Int32 tsidGetUserData(String appCode, String email, String password, String param, System.Text.StringBuilder buffer, UInt32 length);
		[DllImport("tsidclnt.dll", CharSet = CharSet.Ansi)]
		private static extern Int32 tsidGetUserData(String appCode, String email, String password, String param, out Byte buffer, UInt32 length);
		[DllImport("tsidclnt.dll", CharSet = CharSet.Ansi)]
		private static extern Int32 tsidGetErrorMessage(TsidExceptionCode code, System.Text.StringBuilder buffer, UInt32 length);
		#endregion

		#region Data names
		private const string DATA_USER_CODE = "UserCode";
		private const string DATA_USERNAME = "Username";
		private const string DATA_EMAIL = "Email";
		private const string DATA_NAME = "Name";
		private const string DATA_SURNAME = "Surname";
		private const string DATA_LANGUAGE = "Language";
		private const string DATA_IS_EMAIL_VERIFIED = "IsEmailVerified";
		private const string DATA_IS_VALID = "IsValid";
		private const string DATA_ENABLED = "Enabled";
		private const string DATA_TOKEN = "Token";
		private const string DATA_SESSION_TOKEN = "SessionToken";
		private const string DATA_CREATION_DATE = "CreationDate";
		private const string DATA_EXPIRED_DATE = "ExpiredDate";
		private const string DATA_LAST_LOGIN = "LastLogin";
		private const string DATA_LAST_UPDATE = "LastUpdate";
		private const string DATA_LAST_CHANGE_PASSWORD = "LastChangePassword";
		#endregion

		#region Messages
		public const string GdprDisclaimer = "Accedi con <B>SolraDex ID</B>,<BR>l'identificativo universale per accedere alle piattaforme gestionali,<BR>nel rispetto dei requisiti di sicurezza previsti dal GDPR.";
		public const string GdprWarning = "<I>ATTENZIONE</I><BR><BR>Senza SolraDex ID non potrai fruire del <B>Kit Adeguamento GDPR</B> necessario per tutelare la tua sicurezza e la privacy dei tuoi dati.";
		public const string GdprRequest = "Per completare l'attivazione della protezione dei dati in ottemperanza al GDPR è necessario che tutti gli utenti attivino il SolraDex ID, l'identificativo universale che consente l'autenticazione attraverso credenziali conformi ai requisiti di sicurezza previsti dal nuovo Regolamento Europeo sulla Protezione dei dati." +
			"<BR><BR>" +
			"<B>Se scegli di proseguire attiverai l'adeguamento al GDPR.<BR>L'accesso di tutti gli utenti sarà consentito solamente tramite il SolraDex ID. Gli utenti che non hanno ancora attivato il SolraDex ID, dovranno adeguarsi.</B>";
		public const string GdprFailed = "Gentile Cliente, per completare l'attivazione dell'adeguamento GDPR, contatta il tuo riferimento tecnico/commerciale. Al momento il modulo non risulta attivabile";
		public const string GdprUrl = "http://ec.europa.eu/justice/smedataprotect/index_it.htm";
		public const string FaqUrl = "https://www.solradex.com/gdpr/faq";
		public const string SignupUrl = "https://myprofile.solradex.com/Account/Register";
		public const string ProfileUrl = "https://myprofile.solradex.com";
		public const string PasswordUrl = "https://myprofile.solradex.com/Account/ForgotPassword";
		#endregion

		#region Variables
		/// <summary>
		/// Staging flag, application code passed as appCode to every native call, and the AES key
		/// and IV used only for online authentication.
		/// </summary>
		private readonly Boolean m_stage;
		private readonly String m_caller;
		private readonly String m_aesKey;
		private readonly String m_aesIv;
		#endregion

		#region General methods

		#region Args
		protected sealed class Args
		{
			public Boolean Stage { get; set; }
			public String Caller { get; set; }
			public String AesKey { get; set; }
			public String AesIv { get; set; }
		}
		#endregion

		#region Constructor
		protected TsidManager(Args args)
		{
			// A null Args leaves staging off and the three strings null.
			m_stage = args?.Stage ?? false;
			m_caller = args?.Caller;
			m_aesKey = args?.AesKey;
			m_aesIv = args?.AesIv;
		}
		#endregion

		#region GetErrorMessage
		/// <summary>
		/// Calls the native function twice. The first call, with no buffer and length 0, returns
		/// the size needed; that sets the StringBuilder capacity for the second call, which fills
		/// the buffer.
		/// </summary>
		internal static String GetErrorMessage(TsidExceptionCode code)
		{
			System.Text.StringBuilder buffer = new System.Text.StringBuilder(tsidGetErrorMessage(code, null, 0));
			tsidGetErrorMessage(code, buffer, (UInt32)buffer.Capacity);
			return buffer.ToString();
		}
		#endregion

		#endregion

		#region Check (private)
		/// <summary>
		/// Any status other than OK throws, so a refused authentication stops Login before any user
		/// data is read.
		/// </summary>
		private static Boolean Check(TsidExceptionCode result)
		{
			if (result != TsidExceptionCode.OK)
				throw new TsidException(result);
			return true;
		}
		#endregion

		#region Login
		public virtual ITsid Login(String email, String password)
		{
			// Get bool
			Boolean _GetBool(String _param)
			{
				Byte _b;
				// A failed read counts as false, and so does a zero byte.
				return tsidGetUserData(m_caller, email, password, _param, out _b, 1) == 0 && _b != 0;
			}
			try
			{
				using (Fault.ActionThrow())
				{
					// Set staging
					tsidSetConfig(ConfigFlag.USE_STAGE, m_stage ? -1 : 0);
					// If is offline
					Boolean _isOffline = tsidCheckService() != TsidExceptionCode.OK;
					// Try to login
					Check(_isOffline ? tsidOfflineAuth(m_caller, email, password) : tsidOnlineAuth(m_caller, m_aesKey, m_aesIv, email, password));
					// Prepare buffer
					System.Text.StringBuilder buffer = new System.Text.StringBuilder(1024);
					// Get
					Any _Get(String _param)
					{
						// Every field read reuses the same 1024-character buffer, but ToString
						// copies its text each time. A failed read passes null through the Any
						// conversion instead.
						return (Any)(tsidGetUserData(m_caller, email, password, _param, buffer, (UInt32)buffer.Capacity) == 0 ? buffer.ToString() : null);
					}
					// Return TSID
					return new Tsid() {
						IsOffline = _isOffline,
						UserCode = _Get(DATA_USER_CODE),
						Email = _Get(DATA_EMAIL),
						Name = _Get(DATA_NAME),
						Surname = _Get(DATA_SURNAME),
						Language = _Get(DATA_LANGUAGE),
						IsEmailVerified = _GetBool(DATA_IS_EMAIL_VERIFIED),
						IsValid = _GetBool(DATA_IS_VALID),
						Enabled = _GetBool(DATA_ENABLED),
						Token = _Get(DATA_TOKEN),
						SessionToken = _Get(DATA_SESSION_TOKEN),
						CreationDate = _Get(DATA_CREATION_DATE),
						ExpiredDate = _Get(DATA_EXPIRED_DATE),
						LastLogin = _Get(DATA_LAST_LOGIN),
						LastUpdate = _Get(DATA_LAST_UPDATE),
						LastChangePassword = _Get(DATA_LAST_CHANGE_PASSWORD)
					};
				}
			}
			catch (Exception _e)
			{
				// A rejected login or native error reaches Fault.Catch; if that returns, Login
				// returns null instead of a Tsid.
				Fault.Catch(_e);
			}
			return null;
		}
		#endregion
	}
	#endregion
}
