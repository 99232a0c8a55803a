/*
 * Holds the SMTP and IMAP settings of one mail account. The user name and password are kept as
 * SecureString, and their plain-text getters are internal. Clear restores every property to its
 * initializer value (ports 25 and 143, default SSL protocols, certificate validation on), and
 * Dispose just calls Clear.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Authentication;
using ValroVex.Interop;
using ValroVex.Security;

namespace ValroVex.Mail
{
  [ComVisible(true)]
  internal sealed class MailAccount : IDisposable
  {
    #region IDisposable

    public void Dispose()
    {
      Clear();
    } 
    #endregion
    #region Properties

    public string Name { get; set; } = "";
    public string Email { get; set; } = "";

    public string User
    {
      // Each read converts the SecureString back to a plain string; only code in this assembly can
      // read it.
      internal get { return _user.FromSecureString(); }
      set { _user = value.ToSecureString(); }
    }

    public string Pwd
    {
      internal get { return _pwd.FromSecureString(); }
      set { _pwd = value.ToSecureString(); }
    }

    public string SmtpHost { get; set; } = "";
    public int SmtpPort { get; set; } = 25;
    /// <summary>
    /// SslProtocols.Default, not None, so the connection is still negotiated over SSL/TLS unless
    /// changed.
    /// </summary>
    public SslProtocols SmtpSSL { get; set; } = SslProtocols.Default;

    public string ImapHost { get; set; } = "";
    public int ImapPort { get; set; } = 143;
    public SslProtocols ImapSSL { get; set; } = SslProtocols.Default;

    public bool ValidateServerCertificate { get; set; } = true;

    private SecureString _user = "".ToSecureString();
    private SecureString _pwd = "".ToSecureString();
    #endregion
    #region Methods

    public void Clear()
    {
      Name = "";
      Email = "";
      // Goes through the setters, so both credentials are replaced with new empty SecureStrings.
      User = "";
      Pwd = "";
      SmtpHost = "";
      ImapHost = "";
      SmtpPort = 25;
      ImapPort = 143;
      SmtpSSL = SslProtocols.Default;
      ImapSSL = SslProtocols.Default;
      ValidateServerCertificate = true;
    }
    #endregion
  }
}
