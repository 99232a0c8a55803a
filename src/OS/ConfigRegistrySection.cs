using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;

using Microsoft.Win32;

namespace ValroVex.OS
{
	/// <summary>
	/// Implementazione dei dati di configurazione salvati sotto forma di elementi di registro di sistema
	/// </summary>
	internal class ConfigRegistrySection : IConfigSection, IValuesStore, IComConfigSection
	{
		/// <summary>
		/// Percorso della sezione specificata in questo oggetto
		/// </summary>
		protected string m_path;
		/// <summary>
		/// Ramo del registro di sistema in cui sono ubicate le sezioni di dati
		/// </summary>
		protected ConfigRegistryHive m_hive;
		/// <summary>
		/// Tipi di accesso consentiti
		/// </summary>
		protected DataAccess m_access;

		/// <summary>
		/// Crea un oggetto per l'accesso a dati di configurazione di registro di sistema
		/// </summary>
		protected internal ConfigRegistrySection()
		{
			m_path = null;
			m_hive = ConfigRegistryHive.CurrentUser;
			m_access = DataAccess.Updatable;
		}

		/// <summary>
		/// Tipo di dati gestiti
		/// </summary>
		public ConfigKind Kind { get { return ConfigKind.Registry; } }

		/// <summary>
		/// Verifica se l'oggetto è configurato (con una sezione di una configurazione valida)
		/// </summary>
		private bool IsSet { get { return m_path != null; } }
		/// <summary>
		/// Controlla se l'oggetto è configurato e segnala un errore in caso contrario
		/// </summary>
		private void CheckSet()
		{
			if (!IsSet)
				throw new InvalidOperationException("Sezione non impostata");
		}

		/// <summary>
		/// Nome della sezione dell'oggetto
		/// </summary>
		public string Name
		{
			[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "ValroVex.PathItem")]
			get { return new PathItem(m_path).Name(true); }
		}
		/// <summary>
		/// Percorso di una sottosezione della sezione dell'oggetto
		/// </summary>
		/// <param name="name">Il nome della sottosezione</param>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "ValroVex.PathItem")]
		private string SubPath(string name = null)
		{
			return new PathItem(m_path).Append(name);
		}
		/// <summary>
		/// Verifica se l'oggetto punta a un ramo utente
		/// </summary>
		private bool IsCU { get { return m_hive == ConfigRegistryHive.CurrentUser; } }
		/// <summary>
		/// Apre il percorso specificato verificando se in lettura o scrittura e, se necessario, forzando il ramo macchina
		/// </summary>
		/// <param name="path">Il percorso da aprire per la configurazione</param>
		/// <param name="writable">Specifica se l'accesso richiesto è in scrittura</param>
		/// <param name="lm">Specifica se si vuole forzare l'accesso in forma globale</param>
		private RegistryKey Open(string path, bool writable = false, bool lm = false)
		{
			// The machine hive is used when the caller forces it or when the section itself lives
			// there; otherwise the current user hive is used.
			RegistryKey hive = lm || m_hive == ConfigRegistryHive.LocalMachine ? Registry.LocalMachine : Registry.CurrentUser;
			// A read-only section never opens keys for writing, whatever the caller asks, so the
			// create branch below cannot run for it.
			writable &= m_access == DataAccess.Updatable;
			RegistryKey rk = hive.OpenSubKey(path, writable);
			// A missing key is created only for write access; for reads the caller gets null and
			// must handle it.
			if (rk == null && writable)
				rk = hive.CreateSubKey(path);
			return rk;
		}
		/// <summary>
		/// Apre e restituisce il percorso specificato verificando se in lettura o scrittura e nel ramo macchina
		/// </summary>
		/// <param name="path">Il percorso da aprire per la configurazione</param>
		/// <param name="writable">Specifica se l'accesso richiesto è in scrittura</param>
		private RegistryKey OpenLM(string path, bool writable = false)
		{
			return Open(path, writable, true);
		}
		/// <summary>
		/// Restituisce la lista delle sottosezioni o chiavi di questa sezione
		/// </summary>
		/// <param name="values">Specifica se si vogliono i nomi delle chiavi</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private string[] GetNames(bool values = false)
		{
			// Any registry failure, an unset section or a missing key all give an empty array,
			// never null.
			string[] names = null;
			if (IsSet)
				try {
					using (RegistryKey rk = Open(m_path)) {
						if (rk != null)
							names = values ? rk.GetValueNames() : rk.GetSubKeyNames();
					}
				} catch {
				}
			return names ?? new string[0];
		}
		/// <summary>
		/// Verifica se la sottosezione o la chiave specificata è presente
		/// </summary>
		/// <param name="name">Il nome della sottosezione o della chiave</param>
		/// <param name="values">Specifica se si desidera verificare una chiave</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private bool Exists(string name, bool values = false)
		{
			if (IsSet && !name.IsNullOrEmpty())
				try {
					// For a value the lookup is in this section's key; for a subsection the key
					// opened is the child path, and opening it is enough.
					string path = values ? m_path : SubPath(name);
					using (RegistryKey rk = Open(path)) {
						if (rk != null)
							return !values || rk.GetValue(name) != null;
					}
				} catch {
				}
			return false;
		}

