/*
 * Exposes the GDI DeleteObject function to managed code through P/Invoke.
 */
using System;
using System.Runtime.InteropServices;
using ValroVex.DigiDoc;

namespace ValroVex.DigiDoc
{
	class Gdi32
	{
		[DllImport("gdi32.dll")]
		internal static extern IntPtr DeleteObject(IntPtr hDc);
	}
}
