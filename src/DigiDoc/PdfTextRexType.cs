/*
 * Classifies single text tokens and labels taken from PDF documents. Pattern strings are turned
 * into shared static Regex fields, all built with one set of options, that test whether a token is
 * an email, a domain, an amount, a date, a tax code, a VAT number, a percentage, a document
 * number, a phone number, a document-type word or a field label. Most alternatives are anchored
 * with ^ and $, so they judge a whole token rather than search inside longer text. MonthNumber
 * maps a month word to its number, and NumberNormalize rewrites a dot-decimal amount so that
 * Number accepts it.
 */
using System.Text.RegularExpressions;

namespace ValroVex.DigiDoc
{ 
	internal static class PdfTextRexType
	{
		#region TOKENS

		// Regular Expressions - Options
		private static RegexOptions options  = RegexOptions.IgnoreCase | RegexOptions.Compiled ;

        #region Email

        private const string _email = @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$" ;
	    internal static Regex Email = new System.Text.RegularExpressions.Regex(_email, options) ;

		#endregion // EMAIL

		#region Domain

		private const string _domain = @"www\.([a-zA-Z0-9-]{1,63}\.)*(com|org|net|info|tv|int|edu|gov|mil|[a-zA-Z]{2})";
		internal static Regex Domain = new System.Text.RegularExpressions.Regex(_domain, options) ;

		#endregion // Domain

		#region Numbers

		/// <summary>
		/// Matches a whole token that is a currency sign or word, with an optional trailing dot,
		/// such as "€", "eur." or "dollars". Because of IgnoreCase, "l" is accepted as well as "L".
		/// </summary>
		private const string _currencysymbol		= @"^([€]|eur|euro[s]?)[.]?$|^([£]|sterl|sterling[s]?)[.]?$|^([$]|usd|doll|dollar[s]?)[.]?$|^([L]|lit|lire)[.]?$" ;

	    /// <summary>
	    /// The first alternative takes 1-3 digit groups, a comma and 2-3 decimals, with an optional
	    /// trailing ".", "-" or "+" (as in "1.234,56" or "12,50-"). The unescaped dot accepts any
	    /// character as a group separator, so "1 234,56" and "1234,56" also match. The second
	    /// alternative accepts 1 to 25 bare digits.
	    /// </summary>
	    private const string _number				= @"^([0-9]{1,3}.)*([0-9]{1,3}),([0-9]{2,3})[.]?[-]?[+]?$|^([0-9]{1,25})$";
		/// <summary>
		/// Unanchored, so it is true whenever a token has a dot or comma next to a digit, as in
		/// "12." or ",5".
		/// </summary>
		private const string _numberdirty			= @"([.,]\d{1,})|(\d{1,}[.,])";
		/// <summary>
		/// Matches amounts that use a dot before exactly two final decimals, after at least one
		/// three-digit group. "1.234.56" and "234.56" match, but "12.50" does not, because the
		/// group before the last dot needs three digits.
		/// </summary>
		private const string _number_decimal_wrong  = @"^([0-9]{1,3}[.])*([0-9]{3}[.]){1,}([0-9]{2})$";
        /// <summary>
        /// Sixteen characters in the layout letters(6) digits(2) letter digits(2) letter digits(3)
        /// letter. The first alternative allows one optional space between blocks, and the second
        /// allows one between every pair of characters.
        /// </summary>
        private const string _taxcode				= @"^[A-Z]{3}[\s]?[A-Z]{3}[\s]?[0-9]{2}[\s]?[A-Z][0-9]{2}[\s]?[A-Z][\s]?[0-9]{3}[\s]?[A-Z]$|^([A-Z][\s]?[A-Z][\s]?[A-Z][\s]?[A-Z][\s]?[A-Z][\s]?[A-Z][\s]?[0-9][\s]?[0-9][\s]?[A-Z][\s]?[0-9][\s]?[0-9][\s]?[A-Z][\s]?[0-9][\s]?[0-9][\s]?[0-9][\s]?[A-Z])$";
        /// <summary>
        /// Accepts an optional two-letter prefix, up to two spaces and 9 to 11 digits, or 11 digits
        /// split 7-3-1 with optional spaces.
        /// </summary>
        private const string _vatnumber             = @"^([A-Z]{2})?[\s]{0,2}[0-9]{9,11}[\s]?$|^([0-9]{7}[\s]?[0-9]{3}[\s]?[0-9]{1})$" ;
		/// <summary>
		/// Accepts up to three integer digits with an optional two-digit comma decimal, then an
		/// optional space and "%", as in "22 %" or "10,50%". A lone "%" token also matches.
		/// </summary>
		private const string _percentage			= @"^(([0-9]{1,3}),([0-9]{2})|([0-9]{1,3}))[\s]?[%]$|^([%])$" ;
		/// <summary>
		/// Because \w includes digits, the first alternative also matches plain digit runs of two
		/// or more characters. The other alternatives take two word runs joined by "-" or "/", or
		/// "n." or "n°" followed by word characters.
		/// </summary>
		private const string _docnum				= @"^(\w{1,5}[0-9]{1,15})$|^(\w{1,}[-/]\w{1,})$|^(n[.°]\w{1,})$" ;
		/// <summary>
		/// Allows an optional "+" with a 2-3 digit prefix, then 3-4 digits and 5-8 digits. Each
		/// separator may be one space, hyphen or dot, with spaces around it.
		/// </summary>
		private const string _telnum				= @"^(([+][0-9]{2,3}[\s]?[-]?[.]?[\s]?)?[0-9]{3,4}[\s]?[-]?[.]?[\s]?[0-9]{5,8})$";

