/*
 * Wraps one archive row as typed properties over named columns and manages the document files tied
 * to it. Stored files sit under the docs root in one folder per 500 record numbers. Each is named
 * by its record number plus the source extensions, and companion files add one more extension to
 * that name. When SysMast is set, files can also be resolved on a volume chosen by SysDisco.
 * SetFile and SetExtraFiles only stage sources and mark the row modified, and PostUpdateFiles
 * later backs up replaced files, copies the new ones, writes the affected columns with one UPDATE
 * and rolls files back on failure. The mutating and export methods catch exceptions, pass them to
 * Fault.Catch and return false or PathItem.Empty.
 */
using System;
using System.IO;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.OS;

namespace ValroVex.EDM
{
#pragma warning disable 0436
    /// <summary>
    /// Rappresenta un record dell&#39;archivio e le sue funzionalit&agrave;.
    /// </summary>
    internal sealed class ArchivioRecord : ArchivioRecord<Archivio, ArchivioRecord>
    {
        /// <summary>
        /// Column names read and written through GetValue/SetValue by the properties below.
        /// PostUpdateFiles also uses several of them as column names in the assignments of its
        /// direct UPDATE, so a column name and its constant must stay in step.
        /// </summary>
        public const string _Cod_fiscale_ = "Cod_fiscale";
        public const string _Contr_Cod_fiscale_ = "Contr_Cod_fiscale";
        public const string _Trasmesso_Cod_ = "Trasmesso_Cod";
        public const string _Titolare_CF_ = "Titolare_CF";
        public const string _Cod_ = "Cod";
        public const string _Anno_ = "Anno";
        public const string _Cod_tipo_doc_f_ = "Cod_tipo_doc_f";
        public const string _Serie_Doc_ = "Serie_Doc";
        public const string _Num_Doc_ = "Num_Doc";
        public const string _Quamezoto_ = "Quamezoto";
        public const string _Rifinitura_ = "Rifinitura";
        public const string _SYS_FILENAME_ = "SYS_FILENAME";
        public const string _SYS_ORIGINE_ = "SYS_ORIGINE";
        public const string _SYS_FILENAME2_ = "SYS_FILENAME2";
        public const string _SYS_DATA_ = "SYS_DATA";
        public const string _SYS_CLOCK_ = "SYS_CLOCK";
        public const string _SYS_UTENTE_ = "SYS_UTENTE";
        public const string _SYS_DISCO_ = "SYS_DISCO";
        public const string _SYS_MAST_ = "SYS_MAST";
        public const string _SYS_CONGELATO_ = "SYS_CONGELATO";
        public const string _SYS_CONG_DATA_ = "SYS_CONG_DATA";
        public const string _SYS_CONG_MOTIVO_ = "SYS_CONG_MOTIVO";
        public const string _SYS_CONG_UTENTE_ = "SYS_CONG_UTENTE";
        public const string _SYS_SICUR_ = "SYS_SICUR";
        public const string _SYS_REVISIONE_ = "SYS_REVISIONE";
        public const string _SYS_PATH_ORIGINE_ = "SYS_PATH_ORIGINE";
        public const string _SYS_PAGINE_ = "SYS_PAGINE";
        public const string _SYS_CROP_DESKEW_ = "SYS_CROP_DESKEW";
        public const string _SYS_IMG_FILTER_ = "SYS_IMG_FILTER";
        public const string _SYS_REC_SECRET_ = "SYS_REC_SECRET";
        public const string _SYS_REC_SEC_USER_ = "SYS_REC_SEC_USER";
        public const string _SYS_FIRMA_ = "SYS_FIRMA";
        public const string _SYS_FIRMA2_ = "SYS_FIRMA2";
        public const string _SYS_MARCA_ = "SYS_MARCA";
        public const string _SYS_MARCA2_ = "SYS_MARCA2";
        public const string _SYS_OID_ = "SYS_OID";

