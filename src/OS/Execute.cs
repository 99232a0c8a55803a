using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using ValroVex;
using ValroVex.Interop;

namespace ValroVex.OS
{
	/// <summary>
	/// Fornisce l'istanza di oggetto per l'esecuzione esterna di un eseguibile.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(_IComExecute))]
	[ComVisible(true)]
	internal sealed class Execute: _IComExecute
	{
		/// <summary>
		/// Crea una nuova istanza nella configurazione predefinita.
		/// </summary>
		public Execute()
		{
		}


		/// <summary>
		/// Ottiene o imposta il percorso effettivo assoluto di partenza per
		/// la ricerca dei riferimenti ai percorsi relativi. 
		/// </summary>
		[ComVisible(false)]
		public PathItem WorkingPath
		{
			get; set;
		}

		string _IComExecute.WorkingPath
		{
			get { return WorkingPath; }
			set { WorkingPath = value; }
		}

		/// <summary>
		/// Ottiene o imposta un insieme di variabili di ambiente di processo da rendere
		/// disponibili per il programma eseguito.
		/// </summary>
		public DataStore Environment
		{
			get { return m_environment; }
			set
			{
				m_environment = value;
				// Process variables can only be passed without the shell, so setting them turns
				// UseShell off, as capture does.
				if (m_environment != null) m_useShell = false;
			}
		}

		private DataStore m_environment;

		
		/// <summary>
		/// Ottiene o imposta la modalità di visualizzazione dell'applicazione
		/// eseguita.
		/// </summary>
		public ExecuteShow ShowMode
		{
			get; set;
		}


		/// <summary>
		/// Ottiene o imposta l'azione eseguita.
		/// </summary>
		public string Verb
		{
			get; set;
		}


		private ExecuteCapture m_captureOutput;


		/// <summary>
		/// Ottiene o imposta il criterio di cattura dell'output dell'applicazione eseguita.
		/// </summary>
		public ExecuteCapture CaptureOutput
		{
			get { return m_captureOutput; }
			set
			{
				// Setting the current value again is a no-op, so the forced changes below happen
				// only on a real change.
				if (value == m_captureOutput) return;
				m_captureOutput = value;
				// Any capture mode needs redirected streams, which require no shell and a wait, so
				// enabling capture turns UseShell off and WaitProcess on.
				if (m_captureOutput == ExecuteCapture.None) return;
				m_useShell    = false;
				m_waitProcess = true;
			}
		}


		private bool m_useShell = true;
		/// <summary>
		/// Ottiene o imposta un valore che determina se la procedura di attivazione
		/// del'applicazione associata a un tipo di file deve passare attraverso la shell
		/// di sistema.
		/// </summary>
		public bool UseShell
		{
			get { return m_useShell; }
			set
			{
				if (value == m_useShell) return;
				m_useShell = value;
				// Turning the shell on cancels capture, because redirection cannot work through
				// shell execution.
				if (m_useShell) m_captureOutput = ExecuteCapture.None;
			}
		}


		private bool m_waitProcess;
		/// <summary>
		/// Ottiene o imposta un valore che indica se attendere il termine dell'esecuzione
		/// dell'applicazione.
		/// </summary>
		public bool WaitProcess
		{
			get { return m_waitProcess; }
			set
			{
				if (value == m_waitProcess) return;
				m_waitProcess = value;
				// Without waiting, the buffers would never be read back, so turning waiting off
				// also cancels capture.
				if (!m_waitProcess) m_captureOutput = ExecuteCapture.None;
			}
		}


		/// <summary>
		/// Ottiene l'output ricevuto dall'applicazione eseguita.
		/// </summary>
		public string Output { get; private set; }


		/// <summary>
		/// Ottiene l'output d'errore ricevuto dall'applicazione eseguita.
		/// </summary>
		public string Error { get; private set; }


		/// <summary>
		/// Raised when output is received from the executed application.
		/// </summary>
		[ComVisible(false)]
		public EventHandler<DataReceivedEventArgs> OutputReceived;


