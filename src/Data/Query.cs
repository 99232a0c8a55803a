/*
 * Base for SQL clause objects that parse command text into their own state and render it back
 * either as SQL or as a descriptive view. Static helpers turn names, literal values, booleans, SQL
 * type names and comparison operators into SQL text and back, with literals quoted by the
 * single-quote delimiter. Parsing goes through a StringParser built by _BeginParse. Subclasses
 * read tokens in OnParse, using _Check to look ahead and _Skip to consume, and they call
 * _IncompleteException when a required part is missing. Parse clears the object first; on any
 * exception it rewinds the parser and clears again, so a failed parse keeps no partial state.
 */
using System;
using System.Linq;
using System.Data;

using DBNull = System.DBNull;
using SqlDbType = System.Data.SqlDbType;

namespace ValroVex.Data
{
	public abstract class Query
	{
		#region Constants / Statics

		/// <summary>
		/// Single quote that wraps string, date and guid literals; inside a string literal it is
		/// escaped by doubling it.
		/// </summary>
		public const char   Delimiter = '\'';

		public const string _SELECT_          = "SELECT";
		public const string _ALL_             = "ALL";
		public const string _DISTINCT_        = "DISTINCT";
		public const string _TOP_             = "TOP";
		public const string _PERCENT_         = "PERCENT";
		public const string _WITH_TIES_       = "WITH TIES";
		public const string _INSERT_          = "INSERT";
		public const string _UPDATE_          = "UPDATE";
		public const string _DELETE_          = "DELETE";
		public const string _FROM_            = "FROM";
		public const string _WHERE_           = "WHERE";
		public const string _GROUP_BY_        = "GROUP BY";
		public const string _HAVING_          = "HAVING";
		public const string _ORDER_BY_        = "ORDER BY";
		public const string _AND_             = "AND";
		public const string _OR_              = "OR";
		public const string _ASC_             = "ASC";
		public const string _DESC_            = "DESC";
		public const string _EQUAL_           = "=";
		public const string _NOT_EQUAL_       = "<>";
		public const string _GREATER_         = ">";
		public const string _GREATER_OR_EQUAL_= ">=";
		public const string _LESS_            = "<";
		public const string _LESS_OR_EQUAL_   = "<=";
		public const string _LIKE_            = "LIKE";
		public const string _NOT_LIKE_        = "NOT LIKE";
		public const string _BETWEEN_         = "BETWEEN";
		public const string _NOT_BETWEEN_     = "NOT BETWEEN";
		public const string _IS_NULL_         = "IS NULL";
		public const string _IS_NOT_NULL_     = "IS NOT NULL";
		public const string _IN_              = "IN";
		public const string _NOT_IN_          = "NOT IN";
		public const string _NOT_             = "NOT";
		public const string _NULL_            = "NULL";
		/// <summary>
		/// In the syntax view booleans are written as the bit literals 1 and 0 (see FormatBoolean).
		/// </summary>
		public const string _TRUE_            = "1";
		public const string _FALSE_           = "0";

