namespace ValroVex.Security {
    using System;
    using System.Collections.ObjectModel;
    using System.Xml.Serialization;

    /// <summary>
    /// Dati del log _AL.
    /// </summary>
    [Serializable]
    [SetErrorHandler]
    [SmartAssembly.Attributes.DoNotObfuscate]
    public class _ALLogData {

        /// <summary>
        /// Riporta o imposta l'id della riga
        /// </summary>
        public int RowID { get; set; }

        /// <summary>
        /// Riporta o imposta l'id di Solradex
        /// </summary>
        public string SolradexID { get; set; }

        /// <summary>
        /// Riporta o imposta l'id del dispositivo locale
        /// </summary>
        public string LocalUser { get; set; }

        /// <summary>
        /// Riporta o imposta il Client
        /// </summary>
        public string Client { get; set; }

        /// <summary>
        /// Riporta o imposta il timestamp della manomissione
        /// </summary>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Riporta o imposta il modo per interagire con la struttura _AlbenixLog
        /// </summary>
        public AlbenixLogMode Mode { get; set; }

        /// <summary>
        /// Riporta o imposta l' Application
        /// </summary>
        public string Application { get; set; }

        /// <summary>
        /// Riporta o imposta la funzione
        /// </summary>
        public string Function { get; set; }

        /// <summary>
        /// Riporta o imposta la tipologia di operazione sul DB
        /// </summary>
        public AlbenixLogAction Action { get; set; }

        /// <summary>
        /// Riporta o imposta il tipo di operazione
        /// </summary>
        public AlbenixLogOperation Operation { get; set; }

        /// <summary>
        /// Riporta o imposta il messaggio
        /// </summary>
        public string Message { get; set; }

    }

    /// <summary>
    /// Lista dei log _AL.
    /// </summary>
    [Serializable]
    [SetErrorHandler]
    [XmlRoot("LogPrivacy")]
    [SmartAssembly.Attributes.DoNotObfuscate]
    [XmlStyle(OmitNamespaces = true)]
    public class _ALLog {

        /// <summary>
        /// Riporta o imposta la collezione di dati di log
        /// </summary>
        [XmlElement("Data")]
        public Collection<_ALLogData> Data { get; } = new Collection<_ALLogData>();

    }

    /// <summary>
    /// Dati per l'alert backend.
    /// </summary>
    [Serializable]
    [SetErrorHandler]
    [XmlRoot("LogAlert")]
    [SmartAssembly.Attributes.DoNotObfuscate]
    [XmlStyle(OmitNamespaces = true)]
    public class _ALAlert {

        /// <summary>
        /// Riporta o imposta il backend UUID
        /// </summary>
        public Guid UUID { get; set; }

        /// <summary>
        ///  Riporta o imposta il messaggio
        /// </summary>
        public string message { get; set; }

    }

    /// <summary>
    /// Risposta di Aplog alla richiesta di log.
    /// </summary>
    [Serializable]
    [XmlRoot("Success")]
    [SetErrorHandler]
    [SmartAssembly.Attributes.DoNotObfuscate]
    public class _ALLogResponse {

        /// <summary>
        /// Riporta o imposta il Portal UUID
        /// </summary>
        public Guid Uuid { get; set; }

    }

}
