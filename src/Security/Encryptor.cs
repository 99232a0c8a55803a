namespace ValroVex.Security {
    using System;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>Cifratore simmetrico di base.</summary>
    /// <remarks>
    /// Formato predefinito: sale (16 byte), controllo della chiave (4 byte), dati cifrati. Chiave, IV e controllo
    /// derivano con PBKDF2 dalla password (o dalla chiave interna) e dal sale, così una chiave errata si riconosce
    /// prima di decifrare. Le classi derivate possono sostituire il formato (vedi <see cref="AesEncryptor"/>).
    /// La decifratura riporta null se la chiave o i dati non corrispondono.
    /// </remarks>
    internal abstract class Encryptor : IEncryptor {

        private const int s_saltLength = 16;
        private const int s_checkLength = 4;
        private const int s_iterations = 1000;

        /// <summary>Password predefinita, usata quando non ne viene indicata un'altra.</summary>
        public static readonly string DefaultPassword = "ValroVexAxNet.Encryptor";

        /// <summary>Chiave interna (256 bit) derivata dalla password predefinita.</summary>
        protected static readonly byte[] s_code = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(DefaultPassword));

        /// <summary>Codifica di password e testi.</summary>
        protected readonly Encoding m_encoding;

        protected Encryptor(Encoding encoding, Passcode passcode) {
            m_encoding = encoding ?? Encoding.UTF8;
            Passcode = passcode;
        }

        /// <summary>Riporta o imposta la password.</summary>
        public Passcode Passcode { get; set; }

        //================================================================================

        protected abstract SymmetricAlgorithm NewSymmetricAlgorithm();

        /// <summary>Separa intestazione e dati cifrati, o riporta null se i dati non hanno il formato atteso.</summary>
        protected virtual EncryptorArgs Parse(BinaryData data) {
            const int head = s_saltLength + s_checkLength;
            if (data.Length < head)
                return null;
            return new EncryptorArgs {
                Salt = data.GetBytes(0, s_saltLength),
                Check = data.GetBytes(s_saltLength, s_checkLength),
                Content = data.GetBytes(head, data.Length - head)
            };
        }

        protected virtual EncryptorArgs NewArgs(SymmetricAlgorithm sa) {
            var salt = new byte[s_saltLength];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            return new EncryptorArgs { Salt = salt };
        }

        /// <summary>Imposta chiave e IV; con un controllo già presente (decifratura) lo verifica.</summary>
        protected virtual void InitKey(SymmetricAlgorithm sa, EncryptorArgs args) {
            sa.Mode = CipherMode.CBC;
            sa.Padding = PaddingMode.PKCS7;
            using (var pdb = new Rfc2898DeriveBytes(Passcode.GetBytes(m_encoding) ?? s_code, args.Salt, s_iterations)) {
                sa.Key = pdb.GetBytes(sa.KeySize / 8);
                sa.IV = pdb.GetBytes(sa.BlockSize / 8);
                var check = pdb.GetBytes(s_checkLength);
                if (args.Check == null)
                    args.Check = check;
                else if (!check.SequenceEqual(args.Check))
                    throw new CryptographicException("La chiave di cifratura non corrisponde");
            }
        }

        /// <summary>Compone intestazione e dati cifrati; senza dati riporta la sola intestazione.</summary>
        protected virtual BinaryData Build(EncryptorArgs args, BinaryData content = null) => new BinaryData().Append(args.Salt).Append(args.Check).Append(content);

        //================================================================================

        public virtual BinaryData Encrypt(BinaryData data) {
            if (data == null)
                return null;
            using (var sa = NewSymmetricAlgorithm()) {
                var args = NewArgs(sa);
                InitKey(sa, args);
                using (var transform = sa.CreateEncryptor())
                    return Build(args, transform.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public virtual BinaryData Decrypt(BinaryData data) {
            // Dati vuoti non sono mai l'esito di una cifratura.
            if (data == null || data.Length == 0)
                return null;
            try {
                using (var sa = NewSymmetricAlgorithm()) {
                    var args = Parse(data);
                    if (args?.Content == null)
                        return null;
                    InitKey(sa, args);
                    using (var transform = sa.CreateDecryptor())
                        return transform.TransformFinalBlock(args.Content, 0, args.Content.Length);
                }
            }
            catch {
                return null;
            }
        }

        public virtual string EncryptString(string str) => str == null ? null : Encrypt(m_encoding.GetBytes(str)).ToBase64();

        public virtual string DecryptString(string data) {
            if (data == null)
                return null;
            // Un testo non Base64 dà dati vuoti, quindi null.
            var bytes = Decrypt(new BinaryData(data));
            return bytes == null ? null : m_encoding.GetString(bytes);
        }

        public virtual EncryptorStream EncryptStream(Stream source, long length = 0) {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            var sa = NewSymmetricAlgorithm();
            var args = NewArgs(sa);
            InitKey(sa, args);
            byte[] header = Build(args);
            int headLength = header?.Length ?? 0;
            if (length <= 0 && source.CanSeek)
                length = source.Length - source.Position;
            // Con il padding PKCS7 si aggiunge sempre da 1 a un intero blocco.
            long block = sa.BlockSize / 8;
            long total = (length >= 0 && sa.Padding == PaddingMode.PKCS7) ? headLength + (length / block + 1) * block : -1;
            var transform = sa.CreateEncryptor();
            return new EncryptorStream(header, new CryptoStream(source, transform, CryptoStreamMode.Read, true), total, transform, sa);
        }

        /// <summary>Riempie il buffer dal flusso; riporta false se il flusso finisce prima.</summary>
        internal static bool ReadFully(Stream source, byte[] buffer) {
            int read = 0, count;
            while (read < buffer.Length && (count = source.Read(buffer, read, buffer.Length - read)) > 0)
                read += count;
            return read == buffer.Length;
        }

        public virtual EncryptorStream DecryptStream(Stream source) {
            if (source == null)
                return null;
            try {
                var sa = NewSymmetricAlgorithm();
                // La lunghezza dell'intestazione è quella di una cifratura nuova.
                var probe = NewArgs(sa);
                InitKey(sa, probe);
                byte[] header = new byte[Build(probe)?.Length ?? 0];
                if (!ReadFully(source, header))
                    return null;
                var args = Parse(header);
                if (args == null)
                    return null;
                InitKey(sa, args);
                var transform = sa.CreateDecryptor();
                return new EncryptorStream(null, new CryptoStream(source, transform, CryptoStreamMode.Read, true), -1, transform, sa);
            }
            catch {
                return null;
            }
        }

    }

}