		/// <summary>
		/// Two-way map between SqlDbType values and their SQL type names, used by FormatSqlType and
		/// ParseSqlType.
		/// </summary>
		private static readonly KeyedStringCollection<SqlDbType>    s_types = new KeyedStringCollection<SqlDbType>()
		{
			{ SqlDbType.Char         ,  "char"           },
			{ SqlDbType.NChar        ,  "nchar"          },
			{ SqlDbType.VarChar      ,  "varchar"        },
			{ SqlDbType.NVarChar     ,  "nvarchar"       },
			{ SqlDbType.Text         ,  "text"           },
			{ SqlDbType.NText        ,  "ntext"          },
		                             
			{ SqlDbType.TinyInt      ,  "tinyint"        },
			{ SqlDbType.SmallInt     ,  "smallint"       },
			{ SqlDbType.Int          ,  "int"            },
			{ SqlDbType.BigInt       ,  "bigint"         },
		                             
			{ SqlDbType.Real         ,  "real"           },
			{ SqlDbType.Float        ,  "float"          },
			{ SqlDbType.Decimal      ,  "decimal"        },
			{ SqlDbType.Money        ,  "money"          },
			{ SqlDbType.SmallMoney   ,  "smallmoney"     },
		                             
			{ SqlDbType.DateTime     ,  "datetime"       },
			{ SqlDbType.Date         ,  "date"           },
			{ SqlDbType.DateTime2    ,  "datetime2"      },
			{ SqlDbType.DateTimeOffset, "datetimeoffset" },
			{ SqlDbType.SmallDateTime,  "smalldatetime"  },
			{ SqlDbType.Time         ,  "time"           },
			{ SqlDbType.Timestamp    ,  "timestamp"      },
		                             
			{ SqlDbType.Bit          ,  "bit"            },
		                             
			{ SqlDbType.Binary       ,  "binary"         },
			{ SqlDbType.VarBinary    ,  "varbinary"      },
			{ SqlDbType.Image        ,  "image"          },
		                             
			{ SqlDbType.UniqueIdentifier, "uniqueidentifier" },

			{ SqlDbType.Variant      ,  "sql_variant"    },
			{ SqlDbType.Xml          ,  "xml"            },
		};

		public static string FormatJunction(QueryJunction junction,
											QueryView view = QueryView.Syntax) =>
			EnumStringAttribute.FirstStringByIdOf(junction, view);

		public static string FormatDirection(QueryDirection direction,
											 QueryView view = QueryView.Syntax) =>
			EnumStringAttribute.FirstStringByIdOf(direction, view);

		public static string FormatOperator(QueryOperator op,
											QueryView view = QueryView.Syntax) =>
			EnumStringAttribute.FirstStringByIdOf(op, view);

		/// <summary>
		/// Downgrades an operator that does not fit the type's kind to the nearest equality test.
		/// Inclusive operators fall back to Equal, strict or negated ones to NotEqual, and the
		/// null-or-empty checks to plain IsNull or IsNotNull. For example, for a type whose kind is
		/// neither string, numeric nor date, GreaterOrEqual becomes Equal and Greater becomes
		/// NotEqual. A null type, or any operator not listed, is returned unchanged.
		/// </summary>
		public static QueryOperator ValidOperatorFor(Type type, QueryOperator op)
		{
			if (type != null)
			{
				TypeKind    kind = Any.GetTypeKind(type);
				bool        isString = (kind==TypeKind.String);
				// Strings count as ordered, so range operators stay valid on them; only strings
				// keep the LIKE family.
				bool        isComparable = (kind==TypeKind.Numeric ||
											isString           ||
											kind==TypeKind.DateTime );

				switch (op)
				{
					case QueryOperator.GreaterOrEqual:
					case QueryOperator.LessOrEqual   :
					case QueryOperator.Between       :
						if (!isComparable)
							return QueryOperator.Equal;
						break;

					case QueryOperator.Greater:
					case QueryOperator.Less	:
					case QueryOperator.NotBetween:
						if (!isComparable)
							return QueryOperator.NotEqual;
						break;

					case QueryOperator.Like        :
					case QueryOperator.Contain     :
					case QueryOperator.Start       :
					case QueryOperator.End         :
						if (!isString)
							return QueryOperator.Equal;
						break;

					case QueryOperator.NotLike     :
					case QueryOperator.NotContain  :
					case QueryOperator.NotStart    :
					case QueryOperator.NotEnd      :
						if (!isString)
							return QueryOperator.NotEqual;
						break;

					case QueryOperator.IsNullOrEmpty:
						if (!isString)
							return QueryOperator.IsNull;
						break;

					case QueryOperator.IsNotNullOrEmpty:
						if (!isString)
							return QueryOperator.IsNotNull;
						break;
				}
			}

			return op;
		}

		/// <summary>
		/// True when the operator needs no downgrade for the type; always true for a null type.
		/// </summary>
		public static bool IsOperatorValidFor(Type type, QueryOperator op) =>
			ValidOperatorFor(type, op) == op;