		#endregion // NUMBERS

		#region GENERIC DOCUMENTS TYPE

		// DOC TYPES
        private const string _doc_fattura			= @"^([n]?[\s]?[.]?[\s]?fat[t]?[.]?[u]?[r]?[aeo]?[.]?)$|^(fattura[\s]?accompagnator[i1l]a)$|^(fattura[\s]?commerc[i1l]ale)$|^(fattura[\s]?d[i1l]ffer[i1l]ta)$|^(fattura[\s]?/[\s]?[i1l]nvo[i1l]ce)$|^([i1l]nvo[i1l]ce)$" ;
        /// <summary>
        /// As in the other document-type and label patterns, [i1l] accepts "1" or "l" where "i" is
        /// expected.
        /// </summary>
        private const string _doc_nota_cred		    = @"^(nota[\s]?d[i1l][\s]?cred[i1l]to)$|^(nota[\s]?d[i1l][\s]?accred[i1l]to)$|^(nota[\s]?accred[i1l]to)$" ;
        private const string _doc_nota_deb			= @"^(nota[\s]?d[i1l][\s]?deb[i1l]to)$|^(nota[\s]?addeb[i1l]to)$" ;
		private const string _doc_altro             = @"^(r[i1l]c[.]?[e]?[v]?[u]?[t]?[a]?)$|^(qu[i1l]etanza|scontr[i1l]no)$|^(prestaz[i1l]one)$|^(carburant[ei1l])$" ;
		
		/// <summary>
		/// Contains the alternatives of _doc_fattura, _doc_nota_cred, _doc_nota_deb and _doc_altro,
		/// in that order. An edit to one of them has to be repeated here, or DocType and the four
		/// Doc_* fields will disagree.
		/// </summary>
		private const string _doctype				= @"^([n]?[\s]?[.]?[\s]?fat[t]?[.]?[u]?[r]?[aeo]?[.]?)$|^(fattura[\s]?accompagnator[i1l]a)$|^(fattura[\s]?commerc[i1l]ale)$|^(fattura[\s]?d[i1l]ffer[i1l]ta)$|^(fattura[\s]?/[\s]?[i1l]nvo[i1l]ce)$|^([i1l]nvo[i1l]ce)$|^(nota[\s]?d[i1l][\s]?cred[i1l]to)$|^(nota[\s]?d[i1l][\s]?accred[i1l]to)$|^(nota[\s]?accred[i1l]to)$|^(nota[\s]?d[i1l][\s]?deb[i1l]to)$|^(nota[\s]?addeb[i1l]to)$|^(r[i1l]c[.]?[e]?[v]?[u]?[t]?[a]?)$|^(qu[i1l]etanza|scontr[i1l]no)$|^(prestaz[i1l]one)$|^(carburant[ei1l])$" ;

