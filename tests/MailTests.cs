using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using ValroVex.DigitalSign;
using ValroVex.Imap.Enums;
using ValroVex.Mail;
using Xunit;

namespace ValroVex.Tests
{
    public class MailTests
    {
        const string Raw = "From: Mario Rossi <mario@example.com>\r\nTo: info@acme.it\r\nSubject: Fattura\r\n" +
            "Date: Tue, 07 Mar 2023 09:30:00 +0100\r\nMessage-Id: <id1@example.com>\r\n\r\nIn allegato la fattura.\r\n";

        /// <summary>
        /// A tiny IMAP server on 127.0.0.1 with the folders INBOX, INBOX/Fatture and Sent and one
        /// message (UID 7) in INBOX; it accepts user "user" with password "pwd".
        /// </summary>
        sealed class ImapResponder : IDisposable
        {
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            readonly Thread thread;

            public ImapResponder()
            {
                listener.Start();
                thread = new Thread(Serve) { IsBackground = true };
                thread.Start();
            }

            public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

            public void Dispose() { listener.Stop(); }

            void Serve()
            {
                try
                {
                    while (true)
                        using (var client = listener.AcceptTcpClient())
                            Session(client.GetStream());
                }
                catch { }
            }

            static void Session(NetworkStream stream)
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                void Send(string s) { var b = Encoding.ASCII.GetBytes(s + "\r\n"); stream.Write(b, 0, b.Length); }
                Send("* OK [CAPABILITY IMAP4rev1] ready");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var parts = line.Split(new[] { ' ' }, 3);
                    var tag = parts[0];
                    var cmd = parts.Length > 1 ? parts[1].ToUpperInvariant() : "";
                    var rest = parts.Length > 2 ? parts[2] : "";
                    if (cmd == "UID") { var p = rest.Split(new[] { ' ' }, 2); cmd = p[0].ToUpperInvariant(); rest = p.Length > 1 ? p[1] : ""; }
                    switch (cmd)
                    {
                    case "CAPABILITY":
                        Send("* CAPABILITY IMAP4rev1");
                        break;
                    case "LOGIN":
                        if (rest.Replace("\"", "") != "user pwd") { Send(tag + " NO LOGIN failed"); continue; }
                        break;
                    case "LIST":
                        if (rest.EndsWith("\"\""))
                            Send("* LIST (\\Noselect) \"/\" \"\"");
                        else
                        {
                            Send("* LIST (\\HasChildren) \"/\" INBOX");
                            if (!rest.Contains("INBOX"))
                            {
                                Send("* LIST (\\HasNoChildren) \"/\" INBOX/Fatture");
                                Send("* LIST (\\HasNoChildren \\Sent) \"/\" Sent");
                            }
                        }
                        break;
                    case "EXAMINE":
                    case "SELECT":
                        Send("* FLAGS (\\Seen \\Flagged)");
                        Send("* 1 EXISTS");
                        Send("* 0 RECENT");
                        Send("* OK [UIDVALIDITY 42] ok");
                        Send("* OK [UIDNEXT 8] ok");
                        Send(tag + " OK [READ-ONLY] done");
                        continue;
                    case "FETCH":
                        if (rest.Contains("BODY.PEEK[]"))
                            Send("* 1 FETCH (UID 7 BODY[] {" + Raw.Length + "}\r\n" + Raw + ")");
                        else
                            Send("* 1 FETCH (UID 7 FLAGS (\\Seen) INTERNALDATE \"07-Mar-2023 10:00:00 +0100\" RFC822.SIZE " + Raw.Length +
                                " ENVELOPE (\"Tue, 07 Mar 2023 09:30:00 +0100\" \"Fattura\" ((\"Mario Rossi\" NIL \"mario\" \"example.com\"))" +
                                " ((\"Mario Rossi\" NIL \"mario\" \"example.com\")) ((\"Mario Rossi\" NIL \"mario\" \"example.com\"))" +
                                " ((NIL NIL \"info\" \"acme.it\")) NIL NIL NIL \"<id1@example.com>\"))");
                        break;
                    case "LOGOUT":
                        Send("* BYE");
                        Send(tag + " OK bye");
                        return;
                    }
                    Send(tag + " OK done");
                }
            }
        }

        static MailClient NewClient(int port, string pwd = "pwd") =>
            new MailClient(new MailAccount { Email = "info@acme.it", User = "user", Pwd = pwd, ImapHost = "127.0.0.1", ImapPort = port, ImapSSL = SslProtocols.None });

        [Fact]
        public void MailClient_LogsInAndDownloadsTheRawMessageOfAUid()
        {
            using (var server = new ImapResponder())
            using (var mc = NewClient(server.Port))
            {
                Assert.True(mc.ImapLogin());
                Assert.True(mc.IsAuthenticated);
                Assert.Equal(new[] { "INBOX", "INBOX/Fatture", "Sent" }, mc.Folders.Select(f => f.Path).OrderBy(p => p).ToArray());
                Assert.Null(mc.GetFolder("Archivio"));

                // As MailManager.SaveAccEml does: select the folder, find the UID, save its bytes.
                Assert.True(mc.GetFolder("INBOX").Select());
                var msgs = mc.ImapClientObject.SelectedFolder.Search(new long[] { 7 }, MessageFetchMode.Minimal);
                Assert.Single(msgs);
                Assert.Equal(new DateTimeOffset(2023, 3, 7, 9, 30, 0, TimeSpan.FromHours(1)).LocalDateTime, msgs[0].Date);
                Assert.Equal("Fattura", msgs[0].Subject);
                Assert.Equal("mario@example.com", msgs[0].From.Address);
                Assert.Equal(Raw, Encoding.ASCII.GetString(msgs[0].GetRawMessage()));

                mc.ImapLogout();
                Assert.False(mc.IsConnected);
            }
        }

        [Fact]
        public void MailClient_LoginFailsWithAWrongPasswordOrNoServer()
        {
            using (var server = new ImapResponder())
            using (var mc = NewClient(server.Port, "wrong"))
            {
                Assert.False(mc.ImapLogin());
                Assert.False(mc.IsAuthenticated);
                Assert.Empty(mc.Folders);
            }
            int freePort;
            using (var server = new ImapResponder())
                freePort = server.Port;
            using (var mc = NewClient(freePort))
                Assert.False(mc.ImapLogin());
        }

        [Fact]
        public void MailBoxCache_FolderClassFromPathAndAttributes()
        {
            Assert.Equal("inbox", MailBoxCache.FolderClass("INBOX", new string[0]));
            Assert.Equal("inbox", MailBoxCache.FolderClass("Posta in arrivo", new[] { @"\Inbox" }));
            Assert.Equal("sent", MailBoxCache.FolderClass("[Gmail]/Posta inviata", new[] { @"\HasNoChildren", @"\Sent" }));
            Assert.Equal("trash", MailBoxCache.FolderClass("Cestino", new[] { @"\Trash" }));
            Assert.Equal("unknown", MailBoxCache.FolderClass("INBOX/Fatture", new[] { @"\HasNoChildren" }));
        }

        [Fact]
        public void MailBoxCache_HtmlBodyGivesItsTextWithoutScriptsAndStyles()
        {
            var text = MailBoxCache.HtmlToText("<html><head><style>p{color:red}</style></head><body><p>Gentile cliente,</p>" +
                "<div>la fattura &egrave; pronta<br>Saluti</div><script>alert(1)</script></body></html>");
            Assert.Equal("Gentile cliente,\r\nla fattura è pronta\r\nSaluti", text.Replace(Environment.NewLine, "\r\n"));
        }

        [Fact]
        public void CypherString_RoundTripsWithItsPasswordAndLeavesPlainTextAsIs()
        {
            var encrypted = new CypherString("serial-01").Encrypt("segreta");
            Assert.NotEqual("segreta", encrypted);
            Assert.Equal("segreta", new CypherString("serial-01").Decrypt(encrypted));
            Assert.NotEqual("segreta", new CypherString("serial-02").Decrypt(encrypted));
            // MailBoxCache reads account passwords through Decrypt: a plain one comes back unchanged.
            Assert.Equal("plain-pwd", new CypherString("serial-01").Decrypt("plain-pwd"));
        }

        [Fact]
        public void MailManager_MsgToEmlFailsOnAMissingFile()
        {
            var dir = Path.Combine(Path.GetTempPath(), "mail_" + Guid.NewGuid().ToString("N"));
            using (Fault.ActionNone())
            using (var mm = new MailManager())
                Assert.False(mm.MsgToEml(Path.Combine(dir, "missing.msg"), Path.Combine(dir, "out.eml")));
            Assert.False(File.Exists(Path.Combine(dir, "out.eml")));
        }

        [Fact]
        public void Firma_DescribesTheCertificateGivenAsBase64()
        {
            var gen = new RsaKeyPairGenerator();
            gen.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(new SecureRandom(), 1024));
            var keys = gen.GenerateKeyPair();
            var certGen = new X509V3CertificateGenerator();
            certGen.SetSerialNumber(BigInteger.ValueOf(0x1234));
            certGen.SetIssuerDN(new X509Name("CN=Test CA"));
            certGen.SetSubjectDN(new X509Name("CN=Mario Rossi"));
            certGen.SetNotBefore(new DateTime(2023, 1, 1));
            certGen.SetNotAfter(new DateTime(2033, 1, 1));
            certGen.SetPublicKey(keys.Public);
            var cert = certGen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private));

            var firma = new Firma { CertificatoFirmaBase64 = Convert.ToBase64String(cert.GetEncoded()) };
            Assert.Equal("Mario Rossi", firma.SoggettoFirmatario);
            Assert.Equal("Test CA", firma.EnteCertificatore);
            Assert.Equal("1234", firma.NumeroSerialeCertificato);
            Assert.False(firma.ChiavePrivataFlag);

            firma.CertificatoFirmaBase64 = "";
            Assert.Equal("", firma.SoggettoFirmatario);
        }
    }
}
