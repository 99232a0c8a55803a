using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Security.Authentication;
using System.Text;
using MimeKit.Text;
using ValroVex.DB;
using ValroVex.Data;
using ValroVex.Imap;
using ValroVex.Imap.Enums;
using ValroVex.Threading;

namespace ValroVex.Mail
{
	/// <summary>
	///     Copia nel database (tabelle Mail_Folders, Mail_Messages, Mail_Attachments) delle cartelle e
	///     dei messaggi di un account di posta
	/// </summary>
	internal sealed class MailBoxCache : IDisposable
	{
		private readonly DatabaseSql _db;
		private readonly string _email;
		private readonly string _dbSerial;
		private readonly Job _jobFolders;
		private readonly Job _jobMessages;
		private Guid _accId;

		/// <summary>
		///     Costruttore
		/// </summary>
		public MailBoxCache(string cnString, string email, string dbSerial)
		{
			_db = new DatabaseSql(cnString);
			_email = email;
			_dbSerial = dbSerial;
			_jobFolders = new Job($@"FoldersSync({email})") { IsCancellable = true, IsBackground = true };
			_jobMessages = new Job($@"FoldersMessagesSync({email})") { IsCancellable = true, IsBackground = true };

			// The last sync times come from the account row, so a restart does not sync again
			// before the interval is over.
			using (var conn = OpenConnection())
			using (var cmd = NewCommand(conn, "SELECT AccId, AccLastFolderSync, AccLastMessageSync FROM Mail_Accounts WHERE AccEmail = @p0", email))
			using (var dr = cmd.ExecuteReader())
			{
				if (!dr.Read())
					throw new ArgumentException($"Account di posta '{email}' non trovato.");
				_accId = dr.GetGuid(0);
				LastSync = dr.IsDBNull(1) ? DateTime.MinValue : dr.GetDateTime(1);
				LastMessageSync = dr.IsDBNull(2) ? DateTime.MinValue : dr.GetDateTime(2);
			}
		}

		/// <summary>
		///     Salva anche il corpo (testo e html) dei messaggi
		/// </summary>
		public bool MessageBodySave { get; set; }

		/// <summary>
		///     Sincronia delle cartelle o dei messaggi in corso
		/// </summary>
		public bool IsBusy
		{
			get { return _jobFolders.IsRunning || _jobMessages.IsRunning; }
		}

		/// <summary>
		///     Ultima sincronia delle cartelle
		/// </summary>
		public DateTime LastSync { get; set; }

		/// <summary>
		///     Ultima sincronia dei messaggi
		/// </summary>
		public DateTime LastMessageSync { get; set; }

		/// <summary>
		///     Avvia la sincronia delle cartelle (non bloccante)
		/// </summary>
		public void FoldersSyncBegin()
		{
			// The time is taken at the start, so a failed sync also waits for the next interval.
			LastSync = DateTime.Now;
			_jobFolders.Start(FoldersSync);
		}

		/// <summary>
		///     Ferma la sincronia delle cartelle
		/// </summary>
		public void FoldersSyncEnd()
		{
			_jobFolders.Cancel();
			_jobFolders.WaitFor(TimeSpan.FromMinutes(5));
		}

		/// <summary>
		///     Avvia la sincronia dei messaggi delle cartelle visibili (non bloccante)
		/// </summary>
		public void FoldersMessagesSyncBegin()
		{
			LastMessageSync = DateTime.Now;
			_jobMessages.Start(FoldersMessagesSync);
		}

		/// <summary>
		///     Ferma la sincronia dei messaggi
		/// </summary>
		public void FoldersMessagesSyncEnd()
		{
			_jobMessages.Cancel();
			_jobMessages.WaitFor(TimeSpan.FromMinutes(5));
		}

		/// <summary>
		///     Client IMAP dell'account della riga corrente di un recordset di Mail_Accounts
		/// </summary>
		public static MailClient GetMailClient(Recordset accountRow, string dbSerial)
		{
			return NewMailClient(name => accountRow.Row.GetValue(name).ToAny(), dbSerial);
		}

