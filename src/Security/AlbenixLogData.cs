using System;

namespace ValroVex.Security {
    using System.Xml.Serialization;

    /// <summary>
    /// Dati del log _AlbenixLog.
    /// </summary>
    /// 
    [Serializable]
    [SetErrorHandler]
    [SmartAssembly.Attributes.DoNotObfuscate]
    public class AlbenixLogData {

        /// <summary>
        /// Riporta o imposta l'Host
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// Riporta o imposta il TSID
        /// </summary>
        public string Tsid { get; set; }

        /// <summary>
        /// Riporta o imposta l'User
        /// </summary>
        public string User { get; set; }

        /// <summary>
        /// Riporta o imposta la funzione
        /// </summary>
        public string Function { get; set; }

        /// <summary>
        /// Riporta o imposta il messaggio del log
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Riporta o imposta il timestamp della manomissione
        /// </summary>
        public DateTime Timestamp { get; set; } = DateTime.Now;

        /// <summary>
        /// Riporta o imposta la modalità per interagire con la struttura _AlbenixLog
        /// </summary>
        public AlbenixLogMode Mode { get; set; }

        /// <summary>
        /// Riporta o imposta la tipologia di operazione sul DB
        /// </summary>
        public AlbenixLogAction Action { get; set; } = AlbenixLogAction.Message;

        /// <summary>
        /// Riporta o imposta l'operazione
        /// </summary>
        public AlbenixLogOperation Operation { get; set; } = AlbenixLogOperation.Read;
    }

}
