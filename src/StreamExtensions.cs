using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web.Security;
using System.Xml.Serialization;

namespace ValroVex {
    /// <summary>
    /// <b>Implementa metodi di estensione per la classe <see cref="Stream"/>.</b>
    /// </summary>
    /// <remarks>1.0</remarks>
    static class StreamExtensions {

        public static void StreamNullException(this Stream stream, string paramName = "stream")
            { if (stream == null) throw new ArgumentNullException(paramName, "Stream non specificato"); }

        /// <summary>
        /// Any failure, including a null stream, returns Any.Null instead of throwing.
        /// </summary>
        private static Any InternalReadValue(Stream stream, Boolean line, Encoding encoding)
            {
            if (stream == null)
                return Any.Null;

            try {
                // The reader is not disposed, because disposing would also close the caller's
                // stream.
                var tr = new StreamReader(stream, encoding ?? Encoding.UTF8);
                var text = line ? tr.ReadLine() : tr.ReadToEnd();
                // The reader reads ahead of the line, so a seekable stream is set back to the byte
                // after it, where the bytes of the text left unread begin.
                if (line && stream.CanSeek)
                    stream.Position = stream.Length - tr.CurrentEncoding.GetByteCount(tr.ReadToEnd());

                // Text is decrypted first and then normalised to invariant form, the reverse of
                // the write order.
                return
                    text
                       .ToAny()
                       .Decrypt()
                       .ToInvariant();
                }
            catch {
                return Any.Null;
                }
            }

        /// <summary>
        /// <b>Estrae l'intero contenuto di dati da uno stream.</b>
        /// <para>Utilizza il metodo <see cref="Decrypt"/> sul contenuto letto.</para>
        /// </summary>
        /// <param name="stream">Stream di origine.</param>
        /// <param name="encoding">Codifica dei dati, se <see langword="null"/> è utilizzato <see cref="UTF8Encoding"/>.</param>
        /// <returns>Risultato.</returns>
        public static Any ReadValue(this Stream stream, Encoding encoding = null)
            { return InternalReadValue(stream, false, encoding); }

        /// <summary>
        /// <b>Estrae l'intero contenuto di dati da uno stream.</b>
        /// <para>Utilizza il metodo <see cref="ValroVex.ObjectExtensions.To"/> di conversione alla fine del processo.</para>
        /// <para>Utilizza il metodo <see cref="Decrypt"/> sul contenuto letto.</para>
        /// </summary>
        /// <typeparam name="T">Tipo dei dati.</typeparam>
        /// <param name="stream">Stream di origine.</param>
        /// <param name="defValue">Valore predefinito, utilizzato per specificare il tipo di dati da ottenere.</param>
        /// <param name="encoding">Codifica dei dati, se <see langword="null"/> è utilizzato <see cref="UTF8Encoding"/>.</param>
        /// <returns>Risultato.</returns>
        public static T ReadValue<T>(this Stream stream, T defValue, Encoding encoding = null)
            { return InternalReadValue(stream, false, encoding).To<T>(defValue); }

        /// <summary>
        /// <b>Estrae dati dalla prima linea uno stream.</b>
        /// <para>Utilizza il metodo <see cref="Decrypt"/> sul contenuto letto.</para>
        /// </summary>
        /// <param name="stream">Stream di origine.</param>
        /// <param name="encoding">Codifica dei dati, se <see langword="null"/> è utilizzato <see cref="UTF8Encoding"/>.</param>
        /// <returns>Risultato.</returns>
        public static Any ReadValueLine(this Stream stream, Encoding encoding = null)
            { return InternalReadValue(stream, true, encoding); }

        /// <summary>
        /// <b>Estrae dati dalla prima linea uno stream.</b>
        /// <para>Utilizza il metodo <see cref="ValroVex.ObjectExtensions.To"/> di conversione alla fine del processo.</para>
        /// <para>Utilizza il metodo <see cref="Decrypt"/> sul contenuto letto.</para>
        /// </summary>
        /// <typeparam name="T">Tipo dei dati.</typeparam>
        /// <param name="stream">Stream di origine.</param>
        /// <param name="defValue">Valore predefinito, utilizzato per specificare il tipo di dati da ottenere.</param>
        /// <param name="encoding">Codifica dei dati, se <see langword="null"/> è utilizzato <see cref="UTF8Encoding"/>.</param>
        /// <returns>Risultato.</returns>
        public static T ReadValueLine<T>(this Stream stream, T defValue, Encoding encoding = null)
            { return InternalReadValue(stream, true, encoding).To<T>(defValue); }

