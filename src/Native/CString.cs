/*
 * Keeps null-terminated UTF-16 strings in owned HGlobal memory made by StringToHGlobalUni, or
 * wraps an existing char pointer. Reading back goes through Marshal.PtrToStringUni.
 */
using System;
using System.Runtime.InteropServices;

namespace ValroVex.Native
{
	// char* string
	class CString : CBuffer
	{
		// construction/destruction
		public CString()
		{
		}
		public unsafe CString(char* pstr, bool freeable)
			: base(pstr, freeable)
		{
		}
		public CString(IntPtr pstr, bool freeable)
			: base(pstr, freeable)
		{
		}
		public CString(string str, int len=0)
		{
			Init(str, len);
		}
		public CString(int len)
		{
			Init(len);
		}

		// initialize with a string and (zero padding) length
		public unsafe CString Init(string str, int len=0)
		{
			char*	pstr=null;
			if (str!=null)
			{
				try
				{
					// When len is positive, the text is padded with '\0' up to len characters.
					pstr=(char*)Marshal.StringToHGlobalUni(len>0?str.PadRight(len, '\0'):str).ToPointer();
				}
				catch (Exception err)
				{
					Fault.Catch(err);
				}
			}
			// A null string or a failed copy passes a null pointer, which still frees any earlier
			// block.
			return (CString)base.Init(pstr, true);
		}

		// initialize with a length
		public CString Init(int len)
		{
			string	str=null;
			if (len>=0)
			{
				try
				{
					str=new string('\0', len);
				}
				catch (Exception err)
				{
					Fault.Catch(err);
				}
			}
			// A negative len leaves the buffer empty.
			return this.Init(str, 0);
		}

		// return the string
		public override string ToString()
		{
			string	str=Marshal.PtrToStringUni(this);
			return str==null?null:str.TrimEnd('\0');
		}
		public string[] ToArray(int size)
		{
			// Reads exactly size characters, keeps the text before a double null and splits it on
			// single nulls, so "a\0b\0\0" gives a and b.
			string[]	parts=Marshal.PtrToStringUni(this, size).Split(new string[]{"\0\0"}, StringSplitOptions.RemoveEmptyEntries);
			return (parts.Length!=0?parts[0]:"").Split('\0');
		}

		// implicit conversions
		public unsafe static implicit operator CString(string str)
		{
			// Each conversion allocates an owned copy that must be disposed.
			return new CString(str);
		}
		public static implicit operator string(CString pstr)
		{
			return pstr==null?null:pstr.ToString();
		}
		public static unsafe implicit operator char*(CString pstr)
		{
			return pstr==null?null:(char*)pstr.m_pbuff;
		}
	}
}
