/*
 * Holds one application's license: customer fields, a license type, a date and per-module copy
 * counts, all carried in a base-62 key string. SetKey validates and decodes a key. NewKey encodes
 * the current fields and reloads them through SetKey. Check combines field, key, release and
 * expiry tests, and falls back to a demo period kept in the current user's registry. Load and Save
 * move the fields and key through an INI section named after the application. The static
 * Activation methods form a separate request/key exchange built on a CRC32 of caller data.
 */
using Microsoft.Win32;
using System;
using System.Globalization;
using System.Text;

using ValroVex.OS;
using ValroVex.Security.Cryptography;

namespace ValroVex.Security
{
	#region Lic
	internal sealed class Lic
	{
		#region Const
		private const String s_ragSoc = "RagSoc";
		private const String s_piva = "PIVA";
		private const String s_codCli = "Code";
		private const String s_key = "Key";
		#endregion

		#region Variables
		private String m_app;
		private Int32 m_appRel;
		private DateTime m_date;
		private String m_ragSoc;
		private String m_piva;
		private String m_codCli;
		private Int32[] m_modules;
		private String m_key;
		private Int32 m_rel;
		private Int32 m_chk;
		#endregion

		#region Constructor
		public Lic(String app, Int32 rel = 0)
		{
			using(Fault.ActionNone())
			Init(app, rel);
		}
		#endregion

		#region IsValid
		private void CheckInit()
		{
			if (m_app.Length == 0)
				throw new LicException(LicExceptionCode.InvalidAppName);
		}
		#endregion

		#region Init
		public bool Init(String app, Int32 rel)
		{
			try {
				using (Fault.ActionThrow())
				{
					m_app = (app?.Trim()).ValidTrimmedString();
					m_appRel = rel;
					Type = LicType.Undefined;
					m_ragSoc = m_piva = m_codCli = "";
					InitKey();
					CheckInit();

					return true;
				}
			}
			catch (Exception _e) {
				Fault.Catch(_e);
				return false;
			}
		}
		#endregion

		#region Code
		private static String CleanCode(String code)
		{
			return Any.CleanUnsigned(code, 62);
		}

		private static String MakeCode(UInt64 value, Int32 lenght = 0)
		{
			String _result = new Any(value).FormatUnsigned(62);
			if (lenght > 0)
				_result = _result.PadLeft(lenght, '0');
			return _result;
		}

		private static UInt64 ParseCode(String code)
		{
			return (UInt64)Any.ParseUnsigned(code, 62);
		}
		#endregion

		#region Crypt
		/// <summary>
		/// Each byte is multiplied by its 1-based position modulo 32768, and a running total past
		/// 32767 keeps only the excess. For "AB" the bytes 65 and 66 give 65, then 65 + 132 = 197.
		/// Results stay within 0..32767, so three base-62 characters hold them.
		/// </summary>
		private Int32 Checksum(String text)
		{
			if (text == null)
				return 0;
			Int32 _len = text.Length;
			Byte[] _bytes = Encoding.Default.GetBytesSafe(text);
			Int32 _result = 0;
			for (Int32 i = 0; i < _len; i++) {
				Int32 _num1 = _bytes[i] * (i+1) % 32768;
				Int32 _num2 = 32767 - _result;
				if (_num1 > _num2)
					_result = _num1 - _num2;
				else
					_result += _num1;
			}
			return _result;
		}

		/// <summary>
		/// The low four bits of the random number (0..15) shift the value. The random number is
		/// written as two base-62 characters and the shifted value as eight: the shifted value
		/// stays below 2^47, and 62^8 is about 2.18e14.
		/// </summary>
		private static String EncryptValue(UInt32 value)
		{
			Int32 _rnd = Rnd.Next(0xFF);
			UInt64 _value = (UInt64)value << (_rnd & 0xF);
			return (MakeCode((UInt32)_rnd, 2) + MakeCode(_value, 8)).Scramble(false);
		}

		private static UInt32 DecryptValue(String code)
		{
			code = code.Scramble(false);
			Int32 _rnd = (Int32)ParseCode(code.Substring(0, 2));
			UInt64 _value = ParseCode(code.Substring(2));
			return (UInt32)(_value >> (_rnd & 0xF));
		}
		#endregion

		#region Crc
		private static UInt32 DataCRC(String data)
		{
			using (CRC32 _crc = CRC32.Create()) {
				_crc.ComputeHash(data);
				return _crc.CRC;
			}
		}
		#endregion

