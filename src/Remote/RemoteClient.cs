/*
 * Keeps a process-wide registry of clients, each keyed by a normalized ID and bound to a server
 * URL, and sends method calls to them as HTTP POSTs to serverUrl/InvokeMethod/name. A call carries
 * its version, check and arguments in headers, and its outcome comes back in the exception and
 * result headers. BeginSession exchanges keys and machine data, and takes the session ID from the
 * cookie the request leaves in the container. After that a background job pings the server every
 * KeepAliveInterval until EndSession or Clear. AutoSession counts nested scopes, so a call made
 * without a session opens one and the last scope to close ends it. Most public members report
 * exceptions to Fault.Catch and return null, false or default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using NSec = System.Collections.Specialized;
using Passcode = ValroVex.Security.Passcode;
using Threading = ValroVex.Threading;

namespace ValroVex.Remote
{
  internal sealed class RemoteClientArgs : EventArgs
  {
    public RemoteClientArgs(DataStore data = null)
    {
      Data = data ?? new DataStore();
    }
    public DataStore Data { get; }
  }


  internal sealed class RemoteClient: RemoteManager
  {

    #region Dati privati

    /// <summary>
    /// This cookie's value becomes SessionId after BeginSession. A known SessionId is sent back
    /// under this name whenever a new cookie container is created.
    /// </summary>
    public const string SessionIdCookieKey = @"ASP.NET_SessionId";

    /// <summary>
    /// Result type of InternetSetCookieEx. UseCookiesInWebControls ignores the returned value.
    /// </summary>
    private enum InternetCookieState { Unknown, Accept, Prompt, Leash, Downgrade, Reject, Max = Reject }
    /// <summary>
    /// Background job that runs KeepAlive. BeginSession starts it and StopKeepAlive cancels it.
    /// </summary>
    private readonly Threading.Job m_keepAlive = new Threading.Job(@"RemoteClient.KeepAlive");
    /// <summary>
    /// Caches validated attributes per handler, so ServiceMethodAttribute.FirstOf and the
    /// validation run once per handler. It is guarded by locking the dictionary itself.
    /// </summary>
    private readonly Dictionary<ServiceMethodHandler, ServiceMethodAttribute> m_methods = new Dictionary<ServiceMethodHandler, ServiceMethodAttribute>();
    /// <summary>
    /// Number of open AutoSession scopes. While it is above zero, EndSession does nothing, even
    /// when forced.
    /// </summary>
    private int m_usage = 0;
    /// <summary>
    /// Null means no session, and IsActive is derived from it. The first Invoke creates it, and
    /// Clear drops it.
    /// </summary>
    private CookieContainer m_cookies = null;

    #endregion


    #region DLL esterne

    /// <summary>
    /// Copies cookies into the system WinINet store so that in-process browser controls send them
    /// too.
    /// </summary>
    [DllImport(@"wininet.dll", CharSet = CharSet.Unicode)]

    private static extern InternetCookieState InternetSetCookieEx(
      string lpszURL,
      string lpszCookieName,
      string lpszCookieData,
      uint dwFlags,
      IntPtr dwReserved);


    #endregion


    #region Eventi

    public event EventHandler<RemoteClientArgs> BeforeBeginSession;
    public event EventHandler<RemoteClientArgs> AfterBeginSession;
    public event EventHandler<RemoteClientArgs> BeforeKeepAlive;
    public event EventHandler<RemoteClientArgs> AfterKeepAlive;

    #endregion


    #region Proprietà statiche

    /// <summary>
    /// Every live client by normalized ID. The constructor adds to it, Dispose removes from it, and
    /// each access locks it.
    /// </summary>
    private static readonly Dictionary<string, RemoteClient> s_clients = new Dictionary<string, RemoteClient>();
    public static readonly TimeSpan KeepAliveInterval = TimeSpan.FromSeconds(10);


    /// <summary>
    /// This getter-only property is initialized to true, so the callback below accepts a
    /// certificate only when there are no SSL policy errors.
    /// </summary>
    public static bool CertificateValidation { get; } = true;

    #endregion


    #region Costruttori

    static RemoteClient()
    {
      // Registered once, in the static constructor. ServicePointManager is process-wide, so this
      // check applies to every HTTPS request in the AppDomain, not only to this class's requests.
      ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, errors) =>
        !CertificateValidation || (errors == SslPolicyErrors.None);
    }


    /// <summary>
    /// Only Register reaches this constructor. Dictionary.Add throws if the ID is already present.
    /// </summary>
    private RemoteClient(string id, string serverUrl, Any sessionId)
    {
      Id = id;
      ServerUrl = serverUrl;
      SessionId = sessionId;

      lock(s_clients)
        s_clients.Add(id, this);
    }


    /// <summary>
    /// EndSession, the job disposal and the removal from the registry all run under the registry
    /// lock, so Get and TryGet never hand out a client that is halfway through disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if(!IsDisposed)
      {
        lock(s_clients)
        {
          EndSession();
          m_keepAlive.DisposeIfValid();
          s_clients.Remove(Id);
        }

        lock(m_methods)
          m_methods.Clear();
      }

      base.Dispose(disposing);
    }


    #endregion


    #region Proprietà

    public string Id { get; }
    public string ServerUrl { get; }
    public Any SessionId { get; private set; }
    /// <summary>
    /// True from the first request built after BeginSession or AutoSession until Clear runs. A
    /// failed BeginSession clears it again.
    /// </summary>
    public bool IsActive => m_cookies != null;

    #endregion


    #region Host

    /// <summary>
    /// Reads the host stored in AppSession.Data and returns a clone, so callers can change the
    /// result without touching the stored one. When nothing is stored, it builds a fresh host from
    /// the current machine info.
    /// </summary>
    public static RemoteClientHost Host =>
      AppSession.Data[_Host_].To<RemoteClientHost>()?.Clone() ?? new RemoteClientHost();

    #endregion


    #region Metodi privati

    private void StopKeepAlive()
    {
      m_keepAlive.Cancel();
      m_keepAlive.WaitFor(default(TimeSpan));
    }


    /// <summary>
    /// Returns to the no-session state. The next Invoke then builds a new cookie container and
    /// seeds it only if SessionId is set again.
    /// </summary>
    private void Clear()
    {
      StopKeepAlive();

      SessionId = Any.Null;
      m_cookies = null;
    }


    /// <summary>
    /// Trims the URL and throws ArgumentException for null or blank input. MethodUrl and Register
    /// rely on this to reject an unset URL.
    /// </summary>
    private static string CheckUrl(string serverUrl)
    {
      serverUrl = serverUrl.ValidTrimmedString(null);

      if(serverUrl == null)
        throw new ArgumentException(@"Url del server non specificato", nameof(serverUrl));

      return serverUrl;
    }

    #endregion


    #region Metodi statici

    #region Query string

    /// <summary>
    /// "a=1&amp;b=2" becomes a=1 and b=2. Parts without '=', parts with more than one '=' (as in
    /// "x=1=2") and parts with an empty name (as in "=3") are dropped. Values are stored as they
    /// are, with no URL decoding.
    /// </summary>
    public static DataStore ParseQueryString(string queryString)
    {
      var store = new DataStore();

      foreach(string text in queryString.ValidTrimmedString(@"").Split('&'))
      {
        var part = text.Split('=');

        if(part.Length == 2)
        {
          string name = part[0];

          if(name.Length > 0)
            store.SetValue(name, part[1]);
        }
      }

      return store;
    }


    /// <summary>
    /// Joins key=value pairs with '&amp;' through ParamCollection, encoding neither keys nor
    /// values. A null store gives an empty string, and MethodUrl uses that to leave out the '?'.
    /// </summary>
    public static string BuildQueryString(DataStore pars)
    {
      if(pars == null)
        return @"";

      var s = new ParamCollection('&');

      foreach(var par in pars)
        s.Add(string.Format(@"{0}={1}", par.Key, par.Value).Trim());

      return s.ToString();
    }
    
    #endregion


    #region URL e nome metodo

    public static string MethodUrl(string serverUrl, string name, DataStore pars = null)
    {
      try
      {
        using(Fault.ActionThrow(SeverityLevel.Warning))
        {
          serverUrl = CheckUrl(serverUrl ?? Host.ApplicationUrl);
          string url = serverUrl.TrimEnd('/') + @"/InvokeMethod/" + name.ValidTrimmedString(@"");
          string q = BuildQueryString(pars);
          return (q.Length > 0) ? url + @"?" + q : url;
        }
      }
      catch(Exception ex)
      {
        Fault.Catch(ex);
        return null;
      }
    }


    public static string MethodName(string url)
    {
      var s = url?.Split('/') ?? new string[0];
      int i = s.Length;

      if((i < 2) || ! s[i - 2].EqualsNoCase(InvokeMethod))
        return null;

      return s[i - 1].ValidTrimmedString();
    }

    #endregion


    #region Comando

    public static string CommandName(RemoteCommand command) =>
      EnumStringAttribute.FirstStringOf(command);
     
    
    /// <summary>
    /// A name that no RemoteCommand value carries falls back to RemoteCommand.Method.
    /// </summary>
    public static RemoteCommand MethodCommand(string name) =>
      EnumStringAttribute.FirstItemWithString(name, RemoteCommand.Method, true);
     

    #endregion


    #region Tipo contenuto

    public static string GetContentTypeText(RemoteContentType type) =>
      EnumStringAttribute.FirstStringOf(type);

    #endregion


    #region Client

    /// <summary>
    /// Returns a snapshot array, so callers can iterate without holding the lock. DisposeAll needs
    /// this because each Dispose removes its client from the dictionary.
    /// </summary>
    public static RemoteClient[] Clients
    {
      get
      {
        lock(s_clients)
          return s_clients.Values.ToArray();
      }
    }


    /// <summary>
    /// The caller must hold the s_clients lock. The ID is normalized in place, through ref, so
    /// callers store it and put it in messages in the same form as the registry keys.
    /// </summary>
    private static RemoteClient InternalGet(ref string id, bool fail = true)
    {
      id = id.ValidTrimmedString(null);

      if(id == null)
        if(fail)
          throw new ArgumentException(@"ID non specificato", nameof(id));
        else
          return null;

      id = id.ToIdentifier(IdentifierFlags.NumericStart);
      return s_clients.TryGetValue(id, out RemoteClient client) ? client : null;
    }


    public static RemoteClient TryGet(string id)
    {
      lock(s_clients)
        return InternalGet(ref id, false);
    }


    public static RemoteClient Get(string id)
    {
      try
      {
        lock(s_clients)
          using(Fault.ActionThrow(SeverityLevel.Warning))
          {
            RemoteClient client = InternalGet(ref id);

            if(client == null)
              throw new InvalidOperationException(@"Client con ID '" + id + @"' non registrato");

            return client;
          }
      }
      catch(Exception ex)
      {
        Fault.Catch(ex);
        return null;
      }
    }


    public static RemoteClient Register(string id, string serverUrl, Any sessionId = default(Any))
    {
      try
      {
        using(Fault.ActionThrow(SeverityLevel.Warning))
        {
          lock(s_clients)
          {
            // The normalized ID from this check is the one passed to the constructor, so registry
            // keys are always normalized.
            if(InternalGet(ref id) != null)
              throw new InvalidOperationException(@"Client con ID '" + id + @"' già registrato");
          }

          return new RemoteClient(id, CheckUrl(serverUrl), sessionId);
        }
      }
      catch(Exception ex)
      {
        Fault.Catch(ex);
        return null;
      }
    }


    /// <summary>
    /// Does nothing if the ID is unknown or blank.
    /// </summary>
    public static void Dispose(string id) =>
      TryGet(id)?.Dispose();


    public static void DisposeAll()
    {
      foreach(var client in Clients)
        client.Dispose();
    }

    #endregion


    #endregion


    #region Metodi di istanza

    #region Metodo

    /// <summary>
    /// Builds a Basic-mode call for a session command. It bypasses the handler cache and the
    /// attribute validation.
    /// </summary>
    private RemoteMethod CommandMethod(RemoteCommand command) =>
      new RemoteMethod(this, new ServiceMethodAttribute(CommandName(command), RemoteMode.Basic));


    public RemoteMethod NewMethod(ServiceMethodAttribute attributes)
    {
      if(IsDisposed)
        return null;

      try
      {
        using(Fault.ActionThrow(SeverityLevel.Warning))
        {
          InvalidAttributesException(attributes);
          return new RemoteMethod(this, attributes);
        }
      }
      catch(Exception ex)
      {
        Fault.Catch(ex);
        return null;
      }
    }


    public static RemoteMethod NewMethod(string id, ServiceMethodAttribute attributes) =>
      Get(id)?.NewMethod(attributes);


    public RemoteMethod NewMethod(ServiceMethodHandler handler)
    {
      if(IsDisposed)
        return null;

      try
      {
        // Locking the cache means concurrent first calls for one handler compute and store its
        // attributes once.
        lock(m_methods)
          using(Fault.ActionThrow(SeverityLevel.Warning))
          {
            InvalidHandlerException(handler);

            if(!m_methods.TryGetValue(handler, out ServiceMethodAttribute attributes))
            {
              attributes = ServiceMethodAttribute.FirstOf(handler);
              InvalidAttributesException(attributes);
              m_methods[handler] = attributes;
            }

            return new RemoteMethod(this, attributes);
          }
      }
      catch(Exception ex)
      {
        Fault.Catch(ex);
        return null;
      }
    }


    public static RemoteMethod NewMethod(string id, ServiceMethodHandler handler) =>
      Get(id)?.NewMethod(handler);


    /// <summary>
    /// Sends one call and returns true only when the response has no exception header. The URL is
    /// ServerUrl plus the method name plus QueryParams. The body is empty unless OnRequest writes
    /// one. A returned exception header becomes a RemoteException. Otherwise the result header is
    /// stored in method.Result and OnResponse runs. Errors are passed to Fault.Catch and the method
    /// returns false.
    /// </summary>
    internal bool Invoke(RemoteMethod method, bool forced = false)
    {
      if(IsDisposed)
        return false;

      string method_url = ServerUrl;

      try
      {
        if(method == null)
          throw new ArgumentException(@"Metodo non specificato");

        using(Fault.ActionThrow(SeverityLevel.Warning))
        {
          // An unforced call without a session opens an auto session for its own duration.
          // BeginSession passes forced=true, and EndSession gets here unforced only with a session
          // active, so neither recurses into AutoSession.
          using(forced || IsActive ? null : AutoSession())
          {
            // ÑOTA: BeginSession è a sua volta chiamato da Invoke, quindi funziona ricorsivamente (ma c'è il controllo auto).
            method_url = MethodUrl(method_url, method.Attributes.Name, method.QueryParams);

            var request = (HttpWebRequest)WebRequest.Create(method_url);

            // Sends the process's default credentials, so servers that use integrated Windows
            // authentication accept the call.
            request.Credentials = CredentialCache.DefaultCredentials;
            request.UserAgent = @"ValroVex.RemoteClient";
            request.KeepAlive = true;
            request.Method = @"POST";
            request.AllowAutoRedirect = false;

            // One container serves the whole session, so cookies the server sets, including the
            // session cookie, travel with every later call. A SessionId given to Register is
            // seeded so that it goes out on the first request.
            if(m_cookies == null)
            {
              m_cookies = new CookieContainer();

              if(!SessionId.IsNull)
                m_cookies.Add(new Uri(ServerUrl), new Cookie(SessionIdCookieKey, (string)SessionId));
            }

            request.CookieContainer = m_cookies;

            // Intestazioni di invocazione metodo
            request.Headers[_Version_] = (string)2.ToAny();
            // The Check header holds the method's encryption of the _Check_ name itself.
            request.Headers[_Check_] = method.EncryptString(_Check_);
            request.Headers[_Args_] = method.Args;
                        
            // Contenuto
            request.AllowWriteStreamBuffering = true;
            // The default is an empty body. WriteRequestStream, called from OnRequest, replaces
            // this with a chunked upload.
            request.ContentLength = 0;

            method.OnRequest?.Invoke(request);

            // Risposta
            using(var response = (HttpWebResponse)request.GetLongResponse())
            {
              // Legge l'intestazione dell'eccezione
              ExceptionData edata = Deserialize<ExceptionData>(RemoteMode.Basic, response.Headers[_Exception_]);

              if(edata != null)
                throw new RemoteException(edata);

              // Legge l'intestazione del risultato
              method.Result = response.Headers[_Result_] ?? "";              
              method.OnResponse?.Invoke(response);

              return true;
            }
          }
        }
      }
      catch(Exception ex)
      {
        Fault.Catch(ex);
        return false;
      }
    }
    
    #endregion


    #region Sessione

    public bool BeginSession(bool keepAlive = true)
    {
      if(IsDisposed)
        return false;

      // The flag is set only after the already-active check. A call on a live session therefore
      // fails without clearing that session.
      bool activated = false;

      try
      {
        using(Fault.ActionThrow(SeverityLevel.Warning))
        {
          if(IsActive)
            throw new InvalidOperationException(@"Sessione già iniziata");

          activated = true;

          RemoteMethod method = CommandMethod(RemoteCommand.BeginSession);
          var args = new RemoteClientArgs();
          Fault.Invoke(BeforeBeginSession, this, args);
          
          // This machine's MachineInfo is sent as the call's arguments.
          method.SerializeArgs<MachineInfo>(AppCore.MachineInfo);

          method.OnRequest = _request =>
          {
            _request.Headers[_Title_] = AppCore.Title;
            // A fresh key from RSAOut.NewKey goes to the server, encrypted, in the Key header.
            _request.Headers[_Key_] = method.EncryptString(RSAOut.NewKey(default(OS.PathItem), default(Passcode), OS.PathOverwrite.Allow));
            // The body is whatever BeforeBeginSession handlers put in args.Data, sent as text.
            method.WriteRequestStream(args.Data, _request, RemoteContentType.Text);
          };

          method.OnResponse = _response =>
          {
            // After the response, the container must hold the session cookie, otherwise the
            // session is treated as failed.
            Cookie cookie = m_cookies.GetCookies(new Uri(ServerUrl))[SessionIdCookieKey];

            if(cookie == null)
              throw new InvalidOperationException(@"Il server non ha impostato un ID di sessione");

            // The server's Key header is decrypted with RSAOut and installed as the RSAIn key.
            RSAIn.SetKey(RSAOut.DecryptString(_response.Headers[_Key_]));
            Fault.Invoke(AfterBeginSession, this, new RemoteClientArgs(method.DeserializeResponseStream<DataStore>(_response)));
            // SessionId is assigned last, after the AfterBeginSession handlers have run.
            SessionId = cookie.Value.ToAny();
          };

          // Under this method's ActionThrow a failed Invoke rethrows, so the catch below clears
          // the state and the keep-alive does not start.
          Invoke(method, true);
          
          // Keep-alive starts only after the session call has succeeded.
          if(keepAlive)
            m_keepAlive.Start(KeepAlive);

          return true;
        }
      }
      catch(Exception ex)
      {
        if(activated)
          Clear();

        Fault.Catch(ex);
        return false;
      }
    }


    /// <summary>
    /// Runs on the keep-alive job. Each cycle waits KeepAliveInterval (10 seconds), stops on
    /// cancellation, then sends one KeepAlive command. The loop ends once IsActive is false.
    /// </summary>
    private void KeepAlive()
    {
      using(var ctrl = new Threading.TaskControl())
      {
        while(IsActive)
        {
          ctrl.Sleep(KeepAliveInterval);

          if(ctrl.Canceled)
            return;

          using(Fault.ActionDebug(SeverityLevel.Information))
          {
            RemoteMethod method = CommandMethod(RemoteCommand.KeepAlive);
            var args = new RemoteClientArgs();
            Fault.Try(BeforeKeepAlive, this, args);

            method.OnRequest = _request =>
            {
              method.WriteRequestStream(args.Data, _request, RemoteContentType.Text);
            };

            method.OnResponse = _response =>
            {
              Fault.Try(AfterKeepAlive, this, new RemoteClientArgs(method.DeserializeResponseStream<DataStore>(_response)));
            };

            // The session is active here, so the unforced call does not open an AutoSession.
            Invoke(method, false);
          }
        }
      }
    }
    

    /// <summary>
    /// Copies every cookie the container holds for ServerUrl into the WinINet store with no flags.
    /// The native result is not checked, so it returns true once a session is active.
    /// </summary>
    public bool UseCookiesInWebControls()
    {
      if(IsDisposed)
        return false;

      try
      {
        using(Fault.ActionThrow(SeverityLevel.Warning))
        {
          if(!IsActive)
            throw new InvalidOperationException(@"Sessione non iniziata");

          foreach(Cookie cookie in m_cookies.GetCookies(new Uri(ServerUrl)))
            InternetSetCookieEx(ServerUrl, cookie.Name, cookie.Value, 0, IntPtr.Zero);

          return true;
        }
      }
      catch(Exception ex)
      {
        Fault.Catch(ex);
        return false;
      }
    }


    public static bool UseCookiesInWebControls(string id) =>
      Get(id)?.UseCookiesInWebControls() ?? false;

    #endregion


    #region Comando diretto

    /// <summary>
    /// No session is opened here. The internal Invoke opens an AutoSession for the call when none
    /// is active.
    /// </summary>
    public bool Invoke(ServiceMethodHandler handler)
    {
      if(IsDisposed)
        return false;

      try
      {
        using(Fault.ActionThrow(SeverityLevel.Warning))
        {
          RemoteMethod method = NewMethod(handler);
          return Invoke(method);
        }
      }
      catch(Exception ex)
      {
        Fault.Catch(ex);
        return false;
      }
    }


    public static bool Invoke(string id, ServiceMethodHandler handler) =>
      Get(id)?.Invoke(handler) ?? false;


    public bool Invoke<TArgs>(ServiceMethodHandler handler, TArgs args)
    {
      if(IsDisposed)
        return false;

      try
      {
        // The session is opened before the arguments are serialized, since RSA needs its keys.
        using(Fault.ActionThrow(SeverityLevel.Warning))
        using(IsActive ? null : AutoSession())
        {
          RemoteMethod method = NewMethod(handler);
          method.SerializeArgs(args);
          return Invoke(method);
        }
      }
      catch(Exception ex)
      {
        Fault.Catch(ex);
        return false;
      }
    }


    public static bool Invoke<TArgs>(string id, ServiceMethodHandler handler, TArgs args) =>
      Get(id)?.Invoke(handler, args) ?? false;


    /// <summary>
    /// The bool from Invoke is not checked. The result comes only from method.Result. A call that
    /// never filled it makes DeserializeResult(true) report a missing result and return default.
    /// </summary>
    public TResult Invoke<TArgs, TResult>(ServiceMethodHandler handler, TArgs args)
    {
      if(IsDisposed)
        return default(TResult);

      try
      {
        // The session is opened before the arguments are serialized, since RSA needs its keys.
        using(Fault.ActionThrow(SeverityLevel.Warning))
        using(IsActive ? null : AutoSession())
        {
          RemoteMethod method = NewMethod(handler);
          method.SerializeArgs(args);
          Invoke(method);
          return method.DeserializeResult<TResult>(true);
        }
      }
      catch(Exception ex)
      {
        Fault.Catch(ex);
        return default(TResult);
      }
    }


    public static TResult Invoke<TArgs, TResult>(string id, ServiceMethodHandler handler, TArgs args)
    {
      RemoteClient client = Get(id);

      if(client == null)
        return default(TResult);

      return client.Invoke<TArgs, TResult>(handler, args);
    }

    #endregion

    
    /// <summary>
    /// Returns early when there is no session and the call is not forced, or when any AutoSession
    /// scope is open, even if forced (for example, with m_usage at 2 this is a no-op). A forced
    /// call with no session still sends EndSession, and forced=true keeps Invoke from opening an
    /// AutoSession. Clear runs after the command call.
    /// </summary>
    public void EndSession(bool forced = false)
    {
      if(!forced && !IsActive || (m_usage > 0))
        return;

      using(Fault.ActionDebug(SeverityLevel.Information))
      {
        StopKeepAlive();
        Invoke(CommandMethod(RemoteCommand.EndSession), forced);
      }

      Clear();
    }


    /// <summary>
    /// Trace: with no session, BeginSession runs and the count becomes 1. A nested call increments
    /// it to 2. Disposing the inner scope drops it to 1, and disposing the outer scope drops it to
    /// 0 and calls EndSession. Null is returned on a disposed client or on failure, and using
    /// accepts null.
    /// </summary>
    public IDisposable AutoSession()
    {
      if(IsDisposed)
        return null;

      try
      {
        using(Fault.ActionThrow(SeverityLevel.Warning))
        {
          if(IsActive)
            m_usage++;
          else
          {
            // BeginSession starts the keep-alive. Under this method's ActionThrow a failure
            // rethrows, so the count is not set and the catch below returns null.
            BeginSession();
            m_usage = 1;
          }

          Fault.DebugWrite(string.Format(@"Auto session #{0} (ID: {1}, Url: {2})", m_usage, Id, ServerUrl), SeverityLevel.Information);

          return Fault.TryOnDispose(delegate
          {
            if(--m_usage < 1)
              EndSession();
          });
        }
      }
      catch(Exception ex)
      {
        Fault.Catch(ex);
        return null;
      }
    }

    #endregion
    

  }
  
}
