using System;
using System.Diagnostics.CodeAnalysis;

namespace ValroVex
{
	/// <summary>
	/// Token che viene identificato durante il parsing
	/// </summary>
	public sealed class ParserToken
	{
		/// <summary>
		/// Costruttore
		/// </summary>
		/// <param name="position">Posizione del token</param>
		/// <param name="type">Tipo del token</param>
		/// <param name="text">Testo del token</param>
		/// <param name="delimiter">Delimitatore utilizzato</param>
		public ParserToken( int position, ParserTokenType type, string text, ParserDelimiter delimiter = null )
		{
			Position = position;
			Type = type;
			// Null text is stored as "", so Text and BlockInnerText never return null.
			Text = text.ValidString( "" );
			Delimiter = delimiter;
		}

		/// <summary>
		/// Costruttore
		/// </summary>
		public ParserToken( ) : this( 0, ParserTokenType.Undefined, null, null )
		{
		}

		/// <summary>
		/// Posizione del token
		/// </summary>
		public int Position { get; private set; }

		/// <summary>
		/// Tipo del token
		/// </summary>
		public ParserTokenType Type { get; private set; }

		/// <summary>
		/// Testo del token
		/// </summary>
		public string Text { get; private set; }

		/// <summary>
		/// Delimitatore
		/// </summary>
		public ParserDelimiter Delimiter { get; private set; }

		/// <summary>
		/// Stringa associata
		/// </summary>
		public override string ToString() { return Text; }

		/// <summary>
		/// Ottiene il testo del blocco senza i delimitatori
		/// </summary>
		public string BlockInnerText
		{
			get
			{
				var text = Text;
				if(Type != ParserTokenType.Block || Delimiter == null) return text;
				var openText = Delimiter.Text;
				var closeText = Delimiter.EndText;
				var oLength = openText.Length;
				var len = text.Length - oLength;
				// The closer is removed only if present, so an unterminated block loses just its
				// opener.
				if(text.EndsWith( closeText )) len -= closeText.Length;
				// A token no longer than its delimiters, such as just the opener, gives "".
				if(len > 0)
				{
					text = text.Substring( oLength, len );
					// Doubled mono-tag delimiters collapse to one: with delimiter " the token
					// "a""b" has length 6, len = 6 - 1 - 1 = 4, Substring gives a""b, and the
					// result is a"b.
					if(Delimiter.MonoTag) text = text.Replace( openText + openText, openText );
				}
				else
				{
					text = "";
				}
				return text;
			}
		}
	}
}
