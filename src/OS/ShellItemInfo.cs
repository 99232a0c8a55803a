namespace ValroVex.OS
{
	/// <summary>
	/// Indica le informazioni di un elemento della shell.
	/// </summary>
	internal sealed class ShellItemInfo
	{

		/// <summary>
		/// Inizializza un nuovo oggetto ai valori predefiniti.
		/// </summary>
		public ShellItemInfo()
		{
			
			// Text fields start null, so a missing value can be told apart from an empty one.
			DisplayName		= null;
			TypeName		= null;
			// The enumerations start at their generic values, not at whatever their zero value
			// happens to be.
			DescID			= ShellItemDescID.FSOther;
			DescIDName		= null;
			NetType			= ShellItemNetType.Any;
			NetDisplayType	= ShellItemNetDisplayType.Generic;
			NetRemoteName	= null;
			NetComment		= null;
			NetProvider		= null;
			
		}


		/// <summary>
		/// Ottiene il nome di visualizzazione dell'elemento.
		/// </summary>
		public string DisplayName
		{
			get; set;
		}


		/// <summary>
		/// Ottiene la descrizione del tipo dell'elemento.
		/// </summary>
		public string TypeName
		{
			get; set;
		}


		/// <summary>
		/// Ottiene il tipo dell'elemento.
		/// </summary>
		public ShellItemDescID DescID
		{
			get; set;
		}


		/// <summary>
		/// Ottiene il nome del tipo dell'elemento.
		/// </summary>
		public string DescIDName
		{
			get; set;
		}


		/// <summary>
		/// Ottiene i tipi di appartenenza alla risorsa in rete dell'elemento.
		/// </summary>
		public ShellItemNetType NetType
		{
			get; set;
		}


		/// <summary>
		/// Ottiene la categoria dell'elemento.
		/// </summary>
		public ShellItemNetDisplayType NetDisplayType
		{
			get; set;
		}


		/// <summary>
		/// Ottiene il percorso in rete dell'elemento.
		/// </summary>
		public string NetRemoteName
		{
			get; set;
		}


		/// <summary>
		/// Ottiene i commenti in rete dell'elemento.
		/// </summary>
		public string NetComment
		{
			get; set;
		}


		/// <summary>
		/// Ottiene il fornitore dell'elemento.
		/// </summary>
		public string NetProvider
		{
			get; set;
		}

	}


}