		private static MailClient NewMailClient(Func<string, Any> value, string dbSerial)
		{
			// AccImapProtocol holds the SslProtocols value of the connection. The password may be
			// stored encrypted with the serial: a plain one comes back from Decrypt unchanged.
			var account = new MailAccount
			{
				Name = value("AccName"),
				Email = value("AccEmail"),
				User = value("AccUser"),
				Pwd = new CypherString(dbSerial).Decrypt(value("AccPwd")),
				ImapHost = value("AccImapHost"),
				ImapPort = value("AccImapPort"),
				ImapSSL = (SslProtocols)(int)value("AccImapProtocol"),
				ValidateServerCertificate = value("AccValidateSslCertificate")
			};
			return new MailClient(account);
		}

		private MailClient NewMailClient(DbConnection conn)
		{
			// The row is read at each sync, so changed settings take effect.
			using (var cmd = NewCommand(conn, "SELECT * FROM Mail_Accounts WHERE AccId = @p0", _accId))
			using (var dr = cmd.ExecuteReader())
			{
				if (!dr.Read())
					throw new ArgumentException($"Account di posta '{_email}' non trovato.");
				return NewMailClient(name => dr[name].ToAny(), _dbSerial);
			}
		}

		private void FoldersSync()
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				using (var tc = new TaskControl())
				using (var conn = OpenConnection())
				using (var mc = NewMailClient(conn))
				{
					if (!mc.ImapLogin())
						return;
					var now = DateTime.Now;
					foreach (var f in mc.Folders)
					{
						if (tc.Canceled)
							return;
						f.Status();
						SaveFolder(conn, f, now);
					}
					Execute(conn, "UPDATE Mail_Accounts SET AccLastFolderSync = @p1, AccLastSync = @p1 WHERE AccId = @p0", _accId, now);
					mc.ImapLogout();
				}
			}
			catch (Exception exc)
			{
				Fault.Catch(exc);
			}
		}

		private void SaveFolder(DbConnection conn, Folder f, DateTime now)
		{
			var path = f.Path;
			var cut = path.LastIndexOf(f.Delimiter);
			var parent = cut < 0 ? "" : path.Substring(0, cut);
			var level = path.Count(c => c == f.Delimiter);
			var cls = FolderClass(path, f.Flags);
			// -1 is "not counted": folders that only hold other folders have no messages to count.
			var total = f.Selectable ? f.Exists : -1;

			var fldId = Scalar(conn, "SELECT FldId FROM Mail_Folders WHERE FldAccId = @p0 AND FldPath = @p1", _accId, path);
			if (fldId == null)
				// New folders are visible (synced) when they can hold messages; the inbox is a favorite.
				Execute(conn, "INSERT INTO Mail_Folders (FldId, FldAccId, FldPath, FldName, FldParent, FldLevel, FldClass, FldUid, FldTotMsg, FldUidNext, FldUnseen, FldRecent, FldLastSync, FldVisible, FldFavorite, FldArchivioSeriale)"
					+ " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15)",
					Guid.NewGuid(), _accId, path.Left(1024), f.Name.Left(255), parent, level, cls, f.UidValidity, total, f.UidNext, f.Unseen, f.Recent, now, f.Selectable, cls == "inbox", _dbSerial.Left(16));
			else
				Execute(conn, "UPDATE Mail_Folders SET FldName = @p1, FldParent = @p2, FldLevel = @p3, FldClass = @p4, FldUid = @p5, FldTotMsg = @p6, FldUidNext = @p7, FldUnseen = @p8, FldRecent = @p9, FldLastSync = @p10 WHERE FldId = @p0",
					fldId, f.Name.Left(255), parent, level, cls, f.UidValidity, total, f.UidNext, f.Unseen, f.Recent, now);
		}

		/// <summary>
		///     Classe della cartella (inbox, sent, trash, junk, drafts, archive, unknown) dal percorso e
		///     dagli attributi IMAP
		/// </summary>
		internal static string FolderClass(string path, string[] flags)
		{
			if (path.EqualsNoCase("INBOX") || flags.Contains(@"\Inbox"))
				return "inbox";
			foreach (var cls in new[] { "Sent", "Trash", "Junk", "Drafts", "Archive" })
				if (flags.Contains(@"\" + cls))
					return cls.ToLowerInvariant();
			return "unknown";
		}

		private void FoldersMessagesSync()
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				using (var tc = new TaskControl())
				using (var conn = OpenConnection())
				using (var mc = NewMailClient(conn))
				{
					if (!mc.ImapLogin())
						return;
					var now = DateTime.Now;
					// Only the folders marked visible are synced.
					var folders = new List<KeyValuePair<Guid, string>>();
					using (var cmd = NewCommand(conn, "SELECT FldId, FldPath FROM Mail_Folders WHERE FldAccId = @p0 AND FldVisible = 1", _accId))
					using (var dr = cmd.ExecuteReader())
						while (dr.Read())
							folders.Add(new KeyValuePair<Guid, string>(dr.GetGuid(0), dr.GetString(1)));

					foreach (var fld in folders)
					{
						if (tc.Canceled)
							return;
						var folder = mc.GetFolder(fld.Value);
						if (folder == null || !folder.Select())
							continue;
						SyncMessages(conn, tc, fld.Key, folder, now);
					}
					if (tc.Canceled)
						return;
					Execute(conn, "UPDATE Mail_Accounts SET AccLastMessageSync = @p1, AccLastSync = @p1 WHERE AccId = @p0", _accId, now);
					mc.ImapLogout();
				}
			}
			catch (Exception exc)
			{
				Fault.Catch(exc);
			}
		}

		private sealed class StoredMessage
		{
			public Guid Id;
			public bool Seen;
			public bool Important;
			public bool Deleted;
		}

		private void SyncMessages(DbConnection conn, TaskControl tc, Guid fldId, Folder folder, DateTime now)
		{
			var stored = new Dictionary<long, StoredMessage>();
			using (var cmd = NewCommand(conn, "SELECT MsgId, MsgUid, MsgSeen, MsgImportant, MsgDeleted FROM Mail_Messages WHERE MsgFldId = @p0", fldId))
			using (var dr = cmd.ExecuteReader())
				while (dr.Read())
					stored[dr.GetInt64(1)] = new StoredMessage
					{
						Id = dr.GetGuid(0),
						Seen = (dr[2] as bool?) == true,
						Important = (dr[3] as bool?) == true,
						Deleted = (dr[4] as bool?) == true
					};

			// Flags of the known messages are brought up to date; new UIDs are read in full below.
			var onServer = folder.Search(MessageFetchMode.Flags);
			var newUids = new List<long>();
			long firstUnseen = 0;
			foreach (var m in onServer)
			{
				if (!m.Seen && (firstUnseen == 0 || m.UId < firstUnseen))
					firstUnseen = m.UId;
				if (!stored.TryGetValue(m.UId, out var s))
					newUids.Add(m.UId);
				else if (s.Seen != m.Seen || s.Important != m.Flagged || s.Deleted)
					Execute(conn, "UPDATE Mail_Messages SET MsgSeen = @p1, MsgImportant = @p2, MsgDeleted = 0, MsgLastSync = @p3 WHERE MsgId = @p0", s.Id, m.Seen, m.Flagged, now);
			}

			// Messages gone from the server stay in the cache, marked deleted.
			var serverUids = new HashSet<long>(onServer.Select(m => m.UId));
			foreach (var s in stored)
				if (!s.Value.Deleted && !serverUids.Contains(s.Key))
					Execute(conn, "UPDATE Mail_Messages SET MsgDeleted = 1, MsgLastSync = @p1 WHERE MsgId = @p0", s.Value.Id, now);

			var mode = MessageBodySave ? MessageFetchMode.Full : MessageFetchMode.Minimal | MessageFetchMode.BodyStructure;
			for (var i = 0; i < newUids.Count; i += 50)
			{
				if (tc.Canceled)
					return;
				foreach (var m in folder.Search(newUids.Skip(i).Take(50).ToArray(), mode))
					SaveMessage(conn, fldId, m, now);
			}

			Execute(conn, "UPDATE Mail_Folders SET FldTotMsgSync = (SELECT COUNT(*) FROM Mail_Messages WHERE MsgFldId = @p0 AND (MsgDeleted IS NULL OR MsgDeleted = 0)), FldFirstUnseen = @p1, FldLastMsgSync = @p2 WHERE FldId = @p0",
				fldId, firstUnseen, now);
		}

		private void SaveMessage(DbConnection conn, Guid fldId, Message m, DateTime now)
		{
			var msgId = Guid.NewGuid();
			var from = m.From ?? new MailAddress("", "");
			var at = from.Address.LastIndexOf('@');
			var attachments = m.Attachments;
			string text = null, html = null;
			if (MessageBodySave)
			{
				// The text column holds the text body, or else the text taken from the html one.
				html = m.Body.Html;
				text = m.Body.Text ?? (html == null ? null : HtmlToText(html));
			}
			Execute(conn, "INSERT INTO Mail_Messages (MsgId, MsgAccId, MsgFldId, MsgUid, MsgDateTime, MsgHeaderId, MsgSize, MsgSender, MsgSenderDisplay, MsgSenderDomain, MsgSubject, MsgSeen, MsgImportant,"
				+ " MsgRecipient, MsgRecipientDisplay, MsgCc, MsgCcDisplay, MsgTotAttach, MsgBodyText, MsgBodyHtml, MsgLastSync, MsgArchivioSeriale, MsgDeleted)"
				+ " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22)",
				msgId, _accId, fldId, m.UId, m.Date ?? m.InternalDate ?? now, m.MessageId.Left(255), (int)m.Size,
				from.Address.Left(128), from.DisplayName.Left(255), (at < 0 ? "" : from.Address.Substring(at + 1)).Left(64), m.Subject.Left(255), m.Seen, m.Flagged,
				JoinAddresses(m.To, a => a.Address), JoinAddresses(m.To, a => a.DisplayName), JoinAddresses(m.Cc, a => a.Address), JoinAddresses(m.Cc, a => a.DisplayName),
				attachments.Length, text, html, now, _dbSerial.Left(16), false);
			foreach (var a in attachments)
				Execute(conn, "INSERT INTO Mail_Attachments (AttId, AttMsgId, AttFileName, AttFileSize, AttMimeType) VALUES (@p0, @p1, @p2, @p3, @p4)",
					Guid.NewGuid(), msgId, a.FileName.Left(255), (int)a.FileSize, a.ContentType.Left(255));
		}

		/// <summary>
		///     Testo di un corpo html: il contenuto dei tag senza script e stili, con un a capo alla
		///     fine di righe, paragrafi e blocchi
		/// </summary>
		internal static string HtmlToText(string html)
		{
			var text = new StringBuilder();
			var skip = false;
			var tokenizer = new HtmlTokenizer(new StringReader(html));
			while (tokenizer.ReadNextToken(out var token))
			{
				if (token is HtmlTagToken tag)
				{
					if (tag.Id == HtmlTagId.Script || tag.Id == HtmlTagId.Style)
						skip = !tag.IsEndTag;
					else if (tag.Id == HtmlTagId.Br || (tag.IsEndTag && (tag.Id == HtmlTagId.P || tag.Id == HtmlTagId.Div || tag.Id == HtmlTagId.TR || tag.Id == HtmlTagId.LI)))
						text.AppendLine();
				}
				else if (!skip && token is HtmlDataToken data)
					text.Append(data.Data);
			}
			return text.ToString().Trim();
		}

		private static string JoinAddresses(MailAddress[] addresses, Func<MailAddress, string> part)
		{
			return string.Join("; ", addresses.Select(part));
		}

		private DbConnection OpenConnection()
		{
			var conn = _db.NewDbConnection(DataAccess.Updatable);
			conn.Open();
			return conn;
		}

		/// <summary>
		///     Comando con i valori passati come parametri @p0, @p1, ...
		/// </summary>
		private DbCommand NewCommand(DbConnection conn, string sql, params object[] values)
		{
			var cmd = _db.NewDbCommand(sql, conn);
			cmd.CommandTimeout = Database.CommandTimeout();
			for (var i = 0; i < values.Length; i++)
			{
				var p = cmd.CreateParameter();
				p.ParameterName = "@p" + i;
				p.Value = values[i] ?? DBNull.Value;
				cmd.Parameters.Add(p);
			}
			return cmd;
		}

		private void Execute(DbConnection conn, string sql, params object[] values)
		{
			using (var cmd = NewCommand(conn, sql, values))
				cmd.ExecuteNonQuery();
		}

		private object Scalar(DbConnection conn, string sql, params object[] values)
		{
			using (var cmd = NewCommand(conn, sql, values))
			{
				var result = cmd.ExecuteScalar();
				return result == DBNull.Value ? null : result;
			}
		}

		#region IDisposable Support
		private bool _disposed;

		public void Dispose()
		{
			// Running syncs are canceled; each job is given up to one second to end.
			if (_disposed)
				return;
			_jobFolders.Dispose();
			_jobMessages.Dispose();
			_disposed = true;
		}
		#endregion
	}
}