        public string Cod
        {
            get { return (string)GetValue(_Cod_); }
            set { SetValue(_Cod_, value); }
        }
        public double Anno
        {
            get { return (double)GetValue(_Anno_); }
            set { SetValue(_Anno_, value); }
        }
        public double CodTipoDocF
        {
            get { return (double)GetValue(_Cod_tipo_doc_f_); }
            set { SetValue(_Cod_tipo_doc_f_, value); }
        }
        public string SerieDoc
        {
            get { return (string)GetValue(_Serie_Doc_); }
            set { SetValue(_Serie_Doc_, value); }
        }
        public double NumDoc
        {
            get { return (double)GetValue(_Num_Doc_); }
            set { SetValue(_Num_Doc_, value); }
        }
        public bool Quamezoto
        {
            get { return (bool)GetValue(_Quamezoto_); }
            set { SetValue(_Quamezoto_, value); }
        }
        public bool Rifinitura
        {
            get { return (bool)GetValue(_Rifinitura_); }
            set { SetValue(_Rifinitura_, value); }
        }
        /// <summary>
        /// The setters of SysFilename, SysOrigine, SysFilename2, SysData and SysUtente are private.
        /// Within this class they are written only by InitValues, SetOrigine and PostUpdateFiles,
        /// so outside code changes the file names through SetFile and a later PostUpdateFiles.
        /// </summary>
        public string SysFilename
        {
            get { return (string)GetValue(_SYS_FILENAME_); }
            private set { SetValue(_SYS_FILENAME_, value); }
        }
        public string SysOrigine
        {
            get { return (string)GetValue(_SYS_ORIGINE_); }
            private set { SetValue(_SYS_ORIGINE_, value); }
        }
        public string SysFilename2
        {
            get { return (string)GetValue(_SYS_FILENAME2_); }
            private set { SetValue(_SYS_FILENAME2_, value); }
        }
        public DateTime SysData
        {
            get { return (DateTime)GetValue(_SYS_DATA_); }
            private set { SetValue(_SYS_DATA_, value); }
        }
        public DateTime SysClock
        {
            get { return (DateTime)GetValue(_SYS_CLOCK_); }
            internal set { SetValue(_SYS_CLOCK_, value); }
        }
        public string SysUtente
        {
            get { return (string)GetValue(_SYS_UTENTE_); }
            private set { SetValue(_SYS_UTENTE_, value); }
        }
        public string SysDisco
        {
            get { return (string)GetValue(_SYS_DISCO_); }
            internal set { SetValue(_SYS_DISCO_, value); }
        }
        public bool SysMast
        {
            get { return (bool)GetValue(_SYS_MAST_); }
            internal set { SetValue(_SYS_MAST_, value); }
        }
        public bool SysCongelato
        {
            get { return (bool)GetValue(_SYS_CONGELATO_); }
            internal set { SetValue(_SYS_CONGELATO_, value); }
        }
        public DateTime SysCongData
        {
            get { return (DateTime)GetValue(_SYS_CONG_DATA_); }
            internal set { SetValue(_SYS_CONG_DATA_, value); }
        }
        public string SysCongMotivo
        {
            get { return (string)GetValue(_SYS_CONG_MOTIVO_); }
            internal set { SetValue(_SYS_CONG_MOTIVO_, value); }
        }
        public string SysCongUtente
        {
            get { return (string)GetValue(_SYS_CONG_UTENTE_); }
            internal set { SetValue(_SYS_CONG_UTENTE_, value); }
        }
        public int SysSicur
        {
            get { return (int)GetValue(_SYS_SICUR_); }
            internal set { SetValue(_SYS_SICUR_, value); }
        }
        public bool SysRevisione
        {
            get { return (bool)GetValue(_SYS_REVISIONE_); }
            internal set { SetValue(_SYS_REVISIONE_, value); }
        }
        public PathItem SysPathOrigine
        {
            get { return (PathItem)GetValue(_SYS_PATH_ORIGINE_); }
            internal set { SetValue(_SYS_PATH_ORIGINE_, value); }
        }
        public int SysPagine
        {
            get { return (int)GetValue(_SYS_PAGINE_); }
            internal set { SetValue(_SYS_PAGINE_, value); }
        }
        public bool SysCropDeskew
        {
            get { return (bool)GetValue(_SYS_CROP_DESKEW_); }
            internal set { SetValue(_SYS_CROP_DESKEW_, value); }
        }
        public bool SysImgFilter
        {
            get { return (bool)GetValue(_SYS_IMG_FILTER_); }
            internal set { SetValue(_SYS_IMG_FILTER_, value); }
        }
        public int SysRecSecret
        {
            get { return (int)GetValue(_SYS_REC_SECRET_); }
            internal set { SetValue(_SYS_REC_SECRET_, value); }
        }
        public int SysRecSecUser
        {
            get { return (int)GetValue(_SYS_REC_SEC_USER_); }
            internal set { SetValue(_SYS_REC_SEC_USER_, value); }
        }
        public bool SysFirma
        {
            get { return (bool)GetValue(_SYS_FIRMA_); }
            internal set { SetValue(_SYS_FIRMA_, value); }
        }
        public bool SysFirma2
        {
            get { return (bool)GetValue(_SYS_FIRMA2_); }
            internal set { SetValue(_SYS_FIRMA2_, value); }
        }
        public bool SysMarca
        {
            get { return (bool)GetValue(_SYS_MARCA_); }
            internal set { SetValue(_SYS_MARCA_, value); }
        }
        public bool SysMarca2
        {
            get { return (bool)GetValue(_SYS_MARCA2_); }
            internal set { SetValue(_SYS_MARCA2_, value); }
        }
        public string SysOid
        {
            get { return (string)GetValue(_SYS_OID_); }
            internal set { SetValue(_SYS_OID_, value); }
        }

