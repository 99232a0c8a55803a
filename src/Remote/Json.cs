/*
 * Wraps Json.NET so that serialization failures go to Fault.Catch and the methods return null or
 * default instead of throwing. Invoke uses the same helpers for a JSON POST. It serializes the
 * request into the body, reads the whole response as text and deserializes it into the response
 * type. Any failure along that path also ends in Fault.Catch and returns default.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace ValroVex.Remote
{

  internal static class Json
  {

    #region Metodi

    
    public static string Serialize<T>(T data)
    {
      // A null value returns null rather than going through Json.NET, which would produce the JSON
      // text "null".
      if(data == null)
        return null;

      try
      {
        return JsonConvert.SerializeObject(data);
      }
      catch(Exception ex)
      {
        Fault.Catch(ex);
        return null;
      }
    }

        
    public static T Deserialize<T>(string data)
    {
      // Null text returns default(T), which is null for reference types and zero or empty for
      // value types, without calling the parser.
      if(data == null)
        return default(T);

      try
      {
        return JsonConvert.DeserializeObject<T>(data);
      }
      catch(Exception ex)
      {
        Fault.Catch(ex);
        return default(T);
      }
    }

    
    public static TResponse Invoke<TRequest, TResponse>(string url, TRequest request)
    {
      try
      {
        using(Fault.ActionThrow(SeverityLevel.Warning))
        {
          var webRequest = (HttpWebRequest)WebRequest.Create(url);
          webRequest.ContentType = @"application/json";
          webRequest.Method = @"POST";

          // A null request sends no body at all. A non-null request is written as JSON through a
          // writer that is closed before the response is requested.
          if(request != null)
            using(var sw = new StreamWriter(webRequest.GetRequestStream()))
              sw.Write(Serialize(request));

          using(var response = (HttpWebResponse)webRequest.GetResponse())
            using(var sr = new StreamReader(response.GetResponseStream()))
            {
              string data = sr.ReadToEnd();

              // Under this method's ActionThrow, Deserialize's Fault.Catch rethrows a parse failure,
              // so it lands here and is rewrapped with the response text.
              try
              {
                return Deserialize<TResponse>(data);
              }
              catch
              {
                // The raw response text goes into the message, so the payload that failed to parse
                // can be seen in the report.
                throw new SerializationException(@"Risposta non valida: " + data);
              }              
            }
        }
      }
      catch(Exception ex)
      {
        // Failures from creating the request, the network, the server status or parsing all end
        // here as default(TResponse).
        Fault.Catch(ex);
        return default(TResponse);
      }
    }


    #endregion
    
  }

}
