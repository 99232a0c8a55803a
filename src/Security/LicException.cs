using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace ValroVex.Security
{
	/// <summary>
	/// Errore della licenza a chiave (<see cref="Lic"/>): codice ed eventuali dettagli, con il
	/// messaggio tratto dal testo del codice.
	/// </summary>
	[Serializable]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public sealed class LicException : Exception
	{
		private const String _Code = "LicExceptionCode";
		private const String _Details = "LicExceptionDetails";

		public LicException(LicExceptionCode code = LicExceptionCode.Undefined, String details = null) : base(null)
		{
			Code = code;
			Details = details.ValidTrimmedString("");
		}

		private LicException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			Code = (LicExceptionCode)info.GetInt32(_Code);
			Details = info.GetString(_Details);
		}

		public LicExceptionCode Code { get; }

		public String Details { get; }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(_Code, Code);
			info.AddValue(_Details, Details);
		}

		public override String Message
		{
			get
			{
				String message = EnumStringAttribute.FirstStringOf(Code);
				if (!Details.IsNullOrEmpty())
					message += ": " + Details;
				return message;
			}
		}
	}
}
