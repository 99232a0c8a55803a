/*
 * Runs the Begin/End request methods synchronously with an enforced wait. The async Begin calls do
 * not apply request.Timeout themselves. On timeout the request is aborted and a WebException with
 * Timeout status is raised.
 */
using System;
using System.Net;

namespace ValroVex.Remote
{
  
  internal static class WebRequestExtensions
  {

    #region Metodi
    

    /// <summary>
    /// A timeout of 0 means the request's own Timeout in milliseconds. For example, 100000 waits up
    /// to 100 seconds, and Timeout.Infinite (-1) waits without limit.
    /// </summary>
    public static System.IO.Stream GetLongRequestStream(this WebRequest request, int timeout = 0)
    {
      return SyncCall(request.BeginGetRequestStream, request.EndGetRequestStream,
        (timeout != 0) ? timeout : request.Timeout);
    }


    public static WebResponse GetLongResponse(this WebRequest request, int timeout = 0)
    {
      return SyncCall(request.BeginGetResponse, request.EndGetResponse,
        (timeout != 0) ? timeout : request.Timeout);
    }

    
    private static T SyncCall<T>(Func<AsyncCallback, object, IAsyncResult> begin, Func<IAsyncResult, T> end, int timeout)
    {
      var token = begin(null, null);

      // On timeout, a WebException with Timeout status is thrown so callers can handle it like a
      // native request timeout. The pending operation is aborted and ended first.
      if(!token.AsyncWaitHandle.WaitOne(timeout))
      {
        // The begin delegate is bound to the request's own method, so its Target is the request to
        // abort.
        var request = begin.Target as WebRequest;
        if(request != null)
          request.Abort();
        try
        {
          // Ending the aborted operation completes it. Any response that arrived late is disposed
          // so its connection is released. The WebException the abort causes is expected and
          // ignored.
          var late = end(token) as IDisposable;
          if(late != null)
            late.Dispose();
        }
        catch(WebException) { }
        var timeoutEx = new TimeoutException();
        throw new WebException(timeoutEx.Message, timeoutEx, WebExceptionStatus.Timeout, null);
      }

      return end(token);
    }


    #endregion

  }
  
}
