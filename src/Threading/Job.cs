using System.Linq;

namespace ValroVex.Threading {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;

    /// <summary>Evento che si verifica durante l'esecuzione del lavoro.</summary>
    public class JobUpdatedEventArgs : EventArgs {

        /// <summary>Crea un'istanza di <c>JobUpdatedEventArgs</c>..</summary>
        /// <param name="state">Stato di esecuzione del lavoro.</param>
        public JobUpdatedEventArgs(ITaskState state) {
            State = state;
        }

        /// <summary>Stato di esecuzione del lavoro.</summary>
        public ITaskState State { get; }

    }

    /// <summary>Evento che si verifica in caso di eccezione durante l'esecuzione del lavoro.</summary>
    public class JobUnhandledExceptionEventArgs : EventArgs {

        /// <summary>Crea un'istanza di <c>JobUnhandledExceptionEventArgs</c>.</summary>
        /// <param name="exception">Eccezione sollevata dal lavoro.</param>
        public JobUnhandledExceptionEventArgs(Exception exception) {
            Exception = exception;
        }

        /// <summary>Riporta o imposta l'eccezione sollevata dal lavoro.</summary>
        public Exception Exception { get; set; }

    }

    /// <summary>Lavoro.</summary>
    /// <remarks>Un lavoro viene eseguito su un thread separato dal thread principale di elaborazione.</remarks>
    public sealed class Job : IDisposable {

        //================================================================================
        // Eventi

        /// <summary>Evento che si verifica durante l'elaborazione del lavoro.</summary>
        public event EventHandler<LoggingEventArgs> Logging;

        /// <summary>Evento che si verifica per ogni notifica di stato del lavoro.</summary>
        public event EventHandler<JobUpdatedEventArgs> Updated;

        /// <summary>Evento che si verifica al termine dell'elaborazione del lavoro.</summary>
        public event EventHandler Completed;

        /// <summary>Evento che si verifica in caso di eccezione durante l'esecuzione del lavoro.</summary>
        public event EventHandler<JobUnhandledExceptionEventArgs> UnhandledException;

        //================================================================================
        // Proprietà e variabili di stato

        private bool m_disposed;                    // Eliminazione del lavoro eseguita.
        /// <summary>
        /// This is a one-shot timer, first armed by Notify and re-armed on each notification. If no
        /// notification arrives for 1 s, it calls Notify(true), so elapsed and estimated time keep
        /// refreshing during long steps.
        /// </summary>
        private System.Threading.Timer m_timer;     // Timer di scadenza per l'aggiornamento dello stato.

        private TaskControl m_tc;                   // Controllo di esecuzione.

        private string m_name;                      // Nome del lavoro.
        private string m_title;                     // Titolo del lavoro.
        private bool m_isBackground;                // Indicatore di thread in background.
        private CultureInfo m_uiCulture;            // Lingua utilizzata nell'esecuzione del lavoro.
        private CultureInfo m_culture;              // Cultura utilizzata nell'esecuzione del lavoro.
        private object m_tag;                       // Tag utilizzabile dall'utente.
        /// <summary>
        /// A value of -1 disables status logging; see Log(int, Any).
        /// </summary>
        private int m_logLevel = -1;                // Livello di log del lavoro corrente.

        private bool m_canceled;                    // Annullamento per richiesta dell'utente.
        private Exception m_unhandled;              // Eventuale eccezione sollevata dall'esecuzione del lavoro.
        private ThreadPriority m_priority = ThreadPriority.Normal;  // Priorità del lavoro.
        private bool m_cancellable = true;          // Indica se è possibile cancellare il lavoro.

        private Thread m_thread;                    // Thread in cui gira il lavoro.
        private ManualResetEvent m_suspend;         // Thread in attesa.

        private bool m_success = true;              // Esito positivo dell'operazione.