        /// <summary>
        /// Runs the base initialisation first, then fills the defaults for a new row. SysData gets
        /// today's date with no time part, and SysUtente gets the configured user's full name, or
        /// null when Config.User is null.
        /// </summary>
        internal override void InitValues()
        {
            base.InitValues();
            SysData = DateTime.Today;
            SysUtente = Config.User?.FullName;
            using (Fault.ActionNone())
                SysRecSecret = SecretLev.Tutte;
        }

        /// <summary>
        /// Relative subfolder that groups records by number. Record 1234 gives 1234 / 500 = 2,
        /// formatted "00000002", and records 0 to 499 share "00000000". A negative SysRecord,
        /// meaning the record is not yet in the archive, gives an empty name, so paths then resolve
        /// directly under the root.
        /// </summary>
        private string DocFolder
        {
            get
            {
                string name = "";
                int rec = SysRecord;
                if (rec >= 0)
                    name = (rec / 500).ToString("D8");
                return name;
            }
        }

        /// <summary>
        /// Restituisce il percorso di uno dei file associati al record specificato.
        /// </summary>
        /// <param name="file">Specifica il tipo di file da restituire.</param>
        /// <param name="type">Specifica il tipo di file associato (principale, firma, marca).</param>
        /// <param name="location">Specifica la localizzazione del file da restituire.</param>
        /// <returns>Il percorso del file o PathItem.Empty.</returns>
        public PathItem GetFilePath(ArchivioGetFile file, ArchivioFileType type, ArchivioGetFileLocation location = ArchivioGetFileLocation.Auto)
        {
            // Without a configuration there is no docs root to resolve against, so nothing can be
            // located.
            if (!HasConfig)
                return PathItem.Empty;

            var f1 = SysFilename;
            var f2 = SysFilename2;
            string f = null;
            switch (file)
            {
                case ArchivioGetFile.File:
                    f = f1;
                    break;
                case ArchivioGetFile.File2:
                    f = f2;
                    break;
                // Pdf picks whichever stored name has a "pdf" extension, case-insensitively, and
                // prefers the first file. When neither matches, f stays null and the method
                // returns Empty just below.
                case ArchivioGetFile.Pdf:
                    if (string.Equals(PathManager.ExtensionOf((PathItem)f1), "pdf", StringComparison.OrdinalIgnoreCase))
                        f = f1;
                    else if (string.Equals(PathManager.ExtensionOf((PathItem)f2), "pdf", StringComparison.OrdinalIgnoreCase))
                        f = f2;
                    break;
            }
            if (f.IsNullOrEmpty())
                return PathItem.Empty;
            // Auto looks locally and falls back to the volume. Mastered skips the local root, and
            // Local never falls back.
            bool forcemast = location == ArchivioGetFileLocation.Mastered;
            bool forcelocal = location == ArchivioGetFileLocation.Local;

            // The stored name is relative to both roots: DocFolder plus the file name, for example
            // "00000002/00001234.pdf".
            string name = (string)PathManager.AppendTo((PathItem)DocFolder, f);
            PathItem path = PathItem.Empty;

            // In caso di forcemast va eliminato tutto il percorso database
            if (!forcemast)
                path = m_info.SysPathDocs.Append(name);
            // The volume is consulted when Mastered is forced, or when the local copy is missing
            // and Local was not requested. It is used only for records flagged SysMast. Otherwise
            // path keeps its earlier value, which is Empty under Mastered, so the existence check
            // below decides the result.
            if (forcemast || !path.FileExists() && !forcelocal )
            {
                if (SysMast)
                {
                    // A volume that cannot be found, or that gives no path for this serial, leaves
                    // path unchanged.
                    var volume = Volumi.GetVolume(Config,SysDisco);
                    PathItem vpath = volume?.GetPath(SysSeriale) ?? PathItem.Empty;
                    if (vpath.IsSet)
                        path = vpath.Append(name);
                }
            }
            if (!path.FileExists())
                return PathItem.Empty;

            if (type == ArchivioFileType.Main)
                return path;

            // Companion files are the main file's full name with one more extension (for example
            // "00001234.pdf.<ext>"). The extensions for the requested type are tried in the order
            // Archivio gives them, and the first existing file wins.
            foreach (var ext in Archivio.FileTypeExtensions(type))
            {
                var pex = path.AppendExtension(ext);
                if (pex.FileExists())
                    return pex;
            }
            return PathItem.Empty;
        }

