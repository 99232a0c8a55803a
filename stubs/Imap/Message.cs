// STAND-IN: part of the replacement of the ImapX IMAP client library (see ImapClient.cs): a
// message found by Folder.Search, read from MailKit's message summary; bodies and the raw
// message are downloaded when asked for.
using System;
using System.IO;
using System.Linq;
using MailKit;
using MimeKit;

namespace ValroVex.Imap
{
	internal sealed class Message
	{
		private readonly Folder m_folder;
		private readonly IMessageSummary m_summary;
		private MessageBody m_body;

		internal Message(Folder folder, IMessageSummary summary)
		{
			m_folder = folder;
			m_summary = summary;
		}

		public long UId => m_summary.UniqueId.Id;

		/// <summary>
		/// The Date header, in local time.
		/// </summary>
		public DateTime? Date => m_summary.Envelope?.Date?.LocalDateTime;

		/// <summary>
		/// The date the server received the message, in local time.
		/// </summary>
		public DateTime? InternalDate => m_summary.InternalDate?.LocalDateTime;

		public long Size => m_summary.Size ?? 0;

		public string Subject => m_summary.Envelope?.Subject;

		public string MessageId => m_summary.Envelope?.MessageId;

		public MailAddress From => ToAddresses(m_summary.Envelope?.From).FirstOrDefault();

		public MailAddress[] To => ToAddresses(m_summary.Envelope?.To);

		public MailAddress[] Cc => ToAddresses(m_summary.Envelope?.Cc);

		public bool Seen => m_summary.Flags?.HasFlag(MessageFlags.Seen) ?? false;

		public bool Flagged => m_summary.Flags?.HasFlag(MessageFlags.Flagged) ?? false;

		public Attachment[] Attachments => (m_summary.Attachments ?? Enumerable.Empty<BodyPartBasic>())
			.Select(_p => new Attachment(_p.FileName ?? _p.ContentType?.Name ?? "", _p.Octets, _p.ContentType?.MimeType ?? ""))
			.ToArray();

		/// <summary>
		/// The text and html bodies, downloaded on first use.
		/// </summary>
		public MessageBody Body => m_body ?? (m_body = new MessageBody(GetText(m_summary.TextBody), GetText(m_summary.HtmlBody)));

		/// <summary>
		/// The whole message as the server holds it (the bytes of an .eml file).
		/// </summary>
		public byte[] GetRawMessage()
		{
			using (var stream = m_folder.MailFolder.GetStream(m_summary.UniqueId))
			using (var mem = new MemoryStream())
			{
				stream.CopyTo(mem);
				return mem.ToArray();
			}
		}

		private string GetText(BodyPartText part)
		{
			if (part == null)
				return null;
			return (m_folder.MailFolder.GetBodyPart(m_summary.UniqueId, part) as TextPart)?.Text;
		}

		private static MailAddress[] ToAddresses(InternetAddressList list)
		{
			return (list?.Mailboxes ?? Enumerable.Empty<MailboxAddress>()).Select(_m => new MailAddress(_m.Address, _m.Name)).ToArray();
		}
	}

	internal sealed class MailAddress
	{
		public MailAddress(string address, string displayName)
		{
			Address = address ?? "";
			DisplayName = displayName ?? "";
		}

		public string Address { get; }
		public string DisplayName { get; }
	}

	internal sealed class MessageBody
	{
		public MessageBody(string text, string html)
		{
			Text = text;
			Html = html;
		}

		/// <summary>Plain text body, or null.</summary>
		public string Text { get; }
		/// <summary>Html body, or null.</summary>
		public string Html { get; }
	}

	internal sealed class Attachment
	{
		public Attachment(string fileName, long fileSize, string contentType)
		{
			FileName = fileName;
			FileSize = fileSize;
			ContentType = contentType;
		}

		public string FileName { get; }
		/// <summary>Size in bytes as sent (in its transfer encoding).</summary>
		public long FileSize { get; }
		/// <summary>MIME type, as application/pdf.</summary>
		public string ContentType { get; }
	}
}
