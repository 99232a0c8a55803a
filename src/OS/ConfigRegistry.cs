/*
 * Root registry configuration exposed to COM, which stores path, hive and access through Init into
 * fields of its base section. Load and Save do no work and report success; the COM Root property
 * returns the object itself.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32;

using ValroVex.Interop;

namespace ValroVex.OS
{
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(_IComConfigRegistry))]
  internal sealed class ConfigRegistry : ConfigRegistrySection, IConfig, _IComConfigRegistry
  {
    public ConfigRegistry(string path, ConfigRegistryHive hive = ConfigRegistryHive.CurrentUser, DataAccess access = DataAccess.Updatable)
    {
      Init(path, hive, access);
    }
    public ConfigRegistry()
    {
      Init(null, ConfigRegistryHive.CurrentUser, DataAccess.Updatable);
    }
    #region Default
    [ComVisible(false)]
    public static string DefaultPath(string assembly = null, string company = null)
    {
      string _assembly = assembly.ValidTrimmedString(AppCore.MainInfo.Name);
      // An empty company string leaves out the company level, while null puts in a built-in name;
      // a blank assembly falls back to the main application name.
      return (string)((PathItem)"Software").AppendTo(company == null || company.Length > 0 ? (string)((PathItem)company.ValidTrimmedString("SolraDex")).AppendTo(_assembly) : _assembly);
    }
    string _IComConfigRegistry.DefaultPath(string assembly, string company)
    {
      return DefaultPath(assembly, company);
    }
    [ComVisible(false)]
    public static ConfigRegistry Default(ConfigRegistryHive hive = ConfigRegistryHive.CurrentUser, string assembly = null, string company = null)
    {
      return new ConfigRegistry(DefaultPath(assembly, company), hive, DataAccess.Updatable);
    }
    #endregion
    #region Read/Write params
    /// <summary>
    /// Only stores the three values; nothing is opened here.
    /// </summary>
    public void Init(string path, ConfigRegistryHive hive = ConfigRegistryHive.CurrentUser, DataAccess access = DataAccess.Updatable)
    {
      m_path = path;
      m_hive = hive;
      m_access = access;
    }
    #endregion
    #region IConfig
    IComConfigSection _IComConfigRegistry.Root
    {
      get { return this; }
    }
    [ComVisible(false)]
    public bool Load() { return true; }
    [ComVisible(false)]
    public bool Save() { return true; }
    #endregion
  }
}
