using System;
using System.Collections.Generic;
using ValroVex.DB;
using ValroVex.OS;

namespace ValroVex.EDM
{
    ///////////////////////////////////////////////////////////////////////////
    // Archivio
    ///////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Archivio di documenti: i record sono ArchivioRecord, con i file associati.
    /// </summary>
    internal sealed class Archivio : Archivio<Archivio, ArchivioRecord>
    {
        //===================================================================
        // Archivio::Constructor
        //-------------------------------------------------------------------
        public Archivio(string seriale, EDMConfig config = null)
            : base(seriale, config)
        {
        }

        //===================================================================
        // Archivio::Constructor
        //-------------------------------------------------------------------
        public Archivio(DbElencoRecord info, EDMConfig config = null)
            : base(info, config)
        {
        }

        //===================================================================
        // Archivio::OnInit
        //-------------------------------------------------------------------
        protected override void OnInit()
        {
            // The description is set before the base initialisation runs.
            m_desc = "Archivio";
            base.OnInit();
        }

        //===================================================================
        // Archivio::OnGetDescrizioneColumns
        //-------------------------------------------------------------------
        protected override string[] OnGetDescrizioneColumns()
        {
            List<string> cols = new List<string>();

            // The description is built from the columns of the index named in SYS_INDEX_DESCR, in
            // key order; with no index named the array is empty.
            string index = m_info.SysIndexDescr.ValidTrimmedString(null);
            if (index != null)
            {
                using (var manager = Database.NewDatabaseManager(DataAccess.Read))
                {
                    var key = manager.GetTableSchema(m_info.SysSeriale, SchemaElements.TableKeys)?.Keys[index];
                    if (key == null)
                        throw new InvalidOperationException($"Indice '{index}' per la descrizione inesistente nell'archivio '{m_info.Archivio}'");

                    foreach (TableKeyColumn col in key.Columns)
                        cols.Add(col.Name);
                }
            }

            return cols.ToArray();
        }

        //===================================================================
        // Archivio::FileTypeExtensions
        //-------------------------------------------------------------------
        /// <summary>
        /// Estensioni dei file associati di un tipo; vuoto per il file principale.
        /// </summary>
        public static string[] FileTypeExtensions(ArchivioFileType type)
        {
            return EnumStringAttribute.StringsOf(type);
        }

        //===================================================================
        // Archivio::FileType
        //-------------------------------------------------------------------
        /// <summary>
        /// Tipo di un file associato dalle sue ultime estensioni: "a.pdf.p7m" è firmato,
        /// "a.pdf.p7m.tsr" firmato e marcato, "a.pdf" principale.
        /// </summary>
        public static ArchivioFileType FileType(PathItem file)
        {
            ArchivioFileType _TypeOf(string _ext)
            {
                foreach (var flag in new[] { ArchivioFileType.Sign, ArchivioFileType.Timestamp })
                    if (Array.Exists(FileTypeExtensions(flag), _e => _e.EqualsNoCase(_ext)))
                        return flag;
                return ArchivioFileType.Main;
            }

            var exts = file.ExtensionsArray(2);
            var type = _TypeOf(exts[exts.Length - 1]);
            // The extension before the last one counts only when the last one is a sign or
            // timestamp extension of the other kind.
            if (type != ArchivioFileType.Main && exts.Length > 1)
                type |= _TypeOf(exts[0]);
            return type;
        }
    }
}
