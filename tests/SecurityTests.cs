using System;
using System.IO;
using System.Linq;
using System.Text;
using ValroVex.OS;
using ValroVex.Security;
using ValroVex.Security.Cryptography;
using Xunit;

namespace ValroVex.Tests
{
    /// <summary>
    /// Encryption, licence file format, key licence and online licence manager without its server.
    /// </summary>
    public class SecurityTests
    {
        private static string NewDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "vvsec_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private const string Text = "Dati riservati: àèìòù";

        private static Encryptor[] Pairs(bool right) => new Encryptor[]
        {
            new AesEncryptor(right ? "0123456789abcdef0123456789abcdef" : "0123456789abcdef0123456789abcdeX", "fedcba9876543210"),
            new RijndaelEncryptor(right ? "chiave" : "chiavi"),
            new DESBase64Encryptor(right ? "chiave" : "chiavi"),
        };

        #region Encryptors

        [Fact]
        public void Encryptors_RoundTripStringAndStream_AndGiveNullForWrongKey()
        {
            var right = Pairs(true);
            var wrong = Pairs(false);
            byte[] bytes = Enumerable.Range(0, 1000).Select(i => (byte)(i * 7)).ToArray();
            for (int i = 0; i < right.Length; i++)
            {
                string name = right[i].GetType().Name;
                string cipher = right[i].EncryptString(Text);
                Assert.NotEqual(Text, cipher);
                Assert.Equal(Text, right[i].DecryptString(cipher));
                Assert.True(wrong[i].DecryptString(cipher) == null, name);

                using (var source = new MemoryStream(bytes))
                using (var encrypted = right[i].EncryptStream(source))
                using (var cipherBytes = new MemoryStream())
                {
                    encrypted.CopyTo(cipherBytes);
                    Assert.True(encrypted.Length == cipherBytes.Length, name);
                    cipherBytes.Position = 0;
                    using (var decrypted = right[i].DecryptStream(cipherBytes))
                    using (var plain = new MemoryStream())
                    {
                        decrypted.CopyTo(plain);
                        Assert.Equal(bytes, plain.ToArray());
                    }
                    Assert.True(wrong[i].Decrypt(cipherBytes.ToArray()) == null, name);
                }
            }
        }

        [Fact]
        public void Encryptors_RejectDataThatIsNotTheirs()
        {
            var rijndael = new RijndaelEncryptor();
            Assert.Null(rijndael.DecryptString("testo in chiaro"));
            Assert.Null(rijndael.DecryptString("abcd"));
            Assert.Null(rijndael.DecryptString(""));
            Assert.Null(rijndael.DecryptString(new DESBase64Encryptor().EncryptString(Text)));
            Assert.Null(new DESBase64Encryptor().DecryptString(rijndael.EncryptString(Text)));
            // Without the CAPICOM component the decryption is refused like a wrong key.
            Assert.Null(new CAPICOMEncryptor().DecryptString(rijndael.EncryptString(Text)));
        }

