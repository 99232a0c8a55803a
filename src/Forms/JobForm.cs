using System;
using System.Windows.Forms;

using ValroVex.Threading;

namespace ValroVex.Forms
{
    /// <summary>
    /// Finestra di avanzamento di un lavoro: ne mostra titolo, stato, avanzamento, tempo stimato e
    /// log, e ne permette l'annullamento.
    /// </summary>
    internal partial class JobForm : Form, IJobManager
    {
        private readonly JobFormCanceling m_canceling;
        private readonly IWin32Window m_owner;

        private Job m_job;
        private Action m_execute;
        private Exception m_startError;
        private TaskbarProgress m_taskbar;
        /// <summary>
        /// Set when the job has ended; only then may the form close.
        /// </summary>
        private bool m_completed;
        private bool m_cancelRequested;

        public JobForm(JobFormCanceling canceling, IWin32Window owner = null)
        {
            m_canceling = canceling;
            m_owner = owner;
            InitializeComponent();
        }

        /// <summary>
        /// Domanda di conferma dell'annullamento; se non impostata il lavoro viene annullato senza
        /// chiedere conferma.
        /// </summary>
        public string CancelMessage { get; set; }

        /// <summary>
        /// Esegue il lavoro mostrando la finestra fino al suo termine.
        /// </summary>
        /// <returns>Esito del lavoro: false se è fallito o è stato annullato.</returns>
        public bool Manage(Job job, Action execute)
        {
            if (job == null || execute == null || m_job != null)
                return false;

            m_job = job;
            m_execute = execute;
            m_startError = null;
            m_completed = false;
            m_cancelRequested = false;

            Text = job.Title;
            lblStatus.Text = job.Title;
            lblTime.Text = "";
            btnCancel.Enabled = job.IsCancellable;

            job.Updated += Job_Updated;
            job.Logging += Job_Logging;
            job.Completed += Job_Completed;
            try
            {
                // The job starts once the form is shown and the form closes when the job ends.
                ShowDialog(m_owner);
                if (m_startError != null)
                    throw m_startError;
                return job.Success;
            }
            finally
            {
                job.Updated -= Job_Updated;
                job.Logging -= Job_Logging;
                job.Completed -= Job_Completed;
                m_job = null;
                m_execute = null;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (m_execute == null)
                return;

            m_taskbar = new TaskbarProgress(this);
            m_taskbar.Update(TaskbarProgressState.Indeterminate);
            try
            {
                m_execute();
            }
            catch (Exception ex)
            {
                // A job that cannot start never completes, so the form closes here and Manage
                // reports the error.
                m_startError = ex;
                m_completed = true;
                Close();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing the window while the job runs is a cancel request; the form closes only
            // when the job has ended.
            if (m_job != null && !m_completed)
            {
                e.Cancel = true;
                RequestCancel();
            }
            base.OnFormClosing(e);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            RequestCancel();
        }

        private void RequestCancel()
        {
            var job = m_job;
            if (job == null || m_completed || m_cancelRequested || !job.IsCancellable)
                return;

            if (CancelMessage != null)
            {
                // With Suspend the job waits while the question is open; otherwise it goes on.
                var suspend = (m_canceling == JobFormCanceling.Suspend);
                if (suspend)
                {
                    job.Suspend();
                    m_taskbar?.Update(TaskbarProgressState.Paused);
                }
                var confirmed = Msg.Question(CancelMessage) == DialogResult.Yes;
                if (!confirmed)
                {
                    if (suspend)
                    {
                        job.Resume();
                        m_taskbar?.Update(TaskbarProgressState.Normal);
                    }
                    return;
                }
                // The job may have ended while the question was open.
                if (m_completed)
                    return;
            }

            m_cancelRequested = true;
            btnCancel.Enabled = false;
            lblStatus.Text = "Annullamento in corso...";
            // Cancel also releases a suspended job.
            job.Cancel();
        }

        /// <summary>
        /// Job events arrive on the job's thread; they are handed to the form's thread.
        /// </summary>
        private void Post(Action action)
        {
            try
            {
                if (IsHandleCreated && !IsDisposed)
                    BeginInvoke(action);
            }
            catch (InvalidOperationException)
            {
                // The window was destroyed in the meantime.
            }
        }

        private void Job_Updated(object sender, JobUpdatedEventArgs e)
        {
            var state = e.State;
            if (state != null)
                Post(() => ShowState(state));
        }

        private void Job_Logging(object sender, LoggingEventArgs e)
        {
            Post(() => lstLog.Write(e));
        }

        private void Job_Completed(object sender, EventArgs e)
        {
            Post(() =>
            {
                m_completed = true;
                m_taskbar?.Update(TaskbarProgressState.None);
                Close();
            });
        }

        private void ShowState(ITaskState state)
        {
            if (m_completed || m_job == null)
                return;

            if (!m_cancelRequested)
            {
                lblStatus.Text = state.Status;
                btnCancel.Enabled = m_job.IsCancellable;
            }

            // Undefined progress has no range, so the bar only shows activity.
            if (state.Undefined)
            {
                prgProgress.Style = ProgressBarStyle.Marquee;
                m_taskbar?.Update(TaskbarProgressState.Indeterminate);
            }
            else
            {
                var percent = Any.InRange(state.Percent, 0, 100);
                prgProgress.Style = ProgressBarStyle.Continuous;
                prgProgress.Value = percent;
                m_taskbar?.Update(TaskbarProgressState.Normal, percent);
            }

            // The estimate is shown only when there is one: after the first 2 s of measured
            // progress, and not while progress is undefined.
            var time = "Tempo trascorso: " + state.ElapsedTime.ToAutoUnitString(TimeSpanAutoUnit.ExcludeMS);
            if (!state.Undefined && state.EstimatedTime > TimeSpan.Zero)
                time += " - Tempo stimato: " + state.EstimatedTime.ToAutoUnitString(TimeSpanAutoUnit.ExcludeMS);
            lblTime.Text = time;
        }
    }
}
