/*
 * Declares the identity-service types. ITsid exposes a user's profile, validity flags, tokens and
 * timestamps. ITSResponse exposes only a _TSStatus, and ITsInterface is a WCF service contract
 * with one SendMessage operation that takes head, body and MAC strings. TsidExceptionCode gathers
 * error numbers into separate ranges: an implicitly numbered block from 0 to 92, a block starting
 * at 101 after _STDC_OFFSET, STRUNCATE at 180, and explicitly numbered codes from 200 up, plus
 * EXCEPTION at -1.
 */
using System;
using System.ServiceModel;

using ValroVex.OS;
using ValroVex.Remote;

namespace ValroVex.Security
{
    public interface ITsid
    {
        bool IsOffline { get; }

        Guid UserCode { get; }
        string Email { get; }
        string Name { get; }
        string Surname { get; }
        /// <summary>
        /// includeEmail defaults to false, so FullName() and FullName(false) make the same call.
        /// </summary>
        string FullName(bool includeEmail = false);
        string Language { get; }
        bool IsEmailVerified { get; }
        bool IsValid { get; }
        bool Enabled { get; }

        string Token { get; }
        Guid SessionToken { get; }
        DateTime CreationDate { get; }
        DateTime ExpiredDate { get; }
        DateTime LastLogin { get; }
        DateTime LastUpdate { get; }
        DateTime LastChangePassword { get; }
    }

    internal interface ITSResponse
    {
        _TSStatus Status { get; }
    }

