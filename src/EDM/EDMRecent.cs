using System;
using System.Xml.Serialization;
using System.Collections.Generic;

using ValroVex.OS;
using ValroVex.Remote;

namespace ValroVex.EDM
{
#region EDMRecent
[Serializable]
public sealed class EDMRecent
{
private string m_desc;
private string m_utente;
private const string _SharedPath = "SharedPath"; // MITPATH
private const string _DbSeriale = "DbSeriale"; // string
private const string _RemoteId = "RemoteId"; // string
private const string _Descrizione = "Desc"; // string
private const string _Tsid = "Tsid"; // [obsolete]
private const string _AutoLogin = "AutoLogin"; // [obsolete]
private const string _Utente = "Utente"; // (rec.Client) string
private const string _Password = "Password"; // [obsolete]
private const string _AnagraficheSource = "AnagraficheSource"; // MITPATH
private const string _AnagraficheBackup = "AnagraficheBackup"; // bool
private const string _AnagraficheBackupPath = "AnagraficheBackupPath"; // MITPATH
private const string _AnagraficheCaptiClient = "AnagraficheCaptiClient"; // bool
private const string _AnagraficheCaptiClientDatabase = "AnagraficheCaptiClientDatabase"; // string
private const string _AllowedPaths = "AllowedPaths"; // string[] (csv path list)
private sealed class _Indexed : IndexedSettings<EDMRecent, PathItem> {
	public _Indexed(IConfigSection section) : base(section, _SharedPath) { }
	protected override PathItem KeyOf(EDMRecent item) {
		return item.SharedPath;
	}
	protected override bool OnCheckKey(PathItem key) {
		return key.IsSet;
	}
	protected override void InvalidKeyException() {
		throw new ArgumentException("Percorso condiviso non valido");
	}
	protected override EDMRecent OnRead(int index) {
		return new EDMRecent {
			SharedPath = GetKey(index),
			RemoteId = GetSubValue(index, _RemoteId),
			DbSeriale = GetSubValue(index, _DbSeriale),
			Descrizione = GetSubValue(index, _Descrizione),
			Utente = GetSubValue(index, _Utente),
			AnagraficheSource = GetSubValue(index, _AnagraficheSource),
			AnagraficheBackup = GetSubValue(index, _AnagraficheBackup),
			AnagraficheBackupPath = GetSubValue(index, _AnagraficheBackupPath),
			AnagraficheCaptiClient = GetSubValue(index, _AnagraficheCaptiClient),
			AnagraficheCaptiClientDatabase = GetSubValue(index, _AnagraficheCaptiClientDatabase),
			AllowedPaths = ParsePaths(GetSubValue(index, _AllowedPaths))
		};
	}
}
public string DbSeriale { get; set; } // identificativo univoco del database
public PathItem SharedPath { get; set; } // percorso principale
public string RemoteId { get; set; } // identificativo remoto | se non impostato, il percorso condiviso č disponibile localmente, altrimenti il percorso condiviso č disponibile presso il database remoto indentificato da RemoteId
public string Descrizione { // descrizione leggibile opzionale (se non impostata la descrizione č il DbSeriale)
	get { return m_desc ?? DbSeriale; }
	set { m_desc = value.ValidTrimmedString(null); }
}
[XmlIgnore]
public string Utente { // utente di default sul client (TSID)
	get { return m_utente ?? ""; }
	set { m_utente = value.ValidTrimmedString(null); }
}
[XmlIgnore]
public PathItem AnagraficheSource { get; set; } // database anagrafici ITNews
[XmlIgnore]
public bool AnagraficheBackup { get; set; } // backup dati anagrafici ITNews
[XmlIgnore]
public PathItem AnagraficheBackupPath { get; set; } // percorso dati anagrafici ITNews
[XmlIgnore]
public bool AnagraficheCaptiClient { get; set; } // sincronizzazione con Capti Client
[XmlIgnore]
public string AnagraficheCaptiClientDatabase { get; set; } // database Capti Client
[XmlIgnore]
public PathItem[] AllowedPaths { get; set; } // elenco percorsi sorgenti gestiti dal server (csv list di PathItem)
private string Key {
	get { return SharedPath.IsSet ? SharedPath.GetHashCode().ToString("x8") : null; }
} // chiave unica per la gestione dei dati

private static PathItem[] ParsePaths(string items) {
	return new PathItemCollection(items.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
}
private static IConfigSection GetRoot(EDMSettings settings) { // correzione dati memorizzati nel formato precedente
	var R = settings.General.Recent;
	if (m_fixed || R == null) return R;
	m_fixed = true;
	var keys = R.GetKeys();
	if (keys.Length == 0) return R;
	using (Fault.ActionDebug()) {
		var indexed = new _Indexed(R);
		foreach (var item in indexed.ReadAll()) item.Save(R);
		foreach (var k in keys) (R).SetValue(k, null);
	}
	return R;
}
private static bool m_fixed; // conversione dei dati effettata

private static EDMRecent Load(IConfigSection root, string key) {
// carica la descrizione del percorso sul client dalle impostazioni locali
	if (root == null || !root.SectionExists(key)) return null;
	var S = root.Section(key);
	var R = new EDMRecent {
		SharedPath = (PathItem)S.GetValue(_SharedPath),
		DbSeriale = (string)S.GetValue(_DbSeriale),
		RemoteId = (string)S.GetValue(_RemoteId),
		Descrizione = (string)S.GetValue(_Descrizione),
		Utente = (string)S.GetValue(_Utente),
		AnagraficheSource = (PathItem)S.GetValue(_AnagraficheSource),
		AnagraficheBackup = (bool)S.GetValue(_AnagraficheBackup),
		AnagraficheBackupPath = (PathItem)S.GetValue(_AnagraficheBackupPath),
		AnagraficheCaptiClient = (bool)S.GetValue(_AnagraficheCaptiClient),
		AnagraficheCaptiClientDatabase = (string)S.GetValue(_AnagraficheCaptiClientDatabase),
		AllowedPaths = ParsePaths((string)S.GetValue(_AllowedPaths))
	};
	if (key.EqualsNoCase(R.Key)) return R;
	root.RemoveSection(key);
	R.Save(root);
	return R;
}
private void Save(IConfigSection root) {
	var S = root?.Section(Key);
	if (S == null) return;
	S.SetValue(_SharedPath, SharedPath);
	S.SetValue(_DbSeriale, DbSeriale);
	S.SetValue(_RemoteId, RemoteId);
	S.SetValue(_Descrizione, m_desc);
	var client = EDMCore.IsClient;
	S.SetValue(_Tsid, null);
	S.SetValue(_AutoLogin, null);
	S.SetValue(_Utente, client ? m_utente : null, DataEncrypt.Default);
	S.SetValue(_Password, null);
	S.SetValue(_AnagraficheSource, AnagraficheSource);
	S.SetValue(_AnagraficheBackup, AnagraficheBackup);
	S.SetValue(_AnagraficheBackupPath, AnagraficheBackupPath);
	S.SetValue(_AnagraficheCaptiClient, AnagraficheCaptiClient);
	S.SetValue(_AnagraficheCaptiClientDatabase, AnagraficheCaptiClientDatabase);
	S.SetValue(_AllowedPaths, string.Join(",", AllowedPaths.ToArray<string>("")));
}
private static IEnumerable<EDMRecent> Enumerate() {
	using (var settings = EDMCore.Settings) {
		var root = GetRoot(settings);
		if (root != null) {
			foreach (var key in root.GetSectionNames()) {
				var R = Load(root, key);
				if (R != null) yield return R;
			}
		}
	}
}
public static void AttachToService(IRemoteService service) {
	if (service != null)
		service.AttachMethod(_GetRecents);
}
[ServiceMethod("GetRecents")]
private static void _GetRecents(IServiceMethod method) {
	var recents = GetRecents();
	var L = new List<EDMRecent>();
	foreach (var R in recents) if (!R.SharedPath.IsRemote) L.Add(R);
	method.WriteResponseStream(L.ToArray(), RemoteContentType.Stream);
}
public static EDMRecent[] GetRecents(string remoteId = null) {
// estrae i percorsi dei database utilizzati di recente utilizzando l'elenco del client o richiamando il servizio remoto. I percorsi estratti dal datbase remoto mantengono l'indicazione sul RemoteId corrispondente.
	try {
		using (Fault.ActionThrow()) {
			if (remoteId != null) {
				EDMRecent[] remotes = null;
				var method = RemoteClient.NewMethod(remoteId, _GetRecents);
				method.OnResponse = _response => method.ReadResponseStream(_response, ref remotes);
				method.Invoke();
				foreach (var item in remotes) item.SharedPath = item.SharedPath.ToRemote(remoteId);
				return remotes;
			}
			var L = new List<EDMRecent>();
			foreach (var R in Enumerate()) L.Add(R);
			return L.ToArray();
		}
	} catch (Exception ex) {
		Fault.Catch(ex);
	}
	return new EDMRecent[0];
}
public static EDMRecent GetRecent(PathItem sharedPath) {
	if (sharedPath.IsSet) using (Fault.ActionNone())
		foreach (var R in Enumerate()) if (R.SharedPath.Equals(sharedPath)) return R;
	return null;
}
public static EDMRecent GetRecentBySeriale(string dbSeriale) {
	dbSeriale = dbSeriale.ValidTrimmedString(null);
	if (dbSeriale != null) using (Fault.ActionNone())
		foreach (var R in Enumerate()) if (R.DbSeriale.EqualsNoCase(dbSeriale)) return R;
	return null;
}
public bool Update() {
// aggiorna i dati nel database locale
	try {
		using (Fault.ActionThrow())
			using (var settings = EDMCore.Settings) Save(GetRoot(settings)); // database percorso recente
		return true;
	} catch (Exception ex) {
		Fault.Catch(ex);
	}
	return false;
}
public static bool Update(EDMConfig config, EDMRecent previous = null) {
// aggiorna un nuovo percorso recente a partire da un database esistente
	if (!config.CheckExists()) return false;
	try {
		using (Fault.ActionThrow()) {
			var R = GetRecent(previous?.SharedPath ?? config.SharedPath) ?? new EDMRecent();
			R.SharedPath = config.SharedPath;
			R.RemoteId = config.IsRemote ? config.RemoteId : null;
			R.DbSeriale = config.DbSeriale;
			R.Descrizione = config.Descrizione;
			R.Update();
			if (previous != null) {
				if (!previous.SharedPath.Equals(config.SharedPath))
					previous.Remove();
			}
			return true;
		}
	} catch (Exception ex) {
		Fault.Catch(ex);
	}
	return false;
}
public bool Remove() {
// elimina il percorso dai database memorizzati
	try {
		using (Fault.ActionThrow())
			using (var settings = EDMCore.Settings) 
				return GetRoot(settings).RemoveSection(Key);
	} catch (Exception ex) {
		Fault.Catch(ex);
	}
	return false;
}
} // EDMRecent class
#endregion
} // namespace ValroVex.EDM
