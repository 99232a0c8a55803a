using System;
using System.Collections.Generic;
using System.Linq;
using ValroVex.Imap;

namespace ValroVex.Mail
{
	/// <summary>
	///     Client IMAP di un account di posta elettronica
	/// </summary>
	internal sealed class MailClient : IDisposable
	{
		private readonly MailAccount _account;

		public MailClient(MailAccount account)
		{
			_account = account;
			ImapClientObject = new ImapClient(account.ImapHost, account.ImapPort, account.ImapSSL, account.ValidateServerCertificate);
		}

		/// <summary>
		///     Client IMAP sottostante
		/// </summary>
		public ImapClient ImapClientObject { get; }

		public string Email
		{
			get { return _account.Email; }
		}

		public bool IsConnected
		{
			get { return ImapClientObject.IsConnected; }
		}

		public bool IsAuthenticated
		{
			get { return ImapClientObject.IsAuthenticated; }
		}

		/// <summary>
		///     Connessione e accesso al server IMAP; false se non riesce
		/// </summary>
		public bool ImapLogin()
		{
			// A dropped connection is opened again, then the login is repeated.
			if (!IsConnected && !ImapClientObject.Connect())
				return false;
			return IsAuthenticated || ImapClientObject.Login(_account.User, _account.Pwd);
		}

		public void ImapLogout()
		{
			ImapClientObject.Logout();
		}

		/// <summary>
		///     Tutte le cartelle dell'account (vuoto se non autenticato)
		/// </summary>
		public IEnumerable<Folder> Folders
		{
			get { return ImapClientObject.Folders; }
		}

		/// <summary>
		///     Cartella con il percorso indicato, null se non esiste
		/// </summary>
		public Folder GetFolder(string path)
		{
			return Folders.FirstOrDefault(f => f.Path == path);
		}

		public void Dispose()
		{
			ImapClientObject.Dispose();
			_account.Dispose();
		}
	}
}
