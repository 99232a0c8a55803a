using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using ValroVex.Interop;

namespace ValroVex.OS
{
	/// <summary>
	/// Fornisce gli elementi per la gestione dei file di configurazione tipo INI.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(_IComConfigIni))]
	[ComVisible(true)]
	internal sealed class ConfigIni : ConfigIniSection, IConfig, _IComConfigIni
	{

		/// <summary>
		/// Inizializza un nuovo documento di configurazione non proveniente da file esterno.
		/// </summary>
		/// <param name="path">Percorso del file di configurazione.</param>
		public ConfigIni(PathItem path)
		{

			FilePath = path;
			m_params = new IniParams();
			// A new document always starts empty and unchanged, even when a path is given; reading
			// needs an explicit Load.
			Clear();
			return;

		}


		/// <summary>
		/// Inizializza un nuovo documento di configurazione non proveniente da file esterno.
		/// </summary>
		public ConfigIni() : this(PathItem.Empty)
		{
			return;
		}


		/// <summary>
		/// Ottiene il nome di un file configurazione predefinito.
		/// </summary>
		/// <param name="assembly">Nome dell'assembly.</param>
		/// <returns>Nome del file.</returns>
		[ComVisible(false)]
		public static string DefaultFileName(string assembly = null)
		{
			// With no assembly name, the main application's name is used, for example "App" gives
			// "App.ini".
			return PathManager.AppendExtensionTo(StringExtensions.ValidTrimmedString(assembly, AppCore.MainInfo.Name), "ini");
		}

		string _IComConfigIni.DefaultFileName(string assembly)
		{
			return DefaultFileName(assembly);
		}


		/// <summary>
		/// Ottiene il nome di un file configurazione di sistema predefinito.
		/// </summary>
		/// <param name="file">Nome del file di configurazione.</param>
		/// <param name="assembly">Nome dell'assembly.</param>
		/// <param name="company">Nome dell'azienda.</param>
		/// <returns>Percorso di un file.</returns>
		[ComVisible(false)]
		public static PathItem DefaultSharedFile(string file = null, string assembly = null, string company = null)
		{
			// A blank file name falls back to the default name built from the assembly.
			if(file.IsNullOrEmpty(true)) file = DefaultFileName(assembly);
			return PathItem.AssemblySharedData(assembly, company).Append(file);
		}

		string _IComConfigIni.DefaultSharedFile(string file, string assembly, string company)
		{
			return DefaultSharedFile(file, assembly, company);
		}


		/// <summary>
		/// Ottiene un nuovo oggetto di configurazione predefinito di sistema.
		/// </summary>
		/// <param name="file">Nome del file di configurazione.</param>
		/// <param name="assembly">Nome dell'assembly.</param>
		/// <param name="company">Nome dell'azienda.</param>
		/// <returns>Oggetto di configurazione.</returns>
		[ComVisible(false)]
		public static ConfigIni DefaultShared(string file = null, string assembly = null, string company = null)
		{
			return new ConfigIni(DefaultSharedFile(file, assembly, company));
		}


		/// <summary>
		/// Ottiene il nome di un file configurazione utente predefinito.
		/// </summary>
		/// <param name="file">Nome del file di configurazione.</param>
		/// <param name="assembly">Nome dell'assembly.</param>
		/// <param name="company">Nome dell'azienda.</param>
		/// <returns>Percorso di un file.</returns>
		[ComVisible(false)]
		public static PathItem DefaultUserFile(string file = null, string assembly = null, string company = null)
		{
			if(file.IsNullOrEmpty(true)) file = DefaultFileName(assembly);
			return PathItem.AssemblyUserData(assembly, company).Append(file);
		}

		string _IComConfigIni.DefaultUserFile(string file, string assembly, string company)
		{
			return DefaultUserFile(file, assembly, company);
		}


		/// <summary>
		/// Ottiene un nuovo oggetto di configurazione predefinito di utente.
		/// </summary>
		/// <param name="file">Nome del file di configurazione.</param>
		/// <param name="assembly">Nome dell'assembly.</param>
		/// <param name="company">Nome dell'azienda.</param>
		/// <returns>Oggetto di configurazione.</returns>
		[ComVisible(false)]
		public static ConfigIni DefaultUser(string file = null, string assembly = null, string company = null)
		{
			return new ConfigIni(DefaultUserFile(file, assembly, company));
		}


		/// <summary>
		/// Ottiene il percorso del file di configurazione ancorato.
		/// </summary>
		[ComVisible(false)]
		public PathItem FilePath
		{
			get; set;
		}

		string _IComConfigIni.FilePath
		{
			get { return FilePath; }
			set { FilePath = value; }
		}


		/// <summary>
		/// Cancella l'elenco delle chiavi.
		/// </summary>
		public void Clear()
		{
			// Resetting the changed flag means a following Save writes nothing until a key is
			// modified.
			m_params.Lines.Clear();
			m_params.IsChanged = false;
		}