		#endregion // GENERIC DOCUMENTS

		#region DATE

		// https://www.regular-expressions.info/dates.html

		// modified for supporting month properly
	    private static readonly string[] _months =	{ "(gen|gennaio|jan|january)", "(feb|febbraio|february)[.]?", "(mar|marzo|march)[.]?", 
														"(apr|aprile|april)[.]?", "(mag|maggio|may)[.]?", "(giu|giugno|jun|june)[.]?",
														"(lug|luglio|jul|july)[.]?", "(ago|agosto|aug|august)[.]?", "(set|settembre|sep|september)[.]?", 
														"(ott|ottobre|oct|october)[.]?", "(nov|novembre|november)[.]?", "(dic|dicembre|dec|december)[.]?" } ;
																																																											
		/// <summary>
		/// In this interpolated verbatim string, {{1,2}} produces the regex quantifier {1,2}, and
		/// {_months[n]} inserts one month's alternatives. _months must be initialized above this
		/// field, or indexing it would throw. Numeric dates may use "/", "." or "-" with optional
		/// spaces and a 2-4 digit year, and word dates use hyphens only. Day and month values are
		/// not range-checked, so "99/99/99" matches.
		/// </summary>
		private static readonly string _date        = $@"^([0-9]{{1,2}}[\s]?[/][\s]?[0-9]{{1,2}}[\s]?[/][\s]?[0-9]{{2,4}})$|^([0-9]{{1,2}}[\s]?[.][\s]?[0-9]{{1,2}}[\s]?[.][\s]?[0-9]{{2,4}})$|^([0-9]{{1,2}}[\s]?[-][\s]?[0-9]{{1,2}}[\s]?[-][\s]?[0-9]{{2,4}})$|^([0-9]{{1,2}}-{_months[0]}-[0-9]{{2,4}})$|^([0-9]{{1,2}}-{_months[1]}-[0-9]{{2,4}})$|^([0-9]{{1,2}}-{_months[2]}-[0-9]{{2,4}})$|^([0-9]{{1,2}}-{_months[3]}-[0-9]{{2,4}})$|^([0-9]{{1,2}}-{_months[4]}-[0-9]{{2,4}})$|^([0-9]{{1,2}}-{_months[5]}-[0-9]{{2,4}})$|^([0-9]{{1,2}}-{_months[6]}-[0-9]{{2,4}})$|^([0-9]{{1,2}}-{_months[7]}-[0-9]{{2,4}})$|^([0-9]{{1,2}}-{_months[8]}-[0-9]{{2,4}})$|^([0-9]{{1,2}}-{_months[9]}-[0-9]{{2,4}})$|^([0-9]{{1,2}}-{_months[10]}-[0-9]{{2,4}})$|^([0-9]{{1,2}}-{_months[11]}-[0-9]{{2,4}})$" ;

		private static readonly string _monthName			= $@"^{_months[0]}$|^{_months[1]}$|^{_months[2]}$|^{_months[3]}$|^{_months[4]}$|^{_months[5]}$|^{_months[6]}$|^{_months[7]}$|^{_months[8]}$|^{_months[9]}$|^{_months[10]}$|^{_months[11]}$" ;

		/// <summary>
		/// Holds one fully anchored pattern per month, kept in calendar order. MonthNumber takes a
		/// month's number from its position here.
		/// </summary>
		private static readonly string[] _monthsRex =	{ @"^" + _months[0] + "$", @"^" + _months[1] + "$", @"^" + _months[2] + "$", 
														  @"^" + _months[3] + "$", @"^" + _months[4] + "$", @"^" + _months[5] + "$",
														  @"^" + _months[6] + "$", @"^" + _months[7] + "$", @"^" + _months[8] + "$",
														  @"^" + _months[9] + "$", @"^" + _months[10] + "$", @"^" + _months[11] + "$"} ;

