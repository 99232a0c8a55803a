using System;
using System.Security;
using ValroVex.Security;

namespace ValroVex.Mail {
    /// <summary>
    /// Compact class that does very simple AES encryption with a given password.
    /// See the EncryptedData class for more info.
    /// </summary>
    internal class CypherString {
        EncryptedData m_ed;

        public string Password {
            get { return m_password; }
            set {
                m_password = value;
                // Every password change builds a fresh EncryptedData, so text encrypted under an
                // earlier password needs that password set again to decrypt.
                m_ed = new EncryptedData((Passcode)value);
            }
        }
        string m_password = "";

        /// <summary>
        /// Create a new instance of this class with the provided password.
        /// This is all it takes to setup simple AES encryption and decryption.
        /// </summary>
        public CypherString(string password) {
            // Goes through the setter so m_ed exists before Encrypt or Decrypt is called.
            Password = password;
        }
        
        /// <summary>Encrypt the provided string.</summary>
        public string Encrypt(string str) {
            return m_ed.EncryptString(str);
        }

        /// <summary>Decrypt the provided string</summary>
        public string Decrypt(string str) {
            return m_ed.DecryptString(str);
        }
    }


    /// <summary>Class that converts string into a SecureString and vice-versa</summary>
    /// <remarks>
    /// A SecureString protects the string it holds in memory.
    /// This class, however does not keep it secret inside the application. This it does convert to and from SecureStrings only and quickly.
    /// </remarks>
    internal static class SecureStringHelper {
        /// <summary>Convert a string into a SecureString</summary>
        internal static SecureString ToSecureString(this string strPassword) {
            var secstr = new SecureString();
            // A null or empty input gives an empty SecureString rather than an exception.
            if(!strPassword.IsNullOrEmpty()) {
                foreach(char c in strPassword) {
                    secstr.AppendChar(c);
                }
            }
            return secstr;
        }

        /// <summary>Convert a SecureString to a string</summary>
        internal static string FromSecureString(this SecureString secstrPassword) {
            IntPtr valuePtr = IntPtr.Zero;
            try {
                valuePtr = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(secstrPassword);
                // The returned managed string is an ordinary copy and stays in memory unprotected
                // until collected.
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(valuePtr);
            } finally {
                // ZeroFreeGlobalAllocUnicode wipes the unmanaged plain-text copy before freeing
                // it, so the password does not linger in native memory. It runs even if conversion
                // throws, when valuePtr may still be IntPtr.Zero.
                System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }
    }
}
