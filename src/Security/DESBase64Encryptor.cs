namespace ValroVex.Security {
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>Cifratore DES, con testi cifrati in Base64, nel formato predefinito di <see cref="Encryptor"/>.</summary>
    /// <remarks>Corrisponde a <see cref="DataEncrypt.DESBase64"/>.</remarks>
    internal sealed class DESBase64Encryptor : Encryptor {

        /// <summary>Crea un'istanza di <c>DESBase64Encryptor</c>.</summary>
        /// <param name="passcode">Password; se vuota si usa la chiave interna.</param>
        public DESBase64Encryptor(Passcode passcode = default(Passcode)) : base(Encoding.UTF8, passcode) {
        }

        protected override SymmetricAlgorithm NewSymmetricAlgorithm() => new DESCryptoServiceProvider();

    }

}