        /// <summary>
        /// The value is made invariant before encryption, so ReadValue's Decrypt followed by
        /// ToInvariant restores it.
        /// </summary>
        private static Boolean InternalWriteValue(Stream stream, Boolean line, Any value, Encoding encoding, DataEncrypt encryption)
            {
            try {
                // Faults inside this scope are thrown at warning level and then reported by the
                // catch, which returns false.
                using (Fault.ActionThrow(SeverityLevel.Warning)) {
                    stream.StreamNullException();

                    // The writer is flushed but not disposed, so the stream stays open for the
                    // caller.
                    var sw = new StreamWriter(stream, encoding ?? Encoding.UTF8);

                    var text = (String)value.ToInvariant().Encrypt(encryption);

                    (line ? (Action<String>)sw.WriteLine : sw.Write)(text);
                    // Without Flush the buffered text would never reach the stream, because the
                    // writer is dropped.
                    sw.Flush();

                    return true;
                    }
                }
            catch (Exception ex) {
                Fault.Catch(ex);
                return false;
                }
            }

        /// <summary>
        /// <b>Scrive sullo stream il dato specificato.</b>
        /// </summary>
        /// <param name="stream">Stream di destinazione.</param>
        /// <param name="value">Dato da scrivere.</param>
        /// <param name="encoding">Codifica dei dati, se <see langword="null"/> è utilizzato <see cref="UTF8Encoding"/>.</param>
        /// <param name="encryption">Metodo di codifica (vedere <see cref="ValroVex.DataEncrypt"/>).</param>
        /// <returns>
        /// <see langword="true"/> se l'operazione è riuscita, in caso contrario <see langword="false"/>.
        /// </returns>
        public static Boolean WriteValue(this Stream stream, Any value, Encoding encoding = null, DataEncrypt encryption = DataEncrypt.None)
            { return InternalWriteValue(stream, false, value, encoding, encryption); }

        /// <summary>
        /// <b>Scrive sullo stream il dato specificato.</b>
        /// </summary>
        /// <param name="stream">Stream di destinazione.</param>
        /// <param name="value">Dato da scrivere.</param>
        /// <param name="encryption">Metodo di codifica (vedere <see cref="ValroVex.DataEncrypt"/>).</param>
        /// <returns>
        /// <see langword="true"/> se l'operazione è riuscita, in caso contrario <see langword="false"/>.
        /// </returns>
        public static Boolean WriteValue(this Stream stream, Any value, DataEncrypt encryption)
            { return InternalWriteValue(stream, false, value, null, encryption); }

        /// <summary>
        /// <b>Scrive sulla prima riga de lo stream il dato specificato.</b>
        /// </summary>
        /// <param name="stream">Stream di destinazione.</param>
        /// <param name="value">Dato da scrivere.</param>
        /// <param name="encoding">Codifica dei dati, se <see langword="null"/> è utilizzato <see cref="UTF8Encoding"/>.</param>
        /// <param name="encryption">Metodo di codifica (vedere <see cref="ValroVex.DataEncrypt"/>).</param>
        /// <returns>
        /// <see langword="true"/> se l'operazione è riuscita, in caso contrario <see langword="false"/>.
        /// </returns>
        public static Boolean WriteValueLine(this Stream stream, Any value, Encoding encoding = null, DataEncrypt encryption = DataEncrypt.None)
            { return InternalWriteValue(stream, true, value, encoding, encryption); }

        /// <summary>
        /// <b>Scrive sulla prima riga de lo stream il dato specificato.</b>
        /// </summary>
        /// <param name="stream">Stream di destinazione.</param>
        /// <param name="value">Dato da scrivere.</param>
        /// <param name="encryption">Metodo di codifica (vedere <see cref="ValroVex.DataEncrypt"/>).</param>
        /// <returns>
        /// <see langword="true"/> se l'operazione è riuscita, in caso contrario <see langword="false"/>.
        /// </returns>
        public static Boolean WriteValueLine(this Stream stream, Any value, DataEncrypt encryption)
            { return InternalWriteValue(stream, true, value, null, encryption); }

