using System;
using System.Windows.Forms;

namespace ValroVex.Forms
{
    /// <summary>
    /// Mostra il cursore di attesa su un controllo fino all'eliminazione dell'istanza.
    /// </summary>
    internal sealed class WaitCursor : IDisposable
    {
        private Control m_control;
        private readonly bool m_useWaitCursor;
        private readonly Cursor m_current;

        public WaitCursor(Control control)
        {
            m_control = control;
            // The previous state is kept, so nested instances restore each other in order.
            m_current = Cursor.Current;
            if (m_control != null)
            {
                m_useWaitCursor = m_control.UseWaitCursor;
                m_control.UseWaitCursor = true;
            }
            // The current cursor shows at once, even while the message loop is busy with the work.
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            if (m_control != null && !m_control.IsDisposed)
                m_control.UseWaitCursor = m_useWaitCursor;
            m_control = null;
            Cursor.Current = m_current;
        }
    }
}
