/*
 * Declares two COM-visible, IUnknown-based interfaces with the same shape: helpers that return
 * default file names and paths, a settable FilePath, Clear, a Root section, and Load and Save
 * calls that return bool, where LoadFrom and SaveTo take an explicit path.
 */
using System.Runtime.InteropServices;
using System.Windows;

namespace ValroVex.OS
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface _IComConfigIni
    {
        string DefaultFileName(string assembly = null);

        string DefaultSharedFile(string file = null, string assembly = null, string company = null);
        string DefaultUserFile(string file = null, string assembly = null, string company = null);

        string FilePath { get; set; }

        void Clear();

        IComConfigSection Root { get; }

        bool LoadFrom(string path);
        bool Load();
        bool SaveTo(string path);
        bool Save();
    }


    /// <summary>
    /// Differs from _IComConfigIni only in its default-name helpers, which offer a shared and a
    /// user file name in place of one DefaultFileName.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface _IComConfigXml
    {
        string DefaultSharedFileName(string assembly = null);

        string DefaultSharedFile(string file = null, string assembly = null, string company = null);

        string DefaultUserFileName(string assembly = null);

        string DefaultUserFile(string file = null, string assembly = null, string company = null);

        string FilePath { get; set; }

        void Clear();

        IComConfigSection Root { get; }

        bool LoadFrom(string path);
        bool Load();
        bool SaveTo(string path);
        bool Save();
    }


}
