using System;
using System.IO;
using System.Net;
using System.Text;
using ValroVex.OS;
using ValroVex.Security;

namespace ValroVex.Remote
{

  /// <summary>
  /// Shared part of the two ends of a remote call: the protocol constants, the RSA keys, and the
  /// encryption and serialization of each <see cref="RemoteMode"/>.
  /// <list type="bullet">
  /// <item>RSA: XML, encrypted for the other side's key (<see cref="RSAIn"/>) and decrypted with the own key
  /// pair (<see cref="RSAOut"/>).</item>
  /// <item>Basic: XML, encrypted with the built-in key.</item>
  /// <item>Json: JSON, not encrypted.</item>
  /// <item>Plain: XML, not encrypted.</item>
  /// </list>
  /// Encrypted texts travel in Base64.
  /// </summary>
  public abstract class RemoteManager : IDisposable
  {

    #region Costanti

    /// <summary>
    /// Path segment before the method name in a method URL.
    /// </summary>
    public const string InvokeMethod = @"InvokeMethod";

    /// <summary>
    /// Key of the <see cref="RemoteClientHost"/> in the session data.
    /// </summary>
    public const string _Host_ = @"RemoteHost";

    // Intestazioni HTTP
    public const string _Version_ = @"Remote-Version";
    public const string _Check_ = @"Remote-Check";
    public const string _Args_ = @"Remote-Args";
    public const string _Exception_ = @"Remote-Exception";
    public const string _Result_ = @"Remote-Result";
    public const string _Title_ = @"Remote-Title";
    public const string _Key_ = @"Remote-Key";
    /// <summary>
    /// Carries the <see cref="RemoteStreamInfo"/> of the content.
    /// </summary>
    public const string _Stream_ = @"Remote-Stream";

    #endregion


    #region Dati privati

    private static readonly Encoding s_encoding = new UTF8Encoding(false);
    private static readonly IEncryptor s_basic = new RijndaelEncryptor();

    #endregion


    #region Costruttori

    protected RemoteManager()
    {
    }


    public bool IsDisposed { get; private set; }


    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }


    protected virtual void Dispose(bool disposing)
    {
      if(IsDisposed)
        return;

      IsDisposed = true;

      if(disposing)
      {
        RSAOut.Dispose();
        RSAIn.Dispose();
      }
    }

    #endregion


    #region Chiavi RSA

    /// <summary>
    /// Own key pair: its public key is sent to the other side, which encrypts for it.
    /// </summary>
    internal RemoteKey RSAOut { get; } = new RemoteKey();

    /// <summary>
    /// Public key of the other side.
    /// </summary>
    internal RemoteKey RSAIn { get; } = new RemoteKey();

    #endregion


    #region Controlli

    /// <summary>
    /// True for the modes whose data are encrypted by the manager.
    /// </summary>
    public static bool IsManaged(RemoteMode mode) =>
      (mode == RemoteMode.RSA) || (mode == RemoteMode.Basic);


    protected static void InvalidAttributesException(ServiceMethodAttribute attributes)
    {
      if(attributes == null)
        throw new ArgumentException(@"Attributi del metodo non specificati", nameof(attributes));
    }


    protected static void InvalidHandlerException(ServiceMethodHandler handler)
    {
      if(handler == null)
        throw new ArgumentException(@"Metodo non specificato", nameof(handler));
    }

    #endregion


    #region Cifratura

    private IEncryptor EncryptorOf(RemoteMode mode, bool encrypt)
    {
      switch(mode)
      {
        case RemoteMode.RSA:
          return encrypt ? RSAIn : RSAOut;
        case RemoteMode.Basic:
          return s_basic;
        default:
          return null;
      }
    }


    public BinaryData Encrypt(RemoteMode mode, BinaryData data) =>
      EncryptorOf(mode, true)?.Encrypt(data) ?? data;


    /// <summary>
    /// Returns null when the data do not decrypt.
    /// </summary>
    public BinaryData Decrypt(RemoteMode mode, BinaryData data)
    {
      IEncryptor encryptor = EncryptorOf(mode, false);
      return (encryptor != null) ? encryptor.Decrypt(data) : data;
    }


    public string EncryptString(RemoteMode mode, string str) =>
      EncryptorOf(mode, true)?.EncryptString(str) ?? str;


    /// <summary>
    /// Returns null when the text does not decrypt.
    /// </summary>
    public string DecryptString(RemoteMode mode, string str)
    {
      IEncryptor encryptor = EncryptorOf(mode, false);
      return (encryptor != null) ? encryptor.DecryptString(str) : str;
    }


