// STAND-IN: part of the replacement of the ImapX IMAP client library (the base of src/Imap and
// Mail/MailClient), which no registry serves. Only what the project calls; the work is handed on
// to MailKit (see ImapClient.cs).
using System;

namespace ValroVex.Imap.Enums
{
	/// <summary>
	/// Parts of the messages that a search downloads from the server with their UIDs.
	/// </summary>
	[Flags]
	internal enum MessageFetchMode
	{
		None = 0,
		/// <summary>Flags (\Seen, \Flagged ...).</summary>
		Flags = 0x01,
		/// <summary>Date the server received the message.</summary>
		InternalDate = 0x02,
		/// <summary>Message size.</summary>
		Size = 0x04,
		/// <summary>Envelope headers: Date, Subject, Message-Id, From, To, Cc.</summary>
		Headers = 0x08,
		/// <summary>MIME structure: attachments and the text/html parts.</summary>
		BodyStructure = 0x10,
		/// <summary>Text and html bodies, downloaded with the search.</summary>
		Body = 0x20,
		Minimal = Flags | InternalDate | Size | Headers,
		Full = Minimal | BodyStructure | Body
	}
}
