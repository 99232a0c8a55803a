using SmartAssembly.Attributes;

namespace ValroVex.OS
{
#if(TSApp)
  [DoNotObfuscateType]
#else
  [DoNotObfuscateType]
  [DoNotPruneType]
#endif
  public abstract class SettingsSection
  {
    #region Costruttori/Finalizzatore
    protected SettingsSection(IConfigSection section)
    {
      _Current = section;
    }
    #endregion
    #region Metodi di utilità comuni

    #region Proprietà
    protected IConfigSection _Current { get; set; }
    protected bool _IsSet { get { return _Current != null; } }
    protected bool _IsXml { get { return _IsSet && _Current.Kind == ConfigKind.Xml; } }
    protected bool _IsRegistry { get { return _IsSet && _Current.Kind == ConfigKind.Registry; } }
    protected bool _IsIni { get { return _IsSet && _Current.Kind == ConfigKind.Ini; } }
    #endregion
    #region Config
    protected IConfigSection _Section(string name)
    {
      return _IsSet ? _Current.Section(name) : null;
    }

    protected Any _GetValue(string key)
    {
      return _IsSet ? _Current.GetValue(key) : Any.Null;
    }
    protected T _GetValue<T>(string key, T defValue)
    {
      return _IsSet ? _Current.GetValue(key, defValue) : defValue;
    }
    protected bool _SetValue(string key, Any value = new Any(), DataEncrypt encrypt = DataEncrypt.None)
    {
      return _IsSet && _Current.SetValue(key, value, encrypt);
    }
    #endregion

    #endregion
  }
}
