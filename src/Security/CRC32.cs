namespace ValroVex.Security.Cryptography {
    using System.Security.Cryptography;

    /// <summary>Hash CRC-32 (IEEE 802.3, polinomio riflesso 0xEDB88320).</summary>
    /// <remarks>Dopo <c>ComputeHash</c> il valore è disponibile anche come intero in <see cref="CRC"/>.</remarks>
    internal sealed class CRC32 : HashAlgorithm {

        private static readonly uint[] s_table = NewTable();

        private uint m_crc;

        public CRC32() {
            HashSizeValue = 32;
            Initialize();
        }

        /// <summary>Crea un'istanza di <c>CRC32</c>.</summary>
        public static new CRC32 Create() => new CRC32();

        /// <summary>CRC dell'ultimo hash calcolato.</summary>
        public uint CRC { get; private set; }

        private static uint[] NewTable() {
            var table = new uint[256];
            for (uint i = 0; i < 256; i++) {
                uint c = i;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[i] = c;
            }
            return table;
        }

        public override void Initialize() {
            m_crc = 0xFFFFFFFF;
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize) {
            for (int i = ibStart; i < ibStart + cbSize; i++)
                m_crc = s_table[(m_crc ^ array[i]) & 0xFF] ^ (m_crc >> 8);
        }

        protected override byte[] HashFinal() {
            CRC = ~m_crc;
            return new[] { (byte)(CRC >> 24), (byte)(CRC >> 16), (byte)(CRC >> 8), (byte)CRC };
        }

    }

}