		public static bool IsLikeOperator(QueryOperator op)
		{
			switch (op)
			{
				case QueryOperator.Like   :
				case QueryOperator.NotLike:
				case QueryOperator.Contain   :
				case QueryOperator.NotContain:
				case QueryOperator.Start     :
				case QueryOperator.NotStart  :
				case QueryOperator.End   :
				case QueryOperator.NotEnd:
					return true;

				default:
					return false;
			}
		}

		public static bool IsBetweenOperator(QueryOperator op) =>
			(op==QueryOperator.Between || op==QueryOperator.NotBetween);

		public static bool IsNullOperator(QueryOperator op) =>
			(op==QueryOperator.IsNull || op==QueryOperator.IsNotNull);

		public static bool IsNullOrEmptyOperator(QueryOperator op) =>
			(op==QueryOperator.IsNullOrEmpty || op==QueryOperator.IsNotNullOrEmpty);

		public static bool IsInOperator(QueryOperator op) =>
			(op==QueryOperator.In || op==QueryOperator.NotIn);

		public static string FormatSqlType(SqlDbType type) => s_types.FindString(type);
		
		/// <summary>
		/// Type names not in the map fall back to SqlDbType.Udt.
		/// </summary>
		public static SqlDbType ParseSqlType(string text) => s_types.FindKey(text, SqlDbType.Udt, true);

		/// <summary>
		/// The descriptive view yields the Italian words for yes and no; the syntax view yields the
		/// bit literals.
		/// </summary>
		public static string FormatBoolean(bool value, QueryView view = QueryView.Syntax)
		{   return (view==QueryView.Descriptive ? (value ? "Sì" : "No") : (value ? _TRUE_ : _FALSE_));
		}

		/// <summary>
		/// Normalises an object name of the form parent.name. A leading dbo prefix is dropped.
		/// Unless the name starts with sys, the text before the first remaining dot becomes the
		/// parent and the rest becomes the name, each stripped of blanks and square brackets.
		/// Example: "dbo.Orders.Id" gives parent Orders and name Id, which ParseName joins as
		/// Orders.Id and FormatName joins with each part bracketed.
		/// </summary>
		private static string FixName(string name, bool format=false, string parent=null)
		{
			name = name.ValidTrimmedString();
			if (name.Length == 0)
				return name;

			// Se necessario rimuove prefisso dbo

			bool        isSys = false;  // Evita che eliminando il database_name venga eliminato anche sys.
			int         dotPos = name.IndexOf('.');

			if (dotPos >= 0)
			{
				string  pref = name.Substring(0, dotPos);

				if (!(isSys = pref.EqualsNoCase("sys")))
					if (pref.EqualsNoCase("dbo"))
					{
						name = name.Substring(dotPos + 1);
						dotPos = name.IndexOf('.');
					}
			}


			// Se necessario opera sulla tabella

			if (!isSys)
			{
				// A sys-prefixed name skips this block and comes back only trimmed. Only the
				// formatting path honours a parent supplied by the caller; when one is given it
				// replaces any parent written in the name, though that prefix is still cut off.
				parent = (format ? parent.ValidTrimmedString().TrimSquareBrackets().Trim() : "");

				if (dotPos >= 0)
				{
					if (parent.Length == 0)
						parent = name.Substring(0, dotPos).Trim().TrimSquareBrackets().Trim();

					name = name.Substring(dotPos + 1);
				}

				name = name.Trim().TrimSquareBrackets().Trim();

				if (format)
					name = name.AddSquareBrackets();

				// A name without a parent comes back alone, for example Id, bracketed when
				// formatting.
				if (parent.Length > 0)
				{
					if (format)
						parent = parent.AddSquareBrackets();

					name = String.Join(".", parent, name);
				}
			}


			// Completa

			return name;
		}

		public static string FormatName(string name, string parent=null) => FixName(name, true,  parent);
		public static string ParseName (string name)                     => FixName(name, false, null  );


