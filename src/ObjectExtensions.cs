using System;
using System.Drawing;
using System.Globalization;
using System.IO.Compression;
using System.Runtime.InteropServices;

namespace ValroVex {
    /// <summary>
    /// <b>Implementa metodi di estensione per la classe <see cref="Object"/>.</b>
    /// </summary>
    /// <remarks>1.0</remarks>
    static class ObjectExtensions {

        /// <summary>
        /// With fail true, errors are rethrown; with fail false, any error returns null. The
        /// original value is attached to the exception data either way.
        /// </summary>
        private static object InternalConvertByType(bool fail, object value, Type type, IFormatProvider provider = null)
            {
            object originalValue = value;

            try {
                Any source;

                // An Any is unwrapped to its inner value, and its format provider is used unless
                // the caller gave one.
                if (value is Any) {
                    source = (Any)value;
                    if (provider == null)
                        provider = source.FormatProvider;
                    value = source.Value;
                    }
                // Conversion to Any happens before the null check, so a null value still yields an
                // Any instance.
                if (type == typeof(Any))
                    return new Any(value, provider);
                if (value == null || type == null)
                    return null;

                var t = value.GetType();
                // When no conversion is needed, the same instance is returned, not a copy.
                if (type == t || type == typeof(object) || type.IsAssignableFrom(t))
                    return value;
                if (value.Equals(DBNull.Value))
                    return null;

                if (value is Color) {
                    Color color = (Color)value;
                    if (type == typeof(int))
                        return color.ToArgb();
                    if (type == typeof(String))
                        return color.ToString(ColorFormat.HexAuto, provider);
                    }

                // Most target types are reached through the provider-formatted text of the value.
                var valueText = Convert.ToString(value, provider);

                if (type == typeof(String))
                    return valueText;
                // The text is passed untrimmed to String and PathItem; every later target sees
                // trimmed text.
                if (type == typeof(ValroVex.OS.PathItem))
                    return new OS.PathItem(valueText);

                valueText = valueText.Trim();
                // Blank text converts to null for every remaining type, including value types.
                if (valueText.Length == 0)
                    return null;
                if (type == typeof(Color)) {
                    var color = ColorExtensions.TryParse(valueText, provider);
                    return
                        color.IsEmpty ?
                        null :
                        (object)color;
                    }

                if (type == typeof(DateTime))
                    return fail ? (object)DateTime.Parse(valueText, provider) : DateTime.TryParse(valueText, provider, DateTimeStyles.None, out var dtValue) ? (object)dtValue : null;
                if (type == typeof(TimeSpan))
                    return fail ? (object)TimeSpan.Parse(valueText, provider) : TimeSpan.TryParse(valueText, provider, out var tsValue) ? (object)tsValue : null;
                // Enum names are parsed case-insensitively. Enum.Parse also accepts numeric text
                // and throws on failure even when fail is false; the catch then returns null.
                if (type.IsEnum)
                    return Enum.Parse(type, valueText, true);
                if (type == typeof(Type))
                    return Type.GetType(valueText);
                if (type == typeof(Guid))
                    return fail ? (object)new Guid(valueText) : Guid.TryParse(valueText, out var guid) ? (object)guid : null;
                // Numeric text is turned into a double first, so "0" converts to false and any
                // other number to true through ChangeType.
                if (type == typeof(Boolean)) {
                    if (Double.TryParse(valueText, out var result))
                        value = result;
                    }

                return Convert.ChangeType(value, type, provider);
                }

            catch (Exception ex) {
                ex.AddDataValues(originalValue.ToAny(provider));
                if (fail)
                    throw;
                return null;
                }
            }

        /// <summary>
        /// <b>Converte una instanza in un tipo specificato o estratto da una istanza di riferimento.</b>
        /// <para>
        /// * La conversione in una valore nullable è possibile soltanto per assegnazione diretta con tipo
        /// esplicito nella dichiarazione o per conversione di nome del tipo.
        /// Questo metodo di estensione genera eccezioni in caso di errore della conversione.
        /// </para>
        /// </summary>
        /// <param name="value">Instanza di partenza.</param>
        /// <param name="type">Tipo di destinazione.</param>
        /// <param name="provider">Proprietà di formattazione o <see langword="null"/> (anche per <see cref="Any"/>).</param>
        /// <returns>
        /// Se l'istanza è uguale o derivata dal tipo di destinazione, viene restituita l'istanza di partenza.
        /// <para>Per conversione in <see cref="Any"/>, viene restituita una nuova instanza del tipo.</para>
        /// </returns>
        public static object ConvertByType(this object value, Type type, IFormatProvider provider = null)
            { return InternalConvertByType(true, value, type, provider); }

        /// <summary>
        /// <b>Converte una instanza in un tipo specificato o estratto da una istanza di riferimento.</b>
        /// <para>
        /// * La conversione in una valore nullable è possibile soltanto per assegnazione diretta con tipo
        /// esplicito nella dichiarazione o per conversione di nome del tipo.
        /// Questo metodo di estensione non genera eccezioni in caso di errore della conversione.
        /// </para>
        /// </summary>
        /// <param name="value">Instanza di partenza.</param>
        /// <param name="type">Tipo di destinazione.</param>
        /// <param name="provider">Proprietà di formattazione o <see langword="null"/> (anche per <see cref="Any"/>).</param>
        /// <returns>
        /// Se l'istanza è uguale o derivata dal tipo di destinazione, viene restituita l'istanza di partenza.
        /// <para>Per conversione in <see cref="Any"/>, viene restituita una nuova instanza del tipo.</para>
        /// <para>Se la conversione non è possibile, viene restituito <see langword="null"/>.</para>
        /// </returns>
        public static object TryConvertByType(this object value, Type type, IFormatProvider provider = null)
            { return InternalConvertByType(false, value, type, provider); }

