/*
 * Wraps an unmanaged pointer that is either owned, meaning allocated with AllocHGlobal and
 * released with FreeHGlobal, or borrowed and never released. Init and Alloc release any owned
 * block before taking a new one. Dispose and the finalizer free an owned block, and Detach hands
 * the pointer to the caller without freeing it.
 */
using System;
using System.Runtime.InteropServices;

namespace ValroVex.Native
{
	// void* buffer (owned HGlobal or borrowed)
	class CBuffer : IDisposable
	{
		private bool m_disposed;

		// Member variables
		protected bool	m_freeable;
		protected unsafe void*	m_pbuff=null;

		// construction/destruction
		public unsafe CBuffer()
		{
		}
		~CBuffer()
		{
			this.Dispose(false);
		}
		/// <summary>
		/// Passing freeable as true transfers ownership, so the pointer must come from
		/// AllocHGlobal.
		/// </summary>
		public unsafe CBuffer(void* pbuff, bool freeable)
		{
			Init(pbuff, freeable);
		}
		public unsafe CBuffer(IntPtr pbuff, bool freeable)
		{
			Init(pbuff, freeable);
		}
		public unsafe CBuffer(int size)
		{
			Alloc(size);
		}

		// static utility
		public static int SizeOf(object obj)
		{
			return Marshal.SizeOf(obj);
		}
		public static int SizeOf(Type type)
		{
			return Marshal.SizeOf(type);
		}
		public static void Free(IntPtr pbuff)
		{
			if (pbuff!=IntPtr.Zero)
				Marshal.FreeHGlobal(pbuff);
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

		// check to set the pointer
		public unsafe bool IsSet
		{
			get
			{
				return m_pbuff!=null;
			}
		}

		// release the buffer
		public unsafe void Free()
		{
			if (!IsSet)
				return;

			// if necessary, release the allocated memory
			if (m_freeable)
				Free((IntPtr)this);
			m_pbuff=null;
		}

		// initialize the member variables
		public unsafe CBuffer Init(void* pbuff, bool freeable)
		{
			// After disposal, Init and Alloc leave the instance untouched.
			if (m_disposed)
				return this;

			this.Free();
			m_pbuff=pbuff;
			m_freeable=freeable;
			return this;
		}
		public unsafe CBuffer Init(IntPtr pbuff, bool freeable)
		{
			return this.Init(pbuff.ToPointer(), freeable);
		}

		// allocate memory
		public unsafe CBuffer Alloc(int size)
		{
			if (m_disposed)
				return this;

			try
			{
				this.Free();
				IntPtr	ptr=Marshal.AllocHGlobal(size);
				return this.Init(ptr.ToPointer(), true);
			}
			catch (Exception err)
			{
				// The previous block was already freed, so a failed allocation leaves the instance
				// empty.
				Fault.Catch(err);
				return this;
			}
		}

		// return pbuff pointer
		public unsafe void* ToPointer()
		{
			return m_pbuff;
		}
		public unsafe IntPtr ToIntPtr()
		{
			return new IntPtr(m_pbuff);
		}

		// return the buffer detaching the instance
		public unsafe IntPtr Detach()
		{
			// Clearing the pointer makes later Free and Dispose calls no-ops, so the caller now
			// owns the memory.
			IntPtr	ptr=(IntPtr)this;
			m_pbuff=null;
			return ptr;
		}

		// implicit conversions
		public static unsafe implicit operator void*(CBuffer pbuff)
		{
			return pbuff==null?null:pbuff.m_pbuff;
		}
		public static implicit operator IntPtr(CBuffer pbuff)
		{
			return pbuff==null?IntPtr.Zero:pbuff.ToIntPtr();
		}
	}
}
