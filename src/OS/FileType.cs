using ValroVex;
using System;

namespace ValroVex.OS
{
	/// <summary>
	/// Fornisce una descrizione delle regole di filtro dei nomi di file relativi a un tipo di file.
	/// </summary>
	internal struct FileType: IComparable<FileType>, IComparable, IEquatable<FileType>
	{

		/// <summary>
		/// Indica uno stato non valido del tipo.
		/// </summary>
		public static readonly FileType Empty = new FileType();

		/// <summary>
		/// Inizializza l'istanza.
		/// </summary>
		/// <param name="description">Testo descrittivo del tipo del file.</param>
		/// <param name="extensions">Estansioni del tipo separate da virgola.</param>
		/// <param name="kinds">Indicatori delle caratteristiche del tipo.</param>
		/// <param name="mime">MIME corrispondente al tipo di file.</param>
		public FileType(string description, string extensions = null, FileTypeKinds kinds = FileTypeKinds.Other, string mime = null)
		{
			// Missing or blank extensions become "unknown", and the list is always lower case.
			Extensions  = extensions.ValidTrimmedString("unknown").ToLower();
			// Without a description the text is built from the extensions, for example "bmp,dib"
			// gives "File BMP,DIB".
			Description = description.ValidTrimmedString(null) ?? "File " + Extensions.ToUpper();
			Kinds       = kinds;
			// Types with no MIME fall back to the generic binary type.
			MIME        = mime.ValidTrimmedString("application/octet-stream");
		}


		/// <summary>
		/// Ottiene il testo descrittivo del tipo del file.
		/// </summary>
		public string Description { get; }

		/// <summary>
		/// Ottiene l'elenco delle estansioni del tipo separate da virgole.
		/// </summary>
		public string Extensions { get; }

		/// <summary>
		/// Ottiene un valore che indica le caratteristiche del tipo.
		/// </summary>
		public FileTypeKinds Kinds { get; }

		/// <summary>
		/// Ottiene il MIME corrispondente al tipo di file.
		/// </summary>
		public string MIME { get; }


		/// <summary>
		/// Ottiene il codice hash relativo al tipo.
		/// </summary>
		/// <returns>Un valore intero che rappresenta il codice hash.</returns>
		public override int GetHashCode()
		{
			// Only the description feeds the hash; types equal by CompareTo have equal
			// descriptions ignoring case, so the hash stays consistent with Equals.
			return (Description ?? string.Empty).ToUpper().GetHashCode();
		}

		/// <summary>
		/// Confronta due tipi, verificandone l'uguaglianza logica.
		/// </summary>
		/// <param name="other">Un altro valore da confrontare con quello corrente.</param>
		public int CompareTo(FileType other)
		{
			// Order is by description first and then by the extension list, both ignoring case.
			int result = Description.CompareNoCaseTo(other.Description);
			if(result != 0) return result;
			return Extensions.CompareNoCaseTo(other.Extensions);
		}

		/// <summary>
		/// Confronta l'istanza corrente con un altro oggetto e restituisce un
		/// valore relativo all'ordinamento.
		/// </summary>
		/// <param name="obj">Un altro valore da confrontare con quello corrente.</param>
		/// <returns>Zero se il valore specificato è uguale a quello corrente;
		/// un valore diverso da zero se non lo è.</returns>
		public int CompareTo(object obj)
		{
			return Any.TypedCompare(this, obj);
		}

		/// <summary>
		/// Confronta l'istanza corrente con un altro oggetto tipizzato e restituisce un
		/// valore binario relativo all'uguaglianza.
		/// </summary>
		/// <param name="other">Un altro valore da confrontare con quello corrente.</param>
		/// <returns><see langword="true"/>se il valore specificato è uguale a quello corrente;
		/// <see langword="false"/> se non lo è.</returns>
		public bool Equals(FileType other)
		{
			return CompareTo(other) == 0;
		}