        /// <summary>
        /// This field is per-thread and is set only on the job's own thread at start. TaskControl
        /// and the static Log therefore find their job only there. JobLess clears it temporarily.
        /// </summary>
        [ThreadStatic]
        private static Job s_current;               // Lavoro in esecuzione nel thread corrente.
        /// <summary>
        /// This holds every job whose thread is running and is used by DisposeAllRunning.
        /// </summary>
        private static readonly JobCollection s_jobs = new JobCollection(); // Lavori gestiti globalmente.

        private IJobManager m_manager;              // Gestore di esecuzione del lavoro.

        private Action m_task;                      // Procedura del lavoro da eseguire.

        //================================================================================
        // Funzioni di servizio

        /// <summary>Crea un'istanza di <c>Job</c>.</summary>
        /// <param name="name">Nome del lavoro.</param>
        /// <exception cref="ArgumentException"><paramref name="name"/> non è valido.</exception>
        public Job(string name = null) {
            Name = name;
            Title = null;
            UICulture = null;
            Culture = null;
            Tag = null;
        }

        /// <summary>Elimina l'istanza di <c>Job</c>.</summary>
        ~Job() {
            Dispose(false);
        }

        /// <summary>
        /// A zero or negative timeout becomes 1 s here, unlike WaitFor, where zero means wait
        /// without limit.
        /// </summary>
        private static TimeSpan DisposeTimeout(TimeSpan timeout) =>
            (timeout <= TimeSpan.Zero) ? TimeSpan.FromSeconds(1) : timeout;

        private void Dispose(bool disposing, TimeSpan timeout = default(TimeSpan)) {
            if (m_disposed) {
                return;
            }
            // A running job is canceled, given the timeout to finish, and then aborted; nothing
            // else is released here.
            if (IsRunning) {
                Cancel();
                using (Fault.ActionNone()) {
                    if (!WaitFor(DisposeTimeout(timeout))) {
                        Abort(null);
                    }
                }
            }
            m_disposed = true;
        }

        /// <summary>Esegue i metodi necessari alla liberazione delle risorse utilizzate dall'istanza.</summary>
        /// <param name="timeout"><see cref="TimeSpan"/> che specifica il tempo massimo di attesa per la terminazione del lavoro.</param>
        /// <remarks>Se il lavoro è in esecuzione viene chiamato <see cref="Cancel"/> ed attende <paramref name="timeout"/> perchè il lavoro possa terminare, poi
        /// esce seenza garantire che le risorse utilizzate dall'istanza siano lilberate.<br/>
        /// Se <paramref name="timeout"/> è zero il metodo attende per un secondo affinchè il lavoro possa terminare.</remarks>
        public void Dispose(TimeSpan timeout) {
            Dispose(true, timeout);
            GC.SuppressFinalize(this);
        }

        /// <summary>Esegue i metodi necessari alla liberazione delle risorse utilizzate dall'istanza.</summary>
        /// <remarks>Se il lavoro è in esecuzione viene chiamato <see cref="Cancel"/> e poi <see cref="WaitFor"/> per un secondo prima di eliminare il lavoro.
        /// Se il lavoro non termina in questo ttempo viene chiamato <see cref="Abort"/> prima di procedere.</remarks>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal static void DisposeAllRunning(TimeSpan timeout = default(TimeSpan)) =>
            DisposeAll(s_jobs, timeout);

        /// <summary>Esegue i metodi necessari alla liberazione delle risorse di una raccolta di lavori.</summary>
        /// <param name="jobs">Raccolta di lavori da liberare.</param>
        /// <param name="timeout"><see cref="TimeSpan"/> che specifica il tempo massimo di attesa per la terminazione dei lavori.</param>
        /// <remarks>Ogni lavoro della raccolta viene dapprima cancellato e poi viene chiamato il metodo <see cref="Dispose"/> per liberare le risorse associate.<br/>
        /// Eventuali lavori da cancellare e quelli il cui stato non è determinabile vengono terminati con il metodo <see cref="Abort"/>.
        /// </remarks>
        public static void DisposeAll(IEnumerable<Job> jobs, TimeSpan timeout = default(TimeSpan)) {
            // Idle jobs are disposed at once. Running ones are canceled together first, so they
            // wind down in parallel and share one wait.
            var running = new List<Job>();
            foreach (var job in jobs) {
                if (job != null) {
                    if (job.IsRunning) {
                        running.Add(job);
                    }
                    else {
                        job.Dispose();
                    }
                }
            }
            if (running.Count == 0) {
                return;
            }
            CancelAll(running);
            using (Fault.ActionNone()) {
                if (!WaitForAll(running, DisposeTimeout(timeout))) {
                    // Abort clears the thread reference, so the Dispose calls below do not wait
                    // again.
                    AbortAll(running);
                }
            }
            foreach (var job in running) {
                job.Dispose();
            }
        }

