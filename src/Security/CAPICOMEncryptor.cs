namespace ValroVex.Security {
    using System;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>Cifratore basato sull'oggetto COM CAPICOM.EncryptedData (Windows).</summary>
    /// <remarks>
    /// Corrisponde a <see cref="DataEncrypt.CAPICOM"/>. L'oggetto è creato a run-time: dove CAPICOM non è registrato la
    /// cifratura innesca un'eccezione e la decifratura riporta null, come per una chiave errata.
    /// </remarks>
    internal sealed class CAPICOMEncryptor : Encryptor {

        private const string s_progId = "CAPICOM.EncryptedData";
        private const int CAPICOM_ENCODE_BASE64 = 0;
        private const int CAPICOM_SECRET_PASSWORD = 0;

        /// <summary>Crea un'istanza di <c>CAPICOMEncryptor</c>.</summary>
        /// <param name="passcode">Password; se vuota si usa la password predefinita.</param>
        public CAPICOMEncryptor(Passcode passcode = default(Passcode)) : base(Encoding.Unicode, passcode) {
        }

        protected override SymmetricAlgorithm NewSymmetricAlgorithm() => throw new NotSupportedException("Flussi non supportati da CAPICOM");

        private dynamic NewEncryptedData() {
            Type type = Type.GetTypeFromProgID(s_progId, false) ?? throw new COMException("Componente CAPICOM non disponibile");
            dynamic data = Activator.CreateInstance(type);
            var code = Passcode.GetBytes(m_encoding);
            data.SetSecret(code == null ? DefaultPassword : m_encoding.GetString(code), CAPICOM_SECRET_PASSWORD);
            return data;
        }

        private static void Release(object data) {
            if (data != null && Marshal.IsComObject(data))
                Marshal.ReleaseComObject(data);
        }

        public override string EncryptString(string str) {
            if (str == null)
                return null;
            dynamic data = NewEncryptedData();
            try {
                data.Content = str;
                return (string)data.Encrypt(CAPICOM_ENCODE_BASE64);
            }
            finally {
                Release(data);
            }
        }

        public override string DecryptString(string str) {
            if (str.IsNullOrEmpty())
                return null;
            dynamic data = null;
            try {
                data = NewEncryptedData();
                data.Decrypt(str);
                return (string)data.Content;
            }
            catch {
                return null;
            }
            finally {
                Release(data);
            }
        }

        /// <remarks>I dati binari passano a CAPICOM in Base64.</remarks>
        public override BinaryData Encrypt(BinaryData data) => data == null ? null : new BinaryData(EncryptString(data.ToBase64()));

        public override BinaryData Decrypt(BinaryData data) {
            var content = data == null || data.Length == 0 ? null : DecryptString(data.ToBase64());
            return content == null ? null : new BinaryData(content);
        }

    }

}
