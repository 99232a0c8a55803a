namespace ValroVex.Interop {
	using System.Runtime.InteropServices;

	/// <summary>
	/// IUnknown COM interface of ComList: the position of each member fixes its vtable slot.
	/// </summary>
	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface _IComList {
		int Count { get; }

		object this[int index] { get; set; }

		void Add(object value);

		void Insert(int index, object value);

		void Remove(int index);

		void Clear();
	}
}
