using System;
using SmartAssembly.Attributes;

namespace ValroVex.OS
{
#if(TSApp)
  [DoNotObfuscateType]
#else
  [DoNotObfuscateType]
  [DoNotPruneType]
#endif
  public abstract class SettingsConfig : SettingsSection, IDisposable
  {
    private IConfig m_config;
    protected SettingsConfig()
      : base(null)
    {
      IsDisposed = false;
      _Current = m_config = null;
    }
    ~SettingsConfig()
    {
      Dispose(false);
    }
    protected virtual void Dispose(bool disposing)
    {
      if (IsDisposed)
        return;
      using (Fault.ActionNone())
        _Save();
      _Current = m_config = null;
      IsDisposed = true;
    }
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    public bool IsDisposed { get; protected set; }
    protected bool _Load(IConfig config)
    {
      if (IsDisposed) return false;
      using (Fault.ActionNone())
        _Save();
      _Current = m_config = config;
      return _IsSet && m_config.Load();
    }
    protected bool _Save()
    {
      return _IsSet && m_config.Save();
    }
  }
}
