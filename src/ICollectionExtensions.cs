using System;
using System.Collections;
using System.Collections.Generic;

namespace ValroVex {
    /// <summary>
    /// <b>Implementa metodi di estensione per l'interfaccia <see cref="ICollection"/>.</b>
    /// </summary>
    /// <remarks>1.0</remarks>
    static class ICollectionExtensions {

        /// <summary>
        /// A null collection gives an empty array, not null. Elements that do not convert become
        /// defValue rather than being dropped, so the length always matches the source count.
        /// </summary>
        private static T[] InternalToArray<T>(ICollection collection, T defValue, bool sorted = false, Comparison<T> comparison = null)
            {
            var list = new List<T>();

            if (collection != null) {
                foreach (var item in collection)
                    list.Add(item.To(defValue));
                }
            // Without a comparison, List.Sort uses the default comparer and throws if T has no
            // default ordering.
            if (sorted) {
                if (comparison != null)
                    list.Sort(comparison);
                else
                    list.Sort();
                }

            return list.ToArray();
            }

        /// <summary>
        /// <b>Converte in array gli elementi di una collezione qualsiasi.</b>
        /// </summary>
        /// <typeparam name="T">Tipo dei valori del nuovo array.</typeparam>
        /// <param name="collection">Instanza di sorgente.</param>
        /// <param name="defValue">Valore predefinito (per gli elementi non convertibili).</param>
        /// <returns>Array risultante.</returns>
        public static T[] ToArray<T>(this ICollection collection, T defValue = default)
            { return InternalToArray(collection, defValue); }

        /// <summary>
        /// <b>Converte in array ordinato gli elementi di una collezione qualsiasi.</b>
        /// </summary>
        /// <typeparam name="T">Tipo dei valori del nuovo array.</typeparam>
        /// <param name="collection">Instanza di sorgente.</param>
        /// <param name="defValue">Valore predefinito (per gli elementi non convertibili).</param>
        /// <returns>Array ordinato secondo il criterio predefinito di <see cref="Array.Sort(Array)"/>.</returns>
        public static T[] ToSortedArray<T>(this ICollection collection, T defValue = default)
            { return InternalToArray(collection, defValue, true); }

        /// <summary>
        /// <b>Converte in array ordinato gli elementi di una collezione qualsiasi.</b>
        /// </summary>
        /// <typeparam name="T">Tipo dei valori del nuovo array.</typeparam>
        /// <param name="collection">Instanza di sorgente.</param>
        /// <param name="comparison">Criterio di confronto (vedere <see cref="List{T}.Sort(Comparison{T})"/>).</param>
        /// <param name="defValue">Valore predefinito (per gli elementi non convertibili).</param>
        /// <returns>Array ordinato secondo il criterio indicato.</returns>
        public static T[] ToSortedArray<T>(this ICollection collection, Comparison<T> comparison, T defValue = default)
            { return InternalToArray(collection, defValue, true, comparison); }

        /// <summary>
        /// A null collection has no valid index.
        /// </summary>
        public static bool IsValidIndex(this ICollection collection, int index)
            { return (collection != null && index >= 0 && index < collection.Count); }

        public static bool Exists<T>(this IEnumerable<T> items, Func<T, bool> match)
            {
            if (items != null) {
                foreach (var item in items)
                    if (match(item))
                        return true;
                }
            return false;
            }

        public static T[] ToSortedArray<T>(this IEnumerable<T> items, Comparison<T> comparison)
            {
            var list = (items != null) ? new List<T>(items) : new List<T>();
            list.Sort(comparison);
            return list.ToArray();
            }
        }
    }
