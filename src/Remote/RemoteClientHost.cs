/*
 * Describes the host machine with MachineInfo identity fields plus a title, an IP address, an
 * application URL, cultures and a remote-client flag. Setters normalize their input, and getters
 * fall back to defaults when nothing valid is set. Clone copies the backing fields rather than the
 * getters, so unset values in the copy keep following their fallbacks. RemoteClient.Host hands out
 * such clones.
 */
using System;
using System.Globalization;
using System.Net;

namespace ValroVex.Remote
{

  internal sealed class RemoteClientHost: MachineInfo
  {

    #region Dati privati

    private string m_title = null;
    private string m_ip = null;
    private string m_applicationUrl = null;
    private CultureInfo[] m_cultures = null;

    #endregion


    #region Costruttori

    /// <summary>
    /// With no info given, it copies the identity of the current machine from AppCore.MachineInfo.
    /// </summary>
    public RemoteClientHost(MachineInfo info = null)
    {
      if(info == null)
        info = AppCore.MachineInfo;

      Guid = info.Guid;
      Name = info.Name;
      Domain = info.Domain;
      USID = info.USID;
    }

    #endregion


    #region Proprietà

    public string Title
    {
      // While unset or blank, the title follows AppCore.Title.
      get { return m_title ?? AppCore.Title; }

      set
      {
        m_title = value.ValidTrimmedString(null);
      }
    }


    public string Ip
    {
      get { return m_ip ?? @"localhost"; }

      set
      {
        m_ip = value.ValidTrimmedString(@"");
        
        if(!(IPAddress.TryParse(m_ip, out IPAddress ip) && ! IPAddress.IsLoopback(ip)))
          m_ip = null;
      }
    }


    public string ApplicationUrl
    {
      // Empty when unset. MethodUrl then passes "" and RemoteClient.CheckUrl rejects it, so the
      // result is null.
      get { return m_applicationUrl ?? @""; }

      set
      {
        m_applicationUrl = value.ValidTrimmedString(null);
      }
    }

    
    public string MethodUrl(string name, DataStore pars = null) => RemoteClient.MethodUrl(ApplicationUrl, name, pars);


    public bool IsRemoteClient { get; set; } = false;
    
    public CultureInfo[] Cultures
    {
      get { return m_cultures ?? new CultureInfo[0]; }
      set { m_cultures = value; }
    }

    #endregion


    #region Metodi di istanza

    public string FullName(bool ipFirst = false)
    {
      string name = Name,
             ip = Ip;

      if(name.Length == 0)
        return ip;

      if(ipFirst)
        Any.Swap(ref name, ref ip);

      return name + @" (" + ip + @")";
    }
    

    public RemoteClientHost Clone() =>
      new RemoteClientHost { Title = m_title, Ip = m_ip, ApplicationUrl = m_applicationUrl, IsRemoteClient = IsRemoteClient, Cultures = m_cultures, Guid = Guid, Name = Name, Domain = Domain, USID = USID };


    #endregion

  }
  
}
