/*
 * COM-visible record of two counters, two numeric codes, an outcome flag and a message.
 */
using System.Runtime.InteropServices;

namespace ValroVex.DigitalSign
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	sealed class MarcaContaEsito
	{
		public int MSGNO;
		public int ERRNO;
		public int Disponibili;
		public int Consumate;
		public bool Esito;
		public string Messaggio = "";
	}
}