        /// <summary>
        /// Null data returns false without writing anything. The target must be a Stream or a
        /// TextWriter; any other object throws and results in false.
        /// </summary>
        private static Boolean InternalSerialize<T>(Object target, T data, XmlSerializerNamespaces ns)
            {
            if (data == null)
                return false;

            try {
                var style = XmlStyleAttribute.GetStyleOf<T>();

                #region "Local methods"
                System.Xml.XmlWriter _CreateWriter() {
                    switch (target) {
                        case Stream _stream: return System.Xml.XmlWriter.Create(_stream, style.Settings);
                        case TextWriter _writer: return System.Xml.XmlWriter.Create(_writer, style.Settings);
                        default: throw new ArgumentException("Destinazione non specificata");
                        }
                    }
                #endregion

                using (var writer = _CreateWriter()) {
                    // Explicit namespaces take priority over those from the style declared for T.
                    Any.Serializer<T>(data).Serialize(writer, data, ns ?? style.Namespaces);
                    }

                return true;
                }
            catch (Exception ex) {
                Fault.Catch(ex);
                return false;
                }
            }

        /// <summary>
        /// <b>Serializza un oggetto di un tipo specificato in uno stream.</b>
        /// <para>
        /// * Per effettuare la serializzazione tutte le proprietà del tipo <typeparamref name="T"/> devono avere un metodo
        /// <em>get</em> ed un metodo <em>set</em>.
        /// </para>
        /// </summary>
        /// <typeparam name="T">Tipo di oggetto da serializzare.</typeparam>
        /// <param name="stream">Stream di destinazione.</param>
        /// <param name="data">Instanza da serializzare.</param>
        /// <param name="ns">Namespace di serializzazione o <see langword="null"/> (utilizza lo stile Xml di <typeparamref name="T"/>).</param>
        public static Boolean Serialize<T>(this Stream stream, T data, XmlSerializerNamespaces ns = null)
            { return InternalSerialize(stream, data, ns); }

        /// <summary>
        /// <b>Serializza un oggetto di un tipo specificato in uno stream.</b>
        /// <para>
        /// * Per effettuare la serializzazione tutte le proprietà del tipo <typeparamref name="T"/> devono avere un metodo
        /// <em>get</em> ed un metodo <em>set</em>.
        /// </para>
        /// </summary>
        /// <typeparam name="T">Tipo di oggetto da serializzare.</typeparam>
        /// <param name="tw">Stream di destinazione.</param>
        /// <param name="data">Instanza da serializzare.</param>
        /// <param name="ns">Namespace di serializzazione o <see langword="null"/> (utilizza lo stile Xml di <typeparamref name="T"/>).</param>
        public static Boolean Serialize<T>(this TextWriter tw, T data, XmlSerializerNamespaces ns = null)
            { return InternalSerialize(tw, data, ns); }

        /// <summary>
        /// Every deserialization error is wrapped so callers see a single exception type, with the
        /// original as the inner exception.
        /// </summary>
        private static Exception DeserializeException(Exception ex)
            { return new SerializationException("Il formato dei dati non corrisponde", ex); }

        /// <summary>
        /// <b>Deserializza un oggetto di un tipo specificato in uno stream.</b>
        /// <para>
        /// * Per effettuare la serializzazione tutte le proprietà del tipo <typeparamref name="T"/> devono avere un metodo
        /// <em>get</em> ed un metodo <em>set</em>.
        /// </para>
        /// </summary>
        /// <typeparam name="T">Tipo di oggetto da serializzare.</typeparam>
        /// <param name="stream">Stream di destinazione.</param>
        public static T Deserialize<T>(this Stream stream)
            {
            try {
                stream.StreamNullException();

                var data = default(T);

                // default(T) is passed only to select the serializer for T; for reference types it
                // is null.
                return (T)Any.Serializer<T>(data).Deserialize(stream);
                }

            catch (Exception ex) {
                Fault.Catch(DeserializeException(ex));
                return default(T);
                }
            }

        /// <summary>
        /// <b>Deserializza un oggetto di un tipo specificato in uno stream.</b>
        /// <para>
        /// * Per effettuare la serializzazione tutte le proprietà del tipo <typeparamref name="T"/> devono avere un metodo
        /// <em>get</em> ed un metodo <em>set</em>.
        /// </para>
        /// </summary>
        /// <typeparam name="T">Tipo di oggetto da serializzare.</typeparam>
        /// <param name="tr">Stream di destinazione.</param>
        public static T Deserialize<T>(this TextReader tr)
            {
            try {
                if (tr == null)
                    throw new ArgumentException("TextReader non specificato");

                var data = default(T);

                return (T)Any.Serializer<T>(data).Deserialize(tr);
                }

            catch (Exception ex) {
                Fault.Catch(DeserializeException(ex));
                return default(T);
                }
            }

