/*
 * Collects the outcome of a signature check for COM clients: overall validity, error text, one
 * Firma per signature and extracted text. The two signer collections, one from
 * System.Security.Cryptography.Pkcs and one from BouncyCastle, are hidden from COM and serve
 * managed callers only.
 */
using Org.BouncyCastle.Cms;
using System.Runtime.InteropServices;
using System.Security.Cryptography.Pkcs;

namespace ValroVex.DigitalSign
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	sealed class VerificaFirmaEsito
	{
		public string ErrorMessage = "";
		public bool ValidSignature;
		[ComVisible(true)]
		public int NumeroFirme
		{
			// Reads the array length directly: the initial empty array gives zero, and a null
			// array makes this throw.
			get { return firma.Length; }
		}

		[ComVisible(true)]
		public Firma[] firma = new Firma[0];
		#region CLR_Only_Interface
		[ComVisible(false)]
		public SignerInfoCollection SignerCollection;
		[ComVisible(false)]
		public SignerInformationStore SignerCollectionBC;
		#endregion //CLR_Only_Interface
		[ComVisible(true)]
		public string TestoEstratto = "";
	}
}