        /// <summary>
        /// Restituisce il percorso di uno dei file associati al record specificato di tipo principale.
        /// </summary>
        /// <param name="file">Specifica il tipo di file da restituire.</param>
        /// <param name="location">Specifica la localizzazione del file da restituire.</param>
        /// <returns>Il percorso del file o PathItem.Empty.</returns>
        public PathItem GetFilePath(ArchivioGetFile file, ArchivioGetFileLocation location = ArchivioGetFileLocation.Auto)
        {
            return GetFilePath(file, ArchivioFileType.Main, location);
        }

        /// <summary>
        /// Restituisce l&#39;elenco dei percorsi di uno dei file associati al record specificato.
        /// </summary>
        /// <param name="file">Specifica il tipo di file da restituire.</param>
        /// <param name="location">Specifica la localizzazione del file da restituire.</param>
        /// <returns>Elenco dei percorsi pi&ugrave; eventuali .ext (vuoto se non disponibile).</returns>
        public PathItemCollection GetFilesPath(ArchivioGetFile file, ArchivioGetFileLocation location = ArchivioGetFileLocation.Auto)
        {
            // The main file comes first, followed by every sibling whose name is the main name
            // plus any further extension, such as signature or timestamp companions. When the main
            // file cannot be found, the collection stays empty even if companions exist.
            var paths = new PathItemCollection();
            var mainPath = GetFilePath(file, location);
            if (mainPath.IsSet)
            {
                paths.Add(mainPath);
                paths.Add(mainPath.RemoveName().Search(mainPath.AppendExtension("*").Name(true)));
            }
            return paths;
        }

        /// <summary>
        /// Restituisce l&#39;elenco dei percorsi di tutti i file associati al record specificato.
        /// </summary>
        /// <param name="location">Specifica la localizzazione dei file da restituire.</param>
        /// <returns>Elenco dei percorsi pi&ugrave; eventuali .ext (vuoto se non disponibile).</returns>
        public PathItemCollection GetAllFilesPath(ArchivioGetFileLocation location = ArchivioGetFileLocation.Auto)
        {
            // Gathers main files and companions of both slots. A slot with no resolvable file adds
            // nothing, so the result may be empty.
            var paths = new PathItemCollection {
                GetFilesPath(ArchivioGetFile.File, location),
                GetFilesPath(ArchivioGetFile.File2, location)
            };
            return paths;
        }

        /// <summary>
        /// Elimina tutti i documenti associati al record corrente.
        /// </summary>
        /// <param name="forced">true per ignorare errori sui singoli file.</param>
        /// <returns>true se l&#39;operazione ha esito positivo.</returns>
        public bool DeleteAllLocalFiles(bool forced = false)
        {
            // Only Local paths are listed, so copies held on a mastered volume are left untouched.
            // Files deleted before a failure stay deleted; the result only reports that some step
            // failed.
            bool result = true;
            try
            {
                using (Fault.ActionThrow())
                {
                    // Checked before any file is touched; any exception it raises ends up in the
                    // catch and makes the result false.
                    _DeletedException();
                    foreach (var path in GetAllFilesPath(ArchivioGetFileLocation.Local))
                        path.DeleteFile(forced);
                }
            }
            catch (Exception ex)
            {
                result = false;
                Fault.Catch(ex);
            }
            return result;
        }