		#region Activate
		/// <summary>
		/// The request encodes the complemented CRC32 of the data. ActivationKey complements it
		/// back, so a matching key encodes the plain CRC that VerifyActivation compares. Any
		/// failure yields an empty string or false.
		/// </summary>
		public static String ActivationRequest(String data)
		{
			try {
				using (Fault.ActionThrow())
				return EncryptValue(~DataCRC(data));
			}
			catch {
				return "";
			}
		}

		public static String ActivationKey(String request)
		{
			String _result = "";
			try {
				using (Fault.ActionThrow())
				_result = EncryptValue(~DecryptValue(CleanCode(request)));
			}
			catch {
			}
			return _result;
		}

		public static Boolean VerifyActivation(String data, String key)
		{
			try {
				using (Fault.ActionThrow())
				return DataCRC(data) == DecryptValue(CleanCode(key));
			}
			catch {
				return false;
			}
		}
		#endregion

		#region Properties
		public LicType Type { get; set; }

		public String TypeDescription => EnumStringAttribute.FirstStringOf(Type);

		public Boolean IsExpiry => Type == LicType.Expiry;

		public Boolean IsUniversal => Type == LicType.Universal;

		public DateTime ExpiryDate {
			get {
				return IsExpiry ? m_date : DateTime.Today;
			}
			set {
				if (IsExpiry)
					m_date = value;
			}
		}

		public Boolean IsExpired => IsExpiry && m_date.Date < DateTime.Today;

		/// <summary>
		/// All paid and expiring types share the first argument, while Demo, Free and every other
		/// type get their own. The customer properties below use this to show placeholder texts
		/// instead of stored fields.
		/// </summary>
		private Any GetValue(Any valid, Any demo, Any free, Any undefined)
		{
			switch (Type) {
				case LicType.Entry:
				case LicType.Professional:
				case LicType.Enterprice:
				case LicType.Universal:
				case LicType.Expiry:
					return valid;
				case LicType.Demo:
					return demo;
				case LicType.Free:
					return free;
				default:
					return undefined;
			}
		}

		public String RagioneSociale {
			get {
				return GetValue(m_ragSoc.ValidTrimmedString(), "Versione dimostrativa", "Versione Free", "Licenza non valida");
			}
			set {
				m_ragSoc = value;
			}
		}

		public String PartitaIVA {
			get {
				return GetValue(m_piva.ValidTrimmedString(), "Versione dimostrativa", "Versione Free", "Licenza non valida");
			}
			set {
				m_piva = value;
			}
		}

		public String CodiceCliente {
			get {
				return GetValue(m_codCli.ValidTrimmedString(), "Demo", "Free", "Invalid");
			}
			set {
				m_codCli = value;
			}
		}

		/// <summary>
		/// Rounds the count up to a multiple of four, one key group per four modules: 5 becomes 8,
		/// and zero or negative becomes 4. An existing array is reused and zeroed only when its
		/// size equals Modules. Modules is 0 outside the Entry..Demo types, so in that case the
		/// array is reallocated.
		/// </summary>
		public void InitModules(Int32 modules = 1)
		{
			if (modules > 0)
				modules = (((modules-1) / 4) + 1) * 4;
			else
				modules = 4;
			if (modules != Modules)
				m_modules = new Int32[modules];
			for (Int32 i = 0; i < modules; i++)
				m_modules[i] = 0;
		}

		public Int32 Modules {
			get {
				return (m_modules == null || (Type >= LicType.Entry && Type <= LicType.Demo) == false ? 0 : m_modules.Length);
			}
		}

		public Int32 GetModuleCopies(Int32 index)
		{
			// For paid types an index outside 0..Modules-1 gives -1. Demo always reports 3 copies,
			// Free 1 and any other type 0, whatever the array holds.
			return GetValue((index >= 0 && index < Modules ? m_modules[index] : -1), 3, 1, 0);
		}

		public void SetModuleCopies(Int32 index, Int32 copies)
		{
			if (index >= 0 && index < Modules)
				m_modules[index] = copies;
		}

		public Int32 this[Int32 index] {
			get {
				return GetModuleCopies(index);
			}
			set {
				SetModuleCopies(index, value);
			}
		}

		public Boolean IsDemo => Type == LicType.Demo;

		public DateTime DemoDate {
			get {
				return IsDemo ? m_date : DateTime.Today;
			}
			set {
				if (IsDemo)
					m_date = value;
			}
		}

