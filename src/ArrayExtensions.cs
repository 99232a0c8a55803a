using System;

namespace ValroVex
{
    /// <summary>
    /// Helpers for plain arrays.
    /// </summary>
    static class ArrayExtensions
    {
        /// <summary>
        /// True when the array holds the value, compared with the element type's Equals.
        /// </summary>
        public static bool Contains<T>(T[] array, T value)
        {
            return Array.IndexOf(array, value) >= 0;
        }
    }
}
