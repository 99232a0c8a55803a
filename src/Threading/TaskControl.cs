namespace ValroVex.Threading {
    using System;
    using System.Linq;

    /// <summary>Controllo di esecuzione dell'operazione.</summary>
    public sealed class TaskControl : ITaskState, IDisposable {

        private readonly Chrono m_chrono = new Chrono(true);    // Misuratore di tempo trascorso.
        private readonly TaskControl m_parent;                  // Controllo genitore (se presente).
        /// <summary>
        /// The level is -1 for a root or standalone control. A control nested under the root gets
        /// 0, and each deeper level adds 1. It is compared against Job.LogLevel when statuses are
        /// logged.
        /// </summary>
        private readonly int m_level;                           // Livello di esecuzione.

        private string m_nestedStatus;              // Stato per le operazioni nidificate.

        /// <summary>
        /// These hold the last notified percent and elapsed time; Notify throttles delayed updates
        /// against them.
        /// </summary>
        private int m_np;                           // Percentuale di avanzamento precedente.
        private TimeSpan m_nt;                      // Tempo trascorso procedente.

        private string m_status;                    // Stato corrente dell'operazione.
        private long m_min;                         // Valore minimo impostato per l'operazione.
        private long m_max;                         // Valore massimo impostato per l'operazione.
        /// <summary>
        /// The range is |Last - First| + 1. For example, 0..9 gives 10, so Update(9) gives Factor
        /// 0.9 (90%); only Complete reaches 100.
        /// </summary>
        private double m_range;                     // Escursione dei valori
        /// <summary>
        /// This is the elapsed time when measured progress began, so the estimate ignores time
        /// spent before the last Begin.
        /// </summary>
        private TimeSpan m_bt;                      // Tempo trascorso in funzione del numero di operazioni eseguite.
        private double m_completed;                 // Entitò del lavoro eseguito (valore assoluto della differenza tra il valore iniziale ed il valore corrente).
        private object m_data;                      // Dato associato al lavoro.

        private bool m_success;                     // Esito del task (se non appartiene ad un lavoro).
        private bool m_disposed;                    // Eliminazione del lavoro eseguita.

        //--------------------------------------------------------------------------------

        /// <summary>Crea un'istanza di <c>TaskControl</c>.</summary>
        /// <param name="status">Stato corrente ddell'operazione.</param>
        public TaskControl(string status = null) {
            m_success = true;
            Job = Job.Current;
            m_level = -1;
            if (IsInJob) {
                // Registrazione dell'istanza nel controllo genitore (se esistente).
                m_parent = (TaskControl)Job.RootTaskState;
                if (m_parent != null) {
                    // RootTaskState returns only the root or its first nested control, so the
                    // constructor walks to the end of the chain and appends there. Each control
                    // holds at most one nested child.
                    while (m_parent.Nested != null) {
                        m_parent = m_parent.Nested;
                    }
                    m_parent.Nested = this;
                    m_level = (m_parent.m_level >= 0) ? m_parent.m_level + 1 : 0;
                }
            }
            Begin(status);
        }

        /// <summary>Elimina l'istanza di <c>TaskControl</c>.</summary>
        ~TaskControl() {
            Dispose(false);
        }

        /// <summary>
        /// Dispose runs at most once, and the order matters. The nested chain is disposed first,
        /// from the deepest control. Complete then sends the final notification through the
        /// still-linked parent. Only after that is the link removed.
        /// </summary>
        private void Dispose(bool disposing) {

            // Verifica se l'istanza è valida.
            if (m_disposed) {
                return; // Elimina la richiesta senza fare nulla.
            }

            // Elimina il controllo nidificato (se presente).
            Nested.DisposeIfValid();

            // Termina l'operazione corrente.
            Complete(null);

            // Elimina istanza di nidificazione.
            if (m_parent != null) {
                m_parent.Nested = null;
            }

            // Imposta il flag di eliminazione.
            m_disposed = true;

        }

        /// <summary>Esegue i metodi necessari alla liberazione delle risorse utilizzate dall'istanza.</summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //--------------------------------------------------------------------------------

        /// <summary>Lavoro associato al controllo</summary>
        public Job Job { get; }

        /// <summary>Controllo di esecuzione nidificato (se esistente).</summary>
        public TaskControl Nested { get; private set; }

        /// <summary>Controllo di esecuzione nidificato (se esistente).</summary>
        ITaskState ITaskState.Nested => Nested;

        /// <summary>Indica se il controllo è associato ad un lavoro.</summary>
        public bool IsInJob => (Job != null);

        /// <summary>Mentiene temporaneamente ignota l'operazione in esecuzione per operazioni nidificate.</summary>
        /// <param name="status">Stato opzionale dell'operazione in esecuzione.</param>
        /// <returns>Oggetto <see cref="IDisposable"/> da utilizzare per rimuovere la sospensione soo dopo la sua eliminazione.</returns>
        /// <remarks>Chiamare questo metodo prima di eseguire operazioni che utilizzino a loro volta un controllo di esecuzione e che non dispongano di stato.</remarks>
        public IDisposable Override(string status = null) {
            // Override returns null when this control is not nested or is already detached; a
            // using block accepts null.
            if (m_parent == null || m_parent.Nested == null) {
                return null;
            }
            // While this control is detached, a new control created inside the block attaches in
            // its place. If an override status is given, the new control shows it instead of its
            // own status texts.
            m_parent.Nested = null;
            m_parent.m_nestedStatus = status.ValidTrimmedString(null);
            // Disposing the returned object makes this control the nested one again and drops the
            // override status.
            return Fault.TryOnDispose(() => {
                m_parent.Nested = this;
                m_parent.m_nestedStatus = null;
            });
        }

        //--------------------------------------------------------------------------------

        /// <summary>Attende che il flusso venga riattivato (se sospeso).</summary>
        public void WaitSuspended() {
            if (IsInJob) {
                // This blocks only on the job's own thread, and only while the job is suspended.
                Job.WaitSuspended();
            }
        }

        /// <summary>Sospende il thread corrente per il periodo specificato.</summary>
        /// <param name="timeout"><see cref="TimeSpan"/> che specifica il tempo di attesa.</param>
        public void Sleep(TimeSpan timeout) {
            if (IsInJob) {
                // Job.Sleep returns early when the job is canceled.
                Job.Sleep(timeout);
            }
            else {
                AppThread.Sleep(timeout);
            }
        }

        //--------------------------------------------------------------------------------

        /// <summary>Riporta o imposta un valore che indica se l'operazione può essere annullata</summary>
        public bool IsCancellable {
            // Outside a job this is always false, and the setter is ignored.
            get { return IsInJob && Job.IsCancellable; }
            set {
                if (IsInJob) {
                    Job.IsCancellable = value;
                }
            }
        }

        /// <summary>Riporta un valore che indica se è stato richiesto di interrompere l'operazione.</summary>
        public bool Canceled => IsInJob && Job.Canceled;

        /// <summary>Interrompe l'operazione per richiesta dell'utente.</summary>
        /// <exception cref="OperationCanceledException">L'esecuzione è stata interrotta dall'utente.</exception>
        public void CanceledException() {
            // Reading Canceled also pauses here while the job is suspended, so this check doubles
            // as a pause point.
            if (Canceled) {
                throw new OperationCanceledException("Operazione interrotta");
            }
        }

        //--------------------------------------------------------------------------------

        /// <summary>Indica se l'operazione corrente ha avuto esito positivo.</summary>
        public bool Success {
            get {
                // Inside a job, success is shared with the job. The job's setter only accepts
                // changes from the job's own thread, while it runs and is not canceled.
                return IsInJob ? Job.Success : m_success;
            }
            set {
                if (IsInJob) {
                    Job.Success = value;
                }
                else {
                    m_success = value;
                }
            }
        }

        //--------------------------------------------------------------------------------

        /// <summary>Riporta la tipologia di misurazione per l'operazione corrente.</summary>
        public ValueUnits ValueUnits { get; private set; }

        /// <summary>Riporta il primo valore di avanzamento dell'operazione corrente.</summary>
        public long First { get; private set; }

        /// <summary>Riporta l'ultimo valore di avanzamento dell'operazione corrente.</summary>
        public long Last { get; private set; }

        /// <summary>Riporta lo stato dell'avanzamento dell'operazione corrente.</summary>
        public bool Undefined { get; private set; }

        /// <summary>Riporta il valore corrente dell'avanzamento dell'operazione corrente.</summary>
        public long Value { get; private set; }

        /// <summary>Riporta il fattore di di avanzamento dell'operazione corrente.</summary>
        public double Factor { get; private set; }

        /// <summary>Riporta la percentuale di avanzamento dell'operazione.</summary>
        public int Percent { get; private set; }

        /// <summary>Riporta il tempo trascorso dall'inizio dell'operazione corrente.</summary>
        public TimeSpan ElapsedTime => m_chrono.Elapsed;

        /// <summary>Riporta il tempo stimato necessario alla terminazione dell'operazione.</summary>
        public TimeSpan EstimatedTime { get; private set; }

        /// <summary>Riporta la velocitò di esecuzione dell'operazone corrente.</summary>
        public double Average { get; private set; }

        /// <summary>Indica l'operazione corrente.</summary>
        public string Status => m_status ?? (IsInJob ? (m_parent == null ? Job.Title : m_parent.Status) : "");

        //--------------------------------------------------------------------------------

        private void Notify(bool delayed = false) {
            if (!IsInJob) {
                return;
            }
            // A delayed update passes only when 100% is first reached, when progress rose by 5
            // points or more, or when 250 ms have passed. For example, if the last notification
            // was at 40% and 1.00 s, an update at 43% and 1.10 s is dropped, but 45% passes.
            var p = Percent;
            var t = ElapsedTime;
            if (!delayed || (p == 100 && p != m_np) || (p - m_np >= 5) || ((t - m_nt).TotalMilliseconds >= 250)) {
                m_np = p;
                m_nt = t;
                // There is no estimate while progress is undefined or already complete.
                if (First != Last) {
                    var et = (t - m_bt);
                    var ts = et.TotalSeconds;
                    // Estimates begin once 2 s have passed since Begin. Remaining time is elapsed
                    // × (1 - Factor) / Factor, so 10 s at Factor 0.25 gives 30 s. Average is
                    // completed units per second.
                    if (ts >= 2) {
                        if (Factor > 0) {
                            var ef = ((1 - Factor) / Factor);
                            EstimatedTime = new TimeSpan((long)(et.Ticks * ef));
                        }
                        else {
                            EstimatedTime = TimeSpan.MaxValue;
                        }
                        Average = m_completed / ts;
                    }
                }
                // Nested controls report upward. Only the root raises the job's Updated event and
                // re-arms its 1 s timer.
                if (m_parent != null) {
                    m_parent.Notify(false);
                }
                else {
                    Job.Notify();
                }
            }
        }

        private bool InternalUpdate(long value, string status, bool delayed = false) {
            Value = value;
            if (First != Last) {
                m_completed = Math.Abs(value - First);
                Factor = (m_completed / m_range);
                // Percent truncates, so a Factor of 0.999 shows 99.
                Percent = (int)(Factor * 100);
            }
            // While the parent has an override active, the first status shown is the override text
            // and later status texts are dropped.
            if (m_parent != null && m_parent.m_nestedStatus != null) {
                status = (m_status == null) ? m_parent.m_nestedStatus : null;
            }
            if (status != null) {
                // Only a non-blank new status is stored and logged, at this control's level.
                if ((m_status = status.ValidTrimmedString(null)) != null) {
                    Job.Log(m_level, m_status);
                }
            }
            Notify(delayed);
            return Success;
        }

        /// <summary>Avvia l'indicatore intermedio di avanzamento per l'operazione corrente.</summary>
        /// <param name="first">Primo valore dell'avanzamento.</param>
        /// <param name="last">Ultimo valore dell'avanzamento.</param>
        /// <param name="units">Tipologia di unitò di misurazione per l'avanzamento.</param>
        /// <param name="status">Stato corrente dell'operazione.</param>
        /// <returns><c>True</c> se il metodo ha avuto esito positivo; <c>False</c> altrimenti.</returns>
        public bool Begin(long first, long last, ValueUnits units, string status = null) {
            m_np = 0;
            m_nt = TimeSpan.Zero;
            ValueUnits = units;
            // Percentage units force the range to 0..100, whatever first and last say.
            var percent = (units == ValueUnits.Percentage);
            First = percent ? 0 : first;
            Last = percent ? 100 : last;
            // There are three cases. 0..0 is undefined progress (Factor 0). Equal nonzero bounds
            // count as already complete (100%). Anything else is a measured range, in either
            // direction, since min and max are sorted.
            Undefined = (First == 0 && Last == 0);
            m_bt = TimeSpan.Zero;
            if (Undefined) {
                m_min = m_max = 0;
                m_range = 0;
                Factor = 0;
                Percent = 0;
            }
            else if (First == Last) {
                m_min = m_max = First;
                m_range = 1;
                Factor = 1;
                Percent = 100;
            }
            else {
                m_min = Math.Min(First, Last);
                m_max = Math.Max(First, Last);
                m_range = (Math.Abs(Last - First) + 1);
                m_bt = m_chrono.Elapsed;
            }
            EstimatedTime = TimeSpan.Zero;
            m_completed = 0;
            Average = 0;
            return InternalUpdate(First, status);
        }

        /// <summary>Avvia l'indicatore intermedio di avanzamento per l'operazione corrente.</summary>
        /// <param name="first">Primo valore dell'avanzamento.</param>
        /// <param name="last">Ultimo valore dell'avanzamento.</param>
        /// <param name="status">Stato dell'avanzamento dell'operazione corrente.</param>
        /// <returns><c>True</c> se il metodo ha avuto esito positivo; <c>False</c> altrimenti.</returns>
        public bool Begin(long first, long last, string status = null) => Begin(first, last, ValueUnits.Undefined, status);

        /// <summary>Avvia l'indicatore intermedio di avanzamento per l'operazione corrente.</summary>
        /// <param name="count">Numero di valori dell'avanzamento.</param>
        /// <param name="units">Tipologia di unitò di misurazione per l'avanzamento.</param>
        /// <param name="status">Stato corrente dell'operazione.</param>
        /// <returns><c>True</c> se il metodo ha avuto esito positivo; <c>False</c> altrimenti.</returns>
        public bool Begin(long count, ValueUnits units, string status = null) => Begin(0, count, units, status);

        /// <summary>Avvia l'indicatore intermedio di avanzamento per l'operazione corrente.</summary>
        /// <param name="count">Numero di valori dell'avanzamento.</param>
        /// <param name="status">Stato corrente dell'operazione.</param>
        /// <returns><c>True</c> se il metodo ha avuto esito positivo; <c>False</c> altrimenti.</returns>
        public bool Begin(long count, string status = null) => Begin(0, count, ValueUnits.Undefined, status);

        /// <summary>Avvia l'indicatore intermedio di avanzamento per l'operazione corrente.</summary>
        /// <param name="units">Tipologia di unitò di misurazione per l'avanzamento.</param>
        /// <param name="status">Stato corrente dell'operazione.</param>
        /// <returns><c>True</c> se il metodo ha avuto esito positivo; <c>False</c> altrimenti.</returns>
        public bool Begin(ValueUnits units, string status = null) => Begin(0, 0, units, status);

        /// <summary>Avvia l'indicatore intermedio di avanzamento per l'operazione corrente.</summary>
        /// <param name="status">Stato corrente dell'operazione.</param>
        /// <returns><c>True</c> se il metodo ha avuto esito positivo; <c>False</c> altrimenti.</returns>
        public bool Begin(string status = null) => Begin(0, 0, ValueUnits.Undefined, status);

        /// <summary>Avvia l'indicatore intermedio di avanzamento per l'operazione corrente.</summary>
        /// <param name="status">Stato corrente dell'operazione.</param>
        /// <returns><c>True</c> se il metodo ha avuto esito positivo; <c>False</c> altrimenti.</returns>
        public bool BeginPercentage(string status = null) => Begin(0, 0, ValueUnits.Percentage, status);

        /// <summary>Aggiorna l'indicatore intermedio di avanzamento per l'operazione corrente.</summary>
        /// <param name="value">Nuovo valore dell'avanzamento per l'operazione corrente.</param>
        /// <param name="status">Stato corrente dell'operazione.</param>
        /// <returns><c>True</c> se il metodo ha avuto esito positivo; <c>False</c> se l'operazione è stata interrotta dall'utente.</returns>
        public bool Update(long value, string status = null) {
            // Values are clamped to the range. With undefined progress both bounds are 0, so Value
            // stays 0.
            if (value < m_min) {
                value = m_min;
            }
            if (value > m_max) {
                value = m_max;
            }
            // Without a status, the update is throttled by Notify; with a status, it is notified
            // at once.
            return InternalUpdate(value, status, (status == null));
        }

        /// <summary>Aggiorna l'indicatore intermedio di avanzamento per l'operazione corrente.</summary>
        /// <param name="status">Stato corrente dell'operazione.</param>
        /// <returns><c>True</c> se il metodo ha avuto esito positivo; <c>False</c> se l'operazione è stata interrotta dall'utente.</returns>
        public bool Update(string status = null) => Update(Value, status);

        /// <summary>Termina l'operazione corrente.</summary>
        /// <param name="status">Stato corrente dell'operazione.</param>
        /// <returns><c>True</c> se il metodo ha avuto esito positivo; <c>False</c> se l'operazione è stata interrotta dall'utente.</returns>
        public bool Complete(string status = null) {
            // After a failure or cancellation, progress is left as it was and false is returned.
            if (!Success) {
                return false;
            }
            var last = Last;
            if (Undefined) {
                last = Value;
                // Undefined progress that never moved only logs the status, if one is given, and
                // leaves Percent at 0.
                if (last == 0) {
                    return (status == null) || InternalUpdate(last, status);
                }
                Undefined = false;
            }
            Factor = 1;
            Percent = 100;
            return InternalUpdate(last, status);
        }

        /// <summary>Riporta o imposta un determinato valore associato all'operazione (può contenere un valore qualunque).</summary>
        public object Data {
            get { return m_data; }
            set {
                m_data = value;
                // Setting Data always notifies immediately, bypassing the throttle.
                Notify(false);
            }
        }

    }

}
