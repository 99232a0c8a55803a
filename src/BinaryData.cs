using System;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

using ValroVex.Security;

namespace ValroVex
{
    /// <summary>Dati binari gestiti per cast simmetrico implicito fra array e proprietà con serializzazione pronta all'uso</summary>
    public class BinaryData : IEnumerable<byte>
    {
        //--------- COSTRUZIONE
        // new(byte[])
        public BinaryData(byte[] data = null)
        {
            Set(data);
        }
        // new(Base64 data)
        public BinaryData(string base64data)
        {
            Set(base64data);
        }

        //--------- CAST IMPLICITO
        // Cast a byte[]
        public static implicit operator byte[](BinaryData data)
        {
            // A null wrapper becomes a null array, not an empty one.
            return data != null ? data.m_data : null;
        }
        // Cast da byte[]
        public static implicit operator BinaryData(byte[] data)
        {
            // A null array becomes an empty buffer, since Set replaces null.
            return new BinaryData(data);
        }

        //--------- VARIANTI SET
        // Imposta i dati da serializzare
        private byte[] m_data;
        /// <summary>
        /// The buffer is never null after construction, so Length and the other members need no
        /// null check. The array is held by reference, not copied.
        /// </summary>
        public BinaryData Set(byte[] data = null)
        {
            m_data = data ?? new byte[0];
            return this;
        }
        // Imposta i dati da una stringa Base64 (buffer vuoto se non valido)
        public BinaryData Set(string base64data)
        {
            // Blank, null or malformed Base64 leaves an empty buffer instead of throwing.
            try
            {
                base64data = base64data.ValidTrimmedString(null);
                if (base64data != null)
                {
                    return Set(Convert.FromBase64String(base64data));
                }
            }
            catch
            {
                // Operazione indefinita
            }
            return Set((byte[])null);
        }
        // Aggiunge ulteriori dati allo stream
        public BinaryData Append(params byte[] data)
        {
            // Verifica dati in ingresso
            if (data == null || data.Length == 0)
            {
                return this;
            }
            // Accoda i dati passati e aggiorna il buffer corrente
            int length = m_data.Length;
            // Each append allocates a new array of the combined size, so repeated appends copy
            // everything each time.
            byte[] newData = new byte[length + data.Length];
            if (length > 0)
            {
                m_data.CopyTo(newData, 0);
            }
            data.CopyTo(newData, length);
            m_data = newData;
            // Ritorna l'oggetto corrente
            return this;
        }

        //--------- VARIANTI ARRAY BYTE[]
        // Dimensione
        public int Length { get { return m_data.Length; } }
        // Rimuove i dati
        public void Clear()
        {
            Set();
        }
        // Valore di ciascun elemento per indice
        public byte this[int index]
        {
            get { return m_data[index]; }
            set { m_data[index] = value; }
        }
        // Ritorna un array di byte
        public byte[] ToArray()
        {
            // The internal array itself is returned; changes to it change this object.
            return m_data;
        }

        //--------- VARIANTI BASE64
        // Ritorna tutti i dati sotto forma di stringa Base64 (o null se risultato non valido)
        public string ToBase64(bool linebreaks = false)
        {
            try
            {
                // With linebreaks the output is split every 76 characters as Convert does.
                return Convert.ToBase64String(m_data, linebreaks ? Base64FormattingOptions.InsertLineBreaks : Base64FormattingOptions.None);
            }
            catch
            {
                // Operazione indefinita
            }
            return null;
        }

        //--------- VARIANTI STRINGHE ENCODING
        // Ritorna i dati secondo una codifica di testo specifica
        public string ToString(Encoding encoding)
        {
            // A null encoding means UTF8; decoding failures give an empty string.
            return (encoding ?? Encoding.UTF8).GetStringSafe(m_data);
        }
        // Ritorna i dati secondo la codifica di testo UTF8
        public override string ToString()
        {
            return ToString(null);
        }

