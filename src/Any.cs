using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace ValroVex {
    /// <summary>
    /// <b>Opzioni predefinite di formattazione di <see cref="Any"/>.</b>
    /// </summary>
    public enum AnyCulture {
        /// <summary>Cultura corrente del thread.</summary>
        Current,
        /// <summary>Cultura invariante.</summary>
        Invariant,
        }

    /// <summary>
    /// <b>Modalità di confronto dei valori numerici di <see cref="Any.Compare"/>.</b>
    /// </summary>
    public enum AnyNumericCompare {
        /// <summary>
        /// Numbers of different types are ordered by type code first, then by value; an enum
        /// and its underlying type share the type code.
        /// </summary>
        Default,
        /// <summary>
        /// Numbers and enums are compared by value whatever their type, so 1, 1L, 1.0 and an enum
        /// member of value 1 are equal.
        /// </summary>
        ByValue,
        }

    /// <summary>
    /// <b>Valore generico con formato associato.</b>
    /// <para>
    /// Contiene qualsiasi valore (anche <see langword="null"/> o <see cref="DBNull"/>) e la
    /// proprietà di formattazione utilizzata nelle conversioni.
    /// </para>
    /// </summary>
    /// <remarks>1.0</remarks>
    [Serializable]
    public struct Any : IConvertible, IComparable, IEquatable<Any> {

        /// <summary>
        /// <b>Valore nullo.</b> Equivale a <c>default(Any)</c>.
        /// </summary>
        public static readonly Any Null = default(Any);

        /// <summary>
        /// <b>Codifica ISO-8859-1 (Latin-1).</b> Ogni byte corrisponde ad un carattere.
        /// </summary>
        public static readonly Encoding ISO_8859_1 = Encoding.GetEncoding(28591);

        // Base-62 digits: 0-9, then A-Z, then a-z. Radixes up to 36 read lower case letters as
        // upper case ones.
        private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

        private static readonly ConcurrentDictionary<Tuple<Type, string>, XmlSerializer> s_serializers =
            new ConcurrentDictionary<Tuple<Type, string>, XmlSerializer>();

        private static readonly ConcurrentDictionary<Type, Func<object, object, int>> s_typedCompares =
            new ConcurrentDictionary<Type, Func<object, object, int>>();

        private readonly object m_value;
        private readonly IFormatProvider m_provider;

        /// <summary>
        /// <b>Inizializza il valore.</b>
        /// </summary>
        /// <param name="value">Valore; se è già un <see cref="Any"/> ne viene estratto il contenuto.</param>
        /// <param name="provider">
        /// Proprietà di formattazione o <see langword="null"/> (cultura corrente, o quella del valore
        /// <see cref="Any"/> di origine).
        /// </param>
        public Any(object value, IFormatProvider provider = null)
            {
            // A nested Any is flattened, keeping its provider unless a new one is given.
            if (value is Any any) {
                m_value = any.m_value;
                m_provider = provider ?? any.m_provider;
                }
            else {
                m_value = value;
                m_provider = provider;
                }
            }

        #region Properties

        /// <summary>Valore contenuto.</summary>
        public object Value { get { return m_value; } }

        /// <summary>Proprietà di formattazione o <see langword="null"/> (cultura corrente).</summary>
        public IFormatProvider FormatProvider { get { return m_provider; } }

        /// <summary>Tipo del valore o <see langword="null"/>.</summary>
        public Type Type { get { return m_value?.GetType(); } }

        /// <summary>Codice del tipo del valore (<see cref="System.TypeCode.Empty"/> se nullo).</summary>
        public TypeCode TypeCode { get { return Convert.GetTypeCode(m_value); } }

        /// <summary>Indica se il valore è <see langword="null"/> (non <see cref="DBNull"/>).</summary>
        public bool IsNull { get { return m_value == null; } }

        /// <summary>Indica se il valore è <see langword="null"/> o <see cref="DBNull"/>.</summary>
        public bool IsDBNull { get { return m_value == null || m_value is DBNull; } }

        /// <summary>Indica se il valore è <see langword="null"/>, <see cref="DBNull"/> o una stringa vuota.</summary>
        public bool IsEmpty { get { return IsDBNull || (m_value is string str && str.Length == 0); } }

        /// <summary>Indica se il valore è una stringa.</summary>
        public bool IsString { get { return m_value is string; } }

        /// <summary>Indica se il valore è un numero (le enumerazioni sono escluse).</summary>
        public bool IsNumeric { get { return ! (m_value is Enum) && IsNumber(m_value); } }

        /// <summary>Indica se il valore è una enumerazione.</summary>
        public bool IsEnum { get { return m_value is Enum; } }

        /// <summary>Indica se il valore è un <see cref="Guid"/>.</summary>
        public bool IsGuid { get { return m_value is Guid; } }

        /// <summary>Valore da scrivere in un database: <see cref="DBNull.Value"/> se nullo.</summary>
        public object DBValue { get { return m_value ?? DBNull.Value; } }

        #endregion

        #region Conversions

        /// <summary>
        /// <b>Restituisce lo stesso valore con formattazione invariante.</b>
        /// </summary>
        public Any ToInvariant()
            { return new Any(m_value, CultureInfo.InvariantCulture); }

        /// <summary>
        /// <b>Restituisce il testo del valore, o una stringa vuota se nullo.</b>
        /// </summary>
        public override string ToString()
            { return ToString(""); }

        /// <summary>
        /// <b>Restituisce il testo del valore.</b>
        /// </summary>
        /// <param name="defValue">Testo restituito se il valore è nullo o <see cref="DBNull"/>.</param>
        public string ToString(string defValue)
            {
            // Conversion to string goes through ConvertByType, so Color gives its hex form and
            // DBNull gives null.
            return (string)ObjectExtensions.TryConvertByType(m_value, typeof(string), m_provider) ?? defValue;
            }

        /// <summary>
        /// <b>Formatta il valore con il formato specificato.</b>
        /// <para>I valori che non implementano <see cref="IFormattable"/> restituiscono il loro testo.</para>
        /// </summary>
        /// <param name="format">Stringa di formato.</param>
        public string Format(string format)
            {
            var formattable = m_value as IFormattable;
            return
                (formattable != null) ?
                formattable.ToString(format, m_provider) :
                ToString();
            }

        /// <summary>
        /// <b>Converte il valore al tipo di <paramref name="defValue"/> o <typeparamref name="T"/>.</b>
        /// <para>Non genera eccezioni (vedere <see cref="ObjectExtensions.To"/>).</para>
        /// </summary>
        /// <param name="defValue">Valore restituito se la conversione non è possibile.</param>
        public T To<T>(T defValue = default)
            { return ObjectExtensions.To((object)this, defValue); }

        /// <summary>
        /// <b>Converte il valore al tipo specificato.</b>
        /// </summary>
        /// <returns>Il valore convertito o <see cref="Null"/> se la conversione non è possibile.</returns>
        public Any TryConvertTo(Type type)
            { return new Any(ObjectExtensions.TryConvertByType(m_value, type, m_provider), m_provider); }

        /// <summary>
        /// <b>Converte il valore al tipo specificato.</b>
        /// <para>Genera una eccezione se la conversione non è possibile.</para>
        /// </summary>
        public Any ConvertTo(Type type)
            { return new Any(ObjectExtensions.ConvertByType(m_value, type, m_provider), m_provider); }

        /// <summary>
        /// <b>Estrae la data del valore.</b>
        /// </summary>
        /// <param name="endOfDay">
        /// <see langword="false"/> per l'inizio del giorno (00:00:00), <see langword="true"/> per
        /// l'ultimo secondo (23:59:59).
        /// </param>
        /// <returns>La data o <see cref="Null"/> se il valore non è convertibile.</returns>
        public Any ToDate(bool endOfDay)
            {
            var value = TryConvertTo(typeof(DateTime));
            if (value.IsNull)
                return Null;

            var date = ((DateTime)value.m_value).Date;
            // Whole seconds, as SQL literals are written without fractions.
            return new Any(endOfDay ? date.AddDays(1).AddSeconds(-1) : date, m_provider);
            }

        /// <summary>
        /// <b>Legge una data dal testo del valore con un formato esatto.</b>
        /// </summary>
        /// <returns>La data o <see cref="Null"/> se il testo non corrisponde al formato.</returns>
        public Any ParseDateTime(string format, DateTimeStyles styles = DateTimeStyles.None)
            {
            if (m_value is DateTime)
                return this;

            var text = ToString(null)?.Trim();
            return
                (text != null && DateTime.TryParseExact(text, format, m_provider, styles, out var result)) ?
                new Any(result, m_provider) :
                Null;
            }

        /// <summary>
        /// <b>Legge un intervallo di tempo dal testo del valore con un formato esatto.</b>
        /// </summary>
        /// <returns>L'intervallo o <see cref="Null"/> se il testo non corrisponde al formato.</returns>
        public Any ParseTimeSpan(string format, TimeSpanStyles styles = TimeSpanStyles.None)
            {
            if (m_value is TimeSpan)
                return this;

            var text = ToString(null)?.Trim();
            return
                (text != null && TimeSpan.TryParseExact(text, format, m_provider, styles, out var result)) ?
                new Any(result, m_provider) :
                Null;
            }

        /// <summary>
        /// <b>Restituisce la rappresentazione senza segno del valore in una base da 2 a 62.</b>
        /// <para>Cifre: 0-9, A-Z, a-z (le minuscole soltanto oltre la base 36).</para>
        /// </summary>
        /// <param name="radix">Base di numerazione (2-62).</param>
        public string FormatUnsigned(int radix)
            {
            CheckRadix(radix);

            var number = (UInt64)this;
            if (number == 0)
                return "0";

            // 64 digits are enough for the largest value in base 2.
            var chars = new char[64];
            var index = chars.Length;
            while (number != 0) {
                chars[--index] = Digits[(int)(number % (UInt64)radix)];
                number /= (UInt64)radix;
                }
            return new string(chars, index, chars.Length - index);
            }

        /// <summary>
        /// <b>Legge un valore senza segno in una base da 2 a 62.</b>
        /// <para>Gli spazi iniziali e finali sono ignorati; fino alla base 36 le minuscole valgono come maiuscole.</para>
        /// </summary>
        /// <param name="text">Testo da leggere.</param>
        /// <param name="radix">Base di numerazione (2-62).</param>
        /// <returns>
        /// Il valore <see cref="UInt64"/> o <see cref="Null"/> se il testo è vuoto, contiene cifre non
        /// valide o supera il massimo.
        /// </returns>
        public static Any ParseUnsigned(string text, int radix)
            {
            CheckRadix(radix);

            text = text?.Trim();
            if (string.IsNullOrEmpty(text))
                return Null;

            UInt64 result = 0;
            try {
                foreach (var c in text) {
                    var digit = DigitValue(c, radix);
                    if (digit < 0)
                        return Null;
                    result = checked(result * (UInt64)radix + (UInt64)digit);
                    }
                }
            catch (OverflowException) {
                return Null;
                }
            return result;
            }

        /// <summary>
        /// <b>Elimina dal testo i caratteri che non sono cifre della base indicata.</b>
        /// <para>
        /// Gli zeri iniziali sono mantenuti; fino alla base 36 le lettere sono restituite maiuscole.
        /// Esempio: "12ab-C3" in base 16 diventa "12ABC3".
        /// </para>
        /// </summary>
        /// <param name="text">Testo da pulire (<see langword="null"/> restituisce una stringa vuota).</param>
        /// <param name="radix">Base di numerazione (2-62).</param>
        public static string CleanUnsigned(string text, int radix)
            {
            CheckRadix(radix);

            if (text == null)
                return "";

            var result = new StringBuilder(text.Length);
            foreach (var c in text) {
                var digit = DigitValue(c, radix);
                if (digit >= 0)
                    result.Append(Digits[digit]);
                }
            return result.ToString();
            }

        private static void CheckRadix(int radix)
            {
            if (radix < 2 || radix > Digits.Length)
                throw new ArgumentOutOfRangeException(nameof(radix), radix, "Base di numerazione non valida (2-62)");
            }

        /// <summary>
        /// Value of a digit, or -1 when the character is not a digit of the radix.
        /// </summary>
        private static int DigitValue(char c, int radix)
            {
            int digit;
            if (c >= '0' && c <= '9')
                digit = c - '0';
            else if (c >= 'A' && c <= 'Z')
                digit = c - 'A' + 10;
            else if (c >= 'a' && c <= 'z')
                digit = c - 'a' + (radix <= 36 ? 10 : 36);
            else
                return -1;
            return (digit < radix) ? digit : -1;
            }

        #endregion

        #region Encryption

        /// <summary>
        /// <b>Restituisce il testo del valore codificato.</b>
        /// <para>
        /// Il testo è ottenuto con la formattazione del valore (usare prima <see cref="ToInvariant"/>).
        /// Valori nulli e <see cref="DataEncrypt.None"/> restituiscono il valore invariato.
        /// </para>
        /// </summary>
        /// <param name="encryption">Metodo di codifica.</param>
        public Any Encrypt(DataEncrypt encryption)
            {
            if (encryption == DataEncrypt.None || IsDBNull)
                return this;
            return new Any(StringExtensions.Encrypt(ToString(), encryption), m_provider);
            }

        /// <summary>
        /// <b>Restituisce il valore decodificato.</b>
        /// <para>Soltanto le stringhe sono decodificate; il testo non codificato è restituito invariato.</para>
        /// </summary>
        /// <param name="encryption">Metodo di codifica rilevato (<see cref="DataEncrypt.None"/> se non codificato).</param>
        public Any Decrypt(out DataEncrypt encryption)
            {
            encryption = DataEncrypt.None;
            var text = m_value as string;
            if (string.IsNullOrEmpty(text))
                return this;
            return new Any(StringExtensions.Decrypt(text, out encryption), m_provider);
            }

        /// <summary>
        /// <b>Restituisce il valore decodificato.</b>
        /// </summary>
        public Any Decrypt()
            { return Decrypt(out _); }

        /// <summary>
        /// <b>Codifica un valore</b> (vedere <see cref="Encrypt"/>).
        /// </summary>
        public static Any EncryptValue(Any value, DataEncrypt encryption)
            { return value.Encrypt(encryption); }

        /// <summary>
        /// <b>Decodifica un valore</b> (vedere <see cref="Decrypt()"/>).
        /// </summary>
        public static Any DecryptValue(Any value)
            { return value.Decrypt(); }

        #endregion

        #region Comparison

        /// <summary>
        /// <b>Confronta due valori qualsiasi.</b>
        /// <para>
        /// I valori <see cref="Any"/> sono confrontati per contenuto. <see langword="null"/> e
        /// <see cref="DBNull"/> sono uguali e minori di ogni altro valore; le stringhe sono confrontate
        /// senza considerare il case (ordinale); i valori di tipo diverso sono convertiti, se possibile,
        /// al tipo dell'altro, altrimenti è confrontato il testo.
        /// </para>
        /// </summary>
        /// <param name="a">Primo valore.</param>
        /// <param name="b">Secondo valore.</param>
        /// <param name="mode">Modalità di confronto dei numeri di tipo diverso.</param>
        /// <returns>Negativo se a &lt; b, zero se uguali, positivo se a &gt; b.</returns>
        public static int Compare(object a, object b, AnyNumericCompare mode = AnyNumericCompare.Default)
            {
            IFormatProvider provider = null;
            if (a is Any anyA) {
                provider = anyA.m_provider;
                a = anyA.m_value;
                }
            if (b is Any anyB) {
                provider = provider ?? anyB.m_provider;
                b = anyB.m_value;
                }

            bool nullA = (a == null || a is DBNull);
            bool nullB = (b == null || b is DBNull);
            if (nullA || nullB)
                return nullA == nullB ? 0 : (nullA ? -1 : 1);

            if (ReferenceEquals(a, b))
                return 0;

            var typeA = a.GetType();
            var typeB = b.GetType();

            if (IsNumber(a) && IsNumber(b)) {
                if (mode != AnyNumericCompare.ByValue && typeA != typeB) {
                    var byType = Convert.GetTypeCode(a).CompareTo(Convert.GetTypeCode(b));
                    if (byType != 0)
                        return byType;
                    }
                return CompareNumbers(a, b);
                }

            // The second value is brought to the type of the first, or the other way round.
            if (a is IComparable) {
                var other = typeA.IsInstanceOfType(b) ? b : ObjectExtensions.TryConvertByType(b, typeA, provider);
                if (other != null)
                    return CompareSameType(a, other);
                }
            if (b is IComparable) {
                var other = typeB.IsInstanceOfType(a) ? a : ObjectExtensions.TryConvertByType(a, typeB, provider);
                if (other != null)
                    return -CompareSameType(b, other);
                }
            if (a.Equals(b))
                return 0;

            return string.Compare(
                (string)ObjectExtensions.TryConvertByType(a, typeof(string), provider),
                (string)ObjectExtensions.TryConvertByType(b, typeof(string), provider),
                StringComparison.OrdinalIgnoreCase);
            }

        /// <summary>
        /// <b>Confronta un'istanza con un altro oggetto tramite <see cref="IComparable{T}"/> del suo tipo.</b>
        /// <para>
        /// Da usare nelle implementazioni di <see cref="IComparable.CompareTo"/>: l'altro oggetto è
        /// convertito, se necessario, al tipo dell'istanza.
        /// </para>
        /// </summary>
        /// <param name="self">Istanza di riferimento.</param>
        /// <param name="other">Oggetto da confrontare.</param>
        /// <returns>
        /// Negativo, zero o positivo come <see cref="IComparable{T}.CompareTo"/>; un oggetto nullo è
        /// minore, un oggetto non convertibile è ordinato per nome del tipo.
        /// </returns>
        public static int TypedCompare(object self, object other)
            {
            if (other is Any any)
                other = any.m_value;
            if (self == null)
                return (other == null) ? 0 : -1;
            if (other == null || other is DBNull)
                return 1;

            var type = self.GetType();
            if (! type.IsInstanceOfType(other)) {
                var converted = ObjectExtensions.TryConvertByType(other, type);
                if (converted == null) {
                    var byName = string.CompareOrdinal(type.FullName, other.GetType().FullName);
                    return (byName != 0) ? byName : 1;
                    }
                other = converted;
                }

            var compare = s_typedCompares.GetOrAdd(type, NewTypedCompare);
            if (compare != null)
                return compare(self, other);

            // Without IComparable<T> the text is compared, ignoring case.
            return string.Compare(self.ToString(), other.ToString(), StringComparison.OrdinalIgnoreCase);
            }

        private static Func<object, object, int> NewTypedCompare(Type type)
            {
            if (! typeof(IComparable<>).MakeGenericType(type).IsAssignableFrom(type))
                return null;
            var method = typeof(Any)
                .GetMethod(nameof(CompareTyped), BindingFlags.NonPublic | BindingFlags.Static)
                .MakeGenericMethod(type);
            return (Func<object, object, int>)Delegate.CreateDelegate(typeof(Func<object, object, int>), method);
            }

        private static int CompareTyped<T>(object self, object other) where T : IComparable<T>
            { return ((T)self).CompareTo((T)other); }

        private static int CompareSameType(object a, object b)
            {
            if (a is string text)
                return string.Compare(text, (string)b, StringComparison.OrdinalIgnoreCase);
            return ((IComparable)a).CompareTo(b);
            }

        private static int CompareNumbers(object a, object b)
            {
            // Floating point goes through Double; everything else through Decimal, which holds
            // every Int64 and UInt64 exactly.
            if (IsFloating(a) || IsFloating(b))
                return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
            return Convert.ToDecimal(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(b, CultureInfo.InvariantCulture));
            }

        private static bool IsFloating(object value)
            {
            var code = Convert.GetTypeCode(value);
            return code == TypeCode.Single || code == TypeCode.Double;
            }

        /// <summary>
        /// True for numbers and enums.
        /// </summary>
        private static bool IsNumber(object value)
            { return value != null && GetTypeKind(value.GetType()) == TypeKind.Numeric; }

        /// <summary>
        /// <b>Confronta con un altro valore</b> (vedere <see cref="Compare"/>, numeri per valore).
        /// </summary>
        public int CompareTo(Any other)
            { return Compare(this, other, AnyNumericCompare.ByValue); }

        /// <summary>
        /// <b>Confronta con un altro oggetto</b> (vedere <see cref="Compare"/>, numeri per valore).
        /// </summary>
        public int CompareTo(object obj)
            { return Compare(this, obj, AnyNumericCompare.ByValue); }

        /// <summary>
        /// <b>Indica se due valori sono uguali</b> (stringhe senza considerare il case, numeri per valore).
        /// </summary>
        public bool Equals(Any other)
            { return CompareTo(other) == 0; }

        /// <summary>
        /// <b>Indica se due valori sono uguali</b> (stringhe senza considerare il case, numeri per valore).
        /// </summary>
        public override bool Equals(object obj)
            { return CompareTo(obj) == 0; }

        /// <summary>
        /// <b>Indica se il testo invariante di due valori è identico, considerando il case.</b>
        /// <para>Valori nulli e <see cref="DBNull"/> sono uguali soltanto tra loro.</para>
        /// </summary>
        public bool EqualsCase(Any other)
            {
            if (IsDBNull || other.IsDBNull)
                return IsDBNull == other.IsDBNull;
            return string.Equals(ToInvariant().ToString(), other.ToInvariant().ToString(), StringComparison.Ordinal);
            }

        /// <summary>
        /// Consistent with Equals for values of the same kind: numbers hash by value and strings
        /// ignoring case. A string and a number that compare equal may hash differently.
        /// </summary>
        public override int GetHashCode()
            {
            if (IsDBNull)
                return 0;
            if (IsNumber(m_value))
                return Convert.ToDouble(m_value, CultureInfo.InvariantCulture).GetHashCode();
            if (m_value is string text)
                return StringComparer.OrdinalIgnoreCase.GetHashCode(text);
            return m_value.GetHashCode();
            }

        public static bool operator ==(Any a, Any b)
            { return a.Equals(b); }

        public static bool operator !=(Any a, Any b)
            { return ! a.Equals(b); }

        #endregion

        #region Operators

        // Into Any: implicit from string and value types, explicit from other reference types, so
        // that null still converts only through string.
        public static implicit operator Any(string value) { return new Any(value); }
        public static implicit operator Any(bool value) { return new Any(value); }
        public static implicit operator Any(char value) { return new Any(value); }
        public static implicit operator Any(sbyte value) { return new Any(value); }
        public static implicit operator Any(byte value) { return new Any(value); }
        public static implicit operator Any(short value) { return new Any(value); }
        public static implicit operator Any(ushort value) { return new Any(value); }
        public static implicit operator Any(int value) { return new Any(value); }
        public static implicit operator Any(uint value) { return new Any(value); }
        public static implicit operator Any(long value) { return new Any(value); }
        public static implicit operator Any(ulong value) { return new Any(value); }
        public static implicit operator Any(float value) { return new Any(value); }
        public static implicit operator Any(double value) { return new Any(value); }
        public static implicit operator Any(decimal value) { return new Any(value); }
        public static implicit operator Any(DateTime value) { return new Any(value); }
        public static implicit operator Any(TimeSpan value) { return new Any(value); }
        public static implicit operator Any(Guid value) { return new Any(value); }
        public static implicit operator Any(Color value) { return new Any(value); }
        public static implicit operator Any(Enum value) { return new Any(value); }
        public static implicit operator Any(DBNull value) { return new Any(value); }
        public static implicit operator Any(OS.PathItem value) { return new Any(value); }
        public static explicit operator Any(Exception value) { return new Any(value); }
        public static explicit operator Any(Type value) { return new Any(value); }
        public static explicit operator Any(byte[] value) { return new Any(value); }

        // Out of Any: conversions never throw; a null or unconvertible value gives the default of
        // the type (null for string).
        public static implicit operator string(Any value) { return value.ToString(null); }
        public static implicit operator bool(Any value) { return value.To<bool>(); }
        public static implicit operator int(Any value) { return value.To<int>(); }
        public static implicit operator DateTime(Any value) { return value.To<DateTime>(); }
        public static implicit operator Guid(Any value) { return value.To<Guid>(); }
        public static explicit operator char(Any value) { return value.To<char>(); }
        public static explicit operator sbyte(Any value) { return value.To<sbyte>(); }
        public static explicit operator byte(Any value) { return value.To<byte>(); }
        public static explicit operator short(Any value) { return value.To<short>(); }
        public static explicit operator ushort(Any value) { return value.To<ushort>(); }
        public static explicit operator uint(Any value) { return value.To<uint>(); }
        public static explicit operator long(Any value) { return value.To<long>(); }
        public static explicit operator ulong(Any value) { return value.ToUInt64(); }
        public static explicit operator float(Any value) { return value.To<float>(); }
        public static explicit operator double(Any value) { return value.To<double>(); }
        public static explicit operator decimal(Any value) { return value.To<decimal>(); }
        public static explicit operator TimeSpan(Any value) { return value.To<TimeSpan>(); }
        public static explicit operator Color(Any value) { return value.To<Color>(); }
        public static explicit operator Type(Any value) { return value.To<Type>(); }
        public static explicit operator byte[](Any value) { return value.m_value as byte[]; }
        public static implicit operator OS.PathItem(Any value) { return (string)value; }

        /// <summary>
        /// Enums give the raw bits of their value, so flags of a signed enum with the top bit set
        /// still convert.
        /// </summary>
        private UInt64 ToUInt64()
            {
            if (m_value is Enum) {
                switch (Convert.GetTypeCode(m_value)) {
                    case TypeCode.SByte:
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                    case TypeCode.Int64:
                        return unchecked((UInt64)Convert.ToInt64(m_value, CultureInfo.InvariantCulture));
                    default:
                        return Convert.ToUInt64(m_value, CultureInfo.InvariantCulture);
                    }
                }
            return To<UInt64>();
            }

        #endregion

        #region IConvertible

        // Explicit, so that ToString(null) stays the string overload. These conversions throw
        // when the value cannot be converted; a null value gives the default of the type.
        private T ConvertValue<T>(IFormatProvider provider)
            {
            var result = ObjectExtensions.ConvertByType(m_value, typeof(T), provider ?? m_provider);
            return (result == null) ? default(T) : (T)result;
            }

        TypeCode IConvertible.GetTypeCode() { return TypeCode; }
        bool IConvertible.ToBoolean(IFormatProvider provider) { return ConvertValue<bool>(provider); }
        char IConvertible.ToChar(IFormatProvider provider) { return ConvertValue<char>(provider); }
        sbyte IConvertible.ToSByte(IFormatProvider provider) { return ConvertValue<sbyte>(provider); }
        byte IConvertible.ToByte(IFormatProvider provider) { return ConvertValue<byte>(provider); }
        short IConvertible.ToInt16(IFormatProvider provider) { return ConvertValue<short>(provider); }
        ushort IConvertible.ToUInt16(IFormatProvider provider) { return ConvertValue<ushort>(provider); }
        int IConvertible.ToInt32(IFormatProvider provider) { return ConvertValue<int>(provider); }
        uint IConvertible.ToUInt32(IFormatProvider provider) { return ConvertValue<uint>(provider); }
        long IConvertible.ToInt64(IFormatProvider provider) { return ConvertValue<long>(provider); }
        ulong IConvertible.ToUInt64(IFormatProvider provider) { return (m_value is Enum) ? ToUInt64() : ConvertValue<ulong>(provider); }
        float IConvertible.ToSingle(IFormatProvider provider) { return ConvertValue<float>(provider); }
        double IConvertible.ToDouble(IFormatProvider provider) { return ConvertValue<double>(provider); }
        decimal IConvertible.ToDecimal(IFormatProvider provider) { return ConvertValue<decimal>(provider); }
        DateTime IConvertible.ToDateTime(IFormatProvider provider) { return ConvertValue<DateTime>(provider); }
        string IConvertible.ToString(IFormatProvider provider) { return ConvertValue<string>(provider); }
        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
            { return ObjectExtensions.ConvertByType(m_value, conversionType, provider ?? m_provider); }

        #endregion

        #region Helpers

        /// <summary>
        /// <b>Esegue <see cref="IDisposable.Dispose"/> se l'istanza è valida e azzera il riferimento.</b>
        /// <para>Il riferimento è azzerato prima del rilascio; gli errori di rilascio non sono propagati.</para>
        /// </summary>
        public static void DisposeAndNull<T>(ref T obj) where T : class
            {
            var item = obj;
            obj = null;
            item.DisposeIfValid();
            }

        /// <summary>
        /// <b>Scambia due valori.</b>
        /// </summary>
        public static void Swap<T>(ref T a, ref T b)
            {
            var item = a;
            a = b;
            b = item;
            }

        /// <summary>
        /// <b>Limita un valore all'intervallo indicato (estremi inclusi).</b>
        /// </summary>
        public static T InRange<T>(T value, T min, T max) where T : IComparable<T>
            {
            if (value.CompareTo(min) < 0)
                return min;
            if (value.CompareTo(max) > 0)
                return max;
            return value;
            }

        /// <summary>
        /// <b>Restituisce il codice di un tipo</b> (i tipi nullable danno quello del tipo di base).
        /// </summary>
        public static TypeCode GetTypeCode(Type type)
            { return Type.GetTypeCode((type == null) ? null : (Nullable.GetUnderlyingType(type) ?? type)); }

        /// <summary>
        /// <b>Restituisce il tipo corrispondente ad un codice</b> (<see langword="null"/> per <see cref="TypeCode.Empty"/>).
        /// </summary>
        public static Type GetType(TypeCode typeCode)
            {
            switch (typeCode) {
                case TypeCode.Object:   return typeof(object);
                case TypeCode.DBNull:   return typeof(DBNull);
                case TypeCode.Boolean:  return typeof(bool);
                case TypeCode.Char:     return typeof(char);
                case TypeCode.SByte:    return typeof(sbyte);
                case TypeCode.Byte:     return typeof(byte);
                case TypeCode.Int16:    return typeof(short);
                case TypeCode.UInt16:   return typeof(ushort);
                case TypeCode.Int32:    return typeof(int);
                case TypeCode.UInt32:   return typeof(uint);
                case TypeCode.Int64:    return typeof(long);
                case TypeCode.UInt64:   return typeof(ulong);
                case TypeCode.Single:   return typeof(float);
                case TypeCode.Double:   return typeof(double);
                case TypeCode.Decimal:  return typeof(decimal);
                case TypeCode.DateTime: return typeof(DateTime);
                case TypeCode.String:   return typeof(string);
                default:                return null;
                }
            }

        /// <summary>
        /// <b>Classifica un tipo</b> (vedere <see cref="TypeKind"/>).
        /// <para>Le enumerazioni sono numeriche; i tipi nullable sono classificati come il tipo di base.</para>
        /// </summary>
        public static TypeKind GetTypeKind(Type type)
            {
            switch (GetTypeCode(type)) {
                case TypeCode.Empty:    return TypeKind.Empty;
                case TypeCode.DBNull:   return TypeKind.DBNull;
                case TypeCode.Boolean:  return TypeKind.Boolean;
                case TypeCode.Char:     return TypeKind.Char;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:  return TypeKind.Numeric;
                case TypeCode.DateTime: return TypeKind.DateTime;
                case TypeCode.String:   return TypeKind.String;
                default:                return TypeKind.Object;
                }
            }

        /// <summary>
        /// <b>Restituisce il valore predefinito di un tipo.</b>
        /// <para>Per i tipi riferimento e nullable è <see cref="Null"/>.</para>
        /// </summary>
        public static Any Default(Type type)
            {
            if (type == null || ! type.IsValueType || Nullable.GetUnderlyingType(type) != null)
                return Null;
            return new Any(Activator.CreateInstance(type));
            }

        /// <summary>
        /// <b>Restituisce le proprietà di formattazione di una cultura predefinita.</b>
        /// </summary>
        public static IFormatProvider GetProvider(AnyCulture culture)
            {
            return
                (culture == AnyCulture.Invariant) ?
                CultureInfo.InvariantCulture :
                CultureInfo.CurrentCulture;
            }

        /// <summary>
        /// <b>Crea un algoritmo di hash.</b>
        /// </summary>
        /// <exception cref="ArgumentException">Per <see cref="HashAlgorithmType.None"/> o tipi sconosciuti.</exception>
        public static HashAlgorithm NewHashAlgorithm(HashAlgorithmType type)
            {
            switch (type) {
                case HashAlgorithmType.MD5:    return MD5.Create();
                case HashAlgorithmType.SHA1:   return SHA1.Create();
                case HashAlgorithmType.SHA256: return SHA256.Create();
                case HashAlgorithmType.SHA384: return SHA384.Create();
                case HashAlgorithmType.SHA512: return SHA512.Create();
                default: throw new ArgumentException("Algoritmo di hash non specificato", nameof(type));
                }
            }

        /// <summary>
        /// <b>Restituisce un serializzatore XML per il tipo dei dati.</b>
        /// <para>
        /// Il tipo è quello dell'istanza <paramref name="data"/>, o <typeparamref name="T"/> se nulla.
        /// I serializzatori sono conservati per tipo e nome radice.
        /// </para>
        /// </summary>
        /// <param name="data">Istanza di riferimento o <see langword="null"/>.</param>
        /// <param name="rootName">Nome dell'elemento radice o <see langword="null"/> (quello del tipo).</param>
        public static XmlSerializer Serializer<T>(T data, string rootName = null)
            {
            var type = (data != null) ? data.GetType() : typeof(T);
            rootName = string.IsNullOrEmpty(rootName) ? null : rootName;

            // XmlSerializer built with a root attribute is not cached by the framework and
            // generates a new assembly every time, so each one is kept here.
            return s_serializers.GetOrAdd(
                Tuple.Create(type, rootName),
                _key => (_key.Item2 == null) ?
                    new XmlSerializer(_key.Item1) :
                    new XmlSerializer(_key.Item1, new XmlRootAttribute(_key.Item2)));
            }

        #endregion
        }
    }
