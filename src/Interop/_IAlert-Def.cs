namespace ValroVex.Interop {
	using System.Runtime.ConstrainedExecution;
	using System.Security;
	using System.Windows.Forms;
	using System.Xml.Serialization;
}