        /// <summary>
        /// <b>Estrae la lunghezza corrente dello stream.</b>
        /// <para>Se la proprietà <see cref="Stream.Length"/> innesca un'eccezione, viene restituito zero.</para>
        /// </summary>
        /// <param name="stream">Stream di origine o <see langword="null"/>.</param>
        /// <returns>
        /// Valore della proprietà <see cref="Stream.Length"/> o zero (per una eccezione innescata dalla proprietà o se l'instanza è <see langword="null"/>).
        /// </returns>
        public static Int64 GetSafeLength(this Stream stream)
            {
            // A null stream and a stream that cannot report its length both give zero, for example
            // a non-seekable network stream.
            if (stream == null)
                return 0;

            try {
                return stream.Length;
                }
            catch {
                return 0;
                }
            }

        /// <summary>
        /// <b>Scrive nello stream un array di byte.</b>
        /// </summary>
        /// <param name="stream">Stream di destinazione.</param>
        /// <param name="bytes">Array di byte.</param>
        /// <returns>
        /// <see langword="true"/> per un'elaborazione corretta, in caso contrario (ed innesco interno di un'eccezione) <see langword="false"/>.
        /// </returns>
        public static Boolean WriteBytes(this Stream stream, Byte[] bytes)
            {
            try {
                using (Fault.ActionThrow(SeverityLevel.Warning)) {
                    stream.StreamNullException();
                    // A null bytes array throws inside the fault scope and makes the method return
                    // false.
                    stream.Write(bytes, 0, bytes.Length);
                    return true;
                    }
                }
            catch (Exception ex) {
                Fault.Catch(ex);
                return false;
                }
            }

        /// <summary>
        /// <b>Ottiene un array di byte dallo stream.</b>
        /// </summary>
        /// <param name="stream">Stream di origine.</param>
        /// <param name="count">Numero di byte da leggere o minore di zero (da posizione corrente sino alla fine.</param>
        /// <param name="exact"><see langword="true"/> specifica la lettura di esattamente <paramref name="count"/> byte, in caso
        /// di esito diverso viene innescata una eccezione, in caso contrario la quantità letta è quella disponibile.</param>
        /// <returns>
        /// Array con i byte letti (può avere una lunghezza inferiore a <paramref name="count"/>), per <paramref name="count"/> negativo
        /// il risultato ha una lunghezza uguale ai byte disponibili.
        /// In caso di insuccesso, il risultato è <see langword="null"/> (attenzione ad un <paramref name="count"/> uguale zero).
        /// </returns>
        public static Byte[] ReadBytes(this Stream stream, Int32 count = -1, Boolean exact = true)
            {
            try {
                using (Fault.ActionThrow(SeverityLevel.Warning)) {
                    stream.StreamNullException();

                    // A negative count means the rest of the stream, and exact is forced on. This
                    // needs a seekable stream, because Length and Position are read.
                    if (count < 0) {
                        Int64 all = stream.Length - stream.Position;
                        // A byte array is limited to Int32.MaxValue elements, so a longer
                        // remainder cannot be read in one call.
                        if (all > Int32.MaxValue)
                            throw new OverflowException("Impossibile leggere tutti i byte rimanenti in una sola operazione");
                        count = (Int32)all;
                        exact = true;
                        }

                    var data = new Byte[count];
                    // Count zero returns an empty array, which is different from the null returned
                    // on failure.
                    if (count == 0)
                        return data;
                    else {
                        // Only one Read call is made; a stream that returns fewer bytes per call
                        // than requested fails in exact mode even if more data follows.
                        var actual = stream.Read(data, 0, count);
                        if (exact) {
                            if (actual != count)
                                throw new InvalidDataException("Byte insufficenti");
                            }
                        else
                            return (new BinaryData(data).GetBytes(0, actual));
                        return data;
                        }
                    }
                }

            catch (Exception ex) {
                Fault.Catch(ex);
                return null;
                }
            }

