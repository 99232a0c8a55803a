/*
 * Declares the remote-service contract. An IRemoteService raises BeginSession and KeepAlive events
 * and takes handlers through AttachMethod. Each ServiceMethodHandler receives an IServiceMethod,
 * which bundles the manager, attributes, query parameters, request and response headers,
 * encryption, serialization, stream I/O and path checks. RemoteCommand, RemoteContentType and
 * RemoteMode are plain enumerations, and RemoteDestinationHandler maps a length to a Stream.
 */
using System;
using System.IO;
using System.Web;

using ValroVex.OS;

namespace ValroVex.Remote
{
    public interface IRemoteService
    {
        event EventHandler<RemoteServiceArgs> BeginSession;
        event EventHandler<RemoteServiceArgs> KeepAlive;

        void AttachMethod(ServiceMethodHandler handler);
    }

    public interface IServiceMethod
    {
        // Area condivisa
        RemoteManager Manager { get; }
        ServiceMethodAttribute Attributes { get; }

        // Query params
        DataStore QueryParams { get; }

        // Header del metodo
        System.Collections.Specialized.NameValueCollection RequestHeaders { get; }
        System.Collections.Specialized.NameValueCollection ResponseHeaders { get; }

        // Crittografia
        BinaryData Encrypt(BinaryData data);
        BinaryData Decrypt(BinaryData data);

        string EncryptString(string str);
        string DecryptString(string str);

        string Serialize<T>(T data);
        T Deserialize<T>(string data);
        T DeserializeArgs<T>(bool needed = true);

        bool SerializeResult<T>(T result);

        // Binary
        bool ReadRequestStream<T>(ref T destination, PathOverwrite overwrite = PathOverwrite.None);
        bool WriteResponseStream<T>(T source, RemoteContentType contentType = RemoteContentType.Stream, string fileName = null);
        /// <summary>
        /// A string second argument binds to this overload rather than to the RemoteContentType
        /// one. A null second argument also binds here, since a non-nullable enum cannot take null.
        /// </summary>
        bool WriteResponseStream<T>(T source, string fileName); // Compatibilità precedente

        // Path validation
        bool ValidatePath(PathItem path, bool write = false);

        // Debug
        void Debug(string args);
    }


    /// <summary>
    /// Only Method has no EnumString text; values run 0 to 3 in declaration order.
    /// </summary>
    internal enum RemoteCommand
    {
        [EnumString("BeginSession")]
        BeginSession,
        [EnumString("KeepAlive")]
        KeepAlive,
        [EnumString("EndSession")]
        EndSession,
        Method
    }

    public enum RemoteContentType
    {
        /// <summary>
        /// Each member's EnumString holds a content-type value; for example, Stream carries
        /// application/octet-stream.
        /// </summary>
        [EnumString("text/xml; encoding='utf-8'")]
        Text,
        [EnumString("application/octet-stream")]
        Stream,
        [EnumString("multipart/form-data")]
        Form,
        [EnumString("application/x-www-form-urlencoded")]
        FormQueryString,
        [EnumString("application/json; charset=utf-8")]
        JSON
    }

    public delegate Stream RemoteDestinationHandler(long length);

    public enum RemoteMode
    {
        RSA,
        Basic,
        Json,
        Plain
    }

    public delegate void ServiceMethodHandler(IServiceMethod method);
}