        /// <summary>
        /// <b>Converte al tipo di enumerazione o delega un valore nullable all'assegnazione diretta.</b>
        /// <para>
        /// * La conversione in una valore nullable è possibile soltanto per assegnazione diretta con tipo
        /// esplicito nella dichiarazione o per conversione ad un tipo definito da metodi diversi
        /// dall'utilizzo di questo metodo di estensione.
        /// Questo metodo di estensione non genera eccezioni in caso di errore della conversione.
        /// </para>
        /// </summary>
        /// <typeparam name="T">Tipo di destinazione.</typeparam>
        /// <param name="value">Instanza di partenza.</param>
        /// <param name="defValue">Valore predefinito o <see langword="null"/>. Il tipo viene estratto da <typeparamref name="T"/>.</param>
        /// <returns>
        /// Se l'istanza è uguale o derivata dal tipo T, viene restituita l'istanza di partenza.
        /// <para>Per conversione in <see cref="Any"/>, viene restituita una nuova instanza del tipo.</para>
        /// <para>Se la conversione non è possibile, viene restituito <paramref name="defValue"/>.</para>
        /// </returns>
        public static T To<T>(this object value, T defValue = default)
            {
            // The runtime type of defValue wins over T, so a boxed subtype passed as default sets
            // the target type. A null default falls back to T.
            var type = (defValue != null) ? defValue.GetType() : null;
            if (type == null)
                type = typeof(T);

            // A failed conversion and a null result both give back defValue.
            return (T)(InternalConvertByType(false, value, type) ?? defValue);
            }

        /// <summary>
        /// <b>Estrae i dati di un valore generico preservando il formato del dato.</b>
        /// <para>Può avvenire se la base originale viene specificata nell'istruzione di assegnazione.</para>
        /// </summary>
        /// <param name="value">Valore generico.</param>
        /// <param name="provider">Opzioni di formattazione opzionali.</param>
        /// <returns>
        /// Se l'instanza di <paramref name="value"/> è già definita di tipo <see cref="Any"/> ed il parametro
        /// <paramref name="provider"/> è <see langword="null"/>, l'instanza originaria viene resituita senza modifiche.
        /// In tutti gli altri casi viene creata una nuova instanza di <see cref="Any"/>.
        /// </returns>
        public static Any ToAny(this object value, IFormatProvider provider = null)
            {
            // A fresh Any is built whenever a provider is supplied, even if the value is already
            // an Any, so the new provider takes effect.
            if (! (value is Any) || (provider != null))
                return new Any(value, provider);
            else
                return (Any)value;
            }

        /// <summary>
        /// <b>Estrae i dati di un valore generico preservando il formato del dato.</b>
        /// <para>Può avvenire se la base originale viene specificata nell'istruzione di assegnazione.</para>
        /// </summary>
        /// <param name="value">Valore generico.</param>
        /// <param name="culture">Opzioni predefinite di formattazione.</param>
        /// <returns>
        /// Se l'instanza di <paramref name="value"/> è già definita di tipo <see cref="Any"/>, viene restituita
        /// l'instanza originaria senza modifiche.
        /// In tutti gli altri casi viene creata una nuova instanza di <see cref="Any"/>.
        /// </returns>
        public static Any ToAny(this object value, AnyCulture culture)
            { return ToAny(value, Any.GetProvider(culture)); }

        /// <summary>
        /// <b>Esegue il metodo <see cref="IDisposable.Dispose"/> se l'instanza è valida.</b>
        /// </summary>
        /// <param name="obj">Oggetto istanza di riferimento.</param>
        public static void DisposeIfValid(this object obj)
            {
            // Exceptions thrown by Dispose are routed to CatchAndDebug and never reach the caller.
            IDisposable disposable = (obj as IDisposable);
            if (disposable != null) {
                try {
                    disposable.Dispose();
                    }
                catch (Exception ex) {
                    ex.CatchAndDebug();
                    }
                }
            }

        /// <summary>
        /// <b>Esegue il metodo <see cref="Marshal.ReleaseComObject"/> se l'instanza è valida.</b>
        /// </summary>
        /// <param name="obj">Oggetto COM.</param>
        public static void ReleaseCOMIfValid(this object obj)
            {
            if (obj != null) {
                try {
                    // ReleaseComObject decrements the reference count of the runtime callable
                    // wrapper, so the COM object is released when it reaches zero.
                    Marshal.ReleaseComObject(obj);
                    }
                catch (Exception ex) {
                    ex.CatchAndDebug();
                    }
                }
            }

        public static bool Is(this object obj)
            { return (obj != null); }

        public static bool Not(this object obj)
            { return (obj == null); }

        public static bool IsNull(this object obj)
            { return (obj == null); }

        public static bool IsEmpty(this Guid guid)
            { return (guid == Guid.Empty); }
        }
    }
