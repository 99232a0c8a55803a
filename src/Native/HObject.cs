using System;
using System.Runtime.InteropServices;

namespace ValroVex.Native
{
	// Natively handled objects
	class HObject : IDisposable
	{
		/// <summary>
		/// Once set, Init calls are ignored and Free is not repeated.
		/// </summary>
		private bool m_disposed;

		// member variables
		protected GCHandle	m_handle;
		/// <summary>
		/// True only when this instance allocated the handle and so must free it.
		/// </summary>
		protected bool		m_freeable;

		// construction
		public HObject()
		{
		}
		public HObject(IntPtr ptr)
		{
			Init(ptr);
		}
		public HObject(object obj)
		{
			Init(obj);
		}
		~HObject()
		{
			this.Dispose(false);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (m_disposed)
				return;
			this.Free();
			m_disposed=true;
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		// check to set the handle
		public bool IsSet
		{
			get
			{
				return GCHandle.ToIntPtr(m_handle)!=IntPtr.Zero;
			}
		}

		// release the handle
		public void Free()
		{
			if (!IsSet)
				return;

			// if necessary, release the allocated memory
			if (m_freeable)
			{
				try
				{
					// Errors from freeing are swallowed, and the handle is reset either way.
					m_handle.Free();
				}
				catch {}
			}
			// A default GCHandle makes IsSet false.
			m_handle=new GCHandle();
		}

		// handles are managed explicitly
		public HObject Init(IntPtr ptr)
		{
			if (m_disposed)
				return this;

			try
			{
				this.Free();
				// This wraps a handle owned elsewhere, and it is not freed here.
				m_handle=GCHandle.FromIntPtr(ptr);
				m_freeable=false;
			}
			catch (Exception err)
			{
				Fault.Catch(err);
			}
			return this;
		}

		// handles are allocated by the object
		public HObject Init(object obj)
		{
			if (m_disposed)
				return this;

			try
			{
				this.Free();
				m_handle=GCHandle.Alloc(obj);
				m_freeable=true;
			}
			catch (Exception err)
			{
				Fault.Catch(err);
			}
			return this;
		}

		// return the handle
		public IntPtr ToIntPtr()
		{
			try
			{
				return GCHandle.ToIntPtr(m_handle);
			}
			catch (Exception err)
			{
				Fault.Catch(err);
				return IntPtr.Zero;
			}
		}
		public object ToObject()
		{
			try
			{
				return m_handle.Target;
			}
			catch (Exception err)
			{
				Fault.Catch(err);
				return null;
			}
		}

		// return the handle detaching it and making the instance empty
		public IntPtr Detach()
		{
			// Ownership passes to the caller, and clearing the handle keeps Free from releasing
			// it.
			IntPtr	ptr=(IntPtr)this;
			m_handle=new GCHandle();
			return ptr;
		}

		// implicit conversions
		public static implicit operator HObject(IntPtr ptr)
		{
			return new HObject(ptr);
		}
		public static implicit operator IntPtr(HObject handle)
		{
			return handle==null?IntPtr.Zero:handle.ToIntPtr();
		}
	}
}
