namespace ValroVex
{
	/// <summary>
	/// Elemento identificato da un nome
	/// </summary>
	public abstract class NamedItem : KeyedItem<string>
	{
		/// <summary>
		/// Costruttore
		/// </summary>
		/// <param name="name">Nome</param>
		protected NamedItem( string name = "" ) : base( name )
		{
		}

		/// <summary>
		/// Confronta la chiave ignorando il case
		/// </summary>
		/// <param name="other">Chiave da confrontare</param>
		public override bool KeyEquals( string other )
		{
			// Names match case-insensitively, so "Dark" and "dark" are the same key.
			return ItemKey.EqualsNoCase( other );
		}

		/// <summary>
		/// Normalizza la chiave prima della validazione
		/// </summary>
		/// <param name="key">Chiave</param>
		protected override bool OnValidateKey( ref string key )
		{
			// Null or blank keys become "" and other keys are trimmed before the base validation
			// sees them.
			key = key.ValidTrimmedString( "" );
			return base.OnValidateKey( ref key );
		}

		/// <summary>
		/// Nome
		/// </summary>
		public string Name
		{
			get { return ItemKey; }
			set { ItemKey = value; }
		}
	}
}