		/// <summary>
		/// Raised when error output is received from the executed application.
		/// </summary>
		[ComVisible(false)]
		public EventHandler<DataReceivedEventArgs> ErrorReceived;


		/// <summary>
		/// Avvia l'esecuzione di un'applicazione.
		/// </summary>
		/// <param name="path">Percorso della applicazione da eseguire.</param>
		/// <param name="pars">Parametri da passare alla applicazione.</param>
		/// <returns>Il codice restituito dall'applicazione.</returns>
		[ComVisible(false)]
		public int Start(PathItem path, params string[] pars)
		{
			// Parameters are joined with single spaces and not quoted, so a parameter containing
			// spaces reaches the program as several arguments.
			string args = string.Join(" ", pars).Trim();
			
			try
			{

				using (Process process = new Process())
				{

					bool  capture    = CaptureOutput != ExecuteCapture.None;
					// ByProperties fills only the buffers, ByEvents raises only the events, and
					// any other non-None mode does both.
					bool  simple     = capture && CaptureOutput != ExecuteCapture.ByEvents;
					bool  events     = capture && CaptureOutput != ExecuteCapture.ByProperties;
					StringBuilder
					      output     = simple ? new StringBuilder() : null,
					      error      = simple ? new StringBuilder() : null;

					// Cleared before starting, so a failed or non-waiting run leaves null rather
					// than the previous run's text.
					Output = Error = null;


					// Assign common properties
					process.StartInfo = new ProcessStartInfo()
						{
							FileName    = path,
							Verb        = Verb,
							Arguments   = args,
							
							WorkingDirectory = WorkingPath,

							WindowStyle = (ProcessWindowStyle)ShowMode,

							RedirectStandardInput  = false,
							RedirectStandardOutput = capture,
							RedirectStandardError  = capture,
							UseShellExecute  = UseShell,

							CreateNoWindow   = ShowMode == ExecuteShow.Hidden

						};

					// Each key overrides the inherited variable of the same name; all other
					// variables are inherited unchanged.
					if(Environment != null)
						foreach(string key in Environment.GetKeys())
							process.StartInfo.EnvironmentVariables[key] = Environment.GetValue(key);

					// Assign event handlers to output and error streams
					if(capture) 
					{

						process.OutputDataReceived += (sender, e) =>
						{
							// The handlers capture the local builders, so text arrives only for
							// the run that created them.
							if(output != null) output.AppendLine(e.Data);
							// Fault.Try wraps the subscriber call, so a failing handler is not
							// meant to stop the reading of the stream.
							if(events) Fault.Try(OutputReceived, this, e);
						};
						process.ErrorDataReceived += (sender, e) =>
						{
							if(error != null) error.AppendLine(e.Data);
							if(events) Fault.Try(ErrorReceived, this, e);
						};

					}

					// Start process
					process.Start();

					// Start reading process output
					if(capture)
					{

						// Both streams are read asynchronously; reading only one could let the
						// child block on a full pipe for the other.
						process.BeginOutputReadLine();

						process.BeginErrorReadLine();

					}

					// Return and exit if not waiting for process
					if(!WaitProcess) return 0;

					// Wait for process completion
					process.WaitForExit();

					// With ByEvents alone the builders are null, so Output and Error stay null.
					if(simple) 
					{
						Output = output.ToString().Trim();
						Error  = error.ToString().Trim();
					}

					// Return exit code
					return process.ExitCode;

				}
			
			}
			catch(Exception ex)
			{

				// Gestiste l'errore
				Fault.Catch(ex, path, args);

				// Restituisce il risultato dell'errore
				return -1;

			}

		}

		/// <summary>
		/// Null from a COM caller becomes an empty array, so the join in Start yields an empty
		/// argument string.
		/// </summary>
		int _IComExecute.Start(string path, string[] pars)
		{
			using (ComCore.FaultCheck())
				return Start(path, pars ?? new string[0]);
		}

	}
}
