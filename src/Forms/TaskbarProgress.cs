using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ValroVex.Forms
{
///////////////////////////////////////////////////////////////////////////////////////////////////
#region TaskbarProgress

/// <summary>Gestisce l'indicatore di progressione nella barra delle applicazioni.</summary>
/// <remarks>Win7 and later: IMPLEMENTED<br/>WinXP: NO INDICATION (?)</remarks>
internal sealed partial class TaskbarProgress
{
  /// <summary>
  /// Null until the first check, then fixed for the life of the process.
  /// </summary>
  private static bool?           s_isSupported = null;
  private static ITaskbarList3 s_tbl;

  /// <summary>
  /// The interface GUID and the order of these members must match the shell's COM vtable;
  /// reordering or removing entries calls the wrong slot.
  /// </summary>
  [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf")]
  private interface ITaskbarList3
  {
    [PreserveSig] void HrInit();
    [PreserveSig] void AddTab(IntPtr hwnd);
    [PreserveSig] void DeleteTab(IntPtr hwnd);
    [PreserveSig] void ActivateTab(IntPtr hwnd);
    [PreserveSig] void SetActiveAlt(IntPtr hwnd);
    [PreserveSig] void MarkFullscreenWindow(IntPtr hwnd, [MarshalAs(UnmanagedType.Bool)] bool fFullscreen);
    [PreserveSig] void SetProgressValue(IntPtr hwnd, ulong ullCompleted, ulong ullTotal);
    [PreserveSig] void SetProgressState(IntPtr hwnd, TaskbarProgressState state);
  }

  private readonly IntPtr            m_hwnd;
  private          TaskbarProgressState m_state;
  private          int              m_percent;

  public TaskbarProgress(Form parent)
  {
    // -1 means no position sent yet, so the first valid percent always differs and is pushed to
    // the taskbar.
    m_percent = -1;
    m_hwnd    = parent != null ? parent.Handle : IntPtr.Zero;
  }

  /// <summary>
  /// Windows 6.1 or later is required; on earlier or other systems Update records nothing and
  /// makes no COM call.
  /// </summary>
  private bool IsSupported => (s_isSupported ??=
                               (Environment.OSVersion.Platform == PlatformID.Win32NT &&
                                Environment.OSVersion.Version >= new Version(6, 1)));

  /// <summary>
  /// One COM instance is created on first use and shared by every TaskbarProgress; the shell
  /// requires HrInit before any other call.
  /// </summary>
  private ITaskbarList3 TBL
  {
    get
    {
      if (s_tbl == null)
      {
        ITaskbarList3 _TBL = (ITaskbarList3)new TaskbarInstance();
        _TBL.HrInit();
        s_tbl = _TBL;
      }
      return s_tbl;
    }
  }

  public void Update(TaskbarProgressState state, int percent = -1)
  {
    bool _State = (state != m_state);
    // Indeterminate and None carry no position, so no value is sent for them.
    bool _Pos   = (state != TaskbarProgressState.Indeterminate &&
                   state != TaskbarProgressState.None);
    if (_Pos && percent >= 0)
    {
      if (percent > 100)
      {
        // Values above 100 are clamped, since the value is always sent with a total of 100; for
        // example 130 becomes 100/100.
        percent = 100;
      }
      _Pos = (percent != m_percent);
    }
    else
    {
      // A negative percent sends no position.
      percent = -1;
      _Pos    = false;
    }
    // Nothing is sent without a window handle; the state is then left unchanged, so a later call
    // tries again.
    if ((_State || _Pos) && (IsSupported && !m_hwnd.Equals(IntPtr.Zero)))
    {
      try
      {
        if (_State)
        {
          TBL.SetProgressState(m_hwnd, state);
        }
        if (_Pos)
        {
          TBL.SetProgressValue(m_hwnd, (ulong)percent, 100);
        }
        // Saved only after both calls succeed, so a failed call is retried on the next Update.
        m_state   = state;
        m_percent = percent;
      }
      catch (Exception _X) { Fault.CatchAndDebug(_X); }
    }
  }

  /// <summary>
  /// Keeps the current state and changes only the position.
  /// </summary>
  public void Update(int percent) => Update(m_state, percent);
}

#endregion
////////////////////////////////////////////////////////////////////////////////////////////////
}
