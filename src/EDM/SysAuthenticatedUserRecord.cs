/*
 * Typed accessors over one SYS_AUTHENTICATED_USER row: user name and user GUID, token, service
 * name, SID, crypto type, public and private key text, and authentication and expiry dates. Only
 * IdRec is read-only. Every other property reads and writes its column directly through GetValue
 * and SetValue.
 */
using System;
using ValroVex;
using ValroVex.Data;

namespace ValroVex.EDM
{
    //! Record tabella "SYS_AUTHENTICATED_USER".
    /*!
    Tabella di gestione autenticazione utenti.
    */
    internal sealed class SysAuthenticatedUserRecord :
	                    EDMRecord <SysAuthenticatedUser, SysAuthenticatedUserRecord>
    {
	public const string _IDRec_ = "IDRec";
	public const string _Username_ = "Username";
	public const string _GUID_User_ = "GUID_User";
	public const string _Token_ = "Token";
	public const string _Service_Name_ = "Service_Name";
	public const string _SID_ = "SID";
	public const string _Crypto_Type_ = "Crypto_Type";
	public const string _Public_Key_ = "Public_Key";
	public const string _Private_Key_ = "Private_Key";
	public const string _Auth_Date_ = "Auth_Date";
	public const string _Auth_Expire_ = "Auth_Expire";
    #region Constructors
	public SysAuthenticatedUserRecord()
	{
	}
    #endregion
    #region Properties

	public int IdRec
	{
		get
		{
			// -1 is the fallback passed to GetValue when the row has no id.
			return GetValue<int>(_IDRec_, -1);
		}
	}

	public string Username
	{
		get
		{
			return (string)GetValue(_Username_);
		}
		set
		{
			SetValue(_Username_, value);
		}
	}

	public Guid GuidUser
	{
		get
		{
			// The Guid and DateTime getters convert, so a null column gives Guid.Empty or MinValue.
			return (Guid)GetValue(_GUID_User_);
		}
		set
		{
			SetValue(_GUID_User_, value);
		}
	}

	public Guid Token
	{
		get
		{
			return (Guid)GetValue(_Token_);
		}
		set
		{
			SetValue(_Token_, value);
		}
	}

	public string ServiceName
	{
		get
		{
			return (string)GetValue(_Service_Name_);
		}
		set
		{
			SetValue(_Service_Name_, value);
		}
	}

	public Guid SID
	{
		get
		{
			// SID is the column that SysAuthenticatedUser maps as its GUID column.
			return (Guid)GetValue(_SID_);
		}
		set
		{
			SetValue(_SID_, value);
		}
	}

	public int CryptoType
	{
		get
		{
			// Converting int cast. A null or unconvertible column value reads as 0.
			return (int)GetValue(_Crypto_Type_);
		}
		set
		{
			SetValue(_Crypto_Type_, value);
		}
	}

	public string PublicKey
	{
		get
		{
			return (string)GetValue(_Public_Key_);
		}
		set
		{
			SetValue(_Public_Key_, value);
		}
	}

	public string PrivateKey
	{
		get
		{
			return (string)GetValue(_Private_Key_);
		}
		set
		{
			SetValue(_Private_Key_, value);
		}
	}

	public DateTime AuthDate
	{
		get
		{
			// AuthDate and AuthExpire are plain stored values, and this class never compares them.
			return (DateTime)GetValue(_Auth_Date_);
		}
		set
		{
			SetValue(_Auth_Date_, value);
		}
	}

	public DateTime AuthExpire
	{
		get
		{
			return (DateTime)GetValue(_Auth_Expire_);
		}
		set
		{
			SetValue(_Auth_Expire_, value);
		}
	}

    #endregion
  }
}