		/// <summary>
		/// Types with no matching enum entry map to Object, which has no case in FormatValue and so
		/// renders as NULL.
		/// </summary>
		public static QueryValueType GetValueType(Type type) => EnumTypeAttribute.FirstItemWithType(type, QueryValueType.Object);
		public static Type GetType(QueryValueType type) => EnumTypeAttribute.TypeOf(type);

		/// <summary>
		/// Renders a value as a SQL literal of the given type. DBNull, a failed conversion and any
		/// type without a case all give NULL. String input is first parsed as a literal of that
		/// type, so text that is already quoted, such as 'O''Brien', is unquoted before being
		/// quoted again instead of being escaped twice.
		/// </summary>
		public static string FormatValue(Any value, QueryValueType type, QueryDateFormat dateFormat = QueryDateFormat.Full)
		{
			if (value.IsDBNull)
				return _NULL_;

			if (value.IsString)
				value = ParseValue((string)value, type);

			switch (type)
			{
				case QueryValueType.Byte   :
				case QueryValueType.Short  :
				case QueryValueType.Int    :
				case QueryValueType.Long   :
				case QueryValueType.Float  :
				case QueryValueType.Double :
				case QueryValueType.Decimal:
					// Converts to the CLR type that GetType maps; a failed conversion leaves a
					// null value and falls through to NULL.
					value = value.TryConvertTo(GetType(type)).ToInvariant();
					if (!value.IsNull)
						return (string)value;

					break;

				case QueryValueType.Boolean:
					value = value.TryConvertTo(typeof(bool)).ToInvariant();
					if (!value.IsNull)
						return FormatBoolean((bool)value);

					break;

				case QueryValueType.String:
					// Embedded quotes are doubled before the value is wrapped: O'Brien becomes
					// 'O''Brien'.
					return ((string)value).DoubleChars(Delimiter).AddDelimiters(Delimiter);

				case QueryValueType.DateTime:
				{
					string  format;

					// Full, and any other value, gives date and time; Date and Time give only
					// their part, all quoted.
					switch (dateFormat)
					{
						case QueryDateFormat.Date:
							format = "yyyy-MM-dd";
							break;

						case QueryDateFormat.Time:
							format = "HH:mm:ss";
							break;

						default:
							format = "yyyy-MM-dd HH:mm:ss";
							break;
					}

					value = value.TryConvertTo(typeof(DateTime)).ToInvariant();
					if (!value.IsNull)
						return value.Format(format).AddDelimiters(Delimiter);

					break;
				}

				case QueryValueType.Guid:
					return ((string)value).AddDelimiters(Delimiter);
			}

			return _NULL_;
		}

		/// <summary>
		/// Takes the literal type from the value's own CLR type.
		/// </summary>
		public static string FormatValue(Any value) => FormatValue(value, GetValueType(value.Type));

		/// <summary>
		/// Parses one SQL literal of a known type. The text NULL in any letter case yields DBNull,
		/// a null string yields Any.Null, and an unlisted type yields Any.Null. Strings lose their
		/// quotes and have embedded quotes undoubled; dates also accept # delimiters.
		/// </summary>
		public static Any  ParseValue(string value, QueryValueType type)
		{
			if (value.EqualsNoCase(_NULL_))
				return DBNull.Value;

			if (value == null)
				return Any.Null;

			switch (type)
			{
				case QueryValueType.Byte   :
				case QueryValueType.Short  :
				case QueryValueType.Int    :
				case QueryValueType.Long   :
				case QueryValueType.Float  :
				case QueryValueType.Double :
				case QueryValueType.Decimal:
					return value.ToAny(AnyCulture.Invariant).TryConvertTo(GetType(type));

				case QueryValueType.Boolean:
					return value.ToAny(AnyCulture.Invariant).TryConvertTo(typeof(bool));

				case QueryValueType.String:
					return value.TrimDelimiters(Delimiter).RemoveDoubleChars(Delimiter);

				case QueryValueType.DateTime:
					return value.TrimDelimiters(Delimiter).TrimDelimiters('#').ToAny(AnyCulture.Invariant).TryConvertTo(typeof(DateTime));

				case QueryValueType.Guid:
					return value.TrimDelimiters(Delimiter).ToAny(AnyCulture.Invariant).TryConvertTo(typeof(Guid));
			}

			return Any.Null;
		}

