/*
 * Binds the Mail_Keywords table to a recordset keyed on KeyId, with a record holding a read-only
 * int id and a writable keyword string. The file has no System using because none of its types
 * need it.
 */
using ValroVex.Data;

namespace ValroVex.EDM {
	internal sealed class MailKeywords: EDMRecordset<MailKeywords, MailKeywordsRecord> {
		public	const string _TABLE_ = "Mail_Keywords";
		public MailKeywords(EDMConfig config = null)
								: base(config, _TABLE_) {
			IdColumn = "KeyId";
		}
	}
	internal sealed class MailKeywordsRecord: EDMRecord<MailKeywords, MailKeywordsRecord> {
		public		const string	_KeyId_							= "KeyId";
		public		const string	_Keyword_						= "Keyword";

		public		MailKeywordsRecord()
																: base() {
					}
		/// <summary>
		/// The property is spelled Keyid, while its constant is _KeyId_. It reads with -1 as the
		/// fallback and has no setter.
		/// </summary>
		public		int				Keyid							{ get { return GetValue<int>(_KeyId_, -1); } }
		/// <summary>
		/// The keyword is stored as given, with no case or duplicate check in this record.
		/// </summary>
		public		string			Keyword							{ get { return (string)GetValue(_Keyword_); }
																	set { SetValue(_Keyword_, value); }
																}
	}
}
