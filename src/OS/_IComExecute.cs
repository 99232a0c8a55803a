/*
 * COM-visible contract made of settable options, read-only Output and Error text, and a
 * Start(path, pars) method that returns an int.
 */
using System;
using System.Runtime.InteropServices;

namespace ValroVex.OS
{
    /// <summary>
    /// IUnknown-only, so member order fixes the vtable slots that COM callers bind to.
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface _IComExecute
    {
        string WorkingPath { get; set; }
        DataStore Environment { get; set; }
        ExecuteShow ShowMode { get; set; }
        string Verb { get; set; }
        ExecuteCapture CaptureOutput { get; set; }
        bool UseShell { get; set; }
        bool WaitProcess { get; set; }

        string Output { get; }
        string Error { get; }

        int Start(string path, string[] pars);
    }
}
