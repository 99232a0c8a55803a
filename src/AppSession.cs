using System.Collections.Concurrent;

namespace ValroVex {
    /// <summary>
    /// <b>Definisce il contenitore della sessione application-domain corrente.</b>
    /// <para>* La definizione del dati della sessione può effettuata utilizzando l'interfaccia <see cref="ISessionState"/> attraverso
    /// il metodo <see cref="SetState(ISessionState)"/>.</para>
    /// <para>* L'inizializzazione effettiva dell'interfaccia di stato della sessione deve essere fatta già nella funzione di avvio del
    /// programma (<see langword="Main"/>), per evitare problemi per altri tipi di applicazioni Windows.</para>
    /// </summary>
    static class AppSession {

        /// <summary>
        /// The fallback store is used by Data while no session state is set, so callers never
        /// receive null.
        /// </summary>
        private static readonly DataStore s_dummy;
        private static ISessionState s_state;

        /// <summary>
        /// <b>Crea un nuovo contenitore.</b>
        /// </summary>
        static AppSession()
            { s_dummy = new DataStore(); }

        public static void SetState(ISessionState state)
            {
            // Setting the same state again does nothing, so thread cultures are not refreshed
            // twice.
            if (state == s_state)
                return;

            s_state = state;

            // Cultures depend on the session, so every change of state must refresh them.
            AppCore.UpdateThreadCultures();
            }

        /// <summary>
        /// <b>Estrae l'identificativo della sessione.</b>
        /// </summary>
        public static Any Id { get { return s_state?.Id ?? Any.Null; } }

        /// <summary>
        /// <b>Estrae l'instanza di <see cref="IDataStore"/> corrente.</b> 
        /// </summary>
        public static IDataStore Data { get { IDataStore s = s_state; return (s != null) ? s : s_dummy; } }
        }
    }
