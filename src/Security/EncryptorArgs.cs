namespace ValroVex.Security {

    /// <summary>Parametri di una singola cifratura.</summary>
    /// <remarks>Salt e Check formano l'intestazione del formato predefinito di <see cref="Encryptor"/>.</remarks>
    internal class EncryptorArgs {

        /// <summary>Dati cifrati, senza intestazione.</summary>
        public BinaryData Content;

        /// <summary>Sale della derivazione della chiave.</summary>
        public byte[] Salt;

        /// <summary>Valore di controllo derivato dalla chiave: una chiave diversa non lo riproduce.</summary>
        public byte[] Check;

    }

}
