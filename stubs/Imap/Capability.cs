// STAND-IN: part of the replacement of the ImapX IMAP client library (see ImapClient.cs). The
// server capabilities that src/Imap/Authentication/ImapCredentials takes; nothing reads a member
// of it: MailKit negotiates the capabilities itself.
namespace ValroVex.Imap
{
	internal sealed class Capability
	{
	}
}