		/// <summary>
		/// Confronta l'istanza corrente con un altro oggetto e restituisce un
		/// valore binario relativo all'uguaglianza.
		/// </summary>
		/// <param name="obj">Un altro valore da confrontare con quello corrente.</param>
		/// <returns><see langword="true"/>se il valore specificato è uguale a quello corrente;
		/// <see langword="false"/> se non lo è.</returns>
		public override bool Equals(object obj)
		{
			// Equality is defined through the ordering, so two types are equal when both
			// description and extensions match ignoring case.
			return CompareTo(obj) == 0;
		}

		/// <summary>
		/// Indica che due tipi di file sono equivalenti.
		/// </summary>
		/// <param name="typex">Primo valore da confrontare.</param>
		/// <param name="typey">Secondo valore da confrontare.</param>
		/// <returns><see langword="true"/> se il primo parametro è uguale al
		/// secondo; <see langword="false"/> se non lo è.</returns>
		public static bool operator ==(FileType typex, FileType typey)
		{
			return Any.Compare(typex, typey, AnyNumericCompare.ByValue) == 0;
		}

		/// <summary>
		/// Indica che due tipi di file non sono equivalenti.
		/// </summary>
		/// <param name="typex">Primo valore da confrontare.</param>
		/// <param name="typey">Secondo valore da confrontare.</param>
		/// <returns><see langword="true"/> se il primo parametro è diverso dal
		/// secondo; <see langword="false"/> se non lo è.</returns>
		public static bool operator !=(FileType typex, FileType typey)
		{
			return Any.Compare(typex, typey, AnyNumericCompare.ByValue) != 0;
		}

		/// <summary>
		/// Indica che un tipo di file è maggiore di un altro.
		/// </summary>
		/// <param name="typex">Primo valore da confrontare.</param>
		/// <param name="typey">Secondo valore da confrontare.</param>
		/// <returns><see langword="true"/> se il primo parametro è maggiore del
		/// secondo; <see langword="false"/> se non lo è.</returns>
		public static bool operator >(FileType typex, FileType typey)
		{
			return Any.Compare(typex, typey, AnyNumericCompare.ByValue) > 0;
		}

		/// <summary>
		/// Indica che un tipo di file è minore di un altro. 
		/// </summary>
		/// <param name="typex">Primo valore da confrontare.</param>
		/// <param name="typey">Secondo valore da confrontare.</param>
		/// <returns><see langword="true"/> se il primo parametro è minore del
		/// secondo; <see langword="false"/> se non lo è.</returns>
		public static bool operator <(FileType typex, FileType typey)
		{
			return Any.Compare(typex, typey, AnyNumericCompare.ByValue) < 0;
		}


		/// <summary>
		/// Verifica la corrispondenza di una estenzione al tipo.
		/// </summary>
		/// <param name="extension">Estenzione da verificare.</param>
		/// <returns><see langword="true"/> se l'estensione corrisponde al tipo;
		/// <see langword="false"/> se è diversa o non valida.</returns>
		public bool CheckExtension(string extension)
		{

			extension = extension.ValidTrimmedString(null);
			// Null or blank input never matches.
			if(Extensions == null || extension == null) return false;

			// Entries are compared after trimming, so "jpg, jpeg" matches "jpeg".
			foreach(string x in Extensions.Split(','))
				if(x.Trim().EqualsNoCase(extension))
					return true;

			return false;

		}


		/// <summary>
		/// Restituisce i pattern di filtro del tipo per API di sistema.
		/// </summary>
		public string Patterns
		{
			get
			{
				ParamCollection pcol = new ParamCollection(';');
				
				// Blank entries are skipped, so "txt,,log" gives "*.txt;*.log".
				if(Extensions != null) foreach(string x in Extensions.ToLower().Split(','))
				{
					string y = x.ValidTrimmedString(null);
					if(y != null) pcol.Add("*." + y);
				}

				// With no usable extension the filter accepts every file.
				return pcol.Count > 0 ? pcol.ToString() : "*.*";

			}

		}

		internal string GetBoxFilter()
		{
			string s = Description ?? "Tipo non specificato";
			// Produces one dialog filter pair ending with a separator, for example "Text
			// (*.txt)|*.txt|"; callers can concatenate several.
			return s + " (" + Patterns + ")|" + Patterns + "|";
		}


	}


}
