using System;
using System.IO;

namespace ValroVex
{
	/// <summary>
	/// Costruttore di codice per classe .NET
	/// </summary>
	sealed class ClassBuilder : StreamWriter
	{
		#region fields & properties

		//--- private ---

		int m_t; //tabs depth

		#endregion

		#region create

		//--- private ---

		ClassBuilder(OS.PathItem file) : base(file) { }

		//--- public static ---

		/// <summary>
		/// Crea un'istanza nuova su un determinato file sorgente
		/// </summary>
		/// <param name="file">Percorso del file sorgente</param>
		/// <param name="desc">Descrizione della classe</param>
		/// <param name="author">Nome reale dell'autore</param>
		/// <param name="changeLog">Crea l'intestazione ChangeLog</param>
		/// <returns>Istanza in caso di successo, null in caso di errore</returns>
		public static ClassBuilder Create(OS.PathItem file, string desc, string author, bool changeLog = true)
		{
			// Any failure while creating the file or writing the header is caught, and null is
			// returned.
			try
			{
				using (Fault.ActionThrow())
				{
					// The caller owns the returned writer and must dispose it to flush and close
					// the file.
					ClassBuilder cli = new ClassBuilder(file);

					cli.WriteLine("/*******************************************************************************");
					cli.WriteLine(" * " + desc);
					cli.WriteLine(" * Copyright © Contoso");

					// A null author omits the author line entirely. An empty string still writes "
					// * Autore ".
					if (author != null)
						cli.WriteLine(" * Autore " + author);

					if (changeLog)
					{
						cli.WriteLine(" *");
						cli.WriteLine(" * ChangeLog:");
					}

					cli.WriteLine(" *******************************************************************************/");
					cli.WriteLine();

					return cli;
				}
			}
			catch (Exception xc) { Fault.Catch(xc); return null; }
		}

		/// <summary>
		/// Crea un'istanza nuova su un determinato file sorgente
		/// </summary>
		/// <param name="file">Percorso del file sorgente</param>
		/// <param name="desc">Descrizione della classe</param>
		/// <param name="changeLog">Crea l'intestazione ChangeLog</param>
		/// <returns>Istanza in caso di successo, null in caso di errore</returns>
		public static ClassBuilder Create(OS.PathItem file, string desc, bool changeLog = true)
		{
			return Create(file, desc, null, changeLog);
		}

		#endregion

		#region helpers
		/// <summary>
		/// Restituisce il nome completo di un tipo
		/// </summary>
		/// <param name="type">Tipo da esaminare</param>
		/// <returns>Nome del tipo in caso di successo, stringa vuota in caso di errore o parametro nullo</returns>
		public static string TypeName(Type type)
		{
			// Guid is checked first because Type.GetTypeCode reports Object for it.
			if (type == typeof(Guid))
				return "Guid";

			// An enum yields its underlying type's code, so an int-based enum maps to "int".
			// Nullable types and other structs fall under Object.
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.SByte: return "sbyte";
				case TypeCode.Byte: return "byte";
				case TypeCode.Int16: return "short";
				case TypeCode.UInt16: return "ushort";
				case TypeCode.Int32: return "int";
				case TypeCode.UInt32: return "uint";
				case TypeCode.Int64: return "long";
				case TypeCode.UInt64: return "ulong";
				case TypeCode.Single: return "float";
				case TypeCode.Double: return "double";
				case TypeCode.Decimal: return "decimal";
				case TypeCode.Boolean: return "bool";
				case TypeCode.Char: return "char";
				case TypeCode.String: return "string";
				case TypeCode.DateTime: return "DateTime";
				case TypeCode.Object: return "object";
				// TypeCode.Empty and DBNull map to an empty string.
				default: return "";
			}
		}

