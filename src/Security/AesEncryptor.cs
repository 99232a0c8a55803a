namespace ValroVex.Security {
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>Cifratore AES.</summary>
    /// <remarks>Permette di cifrare e decifrare un flusso di dati utilizzando lo standard AES (algoritmo Rijndael).</remarks>
    internal sealed class AesEncryptor : Encryptor {

        /// <summary>Crea un'istanza di <c>AesEncryptor</c>.</summary>
        /// <param name="passcode">Password.</param>
        /// <param name="iv">Vettore di inizializzazione per la cifratura.</param>
        public AesEncryptor(Passcode passcode = default(Passcode), Passcode iv = default(Passcode)) : base(Any.ISO_8859_1, passcode) {
            IV = iv;
        }

        /// <summary>Riporta o imposta il vettore di inizializzazione per la cifratura.</summary>
        public Passcode IV { get; set; }

        //================================================================================

        protected override SymmetricAlgorithm NewSymmetricAlgorithm() => new RijndaelManaged(); // Algoritmo Rijndael.

        protected override EncryptorArgs Parse(BinaryData data) => new EncryptorArgs { Content = data };

        protected override EncryptorArgs NewArgs(SymmetricAlgorithm sa) => new EncryptorArgs();

        protected override void InitKey(SymmetricAlgorithm sa, EncryptorArgs args) {
            // A 128-bit block size makes Rijndael match AES. The key must still be 16, 24 or 32
            // bytes, or setting Key throws.
            sa.BlockSize = 128; // Rijndael blocco dati a 128 bit.
            sa.Padding = PaddingMode.PKCS7;
            sa.Mode = CipherMode.CBC;
            // s_code is used when the passcode gives no bytes.
            sa.Key = Passcode.GetBytes(m_encoding) ?? s_code;
            var iv = IV.GetBytes(m_encoding);
            if (iv == null) {
                // Without an IV, 16 bytes are derived from the key alone with PBKDF2, salted with
                // the key's SHA-1 hash. The iteration count is the first hash byte OR 0x40, from
                // 64 to 255 (0x12 gives 82), so the same key always gives the same IV.
                var keyHash = SHA1.Create().ComputeHash(sa.Key);
                using (var pdb = new Rfc2898DeriveBytes(sa.Key, keyHash, keyHash[0] | 0x40)) {
                    sa.IV = pdb.GetBytes(sa.BlockSize / 8);
                }
            }
            else {
                sa.IV = iv;
            }
        }

        protected override BinaryData Build(EncryptorArgs args, BinaryData content = null) => content;

    }

}
