using ValroVex.Threading;
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Security = System.Security;

namespace ValroVex {
    /// <summary>
    /// <b>Facilita la scrittura di un registro di debug.</b>
    /// </summary>
    class DebugLog {

        /// <summary>
        /// Counters are static and keyed by file, so every DebugLog instance for the same path
        /// shares one numbering; the same dictionary is also the lock.
        /// </summary>
        private static readonly Dictionary<String, Int32> s_counts = new Dictionary<string, Int32>();

        public DebugLog(OS.PathItem path)
            { FilePath = path; }

        /// <summary>
        /// <b>Localizzazione del file di registro.</b>
        /// </summary>
        public OS.PathItem FilePath { get; }

        private string m_nullLine;

        /// <summary>
        /// <b>Testo di righa zero.</b>
        /// <para>Di default viene utilizzato "80 volte asterisco *".</para>
        /// </summary>
        public String NullLine {
            get { return m_nullLine ?? (m_nullLine = new String('*', 80)); }
            set { m_nullLine = value.ValidTrimmedString(null); }
            }

        /// <summary>
        /// <b>Aggiunge la descrizione di un evento al file di registro indicato.</b>
        /// </summary>
        /// <param name="args">Immagine di registro.</param>
        /// <returns><see langword="true"/> se l'operazione è riuscita, in caso contrario <see langword="false"/>.</returns>
        public Boolean Write(LoggingEventArgs args)
            {
            // A null event counts as success and writes nothing.
            if (args == null)
                return true;

            lock (s_counts) {
                try {
                    using (Fault.ActionThrow(SeverityLevel.Warning)) {
                        //
                        // numerazione progressiva delle righe per ciascun file di registro
                        //
                        var name = FilePath.ToString().ToIdentifier(IdentifierFlags.NumericStart);
                        int count;
                        // A missing key leaves count at 0, so a file's numbering restarts from
                        // zero for each process.
                        s_counts.TryGetValue(name, out count);

                        var lines = new List<String>();
                        // Empty content is written as NullLine; each line of the text gets its own
                        // number and timestamp.
                        var split = args.Content
                            .ToString(NullLine)
                            .SplitAndFormat(true);
                        foreach (var item in split) {
                            lines.Add($"{count}\t{DateTime.Now:yyyy-MM-dd HH:mm:ss}\t{item}");
                            count++;
                            }
                        // The counter is saved before the file is written, so on a write failure
                        // the numbers are still used up.
                        s_counts[name] = count;
                        //
                        // accoda le righe al file di registro
                        //
                        FilePath.CreateParentDirectory();
                        // Lines are written in the system ANSI encoding, not UTF-8.
                        System.IO.File.AppendAllLines(FilePath, lines, Encoding.Default);
                        return true;
                        }
                    }

                catch (Exception ex) {
                    Fault.Catch(ex);
                    return false;
                    }
                }
            }

        /// <summary>
        /// <b>Aggiunge la descrizione di un evento al file di registro indicato.</b>
        /// </summary>
        /// <param name="content">Contenuto.</param>
        /// <param name="severity">Livello di gravità.</param>
        /// <returns><see langword="true"/> se l'operazione è riuscita, in caso contrario <see langword="false"/>.</returns>
        public Boolean Write(Any content, SeverityLevel severity = SeverityLevel.Information)
            { return Write(new LoggingEventArgs(content, severity)); }
        }
    }