		/// <summary>
		/// Patterns are tried in array order. index is incremented before each test, so the first
		/// pattern yields 1 and the last yields 12, and the loop stops at the first match. For
		/// example, "marzo" returns 3, and a word matching no month returns -1. A new Regex is
		/// built for every pattern on every call.
		/// </summary>
		internal static int MonthNumber(string  month)
		{
			int count = -1;
			int index = 0 ;
			foreach(string value in _monthsRex)
			{
				index ++ ;
				Regex montRex = new System.Text.RegularExpressions.Regex(value, options);
				MatchCollection mcm = montRex.Matches( month ); 
				if (mcm.Count > 0)
				{
					count = index;
					break;
				}
			}

			return count ;
		}

		#endregion // DATE

		#region INPUT PDF LABEL POSITION

	    /// <summary>
	    /// The label patterns below mostly allow an optional trailing "." and ":" and at most one
	    /// whitespace character between words, so "P.IVA:" and "p iva" match here but "p  iva" with
	    /// two spaces does not.
	    /// </summary>
	    private const string _label_PI				= @"^(pi)$|^(part[i1l]ta[\s]?i[.]?v[.]?a[.]?[\s]?cl[i1l]ente[.]?[:]?)$|^(.?[\s]?p[.][\s]?[i1l].[.]?[:]?)$|^(.?[\s]?p[.]?[\s]?[i1l][.]?v[.]?a[.]?[:]?)$|^(.?[\s]?part[.][\s]?[i1l][.]v[.]a[.])$|^(.?[\s]?part[i1l]ta[\s]?[i1l][.]?v[.]?a[.]?)$|^(p[i1l][\s]?e[\s]?CF)$|^([pr][\s]?[i1l]va)$|^(.?[pr][a]?[rn]?[tf]?[i1l]?[tf]?[a]?[.]?[\s]?[i1l][.]?v[.]?a[.]?)$|^(VAT[-]?N[OR][.]?)$|^(VAT[\s]?REG[.]?)$|^(VAT[\s]?ID)$|^(UID[\s]?N[OR][.])$|^(ABN)$|^(TAX[\s]?[ID]?)$" ;
		private const string _label_cf				= @"^(cf)$|^(cod[.][\s]?f[i1l]s[c]?[e]?[.]?[:]?)$|^(c[.]?f[i1l]s[c]?[e]?[.]?[:]?)$|^(c[.]?[\s]?f[.]?[:]?)$|^(cod[i1l]ce[\s]?f[i1l]scale[.]?[:]?)$|^(cod[i1l]ce[\s]?f[i1l]scale[\s]?cl[i1l]ente[.]?[:]?)$|^(cod[.]?[\s]?f[i1l]scale[.]?[:]?)$" ;
		private const string _label_doc_data		= @"^(data[\s]?doc[.]?[:]?)$|^(data[\s]?em[i1l]ssione[.]?[:]?)$|^(data[\s]?fattura[.]?[:]?)$|^(data[\s]?fat[t]?[.]?[:]?)$|^(data[\s]?documento[.]?[:]?)$|^(data[\s]?doc[.]?[:]?)$|^(emessa[\s]?[i1l]l[.]?[:]?)$" ;
		private const string _label_doc_num			= @"^(numero[\s]?doc[.]?[:]?)$|^(num[.]?[\s]?doc[.]?[:]?)$|^(num[.]?[\s]?fat[.]?[:]?)$|^(n[.]?[\s]?fat[t]?[.]?[:]?)$|^(fattura[\s]?n[r]?[.]?[\s]?[°]?[:]?)$|^(documento[\s]?[n]?[r]?[.]?[°]?[:]?)$|^(r[i1l]cevuta[\s]?n[r]?[.]?[°]?[:]?)$|^(deb[i1l]to[\s]?n[r]?[.]?[°]?[:]?)$|^(cred[i1l]to[\s]?n[r]?[.]?[°]?[:]?)$|^(fattura[\s]?[#]?[.]?[°]?[:]?)$|^(numero[\s]?fattura[.]?[:]?[\s]?[-]?)$|^(numero[\s]?documento[.]?[:]?)$|^(numero[\s]?attr[i1l]bu[i1l]to[.]?[:]?)$|^(documento[\s]?numero[.]?[:]?)$|^(n[r]?[.][\s]?fattura[.]?[:]?)$|^([i1l]nvo[i1l]ce[\s]?n[r]?[.°:]?)$|^(numero[\s]?/[\s]?number[\s]?[.]?[:]?)$" ;
		/// <summary>
		/// The second alternative combines "tot", "tot." or "totale" with any of the listed nouns,
		/// so "Tot. fattura:" and "totale conto telefonico" both match.
		/// </summary>
		private const string _label_tot_doc			= @"^(totale[\s]?doc[.]?[:]?)$|^(tot(ale)?[.]?[\s]?(fattura|documento|bolletta|conto|conto[\s]?telefon[i1l]co)[\s]?[.]?[:]?)$|^([i1l]mporto?[\s]?totale[.]?[:]?)$|^(totale?[\s]?eur[o]?[.]?[:]?)$|^(total[\s]?amount[.]?[:]?)$|^([i1l]nvoice[\s]?total[.]?[:]?)$" ;
		private const string _label_tot_imponibile	= @"^(totale[\s]?[i1l]mpon[i1l]b[i1l]le[.]?[:]?)$|^(tot[.]?[\s]?[i1l]mpon[i1l]b[i1l]le[.]?[:]?)$|^([i1l]mporto[\s]?netto[.]?[:]?)$|^([i1l]mpon[i1l]b[i1l]le[\s]?I[.]?V[.]?A[.]?[:]?)$|^(taxable[.]?[:]?)$|^([i1l]mpon[i1l]b[i1l]le[\s]?[+][\s]?[i1l]mposta[.]?[:]?)$|^([i1l]mpon[i1l]b[i1l]le[\s]?)$" ;
		/// <summary>
		/// The last alternative accepts a rate inside the label, as in "IVA 22%:", so the
		/// percentage stays part of the label token.
		/// </summary>
		private const string _label_tot_imposta		= @"^(totale[\s]?[i1l]mpost[azs][.]?[:]?)$|^(tot[.]?[i1l]mpost[azs][.]?[:]?)$|^([i1l]mpost[azs][.]?[:]?)$|^(totale[\s]?[i1l][.]?v[.]?a[.]?[:]?)$|^([i1l]mpost[azs][\s]?[i1l][.]?v[.]?a[.]?[:]?)$|^(tot[.]?[\s]?[i1l][.]?v[.]?a[.]?[:]?)$|^([i1l][.]?v[.]?a[.]?[\s]?[i1l]n[\s]?addeb[i1l]to[.]?[:]?)$|^([i1l]mporto[\s]?[i1l][.]?v[.]?a[.]?[:]?)$|^([i1l][.]?v[.]?a[.]?[\s]?[0-9]{1,2}[\s]?[%][:]?)$" ;
		private const string _label_tot_merce		= @"^(totale[\s]?merce[.]?[:]?)$|^(totale[\s]?netto[\s]?merce[.]?[:]?)$|^(netto[\s]?merce[.]?[:]?)$" ;
		private const string _label_tot_pagare		= @"^(totale[\s]?da[\s]?pagare[.]?[:]?)$|^(totale[\s]?da)$|^(netto[\s]?a[\s]?pagare[.]?[:]?)$|^(netto[\s]?[\s]?l[i1l]quidato[.]?[:]?)$|^(totale[\s]?generale[.]?[:]?)$|^(S[.]?E[.]?[\s]?&[\s]?O[.]?[:]?)$" ;
		private const string _label_spese_varie		= @"^(spese[\s]?varie[.]?[:]?)$|^(altre[\s]?spese[.]?[:]?)$|^(spese[\s]?acc[.]?[:]?)$|^(spese[\s]?accessorie[.]?[:]?)$|^(totale[\s]?spese[\s]?accessorie[.]?[:]?)$|^(oner[i1l][\s]?accessor[i1l][.]?[:]?)$" ;
		private const string _label_spese_imballo	= @"^(spese[\s]?(d[i1l])?[\s]?[i1l]mballo[.]?[:]?)$|^([i1l]mporto[\s]?[i1l]mb[.]?[:]?)$" ;
		private const string _label_spese_incasso	= @"^(spese[\s]?(d[i1l])?[\s]?[i1l]ncasso[.]?[:]?)$|^(spese[\s]?(d[i1l])?[\s]?[i1l]n[.]?[:]?)$|^(Sp.[\s]?di[\s]?Incasso[.]?[:]?)$" ;
		private const string _label_spese_trasporto	= @"^(spese[\s]?(d[i1l])?[\s]?trasporto[.]?[:]?)$|^(spese[\s]?(d[i1l])?[\s]?sped[i1l]z[i1l]one[.]?[:]?)$|^(spese[\s]?(d[i1l])?[\s]?sped[i1l]z[i1l]one[\s]?/[\s]?[i1l]mballo[.]?[:]?)$|^(Trasporto[\s]?e[\s]?Acces[.]?[:]?)$" ;
		/// <summary>
		/// Every word of the first alternative is optional, so "bolli", "spese bolli" and "totale
		/// spese bolli" all match.
		/// </summary>
		private const string _label_spese_bolli		= @"^((totale)?[\s]?(spese)?[\s]?boll[i1l][.]?[:]?)$|^(bollo[\s]?fattura[.]?[:]?)$|^(spese[\s]?banca[.]?[:]?)$" ;
		private const string _label_telefono		= @"^(numero[\s]?verde)$" ;
		private const string _label_omaggi			= @"^(omagg[i1l])$|^(totale[\s]?omagg[i1l])$" ;
		private const string _label_abbuoni			= @"^(abbuon[i1l])$|^(abbuono)$" ;
		private const string _label_acconti			= @"^(accont[i1l])$|^(acconto)$" ;
		private const string _label_ritenuta		= @"^(r[i1l]tenuta[\s]?([d][i1l'])?[\s]?acconto[.]?[:]?)$" ;
		/// <summary>
		/// The optional [A-Z]{2} group, made case-insensitive by the options, allows a two-letter
		/// code between "imprese" and "n.".
		/// </summary>
		private const string _label_misc			= @"^(R[.]?E[.]?A[.]?[\s]?[n]?[.]?[:]?)$|^(reg[i1l]stro[\s]?[i1l]mprese[\s]?([A-Z]{2})?[\s]?[n]?[.]?[:]?)$" ;

