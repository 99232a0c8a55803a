/*
 * Holds the state of one remote call: query parameters, the Args header text, request and response
 * callbacks, and the result header text. RemoteClient.Invoke fills and reads it. The stream
 * helpers pass to the client's WriteStream and ReadStream using this method's Mode. They are meant
 * to run inside the OnRequest and OnResponse callbacks.
 */
using System;
using System.Net;
using NSec = System.Collections.Specialized;
using Passcode = ValroVex.Security.Passcode;
using IO = System.IO;

namespace ValroVex.Remote
{

  internal sealed class RemoteMethod : RemoteMethod<RemoteClient>
  {

    #region Request

    public DataStore QueryParams { get; } = new DataStore();      
    public Action<HttpWebRequest> OnRequest;

    #endregion


    #region Response

    public Action<HttpWebResponse> OnResponse;

    #endregion


    #region costruttori

    internal RemoteMethod(RemoteClient manager, ServiceMethodAttribute attributes) : base(manager, attributes)
    {
    }

    #endregion


    #region Richiesta

    internal string Args { get; set; }


    /// <summary>
    /// The serialized text is later sent as the Args header.
    /// </summary>
    public void SerializeArgs<T>(T args) => Args = Serialize(args);
    

    /// <summary>
    /// Called from OnRequest, before the response is requested. When the client's stream writer
    /// asks for the target, it switches the request to an unbuffered chunked upload and sets the
    /// content type and the length it was given. It then opens the stream with the request's
    /// timeout.
    /// </summary>
    public bool WriteRequestStream<T>(
      T source,
      HttpWebRequest request,
      RemoteContentType contentType = RemoteContentType.Stream
    )
    {
      try
      {
        using(Fault.ActionThrow(SeverityLevel.Warning))
          return Manager.WriteStream(Attributes.Mode, source, _length =>
            {
              request.AllowWriteStreamBuffering = false;
              request.SendChunked = true;
              request.ContentType = RemoteClient.GetContentTypeText(contentType);
              request.ContentLength = _length;
              return request.GetLongRequestStream();
            }, true, request.Headers);
      }
      catch(Exception ex)
      {
        Fault.Catch(ex);
        return false;
      }
    }

    #endregion


    #region Risposta

    public bool ReadResponseStream<T>(
      WebResponse response,
      ref T destination,
      OS.PathOverwrite overwrite = OS.PathOverwrite.None
    )
    {
      try
      {
        using(Fault.ActionThrow(SeverityLevel.Warning))
          using(IO.Stream stream = response.GetResponseStream())
            return Manager.ReadStream(Attributes.Mode, stream, ref destination, response.Headers, overwrite);
      }
      catch(Exception ex)
      {
        Fault.Catch(ex);
        return false;
      }
    }
    
    
    /// <summary>
    /// Returns default when reading fails, so a failure cannot be told apart from a value that
    /// really is default.
    /// </summary>
    public T DeserializeResponseStream<T>(WebResponse response)
    {
      var result = default(T);
      return ReadResponseStream(response, ref result) ? result : default(T);
    }

    #endregion


    #region Risultato

    internal string Result { get; set; }
    
    
    /// <summary>
    /// An empty or null Result throws when needed is true. The catch then reports it wrapped as an
    /// invalid-format InvalidDataException. With needed false, a missing Result and parse errors
    /// both return default silently.
    /// </summary>
    public T DeserializeResult<T>(bool needed = true)
    {
      try
      {
        using(Fault.ActionThrow(SeverityLevel.Warning))
          return Result.IsNullOrEmpty() ? (needed ? throw new IO.InvalidDataException(@"Risultato del metodo mancante") :
            default(T)) : Deserialize<T>(Result);
      }
      catch(Exception ex)
      {
        if(needed)
          Fault.Catch(new IO.InvalidDataException(@"Formato del risultato del metodo non valido", ex));

        return default(T);
      }
    }

    #endregion


    #region Metodi di istanza

    public bool Invoke() => Manager.Invoke(this);

    #endregion

  }
  
}