        [Fact]
        public void EncryptedData_FindsTheEncryptionOfItsOwnOutput()
        {
            foreach (var encryption in new[] { DataEncrypt.Default, DataEncrypt.DESBase64 })
            {
                string cipher = "segreto".Encrypt(encryption);
                Assert.Equal("segreto", cipher.Decrypt(out DataEncrypt found));
                Assert.Equal(encryption, found);
            }
            // Plain text is handed back as it is.
            Assert.Equal("in chiaro", "in chiaro".Decrypt(out DataEncrypt none));
            Assert.Equal(DataEncrypt.None, none);
            Assert.Equal("x", "x".Encrypt(DataEncrypt.None));

            var data = new EncryptedData("parola");
            BinaryData bin = data.Encrypt(new byte[] { 1, 2, 3 }, DataEncrypt.DESBase64);
            Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])data.Decrypt(bin, out DataEncrypt binFound));
            Assert.Equal(DataEncrypt.DESBase64, binFound);
            // Another password does not find it.
            new EncryptedData("altra").Decrypt(bin, out DataEncrypt other);
            Assert.Equal(DataEncrypt.None, other);
        }

        [Fact]
        public void Passcode_And_CRC32_Rules()
        {
            Assert.Null(default(Passcode).GetBytes(Encoding.UTF8));
            Assert.Null(((Passcode)"").GetBytes(Encoding.UTF8));
            Assert.Equal(new byte[] { 0xE0 }, ((Passcode)"à").GetBytes(Any.ISO_8859_1));

            using (var crc = CRC32.Create())
            {
                Assert.Equal(new byte[] { 0xCB, 0xF4, 0x39, 0x26 }, crc.ComputeHash(Encoding.ASCII.GetBytes("123456789")));
                Assert.Equal(0xCBF43926u, crc.CRC);
                crc.ComputeHash("", Encoding.ASCII);
                Assert.Equal(0u, crc.CRC);
            }
        }

        #endregion

        #region License file

        private static readonly int[] Widths = { 11, 32, 30, 5, 25, 2, 16, 60, 30, 5, 30, 2, 10, 4, 4, 100, 12, 12, 8, 5, 3 };
        private static readonly bool[] Numeric = { false, false, false, true, false, false, false, false, false, true, false, false, false, false, true, false, false, false, true, true, true };

        private static string Line(params string[] fields)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < Widths.Length; i++)
                sb.Append(Numeric[i] ? fields[i].PadLeft(Widths[i], '0') : fields[i].PadRight(Widths[i]));
            return sb.ToString();
        }

        private static string Module(string name, string code, string description, string count, string issuer = "01234567890", string customer = "09876543210") => Line(
            issuer, "Rivenditore Srl", "Via Roma 1", "20100", "Milano", "MI",
            customer, "Cliente Spa", "Via Po 2", "10121", "Torino", "TO",
            name, code, code, description, "KEY" + code, "ACT" + code, "20240131", count, "7");

        [Fact]
        public void License_ImportsFixedWidthFile_ExportsItBack_AndKeepsEntriesThroughXml()
        {
            string dir = NewDir();
            string[] lines = { Module("ARP01", "5120", "Base", "2"), Module("ARP02", "5121", "Client", "3") };
            string file = Path.Combine(dir, "01234567890_09876543210.txt");
            File.WriteAllLines(file, lines.Concat(new[] { "riga troppo corta" }));

            var license = new License();
            Assert.True(license.ImportFrom((PathItem)file));
            Assert.Equal("09876543210", license.VatCode);
            Assert.Equal("Cliente Spa", license.Customer.Name);
            Assert.Equal(1, license.Count);
            LicenseEntry entry = license[0];
            Assert.Equal("01234567890", entry.Issuer.VatCode);
            Assert.Equal(2, entry.Count);
            Assert.Equal(5121, entry[1].LicenseCode);
            Assert.Equal(3, entry[1].Count);
            Assert.Equal(new DateTime(2024, 1, 31), entry[0].ReleaseDate);
            Assert.Contains("riga troppo corta", entry.InvalidContent);

            string outDir = Path.Combine(dir, "out");
            using (Fault.ActionNone())
                Assert.True(license.ExportTo((PathItem)outDir));
            Assert.Equal(lines, File.ReadAllLines(Path.Combine(outDir, "01234567890_09876543210.txt")));

            License copy = BinaryData.Serialize(license).Deserialize<License>();
            Assert.Equal("09876543210", copy.VatCode);
            Assert.Equal(1, copy.Count);
            Assert.Equal(new[] { 5120, 5121 }, copy[0].Select((LicenseModule m) => m.LicenseCode));
            Assert.Equal("KEY5121", copy[0][1].Key);
        }

        [Fact]
        public void License_RejectsLinesOfAnotherCustomerOrIssuer()
        {
            string[] lines =
            {
                Module("ARP01", "5120", "Base", "2"),
                Module("ARP01", "5120", "Base", "2", customer: "11111111111"),
                Module("ARP01", "5120", "Base", "2", issuer: "99999999999"),
                Module("ARP01", "5120", "Base", "2", issuer: ""),
            };
            var reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(string.Join("\n", lines))));
            var license = new License();
            Assert.True(license.ImportFrom(reader, "file.txt"));
            Assert.Equal(1, license.Count);
            LicenseEntry entry = license[0];
            Assert.Equal(1, entry.Count);
            Assert.Equal(3, entry.InvalidContent.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length);
        }

        #endregion

        #region Key licence

        [Fact]
        public void Lic_SavesAndLoads_AndRefusesAWrongKey()
        {
            string file = Path.Combine(NewDir(), "Prova.lic");
            using (Fault.ActionNone())
            {
                var lic = new Lic("Prova Test", 900) { RagioneSociale = "Cliente Spa", PartitaIVA = "09876543210", CodiceCliente = "C001" };
                lic.Key = "ABCDE-FGHIJ-KLMNO-PQRST";
                // The key does not pass its checksum, so none is kept.
                Assert.Equal("", lic.Key);
                Assert.True(lic.Save((PathItem)file));
                Assert.Contains("RagSoc", File.ReadAllText(file));

                var loaded = new Lic("Prova Test", 900);
                Assert.True(loaded.Load((PathItem)file));
                Assert.Equal("", loaded.Key);
                Assert.Equal(LicType.Undefined, loaded.Type);
                Assert.Equal("Licenza non valida", loaded.RagioneSociale);

                // Without a valid key the licence is refused: at most the demo period is left.
                loaded.Check(true);
                Assert.Equal(LicType.Demo, loaded.Type);
                Assert.Equal("Versione dimostrativa", loaded.RagioneSociale);
                Assert.InRange(loaded.DemoDays, 0, 45);

                Assert.False(new Lic("Prova Test").Load((PathItem)(file + ".manca")));
            }
        }

        [Fact]
        public void Lic_KeyRules()
        {
            using (Fault.ActionNone())
            {
                var lic = new Lic("Prova Test", 900);
                Assert.False(lic.SetKey(null));
                Assert.False(lic.SetKey("123"));                          // length neither 10 nor a multiple of 5 from 20
                Assert.False(lic.SetKey("0000000000"));                   // demo length, wrong checksum
                Assert.False(lic.SetKey("00000-00000-00000-00000"));      // separators are dropped, checksum still wrong
                Assert.Equal(LicType.Undefined, lic.Type);
                Assert.Equal(0, lic.Modules);
                Assert.False(Lic.VerifyActivation("dati", "0000000000"));
                Assert.False(new Lic(" ").Check());                       // no application name
            }
        }

        #endregion

        #region Licence manager

        private sealed class TestLicenseManager : LicenseManager
        {
            public int Analyzed;

            public TestLicenseManager(string dir) : base(null)
            {
                Path = (PathItem)dir;
            }

            protected override void OnAnalyze(License license, bool update) => Analyzed++;
        }

        [Fact]
        public void LicenseManager_WithoutItsServer_EndsUnlicensed()
        {
            string dir = NewDir();
            using (Fault.ActionNone())
            {
                var manager = new TestLicenseManager(dir);
                Assert.False(manager.Current.HasVatCode);
                Assert.Equal(0, manager.Current.Count);
                Assert.False(manager.Update(true));
                Assert.Null(manager.Download("09876543210"));
                Assert.Null(manager.CheckContract());
                Assert.True(manager.Analyzed > 0);

                Assert.False(File.Exists(Path.Combine(dir, "License.dat")));
            }
        }

        #endregion
    }
}