		#endregion // INPUT PDF LABEL POSITION

		#region CURRENCY

		internal static Regex CurrencySymbol		= new System.Text.RegularExpressions.Regex(_currencysymbol,	options) ;

		#endregion // CURRENCY

		/// <summary>
		/// Number is the final form that NumberNormalize produces.
		/// </summary>
		internal static Regex Number				= new System.Text.RegularExpressions.Regex(_number,			options) ;
		internal static Regex NumberDirty			= new System.Text.RegularExpressions.Regex(_numberdirty,	options);
		internal static Regex NumberDecimalWrong	= new System.Text.RegularExpressions.Regex(_number_decimal_wrong, options) ;

		// replaces the last dot before the two decimal digits with a comma
		internal static string NumberNormalize(string number)
		{
			string normalized = number ;
			// Passing null to Matches throws ArgumentNullException, so callers must pass a string.
			MatchCollection mcn = NumberDecimalWrong.Matches( number );
			if (mcn.Count > 0)
			{
				// A NumberDecimalWrong match guarantees that the token ends in ".dd" and is at
				// least six characters long. Dropping the last three characters and appending ","
				// plus the two digits turns "1.234.56" into "1.234,56", which fits Number's first
				// alternative.
				normalized = number.Substring(0, number.Length - 3) + "," + number.Substring(number.Length - 2);
			}

			return normalized ;
		}