        /// <summary>Riporta il lavoro in esecuzione nel thread dall'interno del quale viene chiamato questo metodo.</summary>
        public static Job Current => s_current;

        /// <summary>Mentiene temporaneamente ignoto il lavoro dell'istanza <see cref="Current"/> per operazioni prive di un lavoro associato.</summary>
        /// <param name="status">Stato opzionale dell'operazione in esecuzione.</param>
        /// <returns>Oggetto <see cref="IDisposable"/> da utilizzare per rimuovere la sospensione soo dopo la sua eliminazione.</returns>
        /// <remarks>Chiamare questo metodo prima di eseguire operazioni che utilizzino a loro volta un controllo di esecuzione e che non dispongano di stato.</remarks>
        public static IDisposable JobLess(string status = null) {
            // JobLess returns null when no job is current; a using block accepts null.
            if (s_current == null) {
                return null;
            }
            var job = s_current;
            s_current = null;
            // Disposing puts the job back. It must be disposed on the same thread, since the field
            // is per-thread.
            return Fault.TryOnDispose(() => s_current = job);
        }

        /// <summary>Riporta un valore che indica se il lavoro è in esecuzione.</summary>
        public bool IsRunning {
            get {
                lock (m_threadLock) {
                    return (m_thread != null && m_thread.IsAlive);
                }
            }
        }

        /// <summary>Livello minimo di indicazioni di stato da registrare nel log.</summary>
        public int LogLevel {
            get { return m_logLevel; }
            set {
                if (!m_disposed && !IsRunning) {
                    m_logLevel = (value >= 0) ? value : -1;
                }
            }
        }

        /// <summary>Registra uno stato di avanzamento per il lavoro corrente.</summary>
        /// <param name="content">Dati da registrare.</param>
        /// <param name="severity">Severità dello stato da registrare.</param>
        public static void Log(Any content, SeverityLevel severity = SeverityLevel.Information) {

            // Controlla se i dati sono validi.
            if (content.IsNull || (s_current == null)) {
                // Log does nothing outside a job's thread or for null content.
                return;
            }

            // Aggiorna lo stato
            s_current.Logging.Try(s_current, new LoggingEventArgs(content, severity));

        }

        internal static void Log(int level, Any content) {
            // With LogLevel 1, levels -1, 0 and 1 are logged and level 2 is not. With LogLevel -1,
            // nothing is logged.
            if (s_current != null && s_current.LogLevel >= 0 && level <= s_current.LogLevel) {
                Log(content, SeverityLevel.Information);
            }
        }

        /// <summary>Riporta lo stato del'esecuzione corrente.</summary>
        public ITaskState RootTaskState => (m_tc == null) ? null : (m_tc.Nested ?? m_tc);

        internal void Notify(bool update = false) {
            // This is the job's root control or its first nested one; it is null before and after
            // a run.
            var ts = RootTaskState;
            if (ts == null) {
                return;
            }
            // Only the timer passes true. Re-running Update refreshes elapsed and estimated time
            // without changing the value.
            if (update) {
                ((TaskControl)ts).Update();
            }
            Fault.Invoke(Updated, this, new JobUpdatedEventArgs(ts));
            // Each notification pushes the timer back to 1 s, so it fires only after 1 s without
            // notifications. A Cancel may reach this while the ending run disposes the timer.
            try {
                m_timer?.Change(TimeSpan.FromSeconds(1), TimeSpan.Zero);
            }
            catch (ObjectDisposedException) {
            }
        }

