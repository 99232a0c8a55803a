namespace ValroVex.Threading {
    using System;

    /// <summary>Task di esecuzione di un lavoro.</summary>
    public class JobTask {

        /// <summary>Evento che si verifica prima che venga eseguito il task.</summary>
        public event EventHandler<EventArgs> BeforeTask;
             
        /// <summary>Evento che si verifica per l'esecuzione del task.</summary>
        public event EventHandler<EventArgs> Task;

        /// <summary>Evento che si verifica dopo l'esecuzione del task.</summary>
        public event EventHandler<EventArgs> AfterTask;

        //--------------------------------------------------------------------------------

        /// <summary>Crea un'istanza di <c>JobTask</c>.</summary>
        /// <param name="name">Nome del task.</param>
        /// <exception cref="ArgumentException"><paramref name="name"/> non è valido.</exception>
        public JobTask(string name = null) {
            IsRunning = false;
            TC = null;
            // Name is assigned after IsRunning is cleared because the Name setter ignores values
            // while running.
            Name = name;
        }

        //--------------------------------------------------------------------------------

        /// <summary>Valore di stato che indica se il task è in esecuzione.</summary>
        public bool IsRunning { get; private set; }

        /// <summary>Controllo di avanzamento del task.</summary>
        public TaskControl TC { get; private set; }

        private string m_name; // Nome del task.

        /// <summary>Nome del tasl</summary>
        /// <exception cref="ArgumentException">Il valore specificato non è valido.</exception>
        public string Name {
            get { return m_name; }
            set {
                if (!IsRunning) {
                    // Name is ignored while running, so the name passed to exc.Catch stays the
                    // same for the whole run.
                    m_name = value.ValidTrimmedString("BaseTask").ToIdentifier(IdentifierFlags.NumericStart);
                }
            }
        }

        //--------------------------------------------------------------------------------

        //================================================================================
        // Gestori degli eventi

        /// <summary>Gestisce l'evento che si verifica prima che venga eseguito il task.</summary>
        /// <param name="sender">Sorgente che ha generato l'evento.</param>
        /// <param name="e">Dati dell'evento.</param>
        protected virtual void OnBeforeTask(object sender, EventArgs e) => Fault.Invoke(BeforeTask, sender, e);

        /// <summary>Gestisce l'evento che si verifica per l'esecuzione del task.</summary>
        /// <param name="sender">Sorgente che ha generato l'evento.</param>
        /// <param name="e">Dati dell'evento.</param>
        protected virtual void OnTask(object sender, EventArgs e) => Fault.Invoke(Task, sender, e);

        /// <summary>Gestisce l'evento che si verifica dopo l'esecuzione del task.</summary>
        /// <param name="sender">Sorgente che ha generato l'evento.</param>
        /// <param name="e">Dati dell'evento.</param>
        protected virtual void OnAfterTask(object sender, EventArgs e) => Fault.Invoke(AfterTask, sender, e);

        /// <summary>Fa partire il task con le modalitò e i parametri specificati.</summary>
        /// <param name="status">Stato iniziale dell'avanzamento del task.</param>
        /// <returns><c>True</c> se il lavoro è iniziato correttamente; <c>False</c> se si è verificato un errore.</returns>
        public bool Start(string status = null) {
            // There is no re-entry: a second Start during a run returns false and leaves the
            // current TaskControl alone.
            if (IsRunning) {
                return false;
            }
            // Inside a job, this TaskControl attaches itself to the deepest control of the current
            // job. Leaving the using block completes it and detaches it again.
            using (var tc = new TaskControl(status)) {
                try {
                    TC = tc;
                    IsRunning = true;
                    OnBeforeTask(this, EventArgs.Empty);
                    // A BeforeTask handler can skip the main step by setting tc.Success to false.
                    // Inside a job, a cancellation also makes Success false.
                    if (tc.Success) {
                        OnTask(this, EventArgs.Empty);
                    }
                }
                catch (Exception exc) {
                    tc.Success = false;
                    exc.Catch(Name);
                }
                finally {
                    // AfterTask runs even after a failure or a skipped step, and always before TC
                    // is cleared.
                    Fault.Try(() => OnAfterTask(this, EventArgs.Empty));
                    IsRunning = false;
                    TC = null;
                }
                // This is evaluated before the control is disposed. Inside a job it is the job's
                // overall Success, not only this task's.
                return tc.Success;
            }
        }

    }

}
