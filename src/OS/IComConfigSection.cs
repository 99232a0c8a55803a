/*
 * Declares two parallel contracts for nested configuration sections: a COM-visible interface and a
 * public one deriving from IValuesStore. Both report the store kind and section name, list, test,
 * open and remove child sections, and test and write values; each returns its own interface type
 * from Section, so sections nest to any depth.
 */
namespace ValroVex.OS {
	using System.Runtime.InteropServices;
	using Interop;

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IComConfigSection {
		ConfigKind Kind { get; }
		string Name { get; }
		string[] GetSectionNames();
		bool SectionExists(string name);
		IComConfigSection Section(string name);
		bool RemoveSection(string name);

		string[] GetKeys();
		bool ValueExists(string key);
		object GetValue(string key, object defValue = null);
		bool SetValue(string key, object value = null, DataEncrypt encryption = DataEncrypt.None);
	}

	public interface IConfigSection : IValuesStore {
		ConfigKind Kind { get; }
		string Name { get; }
		string[] GetSectionNames();
		bool SectionExists(string name);
		IConfigSection Section(string name);
		bool RemoveSection(string name);
		bool ValueExists(string key);
		bool SetValue(string key, object value, DataEncrypt encryption);
	}
}
