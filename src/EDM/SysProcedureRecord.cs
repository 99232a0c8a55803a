/*
 * Typed record for one procedure row, declared through EDMRecord with SysProcedure as its
 * recordset type. Each property reads or writes its column by name through the base GetValue and
 * SetValue. Only IdProc passes a fallback value. Every other getter casts whatever GetValue
 * returns to the property type.
 */
using Microsoft.Win32;

using ValroVex.Data;
using ValroVex.OS;

namespace ValroVex.EDM
{
    sealed class SysProcedureRecord : EDMRecord<SysProcedure, SysProcedureRecord>
    {
        /// <summary>
        /// These constants are the column names the properties pass to GetValue and SetValue.
        /// Renaming one changes which column its property reads and writes.
        /// </summary>
        public const string _ID_Proc_       = "ID_Proc";
        public const string _Procedura_     = "Procedura";
        public const string _Cartella_      = "Cartella";
        public const string _PrefissoFile_  = "PrefissoFile";
        public const string _ScheduleTask_  = "ScheduleTask";
        public const string _FileExport_    = "FileExport";
        public const string _FileName_      = "FileName";
        public const string _CampiExport_   = "CampiExport";
        public const string _IDFilter_      = "IDFilter";
        public const string _ForceNumRic_   = "ForceNumRic";

        /// <summary>
        /// IdProc has no setter, so this class can read the id but never assign it.
        /// </summary>
        public int IdProc
        {
            // Falls back to -1 when the column has no value, so a new row reads as -1 instead of
            // 0; the other getters convert and give the type default on a null column.
            get { return GetValue(_ID_Proc_, -1); }
        }
        public string Procedura         { get { return (string)GetValue(_Procedura_);        } set { SetValue(_Procedura_, value);       } }
        public PathItem Cartella        { get { return (PathItem)GetValue(_Cartella_);       } set { SetValue(_Cartella_, value);        } }
        public string PrefissoFile      { get { return (string)GetValue(_PrefissoFile_);     } set { SetValue(_PrefissoFile_, value);    } }
        public bool ScheduleTask        { get { return (bool)GetValue(_ScheduleTask_);       } set { SetValue(_ScheduleTask_, value);    } }
        public bool FileExport          { get { return (bool)GetValue(_FileExport_);         } set { SetValue(_FileExport_, value);      } }
        /// <summary>
        /// FileName is read and written as an int, not as text.
        /// </summary>
        public int FileName             { get { return (int)GetValue(_FileName_);            } set { SetValue(_FileName_, value);        } }
        public string CampiExport       { get { return (string)GetValue(_CampiExport_);      } set { SetValue(_CampiExport_, value);     } }
        public int IdFilter             { get { return (int)GetValue(_IDFilter_);            } set { SetValue(_IDFilter_, value);        } }
        public bool ForceNumRic         { get { return (bool)GetValue(_ForceNumRic_);        } set { SetValue(_ForceNumRic_, value);     } }
    }
}
