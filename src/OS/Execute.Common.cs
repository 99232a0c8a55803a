/*
 * Defines COM-visible execution options: window show states whose values are taken one-to-one from
 * ProcessWindowStyle, and a capture mode choosing properties, events, both or neither.
 */
namespace ValroVex.OS {
	using System.Diagnostics;
	using System.Runtime;
	using System.Runtime.InteropServices;
	using System.Security.Permissions;
	using Forms = System.Windows.Forms;

	[ComVisible(true)]
	internal enum ExecuteShow {
		Normal = ProcessWindowStyle.Normal,
		Maximized = ProcessWindowStyle.Maximized,
		Minimized = ProcessWindowStyle.Minimized,
		Hidden = ProcessWindowStyle.Hidden
	}

	[ComVisible(true)]
	internal enum ExecuteCapture {
		None,
		ByProperties,
		ByEvents,
		Both
	}
}