		/// <summary>
		/// Infers the literal type from the text itself. Quoted text is a DateTime when its inner
		/// text is also wrapped in # and parses as a date; otherwise it is a Guid if it parses as
		/// one, and a String if not. Unquoted text tries Int, Long, Double and Boolean in that
		/// order and takes the first that parses; if none does, the result is a null Any. Example:
		/// 'abc' fails the Guid test and stays a String.
		/// </summary>
		public static Any ParseValue(string value)
		{
			QueryValueType      type = QueryValueType.String;

			// Records the first type whose parse succeeds; the value is parsed again with that
			// type at the end.
			bool _Test(QueryValueType _type)
			{   bool    ok = (ParseValue(value, _type).IsNull == false);

				if (ok)
					type = _type;

				return ok;
			}


			// The NULL text and a null string skip inference and go straight to ParseValue, which
			// maps them to DBNull and Any.Null.
			if (value != null && !value.EqualsNoCase(_NULL_))
				if (value.HasDelimiters(Delimiter))
				{
					if (!value.TrimDelimiters(Delimiter).HasDelimiters('#') || !_Test(QueryValueType.DateTime))
						_Test(QueryValueType.Guid);
				}
				else if (!_Test(QueryValueType. Int ) && !_Test(QueryValueType.Long   ) &&
						 !_Test(QueryValueType.Double) && !_Test(QueryValueType.Boolean))
					value = null;

			return ParseValue(value, type);
		}

		/// <summary>
		/// Pretty-prints command text by breaking lines at parentheses, commas and semicolons and
		/// indenting with tabs by nesting depth. An opening parenthesis goes on its own line at the
		/// outer depth with its content one tab deeper. A closing one drops back, each comma starts
		/// a new line at the current depth, and a semicolon resets the depth to zero. Example:
		/// "f(a,b)" becomes the lines f, (, tab a comma, tab b, and ). Null or empty text is
		/// returned as is, and an exception leaves the text as formatted so far.
		/// </summary>
		public static string Format(string commandText)
		{
			if (!commandText.IsNullOrEmpty(false))
			{
				try
				{
					int     level = 0;
					int     i = 0;

					do
					{
						i = commandText.IndexOfAny(new char[]{ '(', ')', ',', ';' }, i);
						if (i >= 0)
						{
							int     levelOut = -1;
							int     levelIn  = -1;

							switch (commandText[i])
							{
								case '(':
									levelOut = level;
									level++;
									levelIn = level;
									break;

								case ')':
									level--;
									levelOut = level;
									break;

								case ',':
									levelIn = level;
									break;

								case ';':
									level   =
									levelIn = 0;
									break;
							}

							// Unbalanced closing parentheses cannot push the depth below zero.
							if (level < 0)
								level = 0;

							// After a break is inserted before the character, i moves past the
							// newline and tabs so it points at that character again.
							if (levelOut >= 0)
							{
								commandText = commandText.Insert(i, "\n" + new string('\t', levelOut));
								i += (levelOut + 1);
							}

							// Steps past the character; a break after it is added only when more
							// text follows, so the last character gets none.
							i++;

							if (i < commandText.Length)
								if (levelIn >= 0)
								{
									commandText = commandText.Insert(i, "\n" + new string('\t', levelIn));
									i += (levelIn + 1);
								}
						}
					}
					while (i >= 0 && i < commandText.Length);
				}
				catch {}
			}

			return commandText;
		}

		#endregion
		#region Strutture interne

		private struct ta
		{   public string           value;
			public QueryValueType   type;
		}

		#endregion