        private bool IsInThread {
            get {
                lock (m_threadLock) {
                    return (m_thread != null && Thread.CurrentThread == m_thread);
                }
            }
        }

        private Thread SafeThread {
            get {
                lock (m_threadLock) {
                    // SafeThread is null when the job is not running or when called from its own
                    // thread. Join, Abort and priority changes therefore never target the calling
                    // thread itself.
                    return (m_thread != null && m_thread.IsAlive && Thread.CurrentThread != m_thread) ? m_thread : null;
                }
            }
        }

        /// <summary>Nome del lavoro.</summary>
        public string Name {
            get { return m_name; }
            set {
                // Configuration setters are ignored while running or after disposal; the values
                // are applied only when the thread is created.
                if (!m_disposed && !IsRunning) {
                    m_name = 
                        value.ValidTrimmedString("Job").RemoveSpaces();
                }
            }
        }

        /// <summary>Titolo del lavoro.</summary>
        public string Title {
            get { return m_disposed ? null : m_title; }
            set {
                if (!m_disposed && !IsRunning) {
                    m_title = value.ValidTrimmedString("Esecuzione operazione");
                }
            }
        }

        /// <summary>Riporta o imposta un valore che indica se il thread del lavoro deve essere eseguito in background.</summary>
        /// <remarks>Se il tread viene eseguito in background esso viene terminato automaticamente non appena tutti i thread non in background termineranno.</remarks>
        public bool IsBackground {
            get { return m_isBackground; }
            set {
                if (!m_disposed && !IsRunning) {
                    m_isBackground = value;
                }
            }
        }

        /// <summary>Riporta o imposta la priorità assegnata al lavoro.</summary>
        /// <remarks>È possibile cambiare la priorità di un lavoro in esecuzione per mezzo del metodo <see cref="ChangePriority"/>.</remarks>
        public ThreadPriority Priority {
            get { return m_priority; }
            set {
                if (!m_disposed && !IsRunning) {
                    m_priority = value;
                }
            }
        }

        /// <summary>Lingua da utilizzare nell'esecuzione del lavoro.</summary>
        public CultureInfo UICulture {
            get { return m_disposed ? null : m_uiCulture; }
            set {
                if (!m_disposed && !IsRunning) {
                    m_uiCulture = value;
                }
            }
        }

        /// <summary>Cultura da utilizzare nell'esecuzione del lavoro.</summary>
        public CultureInfo Culture {
            get { return m_disposed ? null : m_culture; }
            set {
                if (!m_disposed && !IsRunning) {
                    m_culture = value;
                }
            }
        }

        /// <summary>Tag associato dall'utente al lavoro (può essere vuoto).</summary>
        public object Tag {
            get { return m_tag; }
            set {
                if (!m_disposed && !IsRunning) {
                    m_tag = value;
                }
            }
        }

        //--------------------------------------------------------------------------------

        private readonly object m_cancellableLock = new object(); // Blocco concorrenza.

        /// <summary>Riporta o imposta un valore che indica se il lavoro può essere cancellato.</summary>
        public bool IsCancellable {
            get {
                bool cancellable;
                lock (m_cancellableLock) {
                    cancellable = (!m_disposed && m_cancellable);
                }
                return (cancellable && !Canceled);
            }
            set {
                // Before a run anyone may change this. During a run only the job's own thread may,
                // and not after cancellation.
                if (m_disposed || value == m_cancellable || (IsRunning && (!IsInThread || Canceled))) {
                    return;
                }
                lock (m_cancellableLock) {
                    m_cancellable = value;
                }
                Notify();
            }
        }

        /// <summary>Cambia la priorità assegnata al lavoro in corso di esecuzione.</summary>
        /// <param name="priority">Nuova priorità del lavoro.</param>
        /// <returns>Esito dell'operazione.</returns>
        public bool ChangePriority(ThreadPriority priority) {
            var thread = SafeThread;
            if (thread == null) {
                return false;
            }
            try {
                using (Fault.ActionThrow()) {
                    thread.Priority = priority;
                    return true;
                }
            }
            catch (Exception exc) {
                exc.Catch();
                return false;
            }
        }

