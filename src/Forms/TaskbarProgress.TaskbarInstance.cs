using System.Runtime.InteropServices;

namespace ValroVex.Forms
{
///////////////////////////////////////////////////////////////////////////////////////////////////
#region TaskbarProgress

internal sealed partial class TaskbarProgress
{
  /// <summary>
  /// The shell's TaskbarList coclass (CLSID_TaskbarList); a new instance is cast to ITaskbarList3.
  /// </summary>
  [ComImport, Guid("56FDF344-FD6D-11d0-958A-006097C9A090"), ClassInterface(ClassInterfaceType.None)]
  private class TaskbarInstance
  {
  }
}

#endregion
///////////////////////////////////////////////////////////////////////////////////////////////////
}