    public string Serialize<T>(RemoteMode mode, T data) =>
      (mode == RemoteMode.Json) ? Json.Serialize(data) : s_encoding.Serialize(EncryptorOf(mode, true), data);


    /// <summary>
    /// Missing data give default(T).
    /// </summary>
    public T Deserialize<T>(RemoteMode mode, string data)
    {
      if(data.IsNullOrEmpty())
        return default(T);

      return (mode == RemoteMode.Json) ? Json.Deserialize<T>(data) : s_encoding.Deserialize<T>(EncryptorOf(mode, false), data);
    }

    #endregion


    #region Flussi

    /// <summary>
    /// Writes the source, encrypted by mode, to the stream given by destination, which receives the
    /// length to write. The source is a file (PathItem), a stream, binary data or an object to
    /// serialize. Its <see cref="RemoteStreamInfo"/> goes in the headers.
    /// </summary>
    public bool WriteStream<T>(RemoteMode mode, T source, RemoteDestinationHandler destination, bool close, WebHeaderCollection headers)
    {
      if(destination == null)
        throw new ArgumentNullException(nameof(destination));

      var info = new RemoteStreamInfo();
      Stream data;

      switch(source)
      {
        case PathItem path:
          info.FileInfo = path.GetInfo(true);
          data = File.OpenRead(path);
          break;
        case Stream stream:
          data = new MemoryStream();
          stream.CopyTo(data);
          data.Position = 0;
          break;
        case BinaryData bytes:
          data = new MemoryStream(bytes);
          break;
        case byte[] bytes:
          data = new MemoryStream(bytes);
          break;
        default:
          data = new MemoryStream((mode == RemoteMode.Json) ? s_encoding.GetBytes(Json.Serialize(source) ?? @"") :
            (byte[])BinaryData.Serialize(source, s_encoding) ?? new byte[0]);
          break;
      }

      using(data)
      {
        info.Length = data.Length;

        if(headers != null)
          headers[_Stream_] = Serialize(mode, info);

        IEncryptor encryptor = EncryptorOf(mode, true);

        using(Stream content = (encryptor != null) ? encryptor.EncryptStream(data, info.Length) : null)
        {
          Stream input = content ?? data;
          Stream output = destination(input.Length);

          try
          {
            input.CopyTo(output);
          }
          finally
          {
            if(close)
              output.Dispose();
          }
        }
      }

      return true;
    }


    /// <summary>
    /// Reads a stream written by <see cref="WriteStream"/> into destination: a file or a directory
    /// (PathItem), a stream, binary data or the deserialized object.
    /// </summary>
    public bool ReadStream<T>(RemoteMode mode, Stream stream, ref T destination, WebHeaderCollection headers, PathOverwrite overwrite)
    {
      if(stream == null)
        throw new ArgumentNullException(nameof(stream));

      RemoteStreamInfo info = Deserialize<RemoteStreamInfo>(mode, headers?[_Stream_]);
      IEncryptor encryptor = EncryptorOf(mode, false);

      using(Stream content = (encryptor != null) ? encryptor.DecryptStream(stream) ?? throw new InvalidDataException(@"Il contenuto non corrisponde alla cifratura") : null)
      {
        Stream input = content ?? stream;

        switch(destination)
        {
          case PathItem path:
            if(!path.IsSet)
              throw new ArgumentException(@"Percorso di destinazione non specificato", nameof(destination));

            // In a directory the file keeps the name it had at the source.
            if(path.DirectoryExists() && (info?.FileInfo != null))
              path = path.Append(info.FileInfo.Path.Name());

            PathManager.InitDestinationFile(path, overwrite);

            using(var file = File.Create(path))
              input.CopyTo(file);

            destination = (T)(object)path;
            break;
          case Stream output:
            input.CopyTo(output);
            break;
          default:
            using(var memory = new MemoryStream())
            {
              input.CopyTo(memory);

              if(typeof(T) == typeof(BinaryData))
                destination = (T)(object)new BinaryData(memory.ToArray());
              else if(typeof(T) == typeof(byte[]))
                destination = (T)(object)memory.ToArray();
              else if(mode == RemoteMode.Json)
                destination = Json.Deserialize<T>(s_encoding.GetString(memory.ToArray()));
              else
              {
                memory.Position = 0;

                using(var reader = new StreamReader(memory, s_encoding))
                  destination = reader.Deserialize<T>();
              }
            }
            break;
        }
      }

      return true;
    }

    #endregion

  }

}
