/*
 * Scoped error handling per thread: creating a Fault pushes it onto a thread-static chain
 * (s_current and m_previous) that decides what Catch does with an exception (nothing, debug
 * output, event log, a message or a rethrow), and Dispose pops it. The Catch*, Try and Invoke
 * helpers open such a scope around one call. A debug facility, active while DebugLog is not None,
 * writes prefixed lines to Debug output, the DebugLogging event and a dated log file, and can time
 * a method through a Chrono kept on the current Fault.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace ValroVex {
    /// <summary>
    /// The attribute makes EnumerateTrace skip every frame of this class, so traces and
    /// CallingMethod point at the caller instead of Fault's own methods.
    /// </summary>
    [SkipOnTrace]
    internal sealed class Fault : IDisposable {

        private const string _Prefix = "Fault";

        public Fault(FaultActions actions, SeverityLevel severity = SeverityLevel.Warning) {

            // The enclosing scope is kept so Dispose can restore it; scopes must be disposed in
            // reverse order of creation, normally through using.
            m_previous = s_current;
            m_actions = actions;
            m_severity = severity;
            Caught = null;

            // Copia nell'annidata, la chiave di debug per poter leggere debug
            // senza il collegamento al chiamante annidato associato a CatchXXX
            CopyDebugSessionFrom(m_previous);

            // From here on, Catch on this thread uses this instance's actions and severity.
            s_current = this;
        }

        ~Fault() {
            this.Dispose(false);
        }

        private void Dispose(bool disposing) {
            if (m_disposed)
                return;
            // Disposing out of order would make a scope that is no longer the innermost one
            // current again.
            s_current = m_previous;
            Caught = null;
            m_disposed = true;
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        [ThreadStatic]
        private static FaultActions? s_actions;

        public static FaultActions DefaultActions {
            // Chosen lazily once per thread: Message when the thread has a UI, EventLog otherwise;
            // a value that is set overrides it for this thread only.
            get { return (s_actions ?? (s_actions = AppThread.HasUI ? FaultActions.Message : FaultActions.EventLog)).Value; }
            set { s_actions = value; }
        }

        [ThreadStatic]
        private static Fault s_current;

        public static FaultActions CurrentActions {
            // Without an open scope the thread default applies.
            get { return (s_current == null) ? DefaultActions : s_current.m_actions; }
        }

        public static bool IsNoAction {
            get { return (CurrentActions == FaultActions.None); }
        }

        public Exception Caught { get; set; }

        private readonly Fault m_previous;  // Gerarchia eccezioni
        private readonly FaultActions m_actions;
        private readonly SeverityLevel m_severity;
        private bool m_disposed;
        /// <summary>
        /// The session and object ids are inherited from the enclosing scope by the constructor;
        /// the method and the chrono are set only by DebugSessionInit.
        /// </summary>
        private Any m_sessionId;
        private Any m_objectId;
        private MethodBase m_method;
        private Chrono m_chrono;

        // =================================================== GESTIONE DELLA TRACCIA

        public static void EnumerateTrace(Exception ex, Func<StackFrame, bool> action, bool sourceInfo = false) {

            if (action == null)
                return;

            // A null exception walks the current call stack instead of the exception's.
            var trace = (ex == null) ?
                new StackTrace(sourceInfo) : new StackTrace(ex, sourceInfo);

            Type type_fault = typeof(Fault);
            Type type_skipOntrace = typeof(SkipOnTraceAttribute);

            bool skip = false;
            for (int n = trace.FrameCount, i = 0; i < n; i++) {
                var frame = trace.GetFrame(i);

                MethodBase method = frame.GetMethod();
                Type type = method?.ReflectedType;

                // Frames without a reflected type are dropped, and so is the frame right after
                // Fault.Catch (its caller), because skip is set when Catch is met.
                if (type == null || skip) {
                    skip = false;
                    continue;
                }
                skip = (type == type_fault) && method.Name.EqualsNoCase(nameof(Catch));
                if (skip || Attribute.IsDefined(method, type_skipOntrace) || Attribute.IsDefined(type, type_skipOntrace))
                    continue;

                // Action esce alla prima "false"
                if (!action(frame))
                    break;
            }
        }

        public static void EnumerateTrace(Func<StackFrame, bool> action, bool sourceInfo = false) {
            EnumerateTrace(null, action, sourceInfo);
        }

        // ========================================================= GESTIONE DEBUG

        [Obsolete("Ricordarsi di rimuovere l'uso in release")]
        public static FaultDebugLog DebugLog {
            // The log kind is shared by all threads; when none has been set, the "-debuglog"
            // parameter turns on the Shared log.
            get { return (s_debugLog != FaultDebugLog.None || !AppCore.ParamExists("-debuglog")) ? s_debugLog : FaultDebugLog.Shared; }
            set { s_debugLog = value; }
        }

        private static FaultDebugLog s_debugLog;

        /// <summary>
        /// Shared logs go under the assembly's shared data folder and any other kind except None
        /// under the user data folder, both in a Debug subfolder; None yields an empty path.
        /// </summary>
        public static OS.PathItem DebugLogDirectory(FaultDebugLog log = FaultDebugLog.None) {
            if (log == FaultDebugLog.None)
                log = DebugLog;
            switch (log) {
            case FaultDebugLog.Shared: return OS.PathItem.AssemblySharedData().Append("Debug");
            case FaultDebugLog.None: return OS.PathItem.Empty;
            default: return OS.PathItem.AssemblyUserData().Append("Debug");
            }
        }

        public static bool Debugging {
            get { return (DebugLog != FaultDebugLog.None); }
        }

        /// <summary>
        /// Returns the method of the first frame EnumerateTrace keeps, that is, the nearest caller
        /// outside Fault and other SkipOnTrace code, or null when there is none.
        /// </summary>
        private static MethodBase CallingMethod() {
            StackFrame frame = null;
            EnumerateTrace(_frame => {
                frame = _frame;
                return false;
            });
            return (frame == null) ? null : frame.GetMethod();
        }

        private void CopyDebugSessionFrom(Fault fault) {
            if (fault == null)
                return;
            m_sessionId = fault.m_sessionId;
            m_objectId = fault.m_objectId;
        }

        public static void DebugSessionInit(Any sessionId, Any objectId = default(Any)) {
            if (!Debugging)
                return;

            Fault fault = s_current;
            // Only the first init in a scope counts: once a Chrono exists, later calls leave the
            // ids, method and start time unchanged, and without an open scope nothing is stored.
            if (fault == null || fault.m_chrono != null)
                return;

            // Null ids keep the values inherited from the enclosing scope.
            if (!sessionId.IsNull)
                fault.m_sessionId = sessionId;
            if (!objectId.IsNull)
                fault.m_objectId = objectId;

            fault.m_method = CallingMethod();
            fault.m_chrono = new Chrono(start: true);
        }

        public static void DebugInit(Any objectId = default(Any)) {
            DebugSessionInit(Any.Null, objectId);
        }

        public static event EventHandler<LoggingEventArgs> DebugLogging;

        public static void DebugWrite(string prefix, Any content, SeverityLevel severity = SeverityLevel.Information) {
            if (!Debugging)
                return;

            // Falls back to the application session id; the id marks each line, and turned into an
            // identifier it names the log file.
            Any sessionId = s_current?.m_sessionId ?? Any.Null;
            if (sessionId.IsNull)
                sessionId = AppSession.Id;
            string id = sessionId.IsNull ? "" : sessionId.ToString().AddSquareBrackets();

            DateTime now = DateTime.Now;
            // The log path is the debug folder, then a yyyy-MM-dd folder, then
            // Fault_<session>.log, or Fault.log without a session, so there is one file per day
            // and session.
            DebugLog debugLog = (DebugLog == FaultDebugLog.None) ? null : new DebugLog(
                DebugLogDirectory()
                .Append(now.Date.ToString("yyyy-MM-dd"))
                .Append(_Prefix + (sessionId.IsNull ? "" : ("_" + sessionId.ToString().ToIdentifier(IdentifierFlags.NumericStart))) + ".log")
                );

            // ValidTrimmedString supplies "Debug" as the fallback. Example: prefix "Method" with
            // Information gives "Fault<id>.Method: ", with Warning "Fault<id>.Method.Warning: ",
            // and prefix "Fault" (any case) with Error gives "Fault<id>.Error: ".
            prefix = prefix.ValidTrimmedString("Debug");
            bool emptyPrefix = prefix.EqualsNoCase(_Prefix);
            if (severity != SeverityLevel.Information || emptyPrefix)
                prefix = emptyPrefix ?
                    $"{severity}" : $"{prefix}.{severity}";
            prefix = $"{_Prefix}{id}.{prefix}: ";

            // The lock keeps lines from concurrent writers from interleaving; the ActionNone scope
            // makes Catch ignore failures of DebugLogging handlers, which Invoke routes to Catch,
            // so logging cannot recurse into itself.
            lock (s_debugLock) {
                using (ActionNone()) {
                    string[] lines = content.ToString().SplitAndFormat(prefix, true);
                    foreach (string line in lines)
                        Debug.Print(line);
                    LoggingEventArgs logging = new LoggingEventArgs(string.Join("\n", lines), severity);
                    Invoke(DebugLogging, null, logging);
                    if (debugLog != null)
                        debugLog.Write(logging);
                }
            }
        }

        public static void DebugWrite(Any content, SeverityLevel severity = SeverityLevel.Information) {
            DebugWrite(null, content, severity);
        }

        private static readonly object s_debugLock = new object();

        public static void DebugMethod(params Any[] values) {
            if (!Debugging)
                return;
            ParamCollection args = new ParamCollection(", ");
            Fault fault = s_current;
            // Without an open scope, or without DebugSessionInit in it, only the calling method is
            // named; otherwise the line names the method stored at init plus the lap since the
            // previous DebugMethod call and the total since init.
            if (fault != null && fault.m_chrono == null)
                fault = null;
            args.Add((fault == null) ?
                CallingMethod().FormatName(default(Any)) : string.Format("{0}({1})", fault.m_method.FormatName(fault.m_objectId), fault.m_chrono.NewTime()));
            // Null and blank values are dropped; the others are trimmed and joined with ", ".
            foreach (Any value in values) {
                if (value.IsNull)
                    continue;
                string trimmed = value.ToString().Trim();
                if (trimmed.Length == 0)
                    continue;
                args.Add(trimmed);
            }
            DebugWrite("Method", args.ToString(), SeverityLevel.Information);
        }

        // ============================================================ GESTIONE FAULT

        public static Fault ActionNone() {
            return new Fault(FaultActions.None, SeverityLevel.Information);
        }

        public static Fault ActionDebug(SeverityLevel severity = SeverityLevel.Information) {
            return new Fault(FaultActions.Debug, severity);
        }

        public static Fault ActionEventLog(SeverityLevel severity = SeverityLevel.Warning) {
            return new Fault(FaultActions.EventLog, severity);
        }

        public static Fault ActionMessage(SeverityLevel severity = SeverityLevel.Warning) {
            return new Fault(FaultActions.Message, severity);
        }

        public static Fault ActionThrow(SeverityLevel severity = SeverityLevel.Warning) {
            return new Fault(FaultActions.Throw, severity);
        }

        public static void Catch(Exception ex, params Any[] values) {
            if (ex == null)
                return;

            // Values and the current trace are attached before anything is decided, so they are
            // there even when the action is None.
            ex.AddDataValues(values);
            ex.AppendCurrentTrace();

            // Without an open scope the thread default applies with Error severity; inside one,
            // its actions and severity apply, and the exception is stored in Caught for the caller
            // to read after the call.
            FaultActions actions = DefaultActions;  // Default
            SeverityLevel severity = SeverityLevel.Error;

            Fault current = s_current;
            if (current != null) {
                actions = current.m_actions;
                severity = current.m_severity;
                current.Caught = ex;
            }
            if (actions == FaultActions.None)
                return;

            bool throws = actions.HasFlag(FaultActions.Throw);

            // Flags combine: with Throw, the event log and message steps still run before the
            // rethrow, and only the debug line is left out.
            if (Debugging && !throws)
                DebugWrite(_Prefix, ex.Format(ExceptionFormat.Debug), severity);

            if (actions.HasFlag(FaultActions.EventLog)) {
                // Any Catch reached while writing the event log does nothing.
                using (Fault.ActionNone())
                    AppCore.LogEvent(ex.Format(ExceptionFormat.Full), severity, ex.GetErrorNumber(true));
            }

            if (actions.HasFlag(FaultActions.Message))
                ex.ShowMessage(severity, Debugging || actions.HasFlag(FaultActions.Debug) ? ExceptionFormat.Full : ExceptionFormat.Message);

            // Il throw va per ultimo altrimenti i CatchXxx restano inutilizzabili
            if (throws)
                throw ex;
        }

        /// <summary>
        /// Each CatchAnd* overload opens a one-call scope, so Catch uses that action whatever the
        /// enclosing scope is; without a severity, Debug uses Information while EventLog and
        /// Message use Warning.
        /// </summary>
        public static void CatchAndDebug(SeverityLevel severity, Exception ex, params Any[] values) {
            using (ActionDebug(severity))
                Catch(ex, values);
        }

        public static void CatchAndDebug(Exception ex, params Any[] values) {
            using (ActionDebug(SeverityLevel.Information))
                Catch(ex, values);
        }

        public static void CatchAndEventLog(SeverityLevel severity, Exception ex, params Any[] values) {
            using (ActionEventLog(severity))
                Catch(ex, values);
        }

        public static void CatchAndEventLog(Exception ex, params Any[] values) {
            using (ActionEventLog(SeverityLevel.Warning))
                Catch(ex, values);
        }

        public static void CatchAndMessage(SeverityLevel severity, Exception ex, params Any[] values) {
            using (ActionMessage(severity))
                Catch(ex, values);
        }

        public static void CatchAndMessage(Exception ex, params Any[] values) {
            using (ActionMessage(SeverityLevel.Warning))
                Catch(ex, values);
        }

        public static bool Invoke(Action task) {
            if (task == null)
                return false;
            // The task runs in a Throw scope, so nested Catch calls rethrow up to here; the scope
            // is disposed before the catch block, so the final Catch follows the caller's scope.
            // The result is false for a null task or for a failure the caller's scope does not
            // rethrow.
            try {
                using (ActionThrow()) {
                    task();
                    return true;
                }
            } catch (Exception ex) {
                Catch(ex);
                return false;
            }
        }

        /// <summary>
        /// Try wraps Invoke in a Debug scope at the given severity, or a None scope without one, so
        /// a failing task is reported at that level or silently, and yields false.
        /// </summary>
        public static bool Try(SeverityLevel severity, Action task) {
            using (ActionDebug(severity))
                return Invoke(task);
        }

        public static bool Try(Action task) {
            using (ActionNone())
                return Invoke(task);
        }

        /// <summary>
        /// The task runs when the returned object is disposed or finalized, at most once, with
        /// failures handled as in Try; a null task gives null, which a using statement accepts.
        /// </summary>
        public static IDisposable TryOnDispose(SeverityLevel severity, Action task) {
            return (task == null) ? null : new DisposableTask(severity, task);
        }

        public static IDisposable TryOnDispose(Action task) {
            return TryOnDispose(SeverityLevel.Information, task);
        }

        public static bool Invoke(EventHandler handler, object sender = null, EventArgs e = null) {
            // A null handler counts as success; a null EventArgs is replaced by EventArgs.Empty.
            return (handler == null) || Invoke(() => {
                handler(sender, e ?? EventArgs.Empty);
            });
        }

        public static bool Try(SeverityLevel severity, EventHandler handler, object sender = null, EventArgs e = null) {
            using (ActionDebug(severity))
                return Invoke(handler, sender, e);
        }

        public static bool Try(EventHandler handler, object sender = null, EventArgs e = null) {
            using (ActionNone())
                return Invoke(handler, sender, e);
        }

        public static bool Invoke<TEventArgs>(EventHandler<TEventArgs> handler, object sender, TEventArgs e) where TEventArgs : EventArgs {
            // Unlike the non-generic overload, e is passed through as given, even when it is null.
            return (handler == null) || Invoke(() => {
                handler(sender, e);
            });
        }

        public static bool Try<TEventArgs>(SeverityLevel severity, EventHandler<TEventArgs> handler, object sender, TEventArgs e) where TEventArgs : EventArgs {
            using (ActionDebug(severity))
                return Invoke<TEventArgs>(handler, sender, e);
        }

        public static bool Try<TEventArgs>(EventHandler<TEventArgs> handler, object sender, TEventArgs e) where TEventArgs : EventArgs {
            using (ActionNone())
                return Invoke<TEventArgs>(handler, sender, e);
        }

        // ----------------------------------------------------------- DisposableTask

        private class DisposableTask : IDisposable {

            private readonly SeverityLevel m_severity;
            private Action m_task;

            public DisposableTask(SeverityLevel severity, Action task) {
                m_severity = severity;
                m_task = task;
            }

            ~DisposableTask() {
                this.Dispose(false);
            }

            private void Dispose(bool disposing) {
                // Clearing m_task after the run makes any later Dispose or finalizer call do
                // nothing.
                if (m_task == null)
                    return;
                Fault.Try(m_severity, m_task);
                m_task = null;
            }

            public void Dispose() {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
    }
}
