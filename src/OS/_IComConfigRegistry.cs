/*
 * COM-visible IUnknown contract for registry configuration: Init takes a path, with hive and
 * access defaulting to CurrentUser and Updatable, and Root exposes the sections.
 */
using System.Runtime.InteropServices;
using System.Windows;

namespace ValroVex.OS
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface _IComConfigRegistry
    {
        string DefaultPath(string assembly = null, string company = null);

        void Init(string path, ConfigRegistryHive hive = ConfigRegistryHive.CurrentUser, DataAccess access = DataAccess.Updatable);

        IComConfigSection Root { get; }
    }


}
