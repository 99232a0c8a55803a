using System;
using System.Text;

using ValroVex.Security;

namespace ValroVex
{
    /// <summary>Estensioni per gestione della codifica delle stringhe di testo</summary>
    internal static class EncodingExtensions
    {
        // Ritorna una serializzazione byte
        public static byte[] GetBytesSafe(this Encoding encoding, string str)
        {
            if (encoding == null)
            {
                // A null encoding gives null, unlike a null string which gives an empty array.
                return null;
            }
            if (str == null)
            {
                return new byte[0];
            }
            try
            {
                return encoding.GetBytes(str);
            }
            catch
            {
                // Operazione indefinita
            }
            // Encoding errors give an empty array.
            return new byte[0];
        }
        // Ritorna una serializzazione stringa
        public static string GetStringSafe(this Encoding encoding, byte[] bytes)
        {
            if (encoding == null)
            {
                // A null encoding gives null, while null bytes or decoding errors give an empty
                // string.
                return null;
            }
            if (bytes == null)
            {
                return "";
            }
            try
            {
                return encoding.GetString(bytes);
            }
            catch
            {
                // Operazione indefinita
            }
            return "";
        }
        // Ritorna dati direttamente serializzati
        public static string Serialize<T>(this Encoding encoding, IEncryptor encryptor, T data)
        {
            if (encoding == null)
            {
                return null;
            }
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    // Serialization and decoding use the same encoding so the text round-trips.
                    string value = encoding.GetString(BinaryData.Serialize(data, encoding));
                    // The plain text is also returned when the encryptor gives null.
                    return encryptor?.EncryptString(value) ?? value;
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }
            return null;
        }
        public static string Serialize<T>(this Encoding encoding, T data)
        {
            return Serialize<T>(encoding, null, data);
        }
        // Ritorna dati direttamente deserializzati
        public static T Deserialize<T>(this Encoding encoding, IEncryptor encryptor, string data)
        {
            if (encoding == null)
            {
                return default(T);
            }
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    // If decryption yields null the input is deserialized as plain text.
                    string value = encryptor?.DecryptString(data) ?? data;
                    // The same encoding is used both for the bytes and for the deserializer
                    // reader.
                    return new BinaryData(encoding.GetBytes(value)).Deserialize<T>(encoding);
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }
            return default(T);
        }
        public static T Deserialize<T>(this Encoding encoding, string data)
        {
            return Deserialize<T>(encoding, null, data);
        }
    }
}