        /// <summary>
        /// Restituisce il nome per l&#39;esportazione di un file associatoal record corrente.
        /// </summary>
        /// <returns>Il nome file stringa vuota se non disponibile.</returns>
        public string GetFileExportName(PathItem file, ArchivioExportNameType type = ArchivioExportNameType.Complete)
        {
            // Example for Complete: file "00001234.pdf" becomes
            // "<DbSeriale>_<SysSeriale>_00001234.pdf". Any other type, including Origine when the
            // check below fails, keeps the file's own name.
            if (!HasConfig || !file.IsSet)
                return "";
            string name = file.Name(true);
            switch (type)
            {
                case ArchivioExportNameType.Origine:
                    var source = (PathItem)SysOrigine;
                    // The origin's base name is reused only when its extensions equal those of
                    // SysFilename, case-insensitively, whichever file is passed. The exported name
                    // then takes the passed file's extensions. If the extensions differ, the
                    // stored name is kept.
                    if (string.Equals(source.Extensions(), PathManager.ExtensionsOf((PathItem)SysFilename), StringComparison.OrdinalIgnoreCase))
                        name = (string)PathManager.NewExtensionFor((PathItem)source.Name(false), file.Extensions(), false);
                    break;
                case ArchivioExportNameType.Complete:
                    name = Config.DbSeriale + "_" + SysSeriale + "_" + name;
                    break;
            }
            return name;
        }

        /// <summary>
        /// Restituisce il percorso completo di esportazione di default per un file.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="type"></param>
        /// <returns>Il percorso completo o PathItem.Empty se l&#39;operazione non &egrave; possibile.</returns>
        public PathItem GetDefaultExportPath(PathItem file, ArchivioExportNameType type = ArchivioExportNameType.Complete)
        {
            if (!HasConfig || !file.IsSet)
                return PathItem.Empty;
            PathItem path;
            // The settings object is disposed once the export folder has been read.
            using (var settings = EDMCore.Settings)
            {
                path = settings.General.ExportPath;
                path = path.Append(GetFileExportName(file, type));
            }
            return path;
        }