        //--------- SERIALIZE
        // Ritorna parte dei dati
        public byte[] GetBytes(int index, int count = 1)
        {
            // Elabora l'indice corretto
            if (index < 0)
            {
                // A negative index is clamped to 0.
                index = 0;
            }
            // Limita la dimensione alla lunghezza
            if (count > 0)
            {
                int length = m_data.Length;
                // Count is trimmed to what remains after index, e.g. length 10, index 8, count 5
                // gives 2 bytes; an index past the end gives a negative count, clamped to 0 below.
                if (index + count > length)
                {
                    count = length - index;
                }
            }
            // Zero or negative count returns an empty array.
            if (count < 0)
            {
                count = 0;
            }
            // Ritorna i dati
            byte[] bytes = new byte[count];
            if (count > 0)
            {
                Buffer.BlockCopy(m_data, index, bytes, 0, count);
            }
            return bytes;
        }
        // Ritorna i dati secondo una enumerazione di byte
        public IEnumerator<byte> GetEnumerator()
        {
            foreach (var item in m_data)
            {
                yield return item;
            }
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        //--------- SERIALIZE
        // Ritorna una serializzazione stringa
        public static string Format(BinaryData data, string format = "x02", int split = 0)
        {
            return data != null ? data.Format(format, split) : "";
        }
        // Ritorna una serializzazione stringa
        public string Format(string format = "x02", int split = 0)
        {
            // Scrive
            try
            {
                string value = "";
                for (int x = 0; x < m_data.Length; x++)
                {
                    // Split inserts a space before every group of split bytes, e.g. split 2 gives
                    // "0a1b 2c3d".
                    if (split > 0 && x > 0 && x % split == 0)
                    {
                        value += " ";
                    }
                    // Each byte uses the given numeric format; an invalid format string is caught
                    // and the whole result becomes empty.
                    value += m_data[x].ToString(format);
                }
                return value;
            }
            catch
            {
                return "";
            }
        }
        // Ritorna dati serializzati XML
        public static BinaryData Serialize<T>(IEncryptor encryptor, T data, Encoding encoding = null)
        {
            // Escape immediata
            if (data == null)
            {
                return null;
            }
            // Serializza il valore
            try
            {
                // Faults inside this block are raised as warnings and then handled by the catch,
                // so callers only see null on failure.
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    using (var stream = new MemoryStream())
                    {
                        using (var writer = new StreamWriter(stream, encoding ?? Encoding.UTF8))
                        {
                            writer.Serialize(data);
                            writer.Flush();
                            // The writer is flushed first so the stream holds all serialized text
                            // before ToArray.
                            stream.Position = 0;
                            BinaryData value = stream.ToArray();
                            // With an encryptor the returned buffer holds the encrypted form, not
                            // the plain XML.
                            return encryptor != null ? encryptor.Encrypt(value) : value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }
            return null;
        }
        public static BinaryData Serialize<T>(T data, Encoding encoding = null)
        {
            return Serialize(null, data, encoding);
        }
        // Deserializza
        public T Deserialize<T>(IEncryptor encryptor, Encoding encoding = null)
        {
            // Deserializza l'oggetto
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    // Verifica dati in ingresso
                    if (Length == 0)
                    {
                        // An empty buffer deserializes to the type default without calling the
                        // encryptor.
                        return default(T);
                    }
                    // Estrae i dati dalla stringa
                    BinaryData bytes = encryptor != null ? encryptor.Decrypt(this) : this;
                    // A null result from Decrypt on non-empty data is reported as a mismatch
                    // rather than silently giving a default.
                    if (bytes == null)
                    {
                        if (Length > 0)
                        {
                            throw new System.Security.Cryptography.CryptographicException("La crittografia dei dati non corrisponde");
                        }
                        return default(T);
                    }
                    // Deserializza il valore
                    using (var stream = new MemoryStream(bytes))
                    {
                        using (var reader = new StreamReader(stream, encoding ?? Encoding.UTF8))
                        {
                            return reader.Deserialize<T>();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
            }
            // Any failure, including the mismatch above, ends in the type default.
            return default(T);
        }
        public T Deserialize<T>(Encoding encoding = null)
        {
            return Deserialize<T>(null, encoding);
        }
    }
}
