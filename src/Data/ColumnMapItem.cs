using System;

namespace ValroVex.Data {
	/// <summary>Represents a key/value couple that maps a column to its source column.</summary>
	public sealed class ColumnMapItem: NamedItem {
		string m_source = "";
		/// <summary>Initializes a new instance of the <see cref="ColumnMapItem"/> class.</summary>
		/// <param name="name">The name of the column.</param>
		/// <exception cref="ArgumentException">Names cannot be set empty.</exception>
		public ColumnMapItem(string name): base(name) {
		}
		/// <summary>Gets or sets the name of the source column of the item; a <b>null</b> value is stored as the empty string.</summary>
		public string Source {
			get { return m_source; }
			set { m_source = value.ValidTrimmedString(""); }
		}
		/// <inheritdoc cref="NamedItem.OnValidateKey"/>
		protected override bool OnValidateKey(ref string key) {
			string source = null;
			if (key.Length > 0) {
				// A "name:source" key is split, e.g. "Id:CustId" gives key "Id" and source
				// "CustId". Empty parts are removed, so ":x" or "x:" are not split and stay as
				// given.
				var split = key.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
				if (split.Length > 1) {
					key = split[0];
					source = split[1];
				}
			}
			if (!base.OnValidateKey(ref key)) return false;
			// Without an explicit source, the column maps to itself.
			Source = source ?? key;
			return true;
		}
	}
}
