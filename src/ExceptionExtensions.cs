using System;
using System.Reflection;
using System.Collections.Generic;
using System.Diagnostics;
using SmartAssembly.Attributes;
using ValroVex.Forms;

namespace ValroVex
{
    /// <summary>Estensioni delle eccezioni</summary>
    // Esclude la tracciatura e le chiamate di errore
    [SkipOnTrace]
    internal static class ExceptionExtensions
    {
        //
        // --- COSTANTI
        //
        // Chiavi di dizionario per l'aggancio dei dati di eccezione
        const string s_dvl = "DataValueList";
        /// <summary>
        /// Keys under which lists are stored in Exception.Data, so values and frames travel with
        /// the exception.
        /// </summary>
        const string s_trace = "FullTrace";

        //
        // --- PROPRIETA' ESTESE
        //
        // Data list
        static List<T> ParamList<T>(Exception ex, string key)
        {
            List<T> list = null;
            // Recupera eventuale lista precedente
            if (ex.Data.Contains(key))
            {
                // A value of another type under the same key is overwritten with a new list.
                list = ex.Data[key] as List<T>;
            }
            // Crea lista e la registra se vuota
            if (list == null)
            {
                list = new List<T>();
                ex.Data[key] = list;
            }
            return list;
        }
        // Valori agganciati all'eccezione
        static List<Any> DataValueList(Exception ex)
        {
            return ParamList<Any>(ex, s_dvl);
        }
        // Aggiunge valori alla lista dati di eccezione
        static void AddDataValuesTo(List<Any> dvl, params Any[] values)
        {
            if (values != null)
            {
                try
                {
                    foreach (var value in values)
                    {
                        // Verifica informazione in ingresso
                        if (!dvl.Contains(value))
                        {
                            // Aggiunge il dato
                            dvl.Add(value);
                        }
                    }
                }
                catch
                {
                    // Operazione indefinita
                }
            }
        }
        // Aggiunge valori dati all'eccezione
        public static void AddDataValues(this Exception ex, params Any[] values)
        {
            if (ex != null)
            {
                // Aggiunge i dati in coda alla lista presente
                AddDataValuesTo(DataValueList(ex), values);
            }
        }
        // Tracciato del codice
        static List<StackFrame> FullTrace(Exception ex)
        {
            return ParamList<StackFrame>(ex, s_trace);
        }
        // Traccia il flusso corrente del codice invertendolo rispetto al punto iniziale
        static internal void AppendCurrentTrace(this Exception ex)
        {
            // Verifica se ci sono dati precedenti
            if (ex == null)
            {
                return;
            }
            // Accoda il tracciato in ordine inverso fino al primo metodo non interno
            List<StackFrame> frames = FullTrace(ex);
            // Frames are gathered once into the list stored on the exception, so later reports see
            // the trace captured here.
            Fault.EnumerateTrace(ex, _frame =>
            {
                frames.Add(_frame);
                return true;
            }, true);
        }
        // Ritorna un valore di codice specifico dell'eccezione se disponibile
        public static int GetErrorNumber(this Exception ex, bool baseException = false)
        {
            // Verifica l'eccezione di base
            if (ex != null && baseException)
            {
                ex = ex.GetBaseException();
            }
            // Verifica se c'è una eccezione
            if (ex == null)
            {
                return 0;
            }
            // Ritorna il codice numerico di errore, se disponibile
            try
            {
                Type type = ex.GetType();
                // The first public int property named Number, then ErrorCode, supplies the code;
                // if neither exists the result is 0.
                foreach (string name in new string[] { "Number", "ErrorCode" })
                {
                    PropertyInfo info = type.GetProperty(name, typeof(int));
                    if (info != null)
                    {
                        return (int)info.GetValue(ex, null);
                    }
                }
            }
            catch
            {
                // Operazione indefinita
            }
            return 0;
        }

