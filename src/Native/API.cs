using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ValroVex.Native
{
    /// <summary>
    /// Win32 helpers shared by the native declarations of the project.
    /// </summary>
    internal static class API
    {
        /// <summary>
        /// Win32 error codes (DWORD), as returned by the functions that give the error as result
        /// (WNetGetUniversalName) or by GetLastError.
        /// </summary>
        public enum ERROR : uint
        {
            SUCCESS = 0,
            INVALID_FUNCTION = 1,
            FILE_NOT_FOUND = 2,
            PATH_NOT_FOUND = 3,
            ACCESS_DENIED = 5,
            INVALID_HANDLE = 6,
            NOT_ENOUGH_MEMORY = 8,
            NOT_SUPPORTED = 50,
            BAD_NETPATH = 53,
            INVALID_PARAMETER = 87,
            INSUFFICIENT_BUFFER = 122,
            MORE_DATA = 234,
            BAD_DEVICE = 1200,
            CONNECTION_UNAVAIL = 1201,
            NO_NET_OR_BAD_PATH = 1203,
            EXTENDED_ERROR = 1208,
            NO_NETWORK = 1222,
            LOGON_FAILURE = 1326,
            NOT_CONNECTED = 2250,
        }

        /// <summary>
        /// Chiude un handle di sistema
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Genera una <see cref="Win32Exception"/> con l'ultimo errore Win32 del thread corrente
        /// </summary>
        public static void ThrowLastWin32()
        {
            // Read first: any later call could overwrite the thread's last error.
            throw new Win32Exception(Marshal.GetLastWin32Error());
        }
    }
}