        /// <summary>
        /// Esporta una copia di un file nella cartella specificata.
        /// </summary>
        /// <param name="file">File sorgente.</param>
        /// <param name="directory">Cartella di destinazione.</param>
        /// <param name="type">Nome file di destinazione.</param>
        /// <param name="overwrite">Comportamento in caso di file esistente.</param>
        /// <returns>Il path del file creato o PathItem.Empty in caso di insuccesso.</returns>
        public PathItem ExportFileTo(PathItem file, PathItem directory, ArchivioExportNameType type = ArchivioExportNameType.Complete, PathOverwrite overwrite = PathOverwrite.Allow)
        {
            PathItem result = PathItem.Empty;
            // A missing configuration or an unset source skips the export and returns Empty
            // without reporting a fault.
            if (HasConfig && file.IsSet)
            {
                try
                {
                    using (Fault.ActionThrow())
                    {
                        if (!directory.IsSet)
                            throw new ArgumentException("Cartella destinazione non specificata");
                        // result is assigned before the copy, so the catch must reset it to Empty;
                        // otherwise a failed copy would still return a path.
                        result = directory.Append(GetFileExportName(file, type));
                        // The destination folder is created if needed before copying. The
                        // overwrite argument decides what happens when the target name already
                        // exists.
                        directory.CreateDirectory();
                        file.CopyFileTo(result, overwrite);
                    }
                }
                catch (Exception ex)
                {
                    result = PathItem.Empty;
                    Fault.Catch(ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Public route to SysOrigine, whose setter is private. It changes only the row value,
        /// touches no file, and returns false when the record check or the assignment throws.
        /// </summary>
        public bool SetOrigine(string origine)
        {
            bool result = true;
            try
            {
                using (Fault.ActionThrow())
                {
                    _DeletedException();
                    SysOrigine = origine;
                }
            }
            catch (Exception ex)
            {
                result = false;
                Fault.Catch(ex);
            }
            return result;
        }

        /// <summary>
        /// A path whose Name(0) is empty counts as a placeholder. SetFile skips the existence check
        /// for it, and PostUpdateFiles copies nothing but still stores the target name built from
        /// its extensions.
        /// </summary>
        private bool IsFake(PathItem file)
        {
            return file.Name(0).Length == 0;
        }

        /// <summary>
        /// Shared precondition for SetFile and SetExtraFiles; the exception is caught there and
        /// turned into a false result.
        /// </summary>
        private void FileNotExistsException(PathItem file)
        {
            if (!file.FileExists())
                throw new FileNotFoundException($"Il file '{file}' non esiste");
        }

        /// <summary>
        /// Associa il file specificato al record corrente, con attributi di sola lettura.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="source"></param>
        /// <returns>true in caso di successo</returns>
        public bool SetFile(ArchivioSetFile file, PathItem source)
        {
            // Only stages the source; nothing is copied until PostUpdateFiles runs. An unset
            // source passes without checks and cancels a staged file for that slot. Any value
            // other than File targets the second slot.
            bool result = true;
            try
            {
                using (Fault.ActionThrow())
                {
                    _DeletedException();
                    if (source.IsSet && !IsFake(source))
                        FileNotExistsException(source);
                    if (file == ArchivioSetFile.File)
                        m_file = source;
                    else
                        m_file2 = source;
                    // DataRow.SetModified is valid only on Unchanged rows, so rows that are Added
                    // or already Modified are left as they are. Marking the row makes a later save
                    // see a change even when only files differ.
                    if (Row.RowState == System.Data.DataRowState.Unchanged)
                        Row.SetModified();
                }
            }
            catch (Exception ex)
            {
                result = false;
                Fault.Catch(ex);
            }
            return result;
        }
        /// <summary>
        /// Staged sources for the two slots. PostUpdateFiles consumes them and resets them in its
        /// finally block, whether or not it succeeds.
        /// </summary>
        private PathItem m_file = PathItem.Empty;
        private PathItem m_file2 = PathItem.Empty;

        /// <summary>
        /// Associa la collezione dei file extra indicata al record corrente.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="source"></param>
        /// <returns>true in caso di successo</returns>
        public bool SetExtraFiles(ArchivioSetFile file, PathItemCollection source)
        {
            // A null collection clears the staged extras for the slot. Unset items skip the
            // existence check and are ignored later by PostUpdateFiles. The whole collection
            // replaces any previously staged one rather than adding to it.
            try
            {
                using (Fault.ActionThrow())
                {
                    _DeletedException();
                    if (source != null)
                    {
                        foreach (var current in source)
                        {
                            if (current.IsSet)
                                FileNotExistsException(current);
                        }
                    }
                    if (file == ArchivioSetFile.File)
                        m_extra = source;
                    else
                        m_extra2 = source;
                    if (Row.RowState == System.Data.DataRowState.Unchanged)
                        Row.SetModified();
                    return true;
                }
            }
            catch (Exception ex)
            {
                Fault.Catch(ex);
                return false;
            }
        }

        /// <summary>
        /// Associa il file extra indicato al record corrente.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="source"></param>
        /// <returns>true in caso di successo</returns>
        public bool SetExtraFile(ArchivioSetFile file, PathItem source)
        {
            // An unset path becomes null and so clears the staged extras for the slot. A set path
            // replaces them with a one-item collection.
            var col = source.IsSet ? new PathItemCollection { source } : null;
            return SetExtraFiles(file, col);
        }
        /// <summary>
        /// Staged extra files for each slot; null means no change to that slot's companions.
        /// </summary>
        private PathItemCollection m_extra;
        private PathItemCollection m_extra2;

        /// <summary>
        /// Commits the staged files of a record already in the archive and returns false on any
        /// failure. Main files are copied to "&lt;docs&gt;/&lt;folder&gt;/&lt;record&gt;" plus the
        /// source extensions, and extras sit beside them with one more extension. Existing files
        /// are moved into a backup folder first: on success the backups are deleted, on failure the
        /// new copies are deleted and the backups moved back. Column changes go both into the row
        /// properties and into a direct UPDATE.
        /// </summary>
        internal bool PostUpdateFiles()
        {
            bool result = true;
            // Captured before any property is assigned. Only a row that was Unchanged on entry is
            // accepted or rejected here; other states are left for the caller's own save.
            bool accept = Row.RowState == System.Data.DataRowState.Unchanged;
            PathItem backupFolder = PathItem.Empty;
            PathItemCollection backupFiles = new PathItemCollection();
            PathItemCollection newFiles = new PathItemCollection();
            // The backup keeps the file's full name inside the backup folder. backupFolder is
            // captured by reference, so this sees the value assigned later in the try block.
            PathItem _BackupName(PathItem _file)
            {
                return backupFolder.Append(_file.Name(true));
            }
            // Missing files need no backup. A read-only file aborts the whole operation before it
            // is moved, and each moved file is recorded for restore or deletion in the finally
            // block.
            void _BackupFile(PathItem _file)
            {
                if (!_file.FileExists())
                    return;
                if (_file.GetFileAttributes().HasFlag(System.IO.FileAttributes.ReadOnly))
                    throw new InvalidOperationException("Il documento contiene uno o più file in sola lettura");
                backupFolder.CreateDirectory();
                _file.MoveFileTo(_BackupName(_file), PathOverwrite.Forced);
                backupFiles.Add(_file);
            }
            void _CopyFile(PathItem _file, PathItem _target)
            {
                // Overwrite None is used because any file at the target has just been moved away
                // by _BackupFile. Attributes are reset to Normal, and the copy is recorded so that
                // a failure can delete it.
                _file.CopyFileTo(_target, PathOverwrite.None);
                _target.SetFileAttributes(System.IO.FileAttributes.Normal);
                newFiles.Add(_target);
            }
            // Moves aside the slot's current local main file and every companion of it, so
            // replacing a main file also drops its old signature and timestamp files.
            void _Backup(ArchivioGetFile _file)
            {
                foreach (var item in GetFilesPath(_file, ArchivioGetFileLocation.Local))
                    _BackupFile(item);
            }
            try
            {
                using (Fault.ActionThrow())
                {
                    Fault.DebugInit();
                    _DeletedException();
                    int rec = SysRecord;
                    // The record number is part of both the folder and the file name, so a record
                    // with no number cannot receive files.
                    if (rec < 0)
                        throw new InvalidOperationException("Record non ancora nell'archivio");
                    bool f = m_file.IsSet;
                    bool f2 = m_file2.IsSet;
                    bool ff = f || f2;
                    if (ff)
                    {
                        // Controlla se vengono usati due file con lo stesso tipo
                        var type = PathManager.ExtensionOf((PathItem)(f ? (string)m_file : SysFilename));
                        var type2 = PathManager.ExtensionOf((PathItem)(f2 ? (string)m_file2 : SysFilename2));
                        // A slot without a staged file contributes its stored name. Example:
                        // staged "scan.PDF" for the first slot and stored "00001234.pdf" for the
                        // second both give "pdf", so the operation stops before any file is moved.
                        if (string.Equals(type, type2, StringComparison.OrdinalIgnoreCase))
                            throw new InvalidOperationException("Non possono essere usati due file dello stesso tipo");
                    }
                    Fault.DebugMethod("Controllo tipi di file");

                    // Collects "column = value" assignments joined with ", ", which become the SET
                    // list of the UPDATE below.
                    var queryValues = new ParamCollection(", ");
                    // Example: record 1234 gives "<docs>/00000002/00001234", and a source
                    // "scan.pdf" is then stored as "00001234.pdf".
                    var prefix = m_info.SysPathDocs.Append(DocFolder).Append(rec.ToString("D8"));
                    // Any file already at the target name is backed up before the copy.
                    // Placeholders are not copied, but their target name is still written to the
                    // column and returned for the row property.
                    string _UseFile(PathItem _file, string _column)
                    {
                        var path = prefix.AppendExtension(_file.Extensions());
                        _BackupFile(path);
                        if (!IsFake(_file))
                            _CopyFile(_file, path);
                        string name = path.Name(true);
                        queryValues.Add((string)new QueryAssignment().SetDataValue(_column, name));
                        return name;
                    }
                    void _CopyExtra(PathItemCollection _extra, ArchivioGetFile _file)
                    {
                        // replaced is true when a new main file was staged for this slot. A slot
                        // with neither new extras nor a new main file keeps its companions and
                        // flags untouched.
                        bool replaced = _file == ArchivioGetFile.File ? f : f2;
                        if (_extra == null && !replaced)
                            return;
                        bool sign = false, timestamp = false;
                        // Resolved after the main files are copied, so it finds the new main file
                        // when one was just set, or the existing local one otherwise.
                        var mf = GetFilePath(_file, ArchivioGetFileLocation.Local);
                        if (_extra != null && !mf.IsSet)
                            throw new InvalidOperationException("Impossibile associare file extra senza un file principale");
                        foreach (var item in _extra ?? new PathItemCollection())
                        {
                            if (item.IsSet)
                            {
                                var type = Archivio.FileType(item);
                                bool s = type.HasFlag(ArchivioFileType.Sign);
                                bool t = type.HasFlag(ArchivioFileType.Timestamp);
                                // A companion that is both signed and timestamped keeps its last
                                // two extensions, and any other keeps only its last one. The
                                // lowered result is appended to the full main name, matching the
                                // lookup in GetFilePath.
                                string ext = s && t ? item.Extensions(2) : item.Extension();
                                var target = mf.AppendExtension(ext.ToLower());
                                _BackupFile(target);
                                _CopyFile(item, target);
                                // The flags become true when any one staged item has the matching
                                // type.
                                if (s)
                                    sign = true;
                                if (t)
                                    timestamp = true;
                            }
                        }
                        // main refers to the File slot as opposed to File2, not to main files
                        // versus extras.
                        bool main = _file == ArchivioGetFile.File;
                        if (sign || replaced)
                        {
                            if (main)
                                SysFirma = sign;
                            else 
                                SysFirma2 = sign;
                            // The flags are cleared only when the main file was replaced, both in
                            // the row and in the UPDATE.
                            queryValues.Add((string)new QueryAssignment().SetDataValue(main ? _SYS_FIRMA_ : _SYS_FIRMA2_, sign));
                        }
                        if (timestamp || replaced)
                        {
                            if (main)
                                SysMarca = timestamp;
                            else
                                SysMarca2 = timestamp;
                            queryValues.Add((string)new QueryAssignment().SetDataValue(main ? _SYS_MARCA_ : _SYS_MARCA2_, timestamp));
                        }
                    }

                    // Backup file
                    backupFolder = prefix.NewExtension(Rnd.NextId(8)).AppendExtension("backup");
                    // By now backupFolder is the record prefix plus a random id from Rnd.NextId(8)
                    // and ".backup". It is set before any _BackupFile call, and a folder of its
                    // own keeps backups apart from the live files.
                    if (ff)
                    {
                        if (f)
                            _Backup(ArchivioGetFile.File);
                        if (f2)
                            _Backup(ArchivioGetFile.File2);
                        Fault.DebugMethod("Backup eventuali file precedenti");

                        // Copia file 
                        if (f)
                            SysFilename = _UseFile(m_file, _SYS_FILENAME_);
                        if (f2)
                            SysFilename2 = _UseFile(m_file2, _SYS_FILENAME2_);
                        Fault.DebugMethod("Copia e impostazione file");
                    }

                    // Copia extra
                    _CopyExtra(m_extra, ArchivioGetFile.File);
                    _CopyExtra(m_extra2, ArchivioGetFile.File2);
                    Fault.DebugMethod("Copia eventuali file extra");

                    // Aggiornamento utente e origine
                    if (f)
                    {
                        var user = Config.User?.FullName;
                        SysUtente = user;
                        queryValues.Add((string)new QueryAssignment().SetDataValue(_SYS_UTENTE_, user));
                        var name = m_file.Name(true);
                        if (name.Length > 0 && SysOrigine.ValidTrimmedString(null) == null)
                        {
                            SysOrigine = name;
                            queryValues.Add((string)new QueryAssignment().SetDataValue(_SYS_ORIGINE_, name));
                        }
                        Fault.DebugMethod("Aggiornamento utente e origine");
                    }

                    // Se abbiamo assegnamenti procediamo all'aggiornamento record
                    if (queryValues.Count > 0)
                    {
                        var where = new QueryWhere();
                        where.Expression.And(new QueryCondition().SetColumn(_SYS_RECORD_, QueryOperator.Equal, rec));
                        string sql = $"UPDATE {Query.FormatName(m_info.SysSeriale)} SET {queryValues} {where}";
                        using (var conn = new DatabaseConnection(Source.Database, DataAccess.Updatable))
                            conn.Execute(sql);
                        Fault.DebugMethod("Aggiornamento record");
                    }

                    // The database already holds the new values, so accepting keeps the row from
                    // showing them as pending changes.
                    if (accept)
                        Row.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                result = false;
                // Reverts the property assignments made above; this is safe only because nothing
                // else was pending on a row that was Unchanged on entry.
                if (accept)
                    Row.RejectChanges();
                Fault.Catch(ex);
            }
            finally
            {
                // Messaggi non registrati nel gestore
                using (Fault.ActionNone())
                {
                    Fault.DebugInit();
                    // On failure the new copies are deleted first, then the backed-up originals
                    // are moved back to their places.
                    if (!result)
                    {
                        // Fallimento, eliminazione files appena impostati
                        foreach (var item in newFiles)
                            item.DeleteFile(true);
                        Fault.DebugMethod("Eliminazione file impostati");
                    }
                    if (backupFiles.Count > 0)
                    {
                        // Ripristino file originali
                        foreach (var path in backupFiles)
                        {
                            // Success discards each backup; failure moves it back over its
                            // original path.
                            var bkpath = _BackupName(path);
                            if (result)
                                bkpath.DeleteFile(false);
                            else
                                bkpath.MoveFileTo(path, PathOverwrite.Allow);
                        }
                        // Eliminazione cartella backup (vuota)
                        backupFolder.DeleteDirectory(false);
                        Fault.DebugMethod("Ripristino/eliminazione file precedenti");
                    }
                    // Staged state is cleared in every case, so after a failure the files must be
                    // staged again before retrying.
                    m_file = PathItem.Empty;
                    m_extra = null;
                    m_file2 = PathItem.Empty;
                    m_extra2 = null;
                    Fault.DebugMethod();
                }
            }
            return result;
        }
    }
#pragma warning restore 0436
}