		/// <summary>
		/// Builds the tokenizer the parsers share. Commas come back as their own tokens,
		/// parentheses, square brackets and quotes are registered as blocks, and the comparison
		/// operators are delimiters.
		/// </summary>
		protected static StringParser _BeginParse(string commandText)
		{
			StringParser    sp = new StringParser(commandText)
			{
				Delimiters =
				{
					{ ",", false }      // Lascia i caratteri delimitatori separati
				}
			};

			sp.Delimiters.AddBlock("(", ")");
			sp.Delimiters.AddBlock("[", "]");
			sp.Delimiters.Add(_NOT_EQUAL_, false);
			sp.Delimiters.Add(_LESS_OR_EQUAL_, false);
			sp.Delimiters.Add(_GREATER_OR_EQUAL_, false);
			sp.Delimiters.Add("=", false);
			sp.Delimiters.Add("<", false);
			sp.Delimiters.Add(">", false);
			sp.Delimiters.AddBlock("'", null);

			return sp;
		}

		/// <summary>
		/// Matches a space-separated keyword sequence such as "GROUP BY" against the next tokens,
		/// ignoring case. On a mismatch the parser is rewound and false is returned. On a match it
		/// is also rewound unless skip is set, so _Check only peeks while _Skip consumes. A null
		/// parser gives false.
		/// </summary>
		private static bool CheckTokens(StringParser sp, string tokens, bool skip)
		{
			if (sp == null)
				return false;

			int iSave = sp.CurrentIndex;

			using (Fault.ActionNone())
			{
				foreach (string token in tokens.Split(' '))
					if (!sp.Next() || !sp.Current.Text.EqualsNoCase(token))
					{
						sp.ReturnTo(iSave);
						return false;
					}
			}

			if (!skip)
				sp.ReturnTo(iSave);

			return true;
		}

		protected static bool _Check(StringParser sp,        string tokens ) => CheckTokens(sp,        tokens, false);
		protected static bool _Check(string commandText,     string tokens ) => _Check(_BeginParse(commandText), tokens);
		protected static bool _Skip (StringParser sp,        string tokens ) => CheckTokens(sp,        tokens, true );

		/// <summary>
		/// Peeks, through each clause class's Check, whether the next tokens start one of these
		/// clauses.
		/// </summary>
		protected static bool _IsReserved(StringParser sp) =>
			(QuerySelect .Check(sp) || QueryTop    .Check(sp) ||
			 QueryFrom   .Check(sp) || QueryWhere  .Check(sp) ||
			 QueryGroupBy.Check(sp) || QueryHaving .Check(sp) ||
			 QueryOrderBy.Check(sp)) ;

		/// <summary>
		/// Turns a failed required step into an exception named after the construct; inside Parse
		/// it is caught and Parse returns false.
		/// </summary>
		protected static void _IncompleteException(bool ok, string name)
		{
			if (!ok) throw new InvalidOperationException(name + " incompleta");
		}


		/// <summary>
		/// Clears first, so a null parser returns false and a completed one returns true, both
		/// leaving the object empty. Any exception from OnParse rewinds the parser to where this
		/// call began, clears again and passes the exception to Fault.Catch before returning false.
		/// </summary>
		public bool Parse(StringParser sp)
		{
			Clear();

			if (sp == null)
				return false;

			if (sp.Completed)
				return true;

			int     iSave = sp.CurrentIndex;

			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{   OnParse(sp);
					return true;
				}
			}
			catch (Exception ex)
			{
				sp.ReturnTo(iSave);
				Clear();
				Fault.Catch(ex);

				return false;
			}
		}

		/// <summary>
		/// Only the text before the first semicolon is parsed; a null string goes through
		/// ValidString first.
		/// </summary>
		public bool Parse(string commandText) => Parse(_BeginParse(commandText.ValidString().Split(';')[0]));

		protected string SqlConcat(params string[] tokens) => String.Join(" ", tokens);

		public override string ToString() => ToString(QueryView.Syntax);

		/// <summary>
		/// A null query converts to an empty string rather than null.
		/// </summary>
		public static implicit operator string(Query query) => query?.ToString() ?? "";

		public abstract void Clear();

		/// <summary>
		/// Subclasses read their tokens here and throw on malformed input; Parse handles the
		/// rollback.
		/// </summary>
		protected abstract void OnParse(StringParser sp);
		public abstract string ToString(QueryView view);
	}
}
