/*
 * Carries the result of a timestamp check to COM clients as read-only properties over internal
 * fields, so only code in the same assembly can set them. Most getters return their field
 * unchanged. String fields start empty, so unset values read as empty strings rather than null.
 * CertFirmaBase64 is the one computed property. tsrBase64 has no getter at all, and certificatoTSR
 * is reached only through CertFirmaBase64.
 */
using Org.BouncyCastle.X509;
using System;
using System.Runtime.InteropServices;

namespace ValroVex.DigitalSign
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	sealed class VerificaMarcaEsito
	{
		internal bool verifica;
		internal string errore = "";
		internal string numeroSeriale = "";
		internal string dataMarcatura = "";
		internal string dataVerifica = "";
		internal string enteCertificatore = "";
		internal string firmatario = "";
		internal string improntaAlgId = "";
		internal string improntaTSR = "";
		internal string improntaTSRHex = "";
		internal string improntaMarcato = "";
		internal string fileTSR = "";
		internal string fileMarcato = "";
		internal bool tsrBase64;
		internal string certValidStart = "";
		internal string certValidEnd = "";
		internal string certSerialNumber = "";
		internal string certImpronta = "";
		internal X509Certificate certificatoTSR;
		internal DateTime timeStampTokenDate;
		public bool Verifica { get { return verifica; } }
		public string Errore { get { return errore; } }
		public string NumeroSeriale { get { return numeroSeriale; } }
		public string EnteCertificatore { get { return enteCertificatore; } }
		public string DataMarcatura { get { return dataMarcatura; } }
		public string DataVerifica { get { return dataVerifica; } }
		public string Firmatario { get { return firmatario; } }
		public string FileTSR { get { return fileTSR; } }
		public string FileMarcato { get { return fileMarcato; } }
		public string ImprontaMarcato { get { return improntaMarcato; } }
		public string ImprontaTSR { get { return improntaTSR; } }
		public string ImprontaTSRHex { get { return improntaTSRHex; } }
		public string ImprontaAlgOid { get { return improntaAlgId; } }
		public string CertFirmaBase64
		{
			get
			{
				// GetEncoded returns the DER bytes, so the result is the Base64 form of the DER
				// certificate. Without a certificate, the getter returns an empty string instead
				// of throwing.
				return certificatoTSR == null
					? ""
					: Convert.ToBase64String(certificatoTSR.GetEncoded());
			}
		}
		public string CertFirmaValidoDal { get { return certValidStart; } }
		public string CertFirmaValidoAl { get { return certValidEnd; } }
		public string CertFirmaNumeroSeriale { get { return certSerialNumber; } }
		public string CertFirmaImpronta { get { return certImpronta; } }
		/// <summary>
		/// DateTime defaults to DateTime.MinValue, so an unset date reads as that value, not as an
		/// empty string.
		/// </summary>
		public DateTime TimeStampTokenDate { get { return timeStampTokenDate; } }
	}
}
