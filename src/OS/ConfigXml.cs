using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace ValroVex.OS
{
	/// <summary>
	/// Implementazione dei dati di configurazione salvati in formato xml
	/// </summary>
	internal class ConfigXmlSection : IConfigSection, IValuesStore, IComConfigSection
	{
		/// <summary>
		/// Tipi di attributi supportati
		/// </summary>
		private enum AttributeType
		{
			/// <summary>
			/// Nome dell'elemento
			/// </summary>
			[EnumString("name")]
			ElementName,
		};
		/// <summary>
		/// Tipi di nodi supportati
		/// </summary>
		private enum NodeType
		{
			/// <summary>
			/// Nodo di root del documento
			/// </summary>
			[EnumString("configuration")]
			Root,
			/// <summary>
			/// Nodo di sezione del documento
			/// </summary>
			[EnumString("section")]
			Section,
			/// <summary>
			/// Nodo di chiave del documento
			/// </summary>
			[EnumString("key")]
			Key,
		};

		/// <summary>
		/// Informazioni relative all'accesso a un documento di configurazione
		/// </summary>
		protected internal class XmlParams
		{
			/// <summary>
			/// Specifica se il file è cambiato e deve essere salvato
			/// </summary>
			public bool IsChanged { get; set; }
		};
		/// <summary>
		/// Informazioni sull'accesso all'oggetto per come creato e modificato
		/// </summary>
		protected internal XmlParams m_params;
		/// <summary>
		/// Nodo di configurazione corrente
		/// </summary>
		protected internal XmlNode m_node;

		/// <summary>
		/// Crea una gestione dati configurazione vuota
		/// </summary>
		protected internal ConfigXmlSection()
		{
			m_params = null;
			m_node = null;
		}

		/// <summary>
		/// Tipo di dati gestiti
		/// </summary>
		public ConfigKind Kind { get { return ConfigKind.Xml; } }

		/// <summary>
		/// Verifica se l'oggetto è configurato (con una sezione di una configurazione valida)
		/// </summary>
		private bool IsSet { get { return m_node != null; } }
		/// <summary>
		/// Controlla se l'oggetto è configurato e segnala un errore in caso contrario
		/// </summary>
		private void CheckSet()
		{
			if (!IsSet)
				throw new InvalidOperationException("Sezione non impostata");
		}
		/// <summary>
		/// Restituisce il documento a cui appartiene il nodo corrente
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		private XmlDocument Document
		{
			get {
				XmlDocument doc = m_node.OwnerDocument;
				if (doc == null)
					throw new InvalidOperationException("Il nodo non appartiene a un documento");
				else
					return doc;
			}
		}

		/// <summary>
		/// Restituisce il nome del nodo richiesto
		/// </summary>
		/// <param name="type">Il tipo di nodo richiesto</param>
		private string TypeName(NodeType type)
		{
			return EnumStringAttribute.FirstStringOf(type);
		}
		/// <summary>
		/// Nome del nodo radice
		/// </summary>
		protected string RootName { get { return TypeName(NodeType.Root); } }

		/// <summary>
		/// Restituisce il nome dell'attributo richiesto
		/// </summary>
		/// <param name="attribute">Il tipo di attributo richiesto</param>
		private string AttributeName(AttributeType attribute)
		{
			return EnumStringAttribute.FirstStringOf(attribute);
		}
		/// <summary>
		/// Restituisce un attributo del nodo corrente
		/// </summary>
		/// <param name="attribute">L'attributo da restituire</param>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Object.ToString")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private string GetAttribute(AttributeType attribute)
		{
			string value = null;
			if (IsSet)
				try {
					XmlAttribute at = m_node.Attributes[AttributeName(attribute)];
					if (at != null)
						value = at.Value;
				} catch {
				}
			return value;
		}
		/// <summary>
		/// Imposta un attributo del nodo corrente
		/// </summary>
		/// <param name="attribute">L'attributo da impostare</param>
		/// <param name="value">L'eventuale valore da impostare</param>
		[SuppressMessage("Minor Bugs", "CA2000:Dispose objects before losing scope")]
		private void SetAttribute(AttributeType attribute, string value = null)
		{
			string name = AttributeName(attribute);
			XmlAttribute at = m_node.Attributes[name];
			if (value != null) {
				if (at == null) {
					at = Document.CreateAttribute(name);
					m_node.Attributes.Append(at);
				}
				at.Value = value;
			} else if (at != null)
				m_node.Attributes.Remove(at);
		}

		/// <summary>
		/// Restituisce il nome della sezione o della chiave associata al nodo corrente
		/// </summary>
		public string Name
		{
			get { return GetAttribute(AttributeType.ElementName); }
		}

		/// <summary>
		/// Restituisce il testo specificato come valore letterale XPath
		/// </summary>
		/// <param name="text">Il testo da racchiudere</param>
		private static string XPathLiteral(string text)
		{
			if (!text.Contains("\""))
				return "\"" + text + "\"";
			if (!text.Contains("'"))
				return "'" + text + "'";
			// Text holding both quote kinds is split at each double quote and joined with concat.
			// Example: a"b'c gives concat("a",'"',"b'c").
			return "concat(\"" + text.Replace("\"", "\",'\"',\"") + "\")";
		}
		/// <summary>
		/// Restituisce la lista dei nodi con nome specificato, se indicato
		/// </summary>
		/// <param name="type">Il tipo di nodo da ricercare</param>
		/// <param name="name">Il nome del nodo da ricercare</param>
		/// <param name="recursive">Specifica la ricerca anche in profondità nell'albero del documento</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private List<ConfigXmlSection> FindNodes(NodeType type, string name = null, bool recursive = false)
		{
			var nodes = new List<ConfigXmlSection>();
			if (IsSet)
				try {
					string xpath = TypeName(type);
					// The non-recursive query looks only at direct children; the recursive one
					// looks at all descendants.
					if (recursive)
						xpath = ".//" + xpath;
					if (!name.IsNullOrEmpty())
						xpath += "[@" + AttributeName(AttributeType.ElementName) + "=" + XPathLiteral(name) + "]";
					var nl = m_node.SelectNodes(xpath);
					for (int i = 0; i < nl.Count; i++) {
						var cs = new ConfigXmlSection();
						// Every result shares the same params object, so a change made through any
						// section marks the whole document as changed.
						cs.m_params = m_params;
						cs.m_node = nl[i];
						nodes.Add(cs);
					}
				} catch {
					// A failed query gives an empty list, never a partial one.
					nodes.Clear();
				}
			return nodes;
		}
		/// <summary>
		/// Restituisce la lista dei nomi dei nodi con nome specificato, se indicato
		/// </summary>
		/// <param name="type">Il tipo di nodo da ricercare</param>
		/// <param name="name">Il nome del nodo da ricercare</param>
		/// <param name="recursive">Specifica la ricerca anche in profondità nell'albero del documento</param>
		private string[] FindNodeNames(NodeType type, string name = null, bool recursive = false)
		{
			var nodes = FindNodes(type, name, recursive);
			var names = new List<string>();
			foreach (var node in nodes)
				names.Add(node.Name);
			return names.ToArray();
		}
		/// <summary>
		/// Restituisce la prima sezione con nome richiesto, eventualmente creandola
		/// </summary>
		/// <param name="type">Il tipo di nodo da ricercare</param>
		/// <param name="name">Il nome del nodo da ricercare</param>
		/// <param name="create">Specifica se creare il nodo se non esiste</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
		private ConfigXmlSection FirstNode(NodeType type, string name, bool create)
		{
			var cs = new ConfigXmlSection();
			try {
				using (Fault.ActionThrow()) {
					CheckSet();
					name = name.ValidTrimmedString();
					if (name.IsNullOrEmpty())
						throw new ArgumentException("Nome del nodo non specificato");
					var nodes = FindNodes(type, name);
					// With duplicate names only the first node in document order is used.
					if (nodes.Count > 0)
						cs = nodes[0];
					else if (create) {
						cs.m_params = m_params;
						cs.m_node = Document.CreateElement(TypeName(type));
						// The name is set before the node is attached, so the document never holds
						// a nameless node.
						if (cs.IsSet) {
							cs.SetAttribute(AttributeType.ElementName, name);
							m_node.AppendChild(cs.m_node);
						}
						// The change flag is set even when creation fails; that only costs an
						// extra save.
						m_params.IsChanged = true;
					}
				}
			} catch (Exception ex) {
				// The node is reset on failure, so callers can rely on IsSet to tell a real node
				// from a failed lookup.
				cs.m_node = null;
				Fault.Catch(ex, name);
			}
			return cs;
		}
		/// <summary>
		/// Cancella il nodo specificato dal documento
		/// </summary>
		/// <param name="node">Il nodo da cancellare</param>
		[SuppressMessage("Minor Bugs", "CA2000:Dispose objects before losing scope")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private bool RemoveNode(ConfigXmlSection node)
		{
			// A missing or unset node counts as removed, so removing twice still returns true.
			if (node != null && node.IsSet)
				try {
					CheckSet();
					m_node.RemoveChild(node.m_node);
					m_params.IsChanged = true;
				} catch (Exception ex) {
					Fault.Catch(ex);
					return false;
				}
			return true;
		}

		/// <summary>
		/// Restituisce la lista delle sezioni di questa con nome specificato
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public ConfigXmlSection[] FindSections(string name)
		{
			// The search is recursive, so sections with this name at any depth are returned, not
			// only direct children.
			return FindNodes(NodeType.Section, name, true).ToArray();
		}
		/// <summary>
		/// Restituisce la lista dei nomi delle sezioni contenute in questa
		/// </summary>
		public string[] GetSectionNames()
		{
			return FindNodeNames(NodeType.Section);
		}
		/// <summary>
		/// Restituisce la sezione richiesta eventualmente creandola
		/// </summary>
		/// <param name="name">Il nome della sezione richiesta</param>
		/// <param name="create">Specifica se creare la sezione se non esiste</param>
		private ConfigXmlSection FirstSection(string name, bool create = false)
		{
			return FirstNode(NodeType.Section, name, create);
		}
		/// <summary>
		/// Verifica se esiste la sottosezione indicata
		/// </summary>
		/// <param name="name">Il nome della sottosezione richiesta</param>
		public bool SectionExists(string name)
		{
			// ActionNone keeps a missing or invalid name from reporting a fault; it just gives
			// false.
			using (Fault.ActionNone())
				return FirstSection(name).IsSet;
		}
		/// <summary>
		/// Restituisce la sezione richiesta
		/// </summary>
		/// <param name="name">Il nome della sezione richiesta</param>
		public ConfigXmlSection Section(string name)
		{
			return FirstSection(name, true);
		}
		/// <summary>
		/// Restituisce la sezione richiesta
		/// </summary>
		/// <param name="name">Il nome della sezione richiesta</param>
		IConfigSection IConfigSection.Section(string name)
		{
			return Section(name);
		}
		/// <summary>
		/// Restituisce la sezione richiesta
		/// </summary>
		/// <param name="name">Il nome della sezione richiesta</param>
		IComConfigSection IComConfigSection.Section(string name)
		{
			using (Interop.ComCore.FaultCheck())
				return Section(name);
		}
		/// <summary>
		/// Cancella la sottosezione specificata
		/// </summary>
		/// <param name="name">Il nome della sottosezione</param>
		public bool RemoveSection(string name)
		{
			// The section is looked up without creating it, so removing a missing section does not
			// add one.
			return RemoveNode(FirstSection(name));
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
		/// Restituisce la lista delle chiavi presenti nella sezione che hanno una chiave richiesta
		/// </summary>
		/// <param name="key">Il nome della chiave da cercare</param>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
		public string[] FindValueKeys(string key)
		{
			// The search is recursive, so keys with this name in nested sections are included.
			return FindNodeNames(NodeType.Key, key, true);
		}
		/// <summary>
		/// Restituisce la lista delle chiavi presenti nella sezione
		/// </summary>
		public string[] GetKeys()
		{
			return FindNodeNames(NodeType.Key);
		}
		/// <summary>
		/// Restituisce la chiave richiesta eventualmente creandola
		/// </summary>
		/// <param name="key">Il nome della chiave richiesta</param>
		/// <param name="create">Specifica se si vuole creare la chiave se non esiste</param>
		private ConfigXmlSection FirstKey(string key, bool create = false)
		{
			return FirstNode(NodeType.Key, key, create);
		}
		/// <summary>
		/// Verifica se la chiave specificata è presente nella sezione
		/// </summary>
		/// <param name="key">Il nome della chiave</param>
		public bool ValueExists(string key)
		{
			using (Fault.ActionNone())
				return FirstKey(key).IsSet;
		}

		/// <summary>
		/// Restituisce il valore della chiave richiesta e le informazioni sulla crittografia
		/// </summary>
		/// <param name="key">Il nome della chiave</param>
		/// <param name="encryption">Restituisce i tipi di crittografia usati per salvare il valore della chiave</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public Any GetValue(string key, out DataEncrypt encryption)
		{
			Any value = Any.Null;
			encryption = DataEncrypt.None;
			if (IsSet)
				using (Fault.ActionNone()) {
					var cs = FirstKey(key);
					if (cs.IsSet) {
						// The stored text is decrypted before conversion, so the returned
						// encryption shows how it was saved.
						var txv = new Any(cs.m_node.InnerText);
						txv = txv.Decrypt(out encryption);
						value = txv.ToInvariant();
					}
				}
			return value;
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
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public bool SetValue(string key, object value, DataEncrypt encryption)
		{
			try {
				using (Fault.ActionThrow()) {
					var txv = value.ToAny();
					// A null value removes the key node, and a missing key is not an error.
					if (txv.IsNull)
						RemoveNode(FirstKey(key));
					else if (!GetValue(key).EqualsCase(txv)) {
						// The key node is created when missing, and the value is stored as
						// invariant text, encrypted when asked.
						FirstKey(key, true).m_node.InnerText = (string)txv.ToInvariant().Encrypt(encryption);
						m_params.IsChanged = true;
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

	/// <summary>
	/// Implementazione dei dati di configurazione a partire da file di tipo xml
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(_IComConfigXml))]
	internal sealed class ConfigXml : ConfigXmlSection, IConfig, _IComConfigXml
	{
		/// <summary>
		/// Il file xml caricato corrente
		/// </summary>
		private XmlDocument m_cfg;

		/// <summary>
		/// Crea un oggetto di configurazione, caricandolo da file se specificato
		/// </summary>
		/// <param name="path">Il percorso del file da cui caricare la configurazione</param>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public ConfigXml(PathItem path)
		{
			// FilePath and the params object must be set before Clear, because Init writes to
			// m_params.
			FilePath = path;
			m_params = new XmlParams();
			Clear();
			Load();
		}
		/// <summary>
		/// Crea un oggetto di configurazione
		/// </summary>
		public ConfigXml() : this(PathItem.Empty)
		{
		}

		/// <summary>
		/// Semplice nome di file da utilizzare come file condiviso
		/// </summary>
		/// <param name="assembly">Il nome dell'eventuale assembly da usare per generare il nome di file</param>
		[ComVisible(false)]
		public static string DefaultSharedFileName(string assembly = null)
		{
			// A blank assembly name falls back to the main application's name, and the suffix is
			// added as an extension.
			return ((PathItem)assembly.ValidTrimmedString(AppCore.MainInfo.Name)).AppendExtensionTo("shared.config");
		}
		/// <summary>
		/// Semplice nome di file da utilizzare come file condiviso
		/// </summary>
		/// <param name="assembly">Il nome dell'eventuale assembly da usare per generare il nome di file</param>
		string _IComConfigXml.DefaultSharedFileName(string assembly)
		{
			return DefaultSharedFileName(assembly);
		}
		/// <summary>
		/// Percorso di file di configurazione con valori condivisi
		/// </summary>
		/// <param name="file">Il semplice nome del file da utilizzare</param>
		/// <param name="assembly">Il nome dell'eventuale assembly da usare per generare la configurazione</param>
		/// <param name="company">Il nome dell'eventuale azienda relativa all'assembly</param>
		[ComVisible(false)]
		public static PathItem DefaultSharedFile(string file = null, string assembly = null, string company = null)
		{
			// A blank file name, whitespace included, is replaced with the default shared name for
			// the assembly.
			if (file.IsNullOrEmpty(true))
				file = DefaultSharedFileName(assembly);
			return PathItem.AssemblySharedData(assembly, company).Append(file);
		}
		/// <summary>
		/// Percorso di file di configurazione con valori condivisi
		/// </summary>
		/// <param name="file">Il semplice nome del file da utilizzare</param>
		/// <param name="assembly">Il nome dell'eventuale assembly da usare per generare la configurazione</param>
		/// <param name="company">Il nome dell'eventuale azienda relativa all'assembly</param>
		string _IComConfigXml.DefaultSharedFile(string file, string assembly, string company)
		{
			return DefaultSharedFile(file, assembly, company);
		}
		/// <summary>
		/// Oggetto di accesso a configurazione da file condiviso
		/// </summary>
		/// <param name="file">Il semplice nome del file da utilizzare</param>
		/// <param name="assembly">Il nome dell'eventuale assembly da usare per generare la configurazione</param>
		/// <param name="company">Il nome dell'eventuale azienda relativa all'assembly</param>
		[ComVisible(false)]
		public static ConfigXml DefaultShared(string file = null, string assembly = null, string company = null)
		{
			return new ConfigXml(DefaultSharedFile(file, assembly, company));
		}
		/// <summary>
		/// Semplice nome di file da utilizzare come file utente
		/// </summary>
		/// <param name="assembly">Il nome dell'eventuale assembly da usare per generare il nome di file</param>
		[ComVisible(false)]
		public static string DefaultUserFileName(string assembly = null)
		{
			return ((PathItem)assembly.ValidTrimmedString(AppCore.MainInfo.Name)).AppendExtensionTo("user.config");
		}
		/// <summary>
		/// Semplice nome di file da utilizzare come file utente
		/// </summary>
		/// <param name="assembly">Il nome dell'eventuale assembly da usare per generare il nome di file</param>
		string _IComConfigXml.DefaultUserFileName(string assembly)
		{
			return DefaultUserFileName(assembly);
		}
		/// <summary>
		/// Percorso di file di configurazione con valori di utente
		/// </summary>
		/// <param name="file">Il semplice nome del file da utilizzare</param>
		/// <param name="assembly">Il nome dell'eventuale assembly da usare per generare la configurazione</param>
		/// <param name="company">Il nome dell'eventuale azienda relativa all'assembly</param>
		[ComVisible(false)]
		public static PathItem DefaultUserFile(string file = null, string assembly = null, string company = null)
		{
			// A blank file name, whitespace included, is replaced with the default user name for
			// the assembly.
			if (file.IsNullOrEmpty(true))
				file = DefaultUserFileName(assembly);
			return PathItem.AssemblyUserData(assembly, company).Append(file);
		}
		/// <summary>
		/// Percorso di file di configurazione con valori di utente
		/// </summary>
		/// <param name="file">Il semplice nome del file da utilizzare</param>
		/// <param name="assembly">Il nome dell'eventuale assembly da usare per generare la configurazione</param>
		/// <param name="company">Il nome dell'eventuale azienda relativa all'assembly</param>
		string _IComConfigXml.DefaultUserFile(string file, string assembly, string company)
		{
			return DefaultUserFile(file, assembly, company);
		}
		/// <summary>
		/// Oggetto di accesso a configurazione da file utente
		/// </summary>
		/// <param name="file">Il semplice nome del file da utilizzare</param>
		/// <param name="assembly">Il nome dell'eventuale assembly da usare per generare la configurazione</param>
		/// <param name="company">Il nome dell'eventuale azienda relativa all'assembly</param>
		[ComVisible(false)]
		public static ConfigXml DefaultUser(string file = null, string assembly = null, string company = null)
		{
			return new ConfigXml(DefaultUserFile(file, assembly, company));
		}

		/// <summary>
		/// Percorso del file di configurazione
		/// </summary>
		public PathItem FilePath { get; set; }
		/// <summary>
		/// Percorso del file di configurazione
		/// </summary>
		string _IComConfigXml.FilePath { get { return FilePath; } set { FilePath = value; } }

		/// <summary>
		/// Inizializza i dati dell'oggetto
		/// </summary>
		private void Init()
		{
			m_cfg = new XmlDocument();
			// With no resolver, loading does not fetch external DTDs or entities.
			m_cfg.XmlResolver = null;
			m_node = null;
			// A fresh document starts unchanged, so an empty configuration is not saved until
			// something is set.
			m_params.IsChanged = false;
		}
		/// <summary>
		/// Crea dei contenuti vuoti del file di configurazione contenente la sezione radice
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public void Clear()
		{
			try {
				Init();
				// The new document is a declaration plus an empty root element, so sections can be
				// added right away.
				m_cfg.AppendChild(m_cfg.CreateXmlDeclaration("1.0", "UTF-8", "yes"));
				m_cfg.AppendChild(m_cfg.CreateElement(RootName));
				m_node = m_cfg.DocumentElement;
			} catch {
			}
		}

		/// <summary>
		/// Sezione di root di una configurazione
		/// </summary>
		IComConfigSection _IComConfigXml.Root { get { return this; } }

		/// <summary>
		/// Carica i dati di configurazione da uno stream
		/// </summary>
		/// <param name="stream">Lo stream da cui caricare i dati</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		[ComVisible(false)]
		public bool LoadFrom(Stream stream)
		{
			try {
				using (Fault.ActionThrow()) {
					// The old document is dropped first, so a failed load never leaves old data
					// mixed with new.
					Init();
					if (stream == null)
						throw new ArgumentException("Stream non specificato");
					m_cfg.Load(stream);
					m_node = m_cfg.DocumentElement;
					return true;
				}
			} catch (Exception ex) {
				// After a failed load the object is reset to an empty root, so sections stay
				// usable.
				Clear();
				Fault.Catch(ex);
				return false;
			}
		}
		/// <summary>
		/// Carica i dati di configurazione da un file specificato
		/// </summary>
		/// <param name="path">Il percorso del file da cui caricare i dati</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public bool LoadFrom(PathItem path)
		{
			try {
				using (Fault.ActionThrow()) {
					Init();
					if (!path.IsSet)
						throw new ArgumentException("File di configurazione non specificato");
					// The file is pulled to a local path before loading, so non-local sources are
					// read from a local copy.
					using (LocalFilePath lpath = path) {
						lpath.Pull();
						m_cfg.Load(lpath);
					}
					m_node = m_cfg.DocumentElement;
					return true;
				}
			} catch (Exception ex) {
				Clear();
				Fault.Catch(ex, path);
				return false;
			}
		}
		/// <summary>
		/// Carica i dati di configurazione da un file specificato
		/// </summary>
		/// <param name="path">Il percorso del file da cui caricare i dati</param>
		bool _IComConfigXml.LoadFrom(string path)
		{
			using (Interop.ComCore.FaultCheck())
				return LoadFrom(path);
		}
		/// <summary>
		/// Carica i dati di configurazione dal file specificato nell'oggetto
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public bool Load()
		{
			if (!FilePath.IsSet)
				return false;
			try {
				using (Fault.ActionThrow()) {
					return LoadFrom(FilePath);
				}
			} catch (FileNotFoundException) {
				return true;
			} catch (Exception ex) {
				Fault.Catch(ex);
				return false;
			}
		}
		/// <summary>
		/// Carica i dati di configurazione dal file specificato nell'oggetto
		/// </summary>
		bool _IComConfigXml.Load()
		{
			using (Interop.ComCore.FaultCheck())
				return Load();
		}

		/// <summary>
		/// Salva i dati di configurazione su uno stream
		/// </summary>
		/// <param name="stream">Lo stream dove salvare i dati</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		[ComVisible(false)]
		public bool SaveTo(Stream stream)
		{
			try {
				using (Fault.ActionThrow()) {
					if (stream == null)
						throw new ArgumentException("Stream non specificato");
					m_cfg.Save(stream);
					return true;
				}
			} catch (Exception ex) {
				Fault.Catch(ex);
				return false;
			}
		}
		/// <summary>
		/// Salva i dati di configurazione su un file specificato
		/// </summary>
		/// <param name="path">Il percorso del file dove salvare i dati</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public bool SaveTo(PathItem path)
		{
			try {
				using (Fault.ActionThrow()) {
					if (!path.IsSet)
						throw new ArgumentException("File di configurazione non specificato");
					using (LocalFilePath lpath = path) {
						// The parent directory is created first, then the local copy is pushed to
						// the target and overwrites it.
						lpath.LocalPath.CreateParentDirectory();
						m_cfg.Save(lpath);
						lpath.Push(PathOverwrite.Allow);
					}
					return true;
				}
			} catch (Exception ex) {
				Fault.Catch(ex, path);
				return false;
			}
		}
		/// <summary>
		/// Salva i dati di configurazione su un file specificato
		/// </summary>
		/// <param name="path">Il percorso del file dove salvare i dati</param>
		bool _IComConfigXml.SaveTo(string path)
		{
			using (Interop.ComCore.FaultCheck())
				return SaveTo(path);
		}
		/// <summary>
		/// Salva i dati di configurazione in un file specificato nell'oggetto
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public bool Save()
		{
			if (!FilePath.IsSet)
				return false;
			// With no changes no write is done, and the call still succeeds.
			if (!m_params.IsChanged)
				return true;
			try {
				using (Fault.ActionThrow()) {
					// SaveTo reports its own faults and returns false, so the change flag is
					// cleared even when the write fails.
					SaveTo(FilePath);
					m_params.IsChanged = false;
					return true;
				}
			} catch (Exception ex) {
				Fault.Catch(ex);
				return false;
			}
		}
		/// <summary>
		/// Salva i dati di configurazione in un file specificato nell'oggetto
		/// </summary>
		bool _IComConfigXml.Save()
		{
			using (Interop.ComCore.FaultCheck())
				return Save();
		}
	}
}
