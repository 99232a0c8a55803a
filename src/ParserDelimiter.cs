using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace ValroVex
{
	/// <summary>
	/// Delimitatore del parser
	/// </summary>
	[SuppressMessage( "Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix" ),
	SuppressMessage( "Microsoft.Design", "CA1035:ICollectionImplementationsHaveStronglyTypedMembers" )]
	sealed public class ParserDelimiterCollection : Collection<ParserDelimiter>
	{
		/// <summary>
		/// Imposta il valore specificato
		/// </summary>
		/// <param name="text">Delimitatore</param>
		/// <param name="block">Se specificato sarà chiuso da se stesso</param>
		public void Add( string text, bool block = false ) { Add( new ParserDelimiter( text, block ) ); }

		/// <summary>
		/// Imposta il valore specificato
		/// </summary>
		/// <param name="text">Delimitatore</param>
		/// <param name="endText">Se specificato sarà chiuso da esso</param>
		public void AddBlock( string text, string endText = null ) { Add( new ParserDelimiter( text, endText ) ); }
	}

	/// <summary>
	/// Delimitatore del parser
	/// </summary>
	public sealed class ParserDelimiter
	{
		/// <summary>
		/// Costruttore
		/// </summary>
		/// <param name="text">Delimitatore</param>
		/// <param name="block">Se specificato sarà chiuso da se stesso</param>
		public ParserDelimiter( string text, bool block = false ) { Set( text, null, block ); }

		/// <summary>
		/// Costruttore
		/// </summary>
		/// <param name="text">Delimitatore</param>
		/// <param name="endText">Se specificato sarà chiuso da esso</param>
		public ParserDelimiter( string text, string endText ) { Set( text, endText, true ); }

		/// <summary>
		/// Delimitatore
		/// </summary>
		public string Text { get; private set; }

		/// <summary>
		/// Delimitatore di chiusura per i blocchi
		/// </summary>
		public string EndText { get; private set; }

		/// <summary>
		/// Impsota il valore
		/// </summary>
		/// <param name="text">Delimitatore</param>
		/// <param name="endText">Se <paramref name="block"/> è false allora ignora <paramref name="endText"/>, se <paramref name="block"/> è true allora
		/// se <paramref name="endText"/> è null viene impostato con <paramref name="text"/>, viceversa viene utilizzato</param>
		/// <param name="block">True se è un blocco</param>
		private void Set(string text, string endText, bool block)
		{
			// Text is normalised first because EndText depends on it. Without Text, EndText is
			// always null, so an invalid delimiter is never a block.
			Text = text.ValidString( );
			EndText = Text.Is( ) ? endText.ValidString( block ? Text : null ) : null;
		}

		/// <summary>
		/// Ottiene se il delimitatore è specificato
		/// </summary>
		public bool IsValid { get { return Text.Is( ); } }

		/// <summary>
		/// Ottiene se il delimitatore è un blocco
		/// </summary>
		public bool Block { get { return EndText.Is( ); } }

		/// <summary>
		/// Ottiene se il delimitatore viene aperto/chiuso da una
		/// sequenza duplicata di se stesso, indipendentemente dal fatto che sia o meno un blocco
		/// </summary>
		public bool MonoTag { get { return !Block || Object.Equals( Text, EndText ); } }

		/// <summary>
		/// Stringa associata
		/// </summary>
		public override string ToString() { return MonoTag ? Text : (Text + ".." + EndText); }
	}
}
