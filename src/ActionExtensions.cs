using System;

namespace ValroVex {
    /// <summary>
    /// <b>Implementa metodi di estensione per il delegato <see cref="Action"/>.</b>
    /// </summary>
    static class ActionExtensions {

        /// <summary>
        /// <b>Invoca l'azione (anche un evento senza gestori) sotto <see cref="Fault.Try(Action)"/>: un errore viene solo catturato.</b>
        /// </summary>
        public static bool Try(this Action action)
            { return (action == null) || Fault.Try(action); }
    }
}