        internal void WaitSuspended() {
            // This blocks only the job's own thread; calls from other threads return at once.
            if (IsRunning && IsInThread) {
                try {
                    m_suspend?.WaitOne();
                }
                catch {
                }
            }
        }

        /// <summary>Sospende l'esecuzione del lavoro.</summary>
        public void Suspend() {
            // Suspend takes effect only when the job thread next reaches WaitSuspended, for
            // example by reading Canceled. It is ignored from the job's own thread and after
            // cancellation.
            if (IsRunning && !IsInThread && m_suspend != null && !Canceled) {
                m_suspend.Reset();
            }
        }

        /// <summary>Riprende l'esecuzione del lavoro.</summary>
        public void Resume() {
            if (IsRunning && !IsInThread) {
                m_suspend?.Set();
            }
        }

        //--------------------------------------------------------------------------------

        private readonly object m_canceledLock = new object(); // Blocco concorrenza.
        private readonly object m_sleepLock = new object(); // Blocco concorrenza.

        internal void Sleep(TimeSpan timeout) {
            // Sleep returns at once for a negative timeout, outside the job's thread, or once
            // canceled. Cancel pulses the lock to end a sleep early.
            if (timeout < TimeSpan.Zero || !IsRunning || !IsInThread || Canceled) {
                return;
            }
            try {
                lock (m_sleepLock) {
                    Monitor.Wait(m_sleepLock, timeout);
                }
            }
            catch {
            }
        }

        /// <summary>Riporta un valore che indica se il lavoro è stato interrotto per richiesta dell'utente.</summary>
        public bool Canceled {
            get {
                // Reading Canceled on the job thread blocks while the job is suspended, which is
                // how long operations pause.
                WaitSuspended();
                lock (m_canceledLock) {
                    // A disposed job counts as canceled.
                    return (m_disposed || m_canceled);
                }
            }
        }

        /// <summary>Interrompe l'esecuzione del lavoro.</summary>
        public void Cancel() {
            // A job cannot cancel itself through Cancel, and requests are ignored while it is not
            // cancellable.
            if (!IsRunning || IsInThread || !IsCancellable) {
                return;
            }
            lock (m_canceledLock) {
                m_canceled = true;
            }
            m_suspend?.Set(); // In modo da permettere il completamento della procedura.
            // This wakes a Sleep in progress, so the job sees the cancellation without waiting out
            // the timeout.
            lock (m_sleepLock) {
                Monitor.Pulse(m_sleepLock);
            }
            Notify();
        }

        /// <summary>Interrompe l'esecuzione di una raccolta di lavori.</summary>
        /// <param name="jobs">Insieme di lavori.</param>
        public static void CancelAll(IEnumerable<Job> jobs) {
            foreach (var job in jobs) {
                job?.Cancel();
            }
        }

        /// <summary>Attende la fime dell'esecuzione del lavoro.</summary>
        /// <param name="timeout"><see cref="TimeSpan"/> che specifica il tempo massimo di attesa per la terminazione del lavoro.</param>
        /// <returns>
        /// <c>True</c>: il metodo ha avuto esito positivo o il lavoro non era in esecuzione;
        /// <c>False</c>: il lavoro non è terminato entro il tempo limite specificato.
        /// </returns>
        /// <remarks>Un indicatore <paramref name="timeout"/> pari a zero viene ignorato e il metodo attende la terminazione del lavoro indefinitamente.</remarks>
        public bool WaitFor(TimeSpan timeout = default(TimeSpan)) {
            // From the job's own thread, or when the job is not running, WaitFor returns true
            // without waiting.
            var thread = SafeThread;
            if (thread == null) {
                return true;
            }
            try {
                m_suspend?.Set(); // In modo da permettere il completamento della procedura.
                // A zero timeout means wait without limit.
                if (timeout.Equals(TimeSpan.Zero)) {
                    thread.Join();
                    return true;
                }
                return thread.Join(timeout);
            }
            catch (Exception exc) {
                exc.Catch();
                return false;
            }
        }

