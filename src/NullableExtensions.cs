using System;

namespace ValroVex {
    /// <summary>
    /// <b>Implementa metodi di estensione per i tipi <see cref="Nullable{T}"/>.</b>
    /// </summary>
    static class NullableExtensions {

        /// <summary>
        /// <b>Restituisce true solo se il valore è impostato e vale true.</b>
        /// </summary>
        public static bool TrueValue(this bool? value)
            { return value == true; }
    }
}
