using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace ValroVex {
    /// <summary>
    /// <b>Implementa metodi di estensione per i valori di enumerazione.</b>
    /// </summary>
    /// <remarks>1.0</remarks>
    static class EnumExtensions {

        /// <summary>
        /// <b>Verifica se un valore di enumerazione non ha alcun flag.</b>
        /// <para>Se il valore non è una enumerazione con il flag <see cref="FlagsAttribute"/>, la verifica restituisce
        /// il valore <see langword="true"/> soltanto se il valore è zero.</para>
        /// </summary>
        /// <typeparam name="T">Tipo di enumerazione.</typeparam>
        /// <param name="value">Valore di enumerazione.</param>
        /// <returns>
        /// <see langword="true"/> se il valore non contiene alcun flag. <see langword="false"/> se è presente almeno
        /// un flag.
        /// </returns>
        public static bool IsZeroFlag<T>(this T value) where T : struct, IConvertible
            { return (value.ToAny() == default(UInt64)); }

        /// <summary>
        /// <b>Verifica se nella instanza sono presenti determinati flag.</b>
        /// <para>* If set flags does not exist or is zero, returns always <see langword="true"/>.</para>
        /// </summary>
        /// <typeparam name="T">Tipo di enumerazione.</typeparam>
        /// <param name="value">Instanza da verificare.</param>
        /// <param name="flags">Flag di verifica.</param>
        /// <param name="which">Specifica i flag da verificare (vedere <see cref="EnumFlag"/>).</param>
        /// <returns>
        /// <see langword="true"/> se nei flag di verifica ci sono almeno i flag dell'instanuza. Inoltre, per l'opzione
        /// <see cref="EnumFlag.All"/>, il valore valore del flag di verifica deve essere non zero.
        /// </returns>
        public static bool TestFlags<T>(this T value, T flags, EnumFlag which = EnumFlag.All) where T : struct, IConvertible
            {
            // The flags are reduced to a 64-bit unsigned value, so both operands are compared as
            // raw bits whatever the underlying enum type.
            UInt64 bits = (UInt64)flags.ToAny();

            // An empty mask matches every value, for both Any and All; callers cannot use zero
            // flags to test for "no flags set".
            if (bits == 0)
                return true;
            else {
                UInt64 common = (UInt64)value.ToAny() & bits;

                // Any needs at least one shared bit; All needs every bit of the mask. Example:
                // value 0b0110, mask 0b0011 gives common 0b0010, true for Any, false for All.
                return ((which == EnumFlag.Any) ?
                    (common != 0) :
                    (common == bits));
                }
            }

        /// <summary>
        /// <b>Verifica se nella instanza sono presenti almeno uno dei flag indicati.</b>
        /// <para>La verifica restituisce il valore <see langword="true"/> soltanto se sono presenti almeno uno dei flag
        /// di <paramref name="flags"/>.</para>
        /// </summary>
        /// <typeparam name="T">Tipo di enumerazione.</typeparam>
        /// <param name="value">Instanza da verificare.</param>
        /// <param name="flags">Flag di verifica.</param>
        /// <returns>
        /// <see langword="true"/> se nei flag di verifica ci sono almeno i flag dell'instanuza. Inoltre, per l'opzione
        /// <see cref="EnumFlag.All"/>, il valore valore del flag di verifica deve essere non zero.
        /// </returns>
        public static bool TestAnyFlags<T>(this T value, T flags) where T : struct, IConvertible
            { return value.TestFlags(flags, EnumFlag.Any); }

        /// <summary>
        /// <b>Rimuove i flag indicati dal valore dell'instanza.</b>
        /// </summary>
        /// <typeparam name="T">Tipo di enumerazione.</typeparam>
        /// <param name="value">Valore di enumerazione.</param>
        /// <param name="flags">Flag da rimuovere.</param>
        /// <returns>Risultato (valore di enumerazione).</returns>
        public static T RemoveFlags<T>(this T value, T flags) where T : struct, IConvertible
            { return ((UInt64)value.ToAny() & (~(UInt64)flags.ToAny())).To(default(T)); }

        /// <summary>
        /// <b>Enumera tutti i valori presenti in una enumerazione.</b>
        /// </summary>
        /// <typeparam name="T">Tipo di riferimento.</typeparam>
        /// <param name="type">Se <see langword="null"/>, il tipo è determinato da <typeparamref name="T"/>.</param>
        /// <param name="skipZero">Elimina i valori nuli delle enumerazioni.</param>
        /// <returns>Insieme dei valori dell'enumerazione indicata.</returns>
        public static IEnumerable<T> EnumerateValues<T>(Type type, bool skipZero = false) where T : struct, IConvertible
            {
            // The type argument overrides T, so values of another enum are converted to T through
            // To; a null type falls back to T.
            foreach (var item in Enum.GetValues(type ?? typeof(T))) {
                var value = item.ToAny();
                // With skipZero, a zero-valued member such as None is left out of the sequence.
                if (skipZero && value.IsZeroFlag())
                    continue;
                yield return value.To(default(T));
                }
            }

        /// <summary>
        /// <b>Enumera tutti i valori presenti in una enumerazione.</b>
        /// </summary>
        /// <typeparam name="T">Tipo di enumerazione.</typeparam>
        /// <param name="skipZero">Elimina i valori nuli delle enumerazioni.</param>
        /// <returns>Insieme dei valori dell'enumerazione indicata.</returns>
        public static IEnumerable<T> EnumerateValues<T>(bool skipZero = false) where T : struct, IConvertible
            { return EnumerateValues<T>(typeof(T), skipZero); }

        /// <summary>
        /// <b>Enumera tutti i valori presenti in una enumerazione.</b>
        /// </summary>
        /// <typeparam name="T">Tipo di riferimento.</typeparam>
        /// <param name="type">Se <see langword="null"/>, è determinato da <typeparamref name="T"/>.</param>
        /// <param name="skipZero">Elimina i valori nuli delle enumerazioni.</param>
        /// <returns>Array dei valori dell'enumerazione indicata.</returns>
        public static T[] ValuesToArray<T>(Type type, bool skipZero = false) where T : struct, IConvertible
            { return (new List<T>(EnumerateValues<T>(type, skipZero))).ToArray(); }

        /// <summary>
        /// <b>Enumera tutti i valori presenti in una enumerazione.</b>
        /// </summary>
        /// <typeparam name="T">Tipo di enumerazione.</typeparam>
        /// <param name="skipZero">Elimina i valori nuli delle enumerazioni.</param>
        /// <returns>Array dei valori dell'enumerazione indicata.</returns>
        public static T[] ValuesToArray<T>(bool skipZero = false) where T : struct, IConvertible
            { return ValuesToArray<T>(typeof(T), skipZero); }

        /// <summary>
        /// <b>Calcola un valore formato dalla combiazione di tutti i flag di una enumerazione.</b>
        /// </summary>
        /// <typeparam name="T">Tipo di enumerazione.</typeparam>
        /// <param name="type">Specifica l'enumerazione (in alternativa a <typeparamref name="T"/>).</param>
        /// <returns>Risultato (valore di enumerazione).</returns>
        public static T AllFlagsValue<T>(Type type = null) where T : struct, IConvertible
            {
            // All members except zero are OR-ed together; composite members add no new bits, so
            // the result is the union of every defined bit.
            UInt64 result = 0;

            foreach (var item in EnumerateValues<T>(type ?? typeof(T), true))
                result |= (UInt64)item.ToAny();

            // The UInt64 is wrapped in Any before conversion so To can map it back to the enum
            // type of T.
            return result.ToAny().To(default(T));
            }

        /// <summary>
        /// <b>Enumera tutti valori di flag contenuti in un valore di enumerazione.</b>
        /// </summary>
        /// <typeparam name="T">Tipo di enumerazione.</typeparam>
        /// <param name="value">Valore di enumerazione.</param>
        /// <param name="type">Se <see langword="null"/>, il tipo è determinato dall'instanza.</param>
        /// <returns>Insieme dei valori individuali dei flag di <paramref name="value"/>.</returns>
        public static IEnumerable<T> EnumerateFlags<T>(this T value, Type type = null) where T : struct, IConvertible
            {
            // Every defined member is checked, so composite members that are fully contained in
            // value are yielded too, alongside their single bits.
            foreach (var item in Enum.GetValues(type ?? typeof(T))) {
                var flag = item.ToAny();
                // Zero members are skipped, because TestFlags with a zero mask always returns true
                // and would otherwise always be listed.
                if (flag.IsZeroFlag() || ! value.ToAny().TestFlags(flag))
                    continue;
                yield return flag.To(default(T));
                }
            }

        /// <summary>
        /// <b>Enumera tutti valori di flag contenuti in un valore di enumerazione.</b>
        /// </summary>
        /// <typeparam name="T">Tipo di enumerazione.</typeparam>
        /// <param name="value">Valore di enumerazione.</param>
        /// <param name="type">Se <see langword="null"/>, il tipo è determinato dall'instanza.</param>
        /// <returns>Array dei valori individuali dei flag di <paramref name="value"/>.</returns>
        public static T[] FlagsToArray<T>(this T value, Type type = null) where T : struct, IConvertible
            { return (new List<T>(value.EnumerateFlags(type))).ToArray(); }
        }
    }