        //
        // --- FORMAT
        //
        // Estrazione eccezioni
        public static ExceptionData GetData(this Exception ex)
        {
            // Verifica l'eccezione
            if (ex == null)
            {
                return null;
            }
            // Scandisce l'eccezione
            ExceptionData data = new ExceptionData();
            try
            {
                // An exception carrying its own ExceptionData takes type, number and message from
                // it instead of from the runtime exception.
                ExceptionData ed = ((ex as IExceptionDataContainer)?.ExceptionData);
                bool defErr = (ed != null);
                // Elabora i dati
                data.Type = defErr ? ed.Type : ex.GetType().Name;
                data.ErrorNumber = defErr ? ed.ErrorNumber : ex.GetErrorNumber();
                if (defErr)
                {
                    data.Message = ed.Message;
                }
                else
                {
                    string message = ex.Message.Trim();
                    Exception _ex = ex;
                    // Inner messages are joined one per line, outermost first.
                    while ((_ex = _ex.InnerException) != null)
                    {
                        message += "\n" + _ex.Message.Trim();
                    }
                    data.Message = message;
                }
                var values = DataValueList(ex);
                if (defErr)
                {
                    // The stored list is copied before adding container values, so the exception's
                    // own data is not changed.
                    values = new List<Any>(values);
                    AddDataValuesTo(values, ed.Values);
                }
                data.Values = values.ToArray();
                // Ricerca le funzioni chiamato
                List<StackFrame> frames = FullTrace(ex);
                if (frames.Count == 0)
                {
                    // If no trace was stored, the current trace is captured onto the exception;
                    // failing that, the live stack is used without storing it.
                    ex.AppendCurrentTrace();
                }
                if (frames.Count == 0)
                {
                    Fault.EnumerateTrace(_frame =>
                    {
                        frames.Add(_frame);
                        return false;
                    }, false);
                }
                // Compone l'array dello stack
                List<string> methods = new List<string>();
                bool rootCheck = false;
                // Frames are read from last to first, and reading stops at the second run into a
                // System. module, keeping one such frame as a boundary.
                for (int x = frames.Count - 1; x >= 0; x--)
                {
                    MethodBase method = frames[x].GetMethod();
                    // Limita lo stack in base alla presenza delle funzioni di libreria di sistema
                    if (method != null && method.Module.Name.StartsWith("System."))
                    {
                        if (rootCheck)
                        {
                            break;
                        }
                        rootCheck = true;
                    }
                    // Aggiunge l'elemento alla lista
                    string value = "@" + method.FormatName();
                    methods.Add(value);
                }
                if (defErr == true)
                {
                    // Container methods go after the local frames.
                    methods.AddRange(ed.Methods); // messo a fondo lista
                }
                data.Methods = methods.ToArray();
            }
            catch (Exception _ex)
            {
                // Any failure still returns data, with the message replaced by the read error.
                data.Message = "Errore nella lettura dei dati dell'eccezione: " + _ex.Message;
            }
            return data;
        }
        // Ritorna una stringa con la formattazione dell'eccezione
        public static string Format(this Exception ex, ExceptionFormat format = ExceptionFormat.Full)
        {
            // Verifica l'eccezione
            if (ex == null)
            {
                return "";
            }
            // Prepara la stringa di formattazione
            try
            {
                ExceptionData data = ex.GetData();
                // Simple format drops value details and flattens the result onto one line.
                bool simpleFormat = (format == ExceptionFormat.Simple);
                // Aggiunge i dettagli della formattazione
                string details = "";
                if (simpleFormat == false)
                {
                    foreach (Any item in data.Values)
                    {
                        details += "\n- " + (item.IsString ? $"'{item}'" : item.To("<null>"));
                    }
                }
                // Aggiunge la formattazione di TRACE
                string trace = "";
                if (AppCore.IsObfuscated == false && format == ExceptionFormat.Debug)
                {
                    // Tipo di errore
                    trace = data.Type;
                    // Stack delle chiamate
                    if (data.ErrorNumber != 0)
                    {
                        // The code is printed as eight uppercase hex digits, e.g. 0x80004005.
                        trace += $"(0x{data.ErrorNumber:X08})";
                    }
                    if (data.Methods.Length > 0)
                    {
                        if (simpleFormat == true)
                        {
                            trace += data.Methods[0];
                        }
                        else
                        {
                            foreach (string item in data.Methods)
                            {
                                trace += "\n" + item;
                            }
                        }
                    }
                    // Prepara la formattazione
                    trace = (simpleFormat == true) ? (trace + ": ") : ("\n\n" + trace);
                }
                // Compone la stringa finale
                string message = data.Message;
                return (simpleFormat == true) ? (trace + message).Replace("\n", "") : (message + details + trace);
            }
            catch
            {
                // Operazione indefinita
            }
            return "";
        }
        // Stampa un messaggio automatico di errore
        public static void ShowMessage(
            this Exception ex,
            SeverityLevel severity = SeverityLevel.Warning,
            ExceptionFormat format = ExceptionFormat.Full)
        {
            if (ex != null)
            {
                // Severities other than Warning and Error show as Info.
                MsgType msgType = MsgType.Info;
                switch (severity)
                {
                    case SeverityLevel.Warning:
                        msgType = MsgType.Alert;
                        break;
                    case SeverityLevel.Error:
                        msgType = MsgType.Error;
                        break;
                }
                Msg.Box(ex.Format(format), msgType, MsgButton.Ok, MsgDefault.Btn1);
            }
        }

        public static void Catch(this Exception ex, params Any[] values)
        {
            Fault.Catch(ex, values);
        }

        public static void CatchAndDebug(this Exception ex, params Any[] values)
        {
            Fault.CatchAndDebug(ex, values);
        }

        public static void CatchAndMessage(this Exception ex, params Any[] values)
        {
            Fault.CatchAndMessage(ex, values);
        }

        public static bool Try(this EventHandler handler, object sender = null, EventArgs e = null)
        {
            return Fault.Try(handler, sender, e);
        }

        public static bool Try<TEventArgs>(this EventHandler<TEventArgs> handler, object sender, TEventArgs e) where TEventArgs : EventArgs
        {
            return Fault.Try(handler, sender, e);
        }
    }
}