		/// <summary>
		/// Formatta un nome nell'equivalente identificativo di classe, valore o enumeratore
		/// </summary>
		/// <param name="name">Nome sorgente</param>
		/// <param name="improve">Migliora il nome nel caso di parole non correttamente separate</param>
		/// <returns>Nome destinazione</returns>
		public static string FormatName(string name, bool improve = false)
		{
			// With improve, underscores become word breaks before title casing and space removal,
			// so separate words each start with a capital.
			if (improve)
				name = name.ToIdentifier().Replace('_', ' ').ToTitleCase(true).RemoveSpaces();

			return name.ToIdentifier();
		}

		/// <summary>
		/// Formatta un testo nell'equivalente rappresentazione di testo
		/// </summary>
		/// <param name="text">Testo sorgente</param>
		/// <returns>Testo destinazione</returns>
		public static string FormatText(string text)
		{
			// Builds a verbatim literal in which only quotes need doubling. For example, say "hi"
			// becomes @"say ""hi""". Backslashes and line breaks stay as they are.
			return "@\"" + text.Replace("\"", "\"\"") + "\"";
		}
		#endregion

		#region insert

		/// <summary>
		/// Inserisce una linea di separazione
		/// </summary>
		public void Separator()
		{
			CodeLine("// *********************************************************************");
		}

		/// <summary>
		/// Inserisce la definizione di un namespace di un'applicazione
		/// </summary>
		/// <param name="project">Applicazione</param>
		public void Namespace(string project)
		{
			// The application name is appended to the fixed ValroVex root namespace.
			WriteLine("namespace ValroVex." + project);
		}

		/// <summary>
		/// Inserisce una linea di codice
		/// </summary>
		/// <param name="line">Contenuto</param>
		public void CodeLine(string line)
		{
			// A multi-line string is split on '\n'. The first line uses the current depth and
			// every later line gets one extra tab, as a continuation indent.
			string[] lines = line.Split('\n');

			void _Wl(int _t, int _line) { WriteLine(new string('\t', _t) + lines[_line]); }

			_Wl(m_t, 0);

			for (int i = 1; i < lines.Length; i++)
				_Wl(m_t + 1, i);
		}

		/// <summary>
		/// Inserisce una parentesi graffa di apertura
		/// </summary>
		public void OpenCurly()
		{
			// The brace is written before the depth increases, so it lines up with the code that
			// opens the block.
			CodeLine("{");
			m_t++;
		}

		/// <summary>
		/// Inserisce una parentesi graffa di chiusura
		/// </summary>
		/// <param name="semicolon">Termina la riga con un punto e virgola</param>
		public void CloseCurly(bool semicolon = false)
		{
			// Depth never goes below zero, so an extra CloseCurly writes its brace at column zero.
			if (m_t > 0)
				m_t--;

			CodeLine(semicolon ? "};" : "}");
		}

		/// <summary>
		/// Inserisce la definizione del cartellino sommario
		/// </summary>
		/// <param name="desc">Descrizione</param>
		public void Summary(string desc)
		{
			CodeLine("/// <summary>" + desc + "</summary>");
		}

		/// <summary>
		/// Inserisce la definizione di un parametro
		/// </summary>
		/// <param name="par">Nome</param>
		/// <param name="desc">Descrizione</param>
		public void Param(string par, string desc)
		{
			CodeLine("/// <param name=\"" + par + "\">" + desc + "</param>");
		}

		/// <summary>
		/// Inserisce la definizione del valore restituito da un metodo
		/// </summary>
		/// <param name="desc">Descrizione</param>
		public void Returns(string desc)
		{
			CodeLine("/// <returns>" + desc + "</returns>");
		}

		/// <summary>
		/// Inserisce la definizione di un commento aggiuntivo
		/// </summary>
		/// <param name="desc">Descrizione</param>
		public void Remarks(string desc)
		{
			CodeLine("/// <remarks>" + desc + "</remarks>");
		}
		/// <summary>
		/// Inserisce la definizione del tipo di eccezioni gestibili tramite la classe Fault
		/// </summary>
		public void Exception()
		{
			CodeLine("/// <exception cref=\"Fault\">Eccezioni gestibili tramite Fault</exception>");
		}
		#endregion
	}
}
