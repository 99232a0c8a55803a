using System;

namespace ValroVex
{
    /// <summary>Argomenti arrivo messaggio di logging</summary>
    public class LoggingEventArgs : EventArgs
    {
        // Costruttore
        public LoggingEventArgs(Any content, SeverityLevel severity)
        {
            // Values are set only here; the properties are read-only outside the class.
            Content = content;
            Severity = severity;
        }
        // Contenuto del messaggio
        public Any Content { get; private set; }
        // Livello di gravità del messaggio
        public SeverityLevel Severity { get; private set; }
    }
}
