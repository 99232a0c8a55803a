// STAND-IN: part of the replacement of the ImapX IMAP client library (see ImapClient.cs): a
// folder of the account, handed on to MailKit's IMailFolder.
using System;
using System.Collections.Generic;
using System.Linq;
using MailKit;
using ValroVex.Imap.Enums;

namespace ValroVex.Imap
{
	internal sealed class Folder
	{
		private readonly ImapClient m_client;

		internal Folder(ImapClient client, IMailFolder folder)
		{
			m_client = client;
			MailFolder = folder;
		}

		internal IMailFolder MailFolder { get; }

		public string Name => MailFolder.Name;

		/// <summary>
		/// Full path on the server, parts joined by Delimiter (for example INBOX/Fatture).
		/// </summary>
		public string Path => MailFolder.FullName;

		public char Delimiter => MailFolder.DirectorySeparator;

		/// <summary>
		/// False for folders that only hold other folders and can't be opened.
		/// </summary>
		public bool Selectable => (MailFolder.Attributes & (FolderAttributes.NoSelect | FolderAttributes.NonExistent)) == 0;

		/// <summary>
		/// The attributes that the server lists for the folder, in IMAP form (\Inbox, \Sent,
		/// \Trash, \Junk, \Drafts, \HasChildren ...).
		/// </summary>
		public string[] Flags => Enum.GetValues(typeof(FolderAttributes)).Cast<FolderAttributes>()
			.Where(_a => _a != FolderAttributes.None && MailFolder.Attributes.HasFlag(_a))
			.Select(_a => "\\" + _a).ToArray();

		// Counters, filled by Status (or by Select).
		public long Exists => MailFolder.Count;
		public long Recent => MailFolder.Recent;
		public long Unseen => MailFolder.Unread;
		public long UidNext => MailFolder.UidNext?.Id ?? 0;
		public long UidValidity => MailFolder.UidValidity;

		/// <summary>
		/// Reads the counters of the folder from the server.
		/// </summary>
		public void Status()
		{
			if (!Selectable)
				return;
			try
			{
				MailFolder.Status(StatusItems.Count | StatusItems.Recent | StatusItems.Unread | StatusItems.UidNext | StatusItems.UidValidity);
			}
			catch (Exception ex)
			{
				m_client.Log(ex);
			}
		}

		/// <summary>
		/// Opens the folder (read-only: nothing on the server changes) and makes it the selected
		/// one of the client.
		/// </summary>
		public bool Select()
		{
			try
			{
				if (!MailFolder.IsOpen)
					MailFolder.Open(FolderAccess.ReadOnly);
				m_client.SelectedFolder = this;
				return true;
			}
			catch (Exception ex)
			{
				m_client.Log(ex);
				return false;
			}
		}

		/// <summary>
		/// The messages of the folder with the given UIDs (those that exist), with the parts that
		/// mode names. The folder must be selected.
		/// </summary>
		public Message[] Search(long[] uids, MessageFetchMode mode)
		{
			var ids = uids.Select(_uid => new UniqueId((uint)_uid)).ToList();
			if (ids.Count == 0)
				return new Message[0];
			return ToMessages(MailFolder.Fetch(ids, new FetchRequest(ToItems(mode))), mode);
		}

		/// <summary>
		/// Every message of the folder, with the parts that mode names. The folder must be
		/// selected.
		/// </summary>
		public Message[] Search(MessageFetchMode mode)
		{
			if (MailFolder.Count == 0)
				return new Message[0];
			return ToMessages(MailFolder.Fetch(0, -1, new FetchRequest(ToItems(mode))), mode);
		}

		private Message[] ToMessages(IEnumerable<IMessageSummary> summaries, MessageFetchMode mode)
		{
			var messages = summaries.Where(_s => _s.UniqueId.IsValid).Select(_s => new Message(this, _s)).ToArray();
			if (mode.HasFlag(MessageFetchMode.Body))
				foreach (var _message in messages)
					_ = _message.Body;
			return messages;
		}

		private static MessageSummaryItems ToItems(MessageFetchMode mode)
		{
			var items = MessageSummaryItems.UniqueId;
			if (mode.HasFlag(MessageFetchMode.Flags))
				items |= MessageSummaryItems.Flags;
			if (mode.HasFlag(MessageFetchMode.InternalDate))
				items |= MessageSummaryItems.InternalDate;
			if (mode.HasFlag(MessageFetchMode.Size))
				items |= MessageSummaryItems.Size;
			if (mode.HasFlag(MessageFetchMode.Headers))
				items |= MessageSummaryItems.Envelope;
			if (mode.HasFlag(MessageFetchMode.BodyStructure) || mode.HasFlag(MessageFetchMode.Body))
				items |= MessageSummaryItems.BodyStructure;
			return items;
		}
	}
}
