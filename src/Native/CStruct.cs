/*
 * Copies a marshalable struct into an owned HGlobal block sized by Marshal.SizeOf and reads it
 * back with PtrToStructure.
 */
using System;
using System.Runtime.InteropServices;

namespace ValroVex.Native
{
	// struct* buffer
	class CStruct : CBuffer
	{
		// construction
		public CStruct()
		{
		}
		public unsafe CStruct(void* pstr, bool freeable)
			: base(pstr, freeable)
		{
		}
		public CStruct(IntPtr pstr, bool freeable)
			: base(pstr, freeable)
		{
		}
		public CStruct(object str)
		{
			Init(str);
		}

		// initialize with a struct
		public CStruct Init(object str)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					Alloc(SizeOf(str));
					// The block is freshly allocated, so nothing old needs deleting. Failures are
					// passed to Fault.Catch.
					Marshal.StructureToPtr(str, this, false);
				}
			}
			catch (Exception err)
			{
				Fault.Catch(err);
			}
			return this;
		}

		// convert to a struct
		public object ToStruct(Type type)
		{
			return Marshal.PtrToStructure(this, type);
		}
	}
}
