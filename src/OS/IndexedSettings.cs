/*
 * Stores a list of items in one flat config section. Each item's key sits under Prefix plus an
 * index, and its other values sit under that name plus a postfix. Subclasses supply how a key is
 * taken from an item, checked and compared, and what reading, writing or removing one index does.
 * This class finds the indexes, looks items up by key, and picks the slot where a new item is
 * written.
 */
using System.Collections.Generic;
#pragma warning disable 618
namespace ValroVex.OS
{
internal abstract class IndexedSettings<TSettings, TKey> {
protected readonly IConfigSection Section;
protected readonly string Prefix;
// metodi da ridefinire obbligatoriamente
protected abstract TKey KeyOf(TSettings item);
protected abstract bool OnCheckKey(TKey key);
// metodi da ridefinire opzionalmente per gestire le difformitā
protected virtual void InvalidKeyException() { throw new System.ArgumentException("Valore chiave non valido"); }
protected virtual bool OnCompareKeys(TKey a, TKey b) { return Any.Compare(a, b) == 0; }
protected virtual TSettings OnRead(int index) { return default(TSettings); }
protected virtual void OnWrite(int index, TSettings item) { }
protected virtual void OnRemove(int index) { }
protected IndexedSettings(IConfigSection section, string prefix) {
	Section = section;
	Prefix = prefix.ValidTrimmedString("Undefined");
}

// metodi di impostazione valori
private string Key(int index, string postfix = "") { return string.Format("{0}{1}{2}", Prefix, index, postfix); }
/// <summary>
/// With prefix "SharedPath", index 3 reads "SharedPath3", and postfix "Desc" reads
/// "SharedPath3Desc".
/// </summary>
protected Any GetKey(int index) { return Section?.GetValue(Key(index)) ?? Any.Null; }
protected T GetKey<T>(int index, T defKey) { return Section == null ? defKey : Section.GetValue(Key(index), defKey); }
protected Any GetSubValue(int index, string postfix) { return Section?.GetValue(Key(index, postfix)) ?? Any.Null; }
protected T GetSubValue<T>(int index, string postfix, T defValue) { return Section == null ? defValue : Section.GetValue(Key(index, postfix), defValue); }
protected bool SetKey(int index, Any key = default(Any), DataEncrypt encrypt = DataEncrypt.None) { return Section?.SetValue(Key(index), key, encrypt) ?? false; }
protected bool SetSubValue(int index, string postfix, Any value = default(Any), DataEncrypt encrypt = DataEncrypt.None) { return Section?.SetValue(Key(index, postfix), value, encrypt) ?? false; }

// metodi di accesso ai dati
private IEnumerable<int> Indexes() {
// iteratore di scorrimento degli indici
	if (Section != null) {
		var keys = Section.GetKeys();
		// Only names whose remainder after the prefix parses as an integer are yielded.
		// "SharedPath3" gives 3, while "SharedPath3Desc" is skipped, so each item counts once. The
		// order follows GetKeys, not the numbers.
		int len = Prefix.Length;
		foreach (var item in keys) {
			int index;
			if (!item.StartsWith(Prefix, System.StringComparison.OrdinalIgnoreCase)) continue;
			if (!int.TryParse(item.Substring(len), out index)) continue;
			yield return index;
		}
	}
}
/// <summary>
/// A key that fails OnCheckKey is never searched. Otherwise this is a linear scan that returns the
/// first matching index, or -1.
/// </summary>
private int IndexOf(TKey key) {
	if (Section != null && OnCheckKey(key)) foreach (var index in Indexes())
		if (OnCompareKeys(this.GetKey(index, default(TKey)), key)) return index;
	return -1;
}
public TSettings Read(TKey key) {
	if (Section == null) return default(TSettings);
	// Any exception from the lookup or from OnRead is swallowed, and the result is
	// default(TSettings).
	try { int index = IndexOf(key); return index < 0 ? default(TSettings) : OnRead(index); }
	catch { return default(TSettings); }
}
public TSettings[] ReadAll() {
	if (Section == null) return new TSettings[0];
	// One failing OnRead discards the whole list and returns an empty array.
	try {
		var L = new List<TSettings>();
		foreach (var index in Indexes())
			L.Add(OnRead(index)); // metodo obbligatorio
		return L.ToArray();
	} catch { return new TSettings[0]; }
}
public bool Write(TSettings item) {
	if (Section == null) return false;
	try {
		using (Fault.ActionThrow()) {
			var key = KeyOf(item);
			// The base throw is caught below, so Write reports it through Fault.Catch and returns
			// false.
			if (!OnCheckKey(key)) InvalidKeyException();
			var index = IndexOf(key);
			if (index < 0) {
				// A new key takes the lowest index whose key is null, so gaps are reused. With
				// keys at 0, 1 and 3, the new item goes to 2.
				index = 0; while (!GetKey(index).IsNull) index++;
			}
			OnWrite(index, item); // metodo obbligatorio
			return true;
		}
	} catch (System.Exception ex) {
		Fault.Catch(ex);
	}
	return false;
}
public bool Remove(TKey key) {
	if (Section == null) return false;
	try {
		using (Fault.ActionThrow()) {
			// This returns true even when no item has the key, so true does not mean something was
			// removed.
			int index = IndexOf(key); if (index >= 0) OnRemove(index);
			return true;
		}
	} catch (System.Exception ex) {
		Fault.Catch(ex);
	}
	return false;
}
public bool Remove(TSettings item) { return Remove(KeyOf(item)); }
} // IndexedSettings<TSettings, TKey> class
#pragma warning restore 618
} // namespace ValroVex.OS
