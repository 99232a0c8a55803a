/*
 * Growable list of Any values exposed to COM through _IComList, where items pass as object and are
 * wrapped with ToAny on the way in. Reads at an invalid index return Any.Null, writes and removals
 * there are ignored, and Insert clamps its index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ValroVex.Data;

namespace ValroVex.Interop
{
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(_IComList))]
	public sealed class ComList : _IComList, IEnumerable<Any>
	{
		private readonly List<Any> m_values;

		public ComList(IEnumerable<Any> values)
		{
			// Copies the input, so later changes to the source do not reach the list; null gives
			// an empty list.
			m_values = (values == null ? new List<Any>() : new List<Any>(values));
		}

		public ComList() : this(null)
		{ }

		[ComVisible(false)]
		public IEnumerator<Any> GetEnumerator()
		{
			return m_values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_values.GetEnumerator();
		}

		public int Count
		{
			get { return m_values.Count; }
		}

		[ComVisible(false)]
		public Any this[int index]
		{
			get {
				// Returns Any.Null for an invalid index; the setter ignores it.
				if (!m_values.IsValidIndex(index)) { return Any.Null; }
				return m_values[index];
			}
			set {
				if (m_values.IsValidIndex(index)) { m_values[index] = value; }
			}
		}

		object _IComList.this[int index]
		{
			get { return this[index].Value; }
			set { this[index] = value.ToAny(); }
		}

		public void Add(object value)
		{
			m_values.Add(value.ToAny());
		}

		public void Insert(int index, object value)
		{
			// Limits the index to 0..Count through Any.InRange, so -3 inserts at the front and an
			// index past the end appends.
			m_values.Insert(Any.InRange(index, 0, m_values.Count), value.ToAny());
		}

		public void Remove(int index)
		{
			if (m_values.IsValidIndex(index)) { m_values.RemoveAt(index); }
		}

		public void Clear()
		{
			m_values.Clear();
		}
	}
}
