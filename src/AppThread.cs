using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace ValroVex {
    /// <summary>
    /// <b>Definisce informazioni aggiuntive relative ai thread di esecuzione corrente del processo.</b>
    /// </summary>
    static class AppThread {
        
        /// <summary>
        /// <b>Estrae l'instanza di <see cref="Thread"/> corrente.</b>
        /// </summary>
        public static Thread Current { get { return Thread.CurrentThread; } }

        /// <summary>
        /// <b>Informa se il thread corrente esegue un ciclo di messaggi dell'interfaccia utente Windows.</b>
        /// </summary>
        /// <returns><see langword="true"/> se il thread corrente ha un ciclo di messaggi.</returns>
        public static Boolean HasUI { get { return Application.MessageLoop; } }

        /// <summary>
        /// <b>Estrae e imposta le impostazioni internazionali del <see cref="Thread"/> corrente.</b>
        /// <para>* là dove non è indicata la cultura per un richiamo viene utilizzata quella corrente.</para>
        /// </summary>
        public static CultureInfo Culture {
            get { return Current.CurrentCulture; }

            // Only the formatting culture is converted to a specific culture; the UI culture is
            // stored as given.
            set { Current.CurrentCulture = AppCore.GetSpecificCulture(value); }
            }

        /// <summary>
        /// <b>Estrae e imposta le impostazioni internazionali del <see cref="Thread.CurrentUICulture"/> corrente.</b>
        /// </summary>
        public static CultureInfo UICulture {
            get { return Current.CurrentUICulture; }

            set { Current.CurrentUICulture = value; }
            }

        /// <summary>
        /// <b>Sospende il thread corrente per un intervallo di tempo specificato.</b>
        /// </summary>
        /// <param name="timeout">Intervallo di tempo.</param>
        public static void Sleep(TimeSpan timeout)
            { Thread.Sleep(timeout); }

        /// <summary>
        /// <b>Sospende il thread corrente per un intervallo di tempo specificato.</b>
        /// </summary>
        /// <param name="timeout">Intervallo di tempo.</param>
        public static void Sleep(Int32 timeout)
            { Thread.Sleep(timeout); }
        }
    }
