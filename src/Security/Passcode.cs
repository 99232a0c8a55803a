namespace ValroVex.Security {
    using System.Text;

    /// <summary>Password di cifratura.</summary>
    /// <remarks>Il valore predefinito (vuoto) lascia al cifratore la propria chiave interna.</remarks>
    public struct Passcode {

        private readonly string m_value;

        /// <summary>Crea una password dal testo indicato.</summary>
        public Passcode(string value) {
            m_value = value;
        }

        /// <summary>Converte un testo in password.</summary>
        public static implicit operator Passcode(string value) => new Passcode(value);

        /// <summary>Riporta i byte della password secondo la codifica indicata, o null se la password è vuota.</summary>
        public byte[] GetBytes(Encoding encoding) => string.IsNullOrEmpty(m_value) ? null : (encoding ?? Encoding.UTF8).GetBytes(m_value);

    }

}