    /// <summary>
    /// Most values are implicit, so each member equals the previous one plus one, and every
    /// explicit value restarts the count from itself.
    /// </summary>
    public enum TsidExceptionCode
    {
        OK = 0,
        UNSUPPORTED_PROTOCOL,
        FAILED_INIT,
        URL_MALFORMAT,
        NOT_BUILT_IN,
        COULDNT_RESOLVE_PROXY,
        COULDNT_RESOLVE_HOST,
        COULDNT_CONNECT,
        WEIRD_SERVER_REPLY,
        REMOTE_ACCESS_DENIED,
        FTP_ACCEPT_FAILED,
        FTP_WEIRD_PASS_REPLY,
        FTP_ACCEPT_TIMEOUT,
        FTP_WEIRD_PASV_REPLY,
        FTP_WEIRD_227_FORMAT,
        FTP_CANT_GET_HOST,
        HTTP2,
        FTP_COULDNT_SET_TYPE,
        PARTIAL_FILE,
        FTP_COULDNT_RETR_FILE,
        /// <summary>
        /// Each OBSOLETEnn member lands on value nn only while the members before it keep their
        /// count. For example, OBSOLETE20 is the 21st member and so equals 20; inserting or
        /// removing any earlier member moves every later code.
        /// </summary>
        OBSOLETE20,
        QUOTE_ERROR,
        HTTP_RETURNED_ERROR,
        WRITE_ERROR,
        OBSOLETE24,
        UPLOAD_FAILED,
        READ_ERROR,
        OUT_OF_MEMORY,
        OPERATION_TIMEDOUT,
        OBSOLETE29,
        FTP_PORT_FAILED,
        FTP_COULDNT_USE_REST,
        OBSOLETE32,
        RANGE_ERROR,
        HTTP_POST_ERROR,
        SSL_CONNECT_ERROR,
        BAD_DOWNLOAD_RESUME,
        FILE_COULDNT_READ_FILE,
        LDAP_CANNOT_BIND,
        LDAP_SEARCH_FAILED,
        OBSOLETE40,
        FUNCTION_NOT_FOUND,
        ABORTED_BY_CALLBACK,
        BAD_FUNCTION_ARGUMENT,
        OBSOLETE44,
        INTERFACE_FAILED,
        OBSOLETE46,
        TOO_MANY_REDIRECTS,
        UNKNOWN_OPTION,
        TELNET_OPTION_SYNTAX,
        OBSOLETE50,
        PEER_FAILED_VERIFICATION,
        GOT_NOTHING,
        SSL_ENGINE_NOTFOUND,
        SSL_ENGINE_SETFAILED,
        SEND_ERROR,
        RECV_ERROR,
        OBSOLETE57,
        SSL_CERTPROBLEM,
        SSL_CIPHER,
        SSL_CACERT,
        BAD_CONTENT_ENCODING,
        LDAP_INVALID_URL,
        FILESIZE_EXCEEDED,
        USE_SSL_FAILED,
        SEND_FAIL_REWIND,
        SSL_ENGINE_INITFAILED,
        LOGIN_DENIED,
        TFTP_NOTFOUND,
        TFTP_PERM,
        REMOTE_DISK_FULL,
        TFTP_ILLEGAL,
        TFTP_UNKNOWNID,
        REMOTE_FILE_EXISTS,
        TFTP_NOSUCHUSER,
        CONV_FAILED,
        CONV_REQD,
        SSL_CACERT_BADFILE,
        REMOTE_FILE_NOT_FOUND,
        SSH,
        SSL_SHUTDOWN_FAILED,
        AGAIN,
        SSL_CRL_BADFILE,
        SSL_ISSUER_ERROR,
        FTP_PRET_FAILED,
        RTSP_CSEQ_ERROR,
        RTSP_SESSION_ERROR,
        FTP_BAD_FILE_LIST,
        CHUNK_FAILED,
        NO_CONNECTION_AVAILABLE,
        SSL_PINNEDPUBKEYNOTMATCH,
        SSL_INVALIDCERTSTATUS,
        /// <summary>
        /// HTTP2_STREAM closes the first block at 92, which leaves 93 to 99 unused.
        /// </summary>
        HTTP2_STREAM,
        /// <summary>
        /// _STDC_OFFSET is fixed at 100 so the next block continues from there: EPERM is 101,
        /// ENOENT 102, and so on up to EFAULT at 114.
        /// </summary>
        _STDC_OFFSET = 100,
        EPERM,
        ENOENT,
        ESRCH,
        EINTR,
        EIO,
        ENXIO,
        E2BIG,
        ENOEXEC,
        EBADF,
        ECHILD,
        EAGAIN,
        ENOMEM,
        EACCES,
        EFAULT,
        /// <summary>
        /// Explicit values leave gaps here: 115 has no member, and EFBIG at 127 skips 126.
        /// </summary>
        EBUSY = 116,
        EEXIST,
        EXDEV,
        ENODEV,
        ENOTDIR,
        EISDIR,
        EINVAL,
        ENFILE,
        EMFILE,
        ENOTTY,
        EFBIG = 127,
        ENOSPC,
        ESPIPE,
        EROFS,
        EMLINK,
        EPIPE,
        EDOM,
        ERANGE,
        /// <summary>
        /// EDEADLK and EDEADLOCK share 136, so Enum.ToString or Enum.GetName on 136 may return
        /// either name; 137 is unused, and ENAMETOOLONG resumes at 138.
        /// </summary>
        EDEADLK = 136,
        EDEADLOCK = 136,
        ENAMETOOLONG = 138,
        ENOLCK,
        ENOSYS,
        ENOTEMPTY,
        /// <summary>
        /// Set explicitly to 142, the same value it would get implicitly after ENOTEMPTY at 141.
        /// </summary>
        EILSEQ = 142,

        STRUNCATE = 180,

        /// <summary>
        /// -1 sits outside every range. ACCESS_DENIED is set explicitly to 200, so LOGIN_FAILED is
        /// 201, USER_NOT_ENABLED 202 and PASSWORD_EXPIRED 203.
        /// </summary>
        EXCEPTION = (-1),
        ACCESS_DENIED = 200,
        LOGIN_FAILED,
        USER_NOT_ENABLED,
        PASSWORD_EXPIRED,
        INVALID_TOKEN = 217,
        NOT_AUTHORIZED = 221,
        APP_NOT_EXISTS = 321,
        VALIDATION_FAILED = 500,
        INVALID_PASSWORD = 502,
        INVALID_LOGIN = 506,
        REQUIRED_DATA = 520,
        INVALID_EMAIL = 901,
        ERR_TIMED_OUT = 1000
    }

    /// <summary>
    /// ServiceContract and OperationContract make SendMessage a WCF operation whose result comes
    /// back as a string.
    /// </summary>
    [ServiceContract]
    internal interface ITsInterface
    {
        [OperationContract]
        string SendMessage(String headMessage, String bodyMessage, String MAC);
    }
}
