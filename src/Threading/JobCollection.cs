namespace ValroVex.Threading {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>Raccolta sincronizzata di lavori.</summary>
    internal sealed class JobCollection : SynchronizedCollection<Job> {

        //================================================================================
        // Funzioni di servizio

        /// <summary>Estrae i lavori presenti nella raccolta in un'array di lavori.</summary>
        /// <returns>Array di lavori ottenuto.</returns>
        public Job[] ToArray() {
            // A snapshot is taken so that Cancel, WaitFor, Abort and Dispose loop over a fixed
            // array. Running jobs add themselves to the global collection when their thread starts
            // and remove themselves when it ends, which would otherwise change the list during a
            // long wait.
            lock (SyncRoot) {
                // An empty collection gives an empty array. The bulk operations then return at
                // once, and WaitFor and Abort report true.
                return Items.ToArray();
            }
        }

        /// <summary>Interrompe l'esecuzione dei lavori presenti nella raccolta.</summary>
        public void Cancel() => Job.CancelAll(ToArray());

        /// <summary>Attende la fine dell'esecuzione dei lavori presenti nella raccolta.</summary>
        /// <param name="timeout"><see cref="TimeSpan"/> che specifica il tempo massimo di attesa per la terminazione dei lavori.</param>
        /// <returns>
        /// <c>True</c>: il metodo ha avuto esito positivo e tutti i lavori presenti nella raccolta sono terminati (o non erano in esecuzione);
        /// <c>False</c>: almeno un lavoro nella raccolta non è terminato entro il tempo limite specificato.
        /// </returns>
        /// <remarks>Un indicatore <paramref name="timeout"/> pari a zero viene ignorato e il metodo attende la terminazione dei lavori indefinitamente.</remarks>
        public bool WaitFor(TimeSpan timeout = default(TimeSpan)) => Job.WaitForAll(ToArray(), timeout);

        /// <summary>Termina il <see cref="System.Threading.Thread"/> di ogni lavoro presente nella raccolta.</summary>
        /// <param name="stateInfo">Oggetto che contiene informazioni utilizzate dal sistema nell'interrompere il thread del processo</param>
        /// <returns>
        /// <c>True</c> se il metodo ha avuto esito positivo e tutti i lavori presenti nella raccolta sono stati terminati;
        /// <c>False</c> se si è verificato un errore.
        /// </returns>
        /// <remarks>Un lavoro che non è in esecuzione viene considerato come terminato.</remarks>
        public bool Abort(object stateInfo = null) => Job.AbortAll(ToArray(), stateInfo);

        /// <summary>Esegue i metodi necessari alla liberazione delle risorse utilizzate dai lavori della raccolta.</summary>
        /// <param name="timeout"><see cref="TimeSpan"/> che specifica il tempo massimo di attesa per la terminazione dei lavori.</param>
        /// <remarks>
        /// Vengono prima cancellati i lavori in esecuzione e poi viene chiamato per ognuno il metodo <see cref="Job.Dispose()"/>.<br/>
        /// Per tutti i lavori di cui non è possibile determinare se le risorse utilizzate sono state liberate, viene chiamato il metodo <see cref="Job.Abort"/>
        /// e, quindi, nuovamente il metodo <see cref="Job.Dispose()"/>.
        /// </remarks>
        public void Dispose(TimeSpan timeout = default(TimeSpan)) => Job.DisposeAll(ToArray(), timeout);

    }

}
