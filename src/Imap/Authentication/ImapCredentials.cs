/*
 * Credentials that render themselves as an IMAP command and report whether the server's
 * capabilities support them.
 */
using ValroVex.Imap.Parsing;

namespace ValroVex.Imap.Authentication {
  abstract class ImapCredentials : CommandProcessor {

    public abstract string ToCommand(Capability capabilities);
    public abstract bool IsSupported(Capability capabilities);

  }

}
