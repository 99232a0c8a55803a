using System;
using ValroVex.Native;

namespace ValroVex.OS {
	public partial struct PathItem {
		#region UNC

		string _UNC() {
			if (m_UNC != null) return m_UNC;
			m_UNC = _Valid;
			// Remote and UNC paths stay as they are, and so does any path the network provider
			// does not map (a local drive, or a system without mpr.dll).
			if (!IsSet || IsUNC || IsRemote || Environment.OSVersion.Platform != PlatformID.Win32NT) return m_UNC;
			try {
				unsafe {
					uint size = 1024;
					var buffer = new byte[size];
					var err = API.ERROR.MORE_DATA;
					fixed (char* local = m_UNC) {
						while (err == API.ERROR.MORE_DATA) {
							// The buffer receives the structure followed by the string it points to.
							fixed (byte* info = buffer)
								if ((err = WNetGetUniversalName(local, NAME_INFO_LEVEL.UNIVERSAL, info, &size)) == API.ERROR.SUCCESS)
									return m_UNC = new string(((UNIVERSAL_NAME_INFO*)info)->lpUniversalName);
							if (err == API.ERROR.MORE_DATA) buffer = new byte[size];
						}
					}
				}
			}
			catch(Exception ex) {
				Fault.CatchAndDebug(ex);
			}
			return m_UNC;
		}
		#endregion
	}
}
