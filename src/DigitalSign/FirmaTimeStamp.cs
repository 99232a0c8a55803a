/*
 * Describes one timestamp attached to a signature, for COM clients: details of the certificate
 * behind it, validity flags, serial number, dates and hash fields. It also holds the BouncyCastle
 * token, which is hidden from COM. Certificate handling mirrors Firma: the string is parsed on
 * first use and cached until it is reassigned. The derived properties yield empty strings while no
 * certificate string is set.
 */
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Tsp;
using ValroVex.DigiDoc;
using ValroVex.DigitalSign;

namespace ValroVex.DigitalSign
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	sealed class FirmaTimeStamp
	{
		#region CLR_Only_Interface
		/// <summary>
		/// Hidden from the COM interface, so only managed callers can reach the raw token.
		/// </summary>
		[ComVisible(false)]
		public TimeStampToken timeStampToken;
		#endregion //CLR_Only_Interface

		string m_base64 = "";
		X509Certificate2 m_cert = null;
		public string CertificatoFirmaBase64
		{
			get { return m_base64; }
			set
			{
				m_base64 = value;
				// Clearing the cache forces the next Certificate read to parse the new string.
				m_cert = null;
			}
		}
		X509Certificate2 Certificate
		{
			get
			{
				return m_cert ??
				(
					m_cert = m_base64.IsNullOrEmpty(false)
					? null
					: new X509Certificate2(
						(byte[])new BinaryData(m_base64)
					)
				);
			}
		}
		public string EnteCertificatore
		{
			get { return Certificate?.GetNameInfo(X509NameType.SimpleName, true) ?? ""; }
		}
		public string SoggettoFirmatario
		{
			get { return Certificate?.GetNameInfo(X509NameType.SimpleName, false) ?? ""; }
		}
		public string NumeroSerialeCertificato
		{
			get { return Certificate?.GetSerialNumberString() ?? ""; }
		}
		public string CertificatoValidoDal
		{
			get { return Certificate?.GetEffectiveDateString() ?? ""; }
		}
		public string CertificatoValidoAl
		{
			get { return Certificate?.GetExpirationDateString() ?? ""; }
		}
		public bool CertificatoValido;
		public bool MarcaValida;
		public string NumeroSerialeMarca = "";
		public string DataMarcatura = "";
		public string DataVerifica = "";
		public string ImprontaAlgId = "";
		public string Impronta = "";
	}
}
