namespace ValroVex.Security {
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>Cifratore Rijndael (AES a 256 bit) nel formato predefinito di <see cref="Encryptor"/>.</summary>
    /// <remarks>Corrisponde a <see cref="DataEncrypt.Default"/>.</remarks>
    internal sealed class RijndaelEncryptor : Encryptor {

        /// <summary>Crea un'istanza di <c>RijndaelEncryptor</c>.</summary>
        /// <param name="passcode">Password; se vuota si usa la chiave interna.</param>
        public RijndaelEncryptor(Passcode passcode = default(Passcode)) : base(Encoding.UTF8, passcode) {
        }

        protected override SymmetricAlgorithm NewSymmetricAlgorithm() => new RijndaelManaged { BlockSize = 128, KeySize = 256 };

    }

}
