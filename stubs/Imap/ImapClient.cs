// STAND-IN: replacement of the ImapX IMAP client library, the base of src/Imap and of
// Mail/MailClient, which no registry serves. It holds only the members that the project calls
// (ImapClient, Folder, Message and their small companions, in ImapX's form under ValroVex.Imap) and
// hands the work on to MailKit. As in ImapX, connection and login failures end in false rather
// than in an exception; with IsDebug set, the protocol exchange goes to the project's debug log.
using System;
using System.Linq;
using System.Security.Authentication;
using System.Text;
using MailKit;
using MailKit.Security;
using MKImapClient = MailKit.Net.Imap.ImapClient;

namespace ValroVex.Imap
{
	/// <summary>
	/// IMAP client: one connection to one server.
	/// </summary>
	internal sealed class ImapClient : IDisposable
	{
		private readonly string m_host;
		private readonly int m_port;
		private readonly SslProtocols m_sslProtocols;
		private readonly bool m_validateServerCertificate;
		private MKImapClient m_client;
		private Folder[] m_folders;

		/// <summary>
		/// SslProtocols.None lets the port choose (993: TLS from the start; others: STARTTLS when
		/// the server offers it); SslProtocols.Default means the protocols of the system.
		/// </summary>
		public ImapClient(string host, int port, SslProtocols sslProtocols = SslProtocols.None, bool validateServerCertificate = true)
		{
			m_host = host;
			m_port = port;
			m_sslProtocols = sslProtocols;
			m_validateServerCertificate = validateServerCertificate;
		}

		/// <summary>
		/// Writes the protocol exchange to the debug log; read by Connect.
		/// </summary>
		public bool IsDebug { get; set; }

		public bool IsConnected => m_client?.IsConnected ?? false;

		public bool IsAuthenticated => m_client?.IsAuthenticated ?? false;

		/// <summary>
		/// The folder opened by the last Folder.Select.
		/// </summary>
		public Folder SelectedFolder { get; internal set; }

		/// <summary>
		/// Every folder of the account (the personal namespace, subfolders included), read from
		/// the server once a connection is authenticated.
		/// </summary>
		public Folder[] Folders
		{
			get
			{
				if (m_folders == null && IsAuthenticated)
				{
					try
					{
						var ns = m_client.PersonalNamespaces.FirstOrDefault();
						m_folders = (ns == null ? new[] { m_client.Inbox } : m_client.GetFolders(ns).ToArray())
							.Select(_f => new Folder(this, _f)).ToArray();
					}
					catch (Exception ex)
					{
						Log(ex);
					}
				}
				return m_folders ?? new Folder[0];
			}
		}

		public bool Connect()
		{
			try
			{
				Disconnect();
				m_client = new MKImapClient(IsDebug ? (IProtocolLogger)new DebugProtocolLogger() : new NullProtocolLogger());
				if (!m_validateServerCertificate)
					m_client.ServerCertificateValidationCallback = (_s, _c, _ch, _e) => true;
				var options = SecureSocketOptions.Auto;
				if (m_sslProtocols != SslProtocols.None)
				{
					options = SecureSocketOptions.SslOnConnect;
					if (m_sslProtocols != SslProtocols.Default)
						m_client.SslProtocols = m_sslProtocols;
				}
				m_client.Connect(m_host, m_port, options);
				return true;
			}
			catch (Exception ex)
			{
				Log(ex);
				return false;
			}
		}

		public bool Login(string login, string password)
		{
			try
			{
				if (!IsConnected)
					return false;
				m_client.Authenticate(login ?? "", password ?? "");
				return true;
			}
			catch (Exception ex)
			{
				Log(ex);
				return false;
			}
		}

		public void Logout()
		{
			Disconnect();
		}

		public void Disconnect()
		{
			var client = m_client;
			m_client = null;
			m_folders = null;
			SelectedFolder = null;
			if (client == null)
				return;
			try
			{
				if (client.IsConnected)
					client.Disconnect(true);
			}
			catch (Exception ex)
			{
				Log(ex);
			}
			client.Dispose();
		}

		public void Dispose()
		{
			Disconnect();
		}

		internal void Log(Exception ex)
		{
			if (IsDebug)
				Fault.DebugWrite("Imap", $"{m_host}:{m_port} {ex.Message}", SeverityLevel.Warning);
		}

		/// <summary>
		/// Hands MailKit's protocol log on to the project's debug log.
		/// </summary>
		private sealed class DebugProtocolLogger : IProtocolLogger
		{
			public IAuthenticationSecretDetector AuthenticationSecretDetector { get; set; }

			public void LogConnect(Uri uri)
			{
				Fault.DebugWrite("Imap", "Connect " + uri);
			}

			public void LogClient(byte[] buffer, int offset, int count)
			{
				// The secrets of the login command are masked, as MailKit's own logger does.
				var bytes = new byte[count];
				Buffer.BlockCopy(buffer, offset, bytes, 0, count);
				if (AuthenticationSecretDetector != null)
					foreach (var _secret in AuthenticationSecretDetector.DetectSecrets(buffer, offset, count))
						for (int i = _secret.StartIndex - offset; i < _secret.StartIndex - offset + _secret.Length; i++)
							bytes[i] = (byte)'*';
				Fault.DebugWrite("Imap", "C: " + Encoding.UTF8.GetString(bytes));
			}

			public void LogServer(byte[] buffer, int offset, int count)
			{
				Fault.DebugWrite("Imap", "S: " + Encoding.UTF8.GetString(buffer, offset, count));
			}

			public void Dispose()
			{
			}
		}
	}
}
