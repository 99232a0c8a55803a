/*
 * Base class for recordsets tied to an EDM configuration. The configuration passed at
 * construction, or EDMConfig.Current when none was passed or after Dispose, supplies both the
 * database and the default user. Opening subscribes to the configuration's Clearing event. When
 * that event fires, the handler unsubscribes and closes the recordset, so an open recordset does
 * not keep using a configuration being cleared. The UserLess and User setters store a value only
 * when _ClosedOnlyException returns true.
 */
using System;
using ValroVex.DB;
using ValroVex.Security;
using ValroVex.Threading;

namespace ValroVex.EDM
{
  public abstract class EDMRecordset<TRecordset, TRecord> : Recordset<TRecordset, TRecord>
    where TRecordset : EDMRecordset<TRecordset, TRecord>
    where TRecord : EDMRecord<TRecordset, TRecord>, new()
  {
    #region Fields
    private EDMConfig m_config;
    private bool m_userLess = false;
    private IAuthUser m_user = null; 
    #endregion
    #region Initialization

    /// <summary>
    /// The base gets a null database on purpose; the real one is supplied later by OnInitDatabase
    /// from Config.
    /// </summary>
    protected EDMRecordset(EDMConfig config, string source = null)
      : base(null, source)
    {
      m_config = config;
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      m_config = null;
    }
    #endregion
    #region Properties

    public EDMConfig Config
    {
      // After Dispose nulls m_config, this falls back to the global current configuration instead
      // of returning null.
      get { return m_config ?? EDMConfig.Current; }
    }

    /// <summary> See Records.UserLess property.
    /// </summary>
    public bool UserLess
    {
      get { return m_userLess; }
      set { if(_ClosedOnlyException("UserLess")) m_userLess = value; }
    }

    /// <summary> See Records.User property.
    /// </summary>
    public IAuthUser User
    {
      // An explicitly set user wins; otherwise the configuration's user is used, and the result is
      // null if neither exists.
      get { return m_user ?? Config?.User; }
      set { if(_ClosedOnlyException("User")) m_user = value; }
    } 
    #endregion
    #region Methods

    protected static int _GetRecordCount(EDMConfig config, string source, string filter = null)
    {
      return GetRecordCount(config.GetDatabase(true), source, filter);
    }

    protected override Database OnInitDatabase(Database database)
    {
      return Config.GetDatabase(true);
    }

    private void OnConfigClearing(object sender, EventArgs e)
    {
      // Unsubscribing first means a later Clearing does not close this recordset again unless it
      // is reopened, since each OnOpen adds one subscription.
      if (Config != null)
        Config.Clearing -= OnConfigClearing;
      Close(false);
    }

    protected override void OnOpen(TaskControl tc)
    {
      if (Config != null)
        Config.Clearing += OnConfigClearing;
      base.OnOpen(tc);
    }
    #endregion
  }
}