		#region DATE, TIME

		/// <summary>
		/// Date's initializer depends on _date, which depends on _months and is built at type
		/// initialization, unlike the const patterns.
		/// </summary>
		internal static Regex Date					= new System.Text.RegularExpressions.Regex(_date,			options) ;

		#endregion // DATE, TIME

		#region MISC TYPES

		internal static Regex TaxCode				= new System.Text.RegularExpressions.Regex( _taxcode,		options ) ;
		internal static Regex VatNumber				= new System.Text.RegularExpressions.Regex( _vatnumber,		options ) ;
		internal static Regex Percentage			= new System.Text.RegularExpressions.Regex( _percentage,	options ) ;
		internal static Regex DocNum				= new System.Text.RegularExpressions.Regex( _docnum,		options ) ;
		/// <summary>
		/// DocType tests all document kinds at once, while the Doc_* fields below tell which kind
		/// matched.
		/// </summary>
		internal static Regex DocType				= new System.Text.RegularExpressions.Regex( _doctype,		options ) ;
		internal static Regex TelNum				= new System.Text.RegularExpressions.Regex( _telnum,		options ) ;
		/// <summary>
		/// MonthName matches a whole token that is exactly one month word, but it does not say
		/// which month; MonthNumber gives that.
		/// </summary>
		internal static Regex MonthName				= new System.Text.RegularExpressions.Regex( _monthName,		options ) ;

