/*
 * Represents an authorization failure as an exception that carries a code, optional detail strings
 * and, for a missing identifier, the ITsid that was not found. Every constructor ends in the first
 * one, which swaps in a fixed list of password rules when the code is InvalidPassword. Code and
 * details are written by GetObjectData and read back by the protected constructor. Message is
 * rebuilt on each read from the inner exception's message or the code's first enum string, with
 * the details appended.
 */
using ValroVex.OS;
using ValroVex.Security;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ValroVex.EDM
{
	[Serializable]
	public class AuthException : Exception
	{
		public AuthException(AuthExceptionCode code, Exception innerException, params string[] details)
			: base(null, innerException)
		{
			this.Code = code;
			// For InvalidPassword the details passed in are ignored and this fixed rule list is
			// used instead.
			Details = code == AuthExceptionCode.InvalidPassword ?
				new[]
				{
					"diversa dal nome",
					"lunga almeno 8 caratteri",
					"contenere almeno una maiuscola",
					"contenere almeno una minuscola",
					"contenere almeno un numero",
					"non contenere caratteri diversi da !£$%&#@/()=?",
				}
					:
				details;
		}

		public AuthException(AuthExceptionCode code, params string[] details) : this(code, null, details) { }
		public AuthException(ITsid notFoundTsid, params string[] details) : this(AuthExceptionCode.TsidNotFound, null, details) { NotFoundTsid = notFoundTsid; }

		protected AuthException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			Code = (AuthExceptionCode)info.GetInt32(_Code);
			// A missing or non-array entry becomes an empty array, so Details stays non-null for
			// Message.
			Details = info.GetValue(_Details, typeof(string[])) as string[] ?? new string[0];
		}

		public static AuthException Forbidden<TPerms>(TPerms perms, Exception innerException = null) where TPerms : struct, IConvertible
		{
			// The details are the enum strings of every permission set in perms.
			return new AuthException(AuthExceptionCode.ForbiddenPermissions, innerException, EnumStringAttribute.StringsOf(perms));
		}

		public AuthExceptionCode Code { get; }
		public ITsid NotFoundTsid { get; }
		public string[] Details { get; }

		private const string _Code = "AuthExceptionCode";
		private const string _Details = "AuthExceptionDetails";

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue(_Code, (int)Code);
			info.AddValue(_Details, Details);
		}

		public override string Message
		{
			get
			{                
				// An inner exception's message takes precedence over the code's own text.
				string message = this.InnerException != null ? this.InnerException.Message : EnumStringAttribute.FirstStringOf(Code);
				if (Code == AuthExceptionCode.TsidNotFound && NotFoundTsid != null) message += ": " + NotFoundTsid.FullName(true);
				// One detail "x" gives "msg: x"; details "a" and "b" give "msg:" followed by "\n-
				// a\n- b".
				switch (Details.Length)
				{
					case 0: return message;
					case 1: return message + ": " + Details[0];
					default:
						var items = new List<string>();
						foreach (var eachDetail in Details) items.Add("\n- " + eachDetail);
						return message + ":" + String.Join("", items);
				}
			}
		}
	}
}
