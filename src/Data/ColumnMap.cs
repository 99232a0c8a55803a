namespace ValroVex.Data {
	/// <summary>Represents a key/value named collection of <see cref="ColumnMapItem"/> with case-insensitive comparison.</summary>
	public sealed class ColumnMap: NamedCollection<ColumnMapItem> {
		/// <inheritdoc cref="Add(ColumnMapItem)"/>
		public ColumnMapItem Add(string name) {
			// The item is added before Source is set, so key validation runs first and may set
			// Source from the name.
			var i = new ColumnMapItem(name);
			Add(i);
			return i;
		}
		/// <inheritdoc cref="Add(ColumnMapItem)"/>
		public ColumnMapItem Add(string name, string source) {
			var i = Add(name);
			// The explicit source replaces whatever key validation derived.
			i.Source = source;
			return i;
		}
	}
}