		internal static Regex Label_CF				= new System.Text.RegularExpressions.Regex( _label_cf,					options) ;
		internal static Regex Label_PI				= new System.Text.RegularExpressions.Regex( _label_PI,					options) ;
		internal static Regex Label_Date			= new System.Text.RegularExpressions.Regex( _label_doc_data,			options) ;
		internal static Regex Label_DocNum			= new System.Text.RegularExpressions.Regex( _label_doc_num,				options) ;
		internal static Regex Label_TotDoc			= new System.Text.RegularExpressions.Regex( _label_tot_doc,				options) ;
		internal static Regex Label_TotImponibile	= new System.Text.RegularExpressions.Regex( _label_tot_imponibile,		options) ;
		internal static Regex Label_TotImposta		= new System.Text.RegularExpressions.Regex( _label_tot_imposta,			options) ;
		internal static Regex Label_TotMerce		= new System.Text.RegularExpressions.Regex( _label_tot_merce,			options) ;
		internal static Regex Label_TotPagare		= new System.Text.RegularExpressions.Regex( _label_tot_pagare,			options) ;
		internal static Regex Label_SpeseVarie		= new System.Text.RegularExpressions.Regex( _label_spese_varie,			options) ;
		internal static Regex Label_SpeseImballo	= new System.Text.RegularExpressions.Regex( _label_spese_imballo,		options) ;
		internal static Regex Label_SpeseIncasso	= new System.Text.RegularExpressions.Regex( _label_spese_incasso,		options) ;
		internal static Regex Label_SpeseTrasporto	= new System.Text.RegularExpressions.Regex( _label_spese_trasporto,		options) ;
		internal static Regex Label_SpeseBolli		= new System.Text.RegularExpressions.Regex( _label_spese_bolli,			options) ;
		internal static Regex Label_Telefono		= new System.Text.RegularExpressions.Regex( _label_telefono,			options) ;
		internal static Regex Label_Omaggi			= new System.Text.RegularExpressions.Regex( _label_omaggi,				options) ;
		internal static Regex Label_Abbuono			= new System.Text.RegularExpressions.Regex( _label_abbuoni,				options) ;
		internal static Regex Label_Acconto			= new System.Text.RegularExpressions.Regex( _label_acconti,				options) ;
		internal static Regex Label_Ritenuta		= new System.Text.RegularExpressions.Regex( _label_ritenuta,			options) ;
		internal static Regex Label_Misc			= new System.Text.RegularExpressions.Regex( _label_misc,				options) ;

		internal static Regex Doc_Fattura			= new System.Text.RegularExpressions.Regex( _doc_fattura,				options) ;
		internal static Regex Doc_Nota_Cred			= new System.Text.RegularExpressions.Regex( _doc_nota_cred,				options) ;
		internal static Regex Doc_Nota_Deb			= new System.Text.RegularExpressions.Regex( _doc_nota_deb,				options) ;
		internal static Regex Doc_Altro				= new System.Text.RegularExpressions.Regex( _doc_altro,					options) ;

		#endregion // MISC TYPES

		#endregion // TOKENS 
	}
}
