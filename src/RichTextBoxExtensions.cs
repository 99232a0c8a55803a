/*
 * Appends a small HTML-like markup string to a RichTextBox: text runs are appended as they are,
 * and the tags <B>, <I> and <BR> are matched without regard to case, with a leading / marking a
 * closing tag. A local helper rebuilds the selection font from the bold and italic flags after
 * each tag it handles, caching one Font per style for the call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ValroVex
{
	internal static class RichTextBoxExtensions
	{
		public static bool AppendHtmlText(this RichTextBox rtf, string html, HorizontalAlignment alignment = HorizontalAlignment.Left)
		{
			// A null box returns false; a null html only sets the alignment and returns true.
			if (rtf == null)
			{
				return false;
			}
			Dictionary<FontStyle, Font> fonts = new Dictionary<FontStyle, Font>();
			bool bold = false;
			bool italic = false;
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					rtf.SelectionAlignment = alignment;
					if (html == null)
					{
						return true;
					}
					StringParser stringParser = new StringParser(html);
					stringParser.Delimiters.AddBlock("<", ">");
					stringParser.SpacesUsage = ParserSpacesUsage.Preserved;
					_UpdateFont();
					while (stringParser.Next())
					{
						ParserToken current = stringParser.Current;
						if (current.Type != ParserTokenType.Block)
						{
							rtf.AppendText(current.Text);
							continue;
						}
						string text = current.BlockInnerText.Trim().ToUpper();
						if (text.Length == 0)
						{
							// An empty tag such as "<>" or "</>" throws, the catch below reports
							// it to Fault.Catch and the method returns false, but text already
							// appended stays in the box.
							throw _InvalidTag();
						}
						bool closing = text[0] == '/';
						if (closing)
						{
							if (text.Length == 1)
							{
								throw _InvalidTag();
							}
							text = text.Substring(1);
						}
						// Unknown tag names such as "U" fall through without output, and the flags
						// are not counted, so an inner </B> ends bold even inside an outer <B>.
						switch (text)
						{
						case "B":
							bold = !closing;
							_UpdateFont();
							break;
						case "I":
							italic = !closing;
							_UpdateFont();
							break;
						case "BR":
							rtf.AppendText("\n");
							_UpdateFont();
							break;
						}
					}
					return true;
				}
			}
			catch (Exception e)
			{
				Fault.Catch(e);
				return false;
			}
			static Exception _InvalidTag()
			{
				return new FormatException("Tag non valido");
			}
			void _UpdateFont()
			{
				FontStyle fontStyle = FontStyle.Regular;
				if (bold)
				{
					fontStyle |= FontStyle.Bold;
				}
				if (italic)
				{
					fontStyle |= FontStyle.Italic;
				}
				// A style equal to the control's own font style reuses rtf.Font; otherwise the
				// font is looked up in or added to the cache, so Bold|Italic is built once and
				// reused.
				rtf.SelectionFont = ((rtf.Font.Style != fontStyle) ? (fonts.TryGetValue(fontStyle, out var value) ? value : (fonts[fontStyle] = new Font(rtf.Font, fontStyle))) : rtf.Font);
			}
		}
	}
}