		/// <summary>
		/// Counts down 45 days from DemoDate, so a date 10 days back gives 35. A future date gives
		/// a negative span, which skips the subtraction and is clamped to 0; dates older than 45
		/// days also give 0.
		/// </summary>
		public Int32 DemoDays {
			get {
				if (IsDemo == false)
					return 0;
				try {
					var _now = DateTime.Today;
					TimeSpan ts = _now.Subtract(DemoDate);
					Int32 _dd = ts.Days;
					if (_dd >= 0)
						_dd = 45 - _dd;
					if (_dd < 0)
						_dd = 0;
					return _dd;
				}
				catch {
					return 0;
				}
			}
		}

		/// <summary>
		/// The demo start date lives in a registry value under the current user. Its name comes
		/// from the checksum of the app name plus release, and it is stored as a scrambled
		/// dd/MM/yyyy string. Normally a stored date is loaded, or today is stored on first use.
		/// With activate set, the current m_date overwrites it instead. Fails with DemoExpired once
		/// no days remain.
		/// </summary>
		public Boolean UpdateDemo(Boolean activate = false)
		{
			if (IsDemo == false)
				return false;
			try {
				using (Fault.ActionThrow())
				{
					CheckInit();
					String _path = "".Decrypt();
					String _key = MakeCode((UInt64)Checksum(m_app + m_appRel), 8).Scramble(false);
					const String _format = "dd/MM/yyyy";
					using (var _licKey = Registry.CurrentUser.CreateSubKey(_path)) {
						DateTime _date;
						if (DateTime.TryParseExact(_licKey.GetValue(_key, "").ToString().Scramble(true), _format, null, DateTimeStyles.None, out _date) && !activate)
							m_date = _date;
						else {
							if (!activate)
								m_date = DateTime.Today;
							_licKey.SetValue(_key, m_date.ToString(_format).Scramble(true));
						}
					}
					if (DemoDays == 0)
						throw new LicException(LicExceptionCode.DemoExpired);
					return true;
				}
			}
			catch (Exception _e)
			{
				Fault.Catch(_e);
				return false;
			}
		}
		#endregion

		#region Key
		private void InitKey()
		{
			m_key = "";
			Type = LicType.Undefined;
			m_date = DateTime.Today;
			m_rel = 0;
			m_chk = 0;
			InitModules(Modules);
		}

		/// <summary>
		/// After Scramble(false) a key reads as: one prefix character, filler, payload, more filler
		/// and a three-character checksum of everything before it. A 10-character key is a demo;
		/// any other key needs at least 20 characters in steps of five. The prefix value minus one
		/// is the split point x, in 1..maxX.
		/// </summary>
		public Boolean SetKey(String key)
		{
			Action<Boolean> _Action = (_r) => { if (_r == false) throw new LicException(LicExceptionCode.InvalidKey); };
			try {
				using (Fault.ActionThrow())
				{
					CheckInit();
					_Action(key != null);
					key = CleanCode(key);
					String _cleanKey = key;
					Int32 _len = key.Length;
					Boolean _isDemo = _len == 10;
					_Action(_isDemo || (_len >= 20 && _len % 5 == 0));
					key = key.Scramble(false);
					_Action(Checksum(key.Substring(0, _len - 3)) == (Int32)ParseCode(key.Substring(_len - 3)));
					Int32 _maxX = _isDemo ? 3 : 5;
					Int32 _start = (Int32)ParseCode(key.Substring(0, 1)) - 1;
					_Action(_start >= 1 && _start <= _maxX);
					InitKey();
					m_key = _cleanKey;
					// Joins x-1 filler characters after the prefix with maxX-x before the
					// checksum. For an Expiry key these form the four-character expiry date.
					String _keyEnd = key.Substring(1, _start - 1) + key.Substring((_len - 3) - _maxX + _start, _maxX - _start);
					// The payload starts after the leading filler. Overhead is 6 characters for
					// demo keys and 8 for others.
					key = key.Substring(_start, _len - (_isDemo ? 6 : 8));
					if (_isDemo) {
						Type = LicType.Demo;
						m_date = DateTime.FromOADate((Double)ParseCode(key));
					}
					else {
						// The payload holds seven header characters (type 1, release 3, customer
						// checksum 3) plus five per group of four modules. A 25-character key has
						// a 17-character payload, so two groups and eight modules.
						Int32 _modules = (key.Length - 7) / 5;
						InitModules(_modules * 4);
						Int32 _end = _modules > 3 ? _modules : 3;
						_start = 0;
						// Header fields and groups interleave: type, group 0, release, group 1,
						// checksum, group 2, then the remaining groups.
						for (Int32 j = 0; j < _end; j++) {
							switch (j) {
								case 0:
									Type = (LicType)(Int32)ParseCode(key.Substring(_start, 1));
									_start += 1;
									break;
								case 1:
									m_rel = (Int32)ParseCode(key.Substring(_start, 3));
									_start += 3;
									break;
								case 2:
									m_chk = (Int32)ParseCode(key.Substring(_start, 3));
									_start += 3;
									break;
							}
							if (j < _modules) {
								// Each group is a number whose eight zero-padded decimal digits
								// give four two-digit copy counts: 1001203 reads as 01, 00, 12,
								// 03.
								UInt64 _mods = ParseCode(key.Substring(_start, 5));
								String _numbers = _mods.ToString().PadLeft(8, '0');
								for (Int32 m = 0; m < 4; m++)
									m_modules[j * 4 + m] = Convert.ToInt32(_numbers.Substring(m * 2, 2));
								_start += 5;
							}
						}
						if (Type == LicType.Expiry)
							m_date = DateTime.FromOADate((Double)ParseCode(_keyEnd));
					}
					return true;
				}
			}
			catch (Exception _e) {
				InitKey();
				Fault.Catch(_e);
				return false;
			}
		}