        /// <summary>Attende la fime dell'esecuzione di una raccolta di lavori.</summary>
        /// <param name="jobs">Insieme di lavori.</param>
        /// <param name="timeout"><see cref="TimeSpan"/> che specifica il tempo massimo di attesa per la terminazione dei lavori.</param>
        /// <returns>
        /// <c>True</c>: il metodo ha avuto esito positivo e tutti i lavori sono terminati (o non erano in esecuzione);
        /// <c>False</c>: almeno un lavoro nell'insieme non è terminato entro il tempo limite specificato.
        /// </returns>
        /// <remarks>Un indicatore <paramref name="timeout"/> pari a zero viene ignorato e il metodo attende la terminazione dei lavori indefinitamente.</remarks>
        public static bool WaitForAll(IEnumerable<Job> jobs, TimeSpan timeout = default(TimeSpan)) {
            try {
                // The timeout is one budget for the whole set. With 5 s, a first job taking 3 s
                // leaves 2 s for the rest. A zero timeout waits for each job without limit.
                var start = DateTime.Now;
                var noTimeout = timeout.Equals(TimeSpan.Zero);
                foreach (var job in jobs) {
                    if (job != null && !job.WaitFor(timeout)) {
                        return false;
                    }
                    if (!noTimeout) {
                        timeout -= (DateTime.Now - start);
                        start = DateTime.Now;
                        if (timeout <= TimeSpan.Zero) {
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception exc) {
                exc.Catch();
                return false;
            }
        }

        /// <summary>Termina il <see cref="System.Threading.Thread"/> del lavoro.</summary>
        /// <param name="stateInfo">Oggetto che contiene informazioni utilizzate dal sistema nell'interrompere il thread del processo</param>
        /// <returns>
        /// <c>True</c> se il metodo ha avuto esito positivo o il lavoro non era in esecuzione;
        /// <c>False</c>se si è verificato un errore.
        /// </returns>
        public bool Abort(object stateInfo = null) {
            var thread = SafeThread;
            if (thread == null) {
                return true;
            }
            try {
                m_suspend?.Set(); // In modo da permettere il completamento della procedura.
                thread.Abort(stateInfo);
                // The reference is cleared at once, so IsRunning turns false without waiting for
                // the aborted thread to unwind.
                lock (m_threadLock) {
                    m_thread = null;
                }
                return true;
            }
            catch (Exception exc) {
                exc.Catch();
                return false;
            }
        }

        /// <summary>Termina il <see cref="System.Threading.Thread"/> di ogni lavoro in esecuzione.</summary>
        /// <param name="jobs">Insieme di lavori.</param>
        /// <param name="stateInfo">Oggetto che contiene informazioni utilizzate dal sistema nell'interrompere il thread del processo</param>
        /// <returns>
        /// <c>True</c> se il metodo ha avuto esito positivo e tutti i lavori sono stati terminati;
        /// <c>False</c> se si è verificato un errore.
        /// </returns>
        /// <remarks>Un lavoro nell'insieme che non è in esecuzione viene considerato come terminato.</remarks>
        public static bool AbortAll(IEnumerable<Job> jobs, object stateInfo = null) {
            try {
                foreach (var job in jobs) {
                    job?.Abort(stateInfo);
                }
                return true;
            }
            catch (Exception exc) {
                exc.Catch();
                return false;
            }
        }

        //--------------------------------------------------------------------------------

        private readonly object m_successLock = new object(); // Blocco concorrenza.

        /// <summary>Riporta o imposta un valore che indica se l'esecuzione del lavoro ha avuto esito positivo.</summary>
        public bool Success {
            get {
                lock (m_successLock) {
                    // Success is false once disposed or canceled, even if no failure was recorded.
                    // Reading it on the job thread also waits while the job is suspended.
                    return (!m_disposed && m_success && !Canceled);
                }
            }
            internal set {
                // Only the job's own thread may change it during a run, and a change is refused
                // after cancellation.
                if (!m_disposed && value != m_success && IsRunning && IsInThread && !Canceled) {
                    lock (m_successLock) {
                        m_success = value;
                    }
                }
            }
        }

        /// <summary>Riporta o imposta il servizio di gestione del lavoro.</summary>
        public IJobManager Manager {
            get { return m_disposed ? null : m_manager; }
            set {
                if (!m_disposed && !IsRunning) {
                    m_manager = value;
                }
            }
        }

        //--------------------------------------------------------------------------------

        private readonly object m_threadLock = new object(); // Blocco concorrenza.

        private void Execute() {
            if (IsRunning) {
                return;
            }
            // State is reset before the thread starts. The event starts signaled, so the job is
            // not paused.
            m_suspend = new ManualResetEvent(true);
            m_canceled = false;
            m_success = true;
            m_unhandled = null;
            m_thread = new Thread(() => {
                // This is set first, so the root TaskControl created next, and any created by the
                // task, find this job through Job.Current.
                s_current = this;
                s_jobs.Add(this);
                // The timer is disposed after the root control, because disposing the control
                // completes it and notifies, which re-arms the timer.
                using (m_timer = new System.Threading.Timer(_state => Notify(true))) {
                    using (m_tc = new TaskControl()) {
                        try {
                            using (Fault.ActionThrow()) {
                                m_task();
                            }
                        }
                        catch (Exception exc) {
                            var args = new JobUnhandledExceptionEventArgs(exc);
                            using (Fault.ActionNone()) {
                                // Handlers may replace Exception, or set it to null to suppress
                                // logging and reporting.
                                Fault.Invoke(UnhandledException, this, args);
                            }
                            if (args.Exception != null) {
                                Log(args.Exception.Message, SeverityLevel.Error);
                                // Without a manager, the exception is reported here. With a
                                // manager, it is kept for Start to rethrow when Manage returns
                                // false.
                                if (Manager == null) {
                                    args.Exception.CatchAndDebug();
                                }
                                else {
                                    m_unhandled = args.Exception;
                                }
                            }
                            // This is written directly, bypassing the Success setter, which
                            // refuses changes after cancellation.
                            m_success = false;
                        }
                    }
                }
                m_timer = null;
                m_tc = null;
                // The thread is cleared before Completed, so handlers already see IsRunning as
                // false.
                lock (m_threadLock) {
                    m_thread = null;
                }
                m_suspend = null;
                using (Fault.ActionNone()) {
                    Fault.Invoke(Completed, this, EventArgs.Empty);
                }
                s_jobs.Remove(this);
            });
            m_thread.Name = Name;
            m_thread.IsBackground = IsBackground;
            m_thread.Priority = Priority;
            // Cultures that are not set are taken from the thread that runs Execute.
            m_thread.CurrentUICulture = (m_uiCulture ?? Thread.CurrentThread.CurrentUICulture);
            m_thread.CurrentCulture = (m_culture ?? Thread.CurrentThread.CurrentCulture);
            m_thread.Start();
        }

        /// <summary>Avvia l'esecuzione del lavoro passato come parametro.</summary>
        /// <param name="task">Delegato della procedura del lavoro da eseguire.</param>
        /// <returns><c>True</c> se il lavoro è iniziato correttamente; <c>False</c> se si è verificato un errore.</returns>
        public bool Start(Action task) {
            if (m_disposed) {
                return false;
            }
            try {
                using (Fault.ActionThrow()) {
                    if (IsRunning) {
                        throw new InvalidOperationException("Il lavoro è già in esecuzione");
                    }
                    m_task = task ?? throw new ArgumentException("Procedura dell'operazione da eseguire non specificata");
                    if (Manager == null) {
                        Execute();
                        return true;
                    }
                    // Execute is handed to the manager, and the result of Manage decides the
                    // return value.
                    if (Manager.Manage(this, Execute)) {
                        return true;
                    }
                    if (m_unhandled != null) {
                        throw m_unhandled;
                    }
                    return false;
                }
            }
            catch (Exception exc) {
                exc.Catch();
                return false;
            }
        }

        //================================================================================

    }

}
