// STAND-IN: part of the replacement of the ImapX IMAP client library (see ImapClient.cs). Base of
// src/Imap/Authentication/ImapCredentials; nothing calls a member of it: the protocol itself is
// handled by MailKit.
namespace ValroVex.Imap.Parsing
{
	internal abstract class CommandProcessor
	{
	}
}