        /// <summary>
        /// <b>Effettua una serie di letture dallo stream.</b>
        /// </summary>
        /// <param name="stream">Stream di destinazione.</param>
        /// <param name="action">Azione da eseguire per ogni blocco di dati letto.
        /// <para>
        /// Il parametro primo parametro è dato dal buffer di dati.
        /// <para>Il secondo parametro è dato dal numero di elementi validi nel buffer.</para>
        /// </para>
        /// </param>
        /// <param name="length">Lunghezza prevista di estrazione o zero (la posizione corrente sino alla fine dello stream).</param>
        /// <param name="bufferSize">Dimensione del buffer di lettura o zero o negativo per 512 KiB.</param>
        /// <returns><see langword="true"/> se l'elaborazione è completata, in caso contrario <see langword="false"/>.</returns>
        public static Boolean BufferedAction(this Stream stream, Action<Byte[], Int32> action, Int64 length = 0, Int32 bufferSize = -1)
            {
            try {
                stream.StreamNullException();

                if (action == null)
                    throw new ArgumentNullException("action", "Azione non specificata");

                using (Fault.ActionThrow(SeverityLevel.Warning)) {
                    using (var task = new Threading.TaskControl("Elaborazione stream")) {

                        // Length only sets the progress total. Reading always continues to the end
                        // of the stream and is not limited to length.
                        if (length <= 0)
                            length = stream.GetSafeLength();
                        task.Begin(length, ValueUnits.IECBytes);
                        // A zero or negative buffer size becomes 512 KiB, that is 524288 bytes.
                        if (bufferSize <= 0)
                            bufferSize = 512 * 1024;
                        var buffer = new Byte[bufferSize];

                        Int64 position = 0;
                        Int32 read;
                        while ((read = stream.Read(buffer, 0, bufferSize)) > 0) {
                            // The action receives the same buffer on every call, so only the first
                            // read bytes are valid and the contents must be copied before the next
                            // read.
                            action(buffer, read);
                            // A false return from the progress task means the user cancelled; the
                            // exception makes the method return false.
                            if (! task.Update(position += read)) {
                                throw new OperationCanceledException("Elaborazione interrotta");
                                }
                            }

                        return true;
                        }
                    }
                }

            catch (Exception ex) {
                Fault.Catch(ex);
                return false;
                }
            }

        /// <summary>
        /// <b>Effettua una serie di letture dallo stream.</b>
        /// </summary>
        /// <param name="stream">Stream di origine.</param>
        /// <param name="destination">Stream di destinazione.</param>
        /// <param name="length">Lunghezza prevista di estrazione o zero (la posizione corrente sino alla fine dello stream)
        /// dello stream di origine.</param>
        /// <param name="bufferSize">Dimensione del buffer di lettura o zero o negativo per 512 KiB.</param>
        /// <returns><see langword="true"/> se l'elaborazione è completata, in caso contrario <see langword="false"/>.</returns>
        public static Boolean BufferedCopyTo(this Stream stream, Stream destination, Int64 length = 0, Int32 bufferSize = -1)
            {
            try {
                // Only the destination is checked here; a null source stream is rejected inside
                // BufferedAction.
                destination.StreamNullException("destination");

                using (Fault.ActionThrow(SeverityLevel.Warning)) {
                    return stream.BufferedAction((_buffer, _read) => destination.Write(_buffer, 0, _read), length, bufferSize);
                    }
                }
            catch (Exception ex) {
                Fault.Catch(ex);
                return false;
                }
            }

        /// <summary>
        /// <b>Calcola l'hash di codice corrente (valore di controllo) dei dati di uno stream.</b>
        /// </summary>
        /// <param name="stream">Stream di origine.</param>
        /// <param name="type">Algoritmo di computazione o <see cref="HashAlgorithmType.None"/> per restituire un risultato vuoto.</param>
        /// <param name="length">Lunghezza prevista di estrazione o zero (la posizione corrente sino alla fine dello stream).</param>
        /// <param name="bufferSize">Dimensione del buffer di lettura o zero o negativo per 512 KiB.</param>
        /// <returns>
        /// Hash di codice dei dati.
        /// <para>In caso di insuccesso della lettura è restituito <see langword="null"/>.</para>
        /// </returns>
        public static BinaryData ComputeHash(this Stream stream, HashAlgorithmType type, Int64 length = 0, Int32 bufferSize = -1)
            {
            switch (type) {
                // None returns empty binary data without reading the stream.
                case HashAlgorithmType.None: return new BinaryData(default(Byte[]));
                }

            using (var ha = Any.NewHashAlgorithm(type)) {
                // A failed or cancelled read returns null, which is different from the empty
                // result given for None.
                if (! stream.BufferedAction((_buffer, _read) => ha.TransformBlock(_buffer, 0, _read, null, 0), length, bufferSize))
                    return null;
                // The final empty block is required before Hash becomes available.
                ha.TransformFinalBlock(new Byte[0], 0, 0);
                return (BinaryData)ha.Hash;
                }
            }
        }
    }
