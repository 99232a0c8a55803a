/*
 * Provides recordsets for two tables. In Auth_Log, each row's Data column holds an AlbenixLogData,
 * serialized with BinaryData through a Rijndael encryptor. In Auth_Sent_Log, rows hold a
 * timestamp, a UUID, First and Last times, a last ID, a count, a Compromised flag and notes.
 * GetLastId reads Last_ID from the Auth_Sent_Log row with the highest ID_Rec.
 */
using System;
using ValroVex.Data;
using ValroVex.Security;

namespace ValroVex.EDM
{
sealed class AuthLog : EDMRecordset<AuthLog, AuthLogRecord>
{
	public const string _TABLE_ = "Auth_Log";

	public AuthLog(EDMConfig config = null) : base(config, _TABLE_)
	{
		IdColumn = AuthLogRecord._ID_Rec_;
	}
}

sealed class AuthLogRecord : EDMRecord<AuthLog, AuthLogRecord>
{
	public const string _ID_Rec_ = "ID_Rec";
	public const string _Data_ = "Data";

	public int Id { get { return GetValue<int>(_ID_Rec_, -1); } }

	/// <summary>
	/// A new encryptor is created on each access. Writing and reading go through this same
	/// property, so data is stored and read back with the same encryptor type.
	/// </summary>
	IEncryptor _Encryptor { get { return new RijndaelEncryptor(); } }

	public bool SerializeData(AlbenixLogData data)
	{
		// The serialized data is stored as a byte array, and SetValue's success flag is returned.
		return SetValue(_Data_, BinaryData.Serialize(_Encryptor, data).ToArray());
	}

	public AlbenixLogData DeserializeData()
	{
		using (Fault.ActionDebug())
		{
			Any data = GetValue(_Data_);
			// Because of the `as` cast, a Data value that is not a byte array reaches BinaryData
			// as null.
			var bin_data = new BinaryData(data.Value as byte[]);
			return bin_data.Deserialize<AlbenixLogData>(_Encryptor);
		}
	}
}

sealed class AuthSentLog : EDMRecordset<AuthSentLog, AuthSentLogRecord>
{
	public const string _TABLE_ = "Auth_Sent_Log";

	public AuthSentLog(EDMConfig config = null) : base(config, _TABLE_)
	{
		IdColumn = AuthSentLogRecord._ID_Rec_;
	}

	public static int GetLastId(EDMConfig config)
	{
		using (Fault.ActionNone())
		{
			using (var db = new AuthSentLog(config))
			{
				// "TOP 1 *" combined with a descending sort on ID_Rec selects only the newest row.
				// Example: with ID_Rec values 7, 8 and 9, row 9's Last_ID is returned. If the open
				// fails or the table is empty, the result is -1.
				db.SourceParams = "TOP 1 *";
				db.Sort = Query.FormatName(AuthSentLogRecord._ID_Rec_) + " DESC";
				return (db.OpenRow() && !db.IsEmpty ? db.Row.LastId : -1);
			}
		}
	}
}

sealed class AuthSentLogRecord : EDMRecord<AuthSentLog, AuthSentLogRecord>
{
	public const string _ID_Rec_ = "ID_Rec";
	public const string _Timestamp_ = "Timestamp";
	public const string _UUID_ = "UUID";
	public const string _First_ = "First";
	public const string _Last_ = "Last";
	public const string _Last_ID_ = "Last_ID";
	public const string _Count_ = "Count";
	public const string _Compromised_ = "Compromised";
	public const string _Notes_ = "Notes";

	public int IdRec { get { return GetValue<int>(_ID_Rec_, -1); } }

	public DateTime Timestamp
	{
		get { return (DateTime)GetValue(_Timestamp_); }
		set { SetValue(_Timestamp_, value); }
	}

	public Guid Uuid
	{
		get { return (Guid)GetValue(_UUID_); }
		set { SetValue(_UUID_, value); }
	}

	public DateTime First
	{
		get { return (DateTime)GetValue(_First_); }
		set { SetValue(_First_, value); }
	}

	public DateTime Last
	{
		get { return (DateTime)GetValue(_Last_); }
		set { SetValue(_Last_, value); }
	}

	/// <summary>
	/// This holds the Last_ID column that GetLastId returns for the newest row.
	/// </summary>
	public int LastId
	{
		get { return (int)GetValue(_Last_ID_); }
		set { SetValue(_Last_ID_, value); }
	}

	public int Count
	{
		get { return (int)GetValue(_Count_); }
		set { SetValue(_Count_, value); }
	}

	public bool Compromised
	{
		get { return (bool)GetValue(_Compromised_); }
		set { SetValue(_Compromised_, value); }
	}

	public string Notes
	{
		get { return (string)GetValue(_Notes_); }
		set { SetValue(_Notes_, value); }
	}
}
}