		/// <summary>
		/// Writes the layout SetKey reads, then loads it back through SetKey. The release written
		/// is m_appRel, and the checksum covers the current customer properties, both of which
		/// Check compares later.
		/// </summary>
		public Boolean NewKey()
		{
			try {
				using (Fault.ActionThrow())
				{
					CheckInit();
					if (Type == 0 || Type == LicType.Free)
						throw new LicException(LicExceptionCode.InvalidType);
					Boolean _demo = Type == LicType.Demo;
					// Truncated OLE Automation day number in four base-62 characters. Expiry keys
					// carry it in the filler, demo keys in the payload.
					String _date = MakeCode((UInt64)m_date.ToOADate(), 4);
					String _rnd = Type == LicType.Expiry ? _date : MakeCode((UInt64)(Rnd.Next(0x7FFFFFFF)), 4);
					Int32 _maxX = _demo ? 3 : 5;
					Int32 _x = Rnd.Next(_maxX) + 1;
					String _key = (_x+1).ToString();
					_key += _rnd.Substring(0, _x - 1);
					if (_demo)
						_key += _date;
					else {
						Int32 _modules = Modules / 4;
						Int32 _end = _modules > 3 ? _modules : 3;
						for (Int32 j = 0; j < _end; j++) {
							switch (j) {
								case 0:
									_key += MakeCode((UInt64)Type);
									break;
								case 1:
									_key += MakeCode((UInt64)m_appRel, 3);
									break;
								case 2:
									_key += MakeCode((UInt64)(Checksum(RagioneSociale + PartitaIVA + CodiceCliente)), 3);
									break;
							}
							if (j < _modules) {
								String _mods = "";
								for (Int32 m = 0; m < 4; m++)
									_mods += m_modules[j * 4 + m].ToString("D2");
								// Four two-digit counts form at most 99999999, which fits in five
								// base-62 characters.
								_key += MakeCode((UInt64)new Any(_mods), 5);
							}
						}
					}
					_key += _rnd.Substring(_x-1, _maxX - _x);
					_key += MakeCode((UInt64)(Checksum(_key)), 3);
					SetKey(_key.Scramble(false));
					return true;
				}
			}
			catch (Exception _e)
			{
				Fault.Catch(_e);
				return false;
			}
		}

		public String Key {
			get {
				return m_key;
			}
			set {
				using(Fault.ActionNone())
				SetKey(value);
			}
		}
		#endregion

		#region Serialization
		/// <summary>
		/// Cuts the key into six-character groups joined by sep, the last one possibly shorter: a
		/// 20-character key gives 6, 6, 6 and 2. Demo or empty keys show thirty zeros instead.
		/// </summary>
		public String ToString(Char sep)
		{
			try {
				String _key = Type != LicType.Demo && m_key.Length > 0 ? m_key : "000000000000000000000000000000";
				Int32 _len = _key.Length;
				String _result = "";
				for (Int32 j = 0; j < _len; j += 6) {
					if (j > 0)
						_result += sep;
					if (j + 6 > _len)
						_result += _key.Substring(j);
					else
						_result += _key.Substring(j, 6);
				}
				return _result;
			}
			catch {
				return "";
			}
		}