		/// <summary>
		/// Restituisce la lista delle sotto sezioni
		/// </summary>
		public string[] GetSectionNames()
		{
			return GetNames();
		}
		/// <summary>
		/// Verifica se esiste la sottosezione indicata
		/// </summary>
		/// <param name="name">Il nome della sottosezione</param>
		public bool SectionExists(string name)
		{
			return Exists(name);
		}
		/// <summary>
		/// Restituisce la sottosezione richiesta
		/// </summary>
		/// <param name="name">Il nome della sottosezione</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public ConfigRegistrySection Section(string name)
		{
			// On failure an unset section is returned instead of null, so later calls on it see
			// IsSet false and give empty results or report an error.
			var cr = new ConfigRegistrySection();
			try {
				// ActionThrow makes faults inside this block throw, so they all end up in the
				// single catch below.
				using (Fault.ActionThrow()) {
					CheckSet();
					name = name.ValidTrimmedString();
					if (name.IsNullOrEmpty())
						throw new ArgumentException("Nome sezione non specificato");
					string path = SubPath(name);
					// The subsection is opened writable so it is created when missing; in a
					// read-only section a missing subsection leaves the result unset.
					using (RegistryKey rk = Open(path, true)) {
						if (rk != null) {
							cr.m_path = path;
							cr.m_hive = m_hive;
							cr.m_access = m_access;
						}
					}
				}
			} catch (Exception ex) {
				Fault.Catch(ex, name);
			}
			return cr;
		}
		/// <summary>
		/// Restituisce la sottosezione richiesta
		/// </summary>
		/// <param name="name">Il nome della sottosezione</param>
		IConfigSection IConfigSection.Section(string name)
		{
			return Section(name);
		}
		/// <summary>
		/// Restituisce la sottosezione richiesta (versione COM)
		/// </summary>
		/// <param name="name">Il nome della sottosezione</param>
		IComConfigSection IComConfigSection.Section(string name)
		{
			using (Interop.ComCore.FaultCheck())
				return Section(name);
		}
		/// <summary>
		/// Cancella la sottosezione specificata
		/// </summary>
		/// <param name="name">Il nome della sottosezione</param>
		[SuppressMessage("Minor Bugs", "CA2000:Dispose objects before losing scope")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public bool RemoveSection(string name)
		{
			// An empty name is treated as already removed.
			if (name.IsNullOrEmpty())
				return true;
			try {
				CheckSet();
				using (RegistryKey rk = Open(m_path, true))
					rk.DeleteSubKeyTree(name);
				// For a user section the same subsection is also removed from the machine hive,
				// because reads fall back to it and would otherwise still find the old data.
				// Failures there are ignored.
				if (IsCU)
					try {
						using (RegistryKey rk = OpenLM(m_path, true))
							rk.DeleteSubKeyTree(name);
					} catch {
					}
				return true;
			} catch (Exception ex) {
				Fault.Catch(ex);
				return false;
			}
		}
		/// <summary>
		/// Cancella la sottosezione specificata
		/// </summary>
		/// <param name="name">Il nome della sottosezione</param>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		bool IComConfigSection.RemoveSection(string name)
		{
			using (Interop.ComCore.FaultCheck())
				return RemoveSection(name);
		}

		/// <summary>
		/// Restituisce la lista delle chiavi contenute nella sezione
		/// </summary>
		public string[] GetKeys()
		{
			return GetNames(true);
		}
		/// <summary>
		/// Verifica se la chiave specificata è presente nella sezione
		/// </summary>
		/// <param name="key">Il nome della chiave</param>
		public bool ValueExists(string key)
		{
			return Exists(key, true);
		}

		/// <summary>
		/// Restituisce il valore della chiave richiesta e le informazioni sulla crittografia
		/// </summary>
		/// <param name="key">Il nome della chiave</param>
		/// <param name="encryption">Restituisce i tipi di crittografia usati per salvare il valore della chiave</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public Any GetValue(string key, out DataEncrypt encryption)
		{
			Any dv = Any.Null;
			encryption = DataEncrypt.None;
			if (IsSet && !key.IsNullOrEmpty())
				try {
					using (RegistryKey rk = Open(m_path)) {
						if (rk != null)
#pragma warning disable CA2000		// dispose is done after exit from try block
							dv = new Any(rk.GetValue(key));
#pragma warning restore CA2000
					}
					// Lookup order: the current user value first, then the machine hive as a
					// shared default when the user has none.
					if (dv.IsNull && IsCU)
						using (RegistryKey rk = OpenLM(m_path))
							if (rk != null)
								dv = new Any(rk.GetValue(key));
					// Decryption runs after both lookups, so a value read from the machine hive is
					// decrypted the same way as a user one.
					dv = dv.Decrypt(out encryption).ToInvariant();
				} catch {
				}
			return dv;
		}
		/// <summary>
		/// Restituisce il valore della chiave richiesta
		/// </summary>
		/// <param name="key">Il nome della chiave</param>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "ObjectExtensions.ToAny")]
		public Any GetValue(string key)
		{
			DataEncrypt encryption;
			return GetValue(key, out encryption);
		}
		/// <summary>
		/// Restituisce il valore della chiave richiesta oppure quello specificato se non esiste
		/// </summary>
		/// <param name="key">Il nome della chiave</param>
		/// <param name="defValue">Il valore predefinito da restituire</param>
		public T GetValue<T>(string key, T defValue)
		{
			return GetValue(key).To(defValue);
		}
		/// <summary>
		/// Restituisce il valore della chiave richiesta oppure quello specificato se non esiste (versione COM)
		/// </summary>
		/// <param name="key">Il nome della chiave</param>
		/// <param name="defValue">Il valore predefinito da restituire</param>
		object IComConfigSection.GetValue(string key, object defValue)
		{
			return GetValue(key, defValue);
		}
		/// <summary>
		/// Imposta il valore della chiave richiesta e le informazioni sulla crittografia
		/// </summary>
		/// <param name="key">Il nome della chiave</param>
		/// <param name="value">Il valore da impostare</param>
		/// <param name="encryption">I tipi di crittografia da usare per salvare il valore della chiave</param>
		[SuppressMessage("Minor Bugs", "CA2000:Dispose objects before losing scope")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public bool SetValue(string key, object value, DataEncrypt encryption)
		{
			try {
				using (Fault.ActionThrow()) {
					CheckSet();
					key = key.ValidTrimmedString();
					if (key.IsNullOrEmpty())
						throw new ArgumentException("Nome chiave valore non specificato");
					var newval = value.ToAny();
					// A null value means delete; when the value does not exist there is nothing to
					// open or delete.
					bool deleted = newval.IsNull;
					if (!deleted || ValueExists(key))
						using (RegistryKey rk = Open(m_path, true)) {
							if (deleted)
								rk.DeleteValue(key);
							else {
								newval = newval.ToInvariant();
								RegistryValueKind kind = RegistryValueKind.String;
								object scalar = null;
								// Encrypted values are always stored as strings; only plain values
								// pick a numeric registry type.
								if (encryption != DataEncrypt.None)
									newval = newval.Encrypt(encryption);
								else
									switch (newval.TypeCode) {
											case TypeCode.UInt16:
											case TypeCode.UInt32:
											case TypeCode.Byte:
											case TypeCode.Boolean:
											// Small unsigned types and booleans are widened to a
											// 32-bit DWORD, e.g. a byte 200 is stored as DWORD 200
											// and a true as 1.
											kind = RegistryValueKind.DWord;
											scalar = unchecked((int)newval.To<uint>());
											break;
											case TypeCode.UInt64:
											kind = RegistryValueKind.QWord;
											scalar = unchecked((long)newval.To<ulong>());
											break;
									}
								// Types not listed, including signed integers, are stored as their
								// invariant string form.
								rk.SetValue(key, scalar ?? newval.ToString(), kind);
							}
						}
					// After a delete in a user section the machine copy is also removed, otherwise
					// GetValue would fall back to it and the value would come back.
					if (deleted && IsCU)
						try {
							using (RegistryKey rk = OpenLM(m_path, true))
								if (rk.GetValue(key) != null)
									rk.DeleteValue(key);
						} catch {
						}
					return true;
				}
			} catch (Exception ex) {
				Fault.Catch(ex);
				return false;
			}
		}
		/// <summary>
		/// Imposta il valore della chiave richiesta e le informazioni sulla crittografia (versione COM)
		/// </summary>
		/// <param name="key">Il nome della chiave</param>
		/// <param name="value">Il valore da impostare</param>
		/// <param name="encryption">I tipi di crittografia da usare per salvare il valore della chiave</param>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "ObjectExtensions.ToAny")]
		bool IComConfigSection.SetValue(string key, object value, DataEncrypt encryption)
		{
			using (Interop.ComCore.FaultCheck())
				return SetValue(key, value.ToAny(), encryption);
		}
		/// <summary>
		/// Imposta il valore della chiave richiesta
		/// </summary>
		/// <param name="key">Il nome della chiave</param>
		/// <param name="value">Il valore da impostare</param>
		public bool SetValue(string key, object value = null)
		{
			return SetValue(key, value, DataEncrypt.None);
		}
	}
}
