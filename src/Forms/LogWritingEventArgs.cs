using System;
using System.Windows.Forms;

namespace ValroVex.Forms
{
    /// <summary>
    /// Argomenti della scrittura di una riga in <see cref="LogControl"/>: il gestore può sostituire
    /// la riga o annullarla.
    /// </summary>
    internal class LogWritingEventArgs : EventArgs
    {
        public LogWritingEventArgs(LoggingEventArgs logging, ListViewItem item)
        {
            Logging = logging;
            Item = item;
        }

        /// <summary>Messaggio da cui nasce la riga.</summary>
        public LoggingEventArgs Logging { get; }

        /// <summary>Riga da aggiungere.</summary>
        public ListViewItem Item { get; set; }

        /// <summary>Vero se la riga non deve essere aggiunta.</summary>
        public bool Cancel { get; set; }
    }
}