		public override String ToString()
		{
			return ToString(' ');
		}

		/// <summary>
		/// The key is assigned last, through the Key property. A missing file is reported as
		/// LicenseNotFound.
		/// </summary>
		public Boolean Load(PathItem file)
		{
			try {
				using (Fault.ActionThrow())
				{
					CheckInit();
					var _ini = new ConfigIni();
					_ini.LoadFrom(file);
					var _section = _ini.Section(m_app);
					RagioneSociale = (String)((IValuesStore)_section).GetValue(s_ragSoc);
					PartitaIVA = (String)((IValuesStore)_section).GetValue(s_piva);
					CodiceCliente = (String)((IValuesStore)_section).GetValue(s_codCli);
					Key = (String)((IValuesStore)_section).GetValue(s_key);
					return true;
				}
			}
			catch (System.IO.FileNotFoundException) {
				Fault.Catch(new LicException(LicExceptionCode.LicenseNotFound));
				return false;
			}
			catch (Exception _e) {
				Fault.Catch(_e);
				return false;
			}
		}

		public Boolean Save(PathItem file)
		{
			try {
				using (Fault.ActionThrow())
				{
					CheckInit();
					var _ini = new ConfigIni();
					var _section = _ini.Section(m_app);
					((IValuesStore)_section).SetValue(s_ragSoc, RagioneSociale);
					((IValuesStore)_section).SetValue(s_piva, PartitaIVA);
					((IValuesStore)_section).SetValue(s_codCli, CodiceCliente);
					((IValuesStore)_section).SetValue(s_key, Key);
					return _ini.SaveTo(file);
				}
			}
			catch (Exception _e) {
				Fault.Catch(_e);
				return false;
			}
		}
		#endregion

		#region Check
		/// <summary>
		/// Keeps only the first failure. The order is: type 0; then, for non-demo, non-Free types,
		/// company name under 4 characters, VAT number under 11, and empty customer code. With key
		/// checking, a non-demo license also needs a key, a matching customer checksum, a matching
		/// release (when m_appRel is positive) and no expiry. Any failure on that path, earlier
		/// ones included, switches Type to Demo and clears the error if UpdateDemo succeeds. A
		/// passing license can still fail on an inactive module, and a demo fails once its days run
		/// out.
		/// </summary>
		public Boolean Check(Boolean key = true, Int32 module = -1)
		{
			try {
				using (Fault.ActionThrow())
				{
					CheckInit();
					LicException _e = null;
					if (Type == 0)
						_e = new LicException(LicExceptionCode.InvalidLicense);
					if (Type != LicType.Free) {
						Boolean _isDemo = Type == LicType.Demo;
						if (_isDemo == false) {
							if (_e == null && RagioneSociale.Length < 4)
								_e = new LicException(LicExceptionCode.BadRagioneSociale);
							if (_e == null && PartitaIVA.Length < 11)
								_e = new LicException(LicExceptionCode.BadPartitaIVA);
							if (_e == null && CodiceCliente.Length == 0)
								_e = new LicException(LicExceptionCode.BadCodiceCliente);
						}
						if (key) {
							if (_e == null && _isDemo == false && m_key.Length == 0)
								_e = new LicException(LicExceptionCode.MissingKey);
							if (_isDemo == false) {
								if (_e == null && m_chk != Checksum(RagioneSociale + PartitaIVA + CodiceCliente))
									_e = new LicException(LicExceptionCode.LicenseMismatch);
								if (_e == null && m_appRel > 0 && m_rel != m_appRel)
									_e = new LicException(LicExceptionCode.ReleaseMismatch);
								if (_e == null && IsExpired)
									_e = new LicException(LicExceptionCode.ExpiredLicense);
								if (_e != null) {
									Type = LicType.Demo;
									using (Fault.ActionNone())
									if (UpdateDemo())
										_e = null;
								}
								else if (module >= 0 && this[module] == 0)
									_e = new LicException(LicExceptionCode.InactiveModule);
							}
							else if (_e == null && DemoDays == 0)
								_e = new LicException(LicExceptionCode.ExpiredKey);
						}
					}
					if (_e != null)
						throw(_e);
					return true;
				}
			}
			catch (Exception _e) {
				Fault.Catch(_e);
				return false;
			}
		}
		#endregion
	}
	#endregion
}