		/// <summary>
		/// Ottiene la sezione radice del documento di configurazione.
		/// </summary>
		IComConfigSection _IComConfigIni.Root
		{
			get { return this; }
		}


		/// <summary>
		/// Carica il file specificato.
		/// </summary>
		/// <param name="path">Percorso assoluto del file di configurazione da caricare.</param>
		/// <returns>Un valore booleano che indica se l'operazione è riuscita.</returns>
		[ComVisible(false)]
		public bool LoadFrom(PathItem path)
		{

			try
			{

				using (Fault.ActionThrow(SeverityLevel.Warning))
				{

					// Cleared before validation, so a failed load always leaves an empty document
					// instead of old or partial content.
					Clear();
					if(!path.IsSet) throw new ArgumentException("Nome del file non specificato");

					// The path is copied to a local file first, so reading works on a local copy.
					using(LocalFilePath lfp = path)
					{

						lfp.Pull();

						// Leggie tutte le righe del file trovato
						using(StreamReader reader = new StreamReader(lfp))
						{
							string line;
							while((line = reader.ReadLine()) != null) m_params.Lines.Add(line);
						}

					}

					// Indica il successo
					return true;

				}

			}
			catch(Exception ex)
			{

				// Cancella i dati in caso di errore
				Clear();
				// Errors are reported and turned into false; the document is already empty at this
				// point.
				Fault.Catch(ex, path);
				return false;

			}

		}

		bool _IComConfigIni.LoadFrom(string path)
		{
			using(ComCore.FaultCheck())
				return LoadFrom(path);
		}


		/// <summary>
		/// Carica il file corrente.
		/// </summary>
		/// <returns>Un valore booleano che indica se l'operazione è riuscita.</returns>
		public bool Load()
		{

			// A document without a path is reported as a failure, not as an empty configuration.
			if(!FilePath.IsSet) return false;

			try
			{

				// A missing file counts as success with an empty document, so a first run can
				// start without a file.
				using (Fault.ActionThrow(SeverityLevel.Warning))
					return LoadFrom(FilePath);
			}
			catch(FileNotFoundException)
			{

				// Il file non esiste
				return true;

			}
			catch(Exception ex)
			{

				// Gestiste l'errore
				Fault.Catch(ex);

				// Indica l'insuccesso
				return false;

			}

		}

		bool _IComConfigIni.Load()
		{
			using(ComCore.FaultCheck())
				return Load();
		}


		/// <summary>
		/// Salva i valori di configurazione in un file.
		/// </summary>
		/// <param name="path">Percorso assoluto del file di configurazione da creare.</param>
		/// <returns>Un valore booleano che indica se l'operazione è riuscita.</returns>
		[ComVisible(false)]
		public bool SaveTo(PathItem path)
		{

			try
			{

				using (Fault.ActionThrow(SeverityLevel.Warning))
				{

					if (!path.IsSet) throw new ArgumentException("Nome del file non specificato");

					using (LocalFilePath lfp = path)
					{

						// The parent folder is created so a first save into a new folder does not
						// fail.
						lfp.LocalPath.CreateParentDirectory();

						// Crea il file di tutte le righe salvate
						using (StreamWriter writer = new StreamWriter(lfp, false, Encoding.UTF8))
							foreach (string s in m_params.Lines)
								writer.WriteLine(s);

						// The written local copy is then pushed back to the target, replacing any
						// existing file.
						lfp.Push(PathOverwrite.Allow);

					}

					// Indica il successo
					return true;

				}

			}
			catch(Exception ex)
			{

				Fault.Catch(ex, path);
				return false;

			}

		}

		bool _IComConfigIni.SaveTo(string path)
		{
			using(ComCore.FaultCheck())
				return SaveTo(path);
		}


		/// <summary>
		/// Salva le modifiche al file corrente.
		/// </summary>
		/// <returns>Un valore booleano che indica se l'operazione è riuscita.</returns>
		public bool Save()
		{

			// Without a path there is nowhere to save, so this reports failure.
			if(!FilePath.IsSet) return false;

			// Nessuna modifica effettuata
			if(!m_params.IsChanged) return true;

			try
			{

				using (Fault.ActionThrow(SeverityLevel.Warning))
				{

					// Esegue il salvataggio
					SaveTo(FilePath);

					// Cancella lo stato di modificato
					m_params.IsChanged = false;

					// Indica il successo
					return true;

				}
			}
			catch(Exception ex)
			{

				// Gestiste l'errore
				Fault.Catch(ex);

				// Indica il fallimento
				return false;

			}

		}

		bool _IComConfigIni.Save()
		{
			using(ComCore.FaultCheck())
				return Save();
		}


	}
}
