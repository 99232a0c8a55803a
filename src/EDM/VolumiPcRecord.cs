/*
 * Row type for VolumiPc that pairs a computer name and disk id with a path. VolumiRecord.GetPath
 * looks up a row of this kind and uses its SysCatPath when IdCheck accepts it; otherwise it falls
 * back to the volume's own path.
 */
using System;
using System.Data;
using System.Windows;

using ValroVex;
using ValroVex.Data;
using ValroVex.OS;

namespace ValroVex.EDM
{
	/// <summary>
	/// EDM <see cref="VolumiPc"/> <see cref="DataRow"/>.
	/// </summary>
	internal sealed class VolumiPcRecord : EDMRecord<VolumiPc, VolumiPcRecord>
	{
		public const String _COMPUTER_ = "COMPUTER";
		public const String _SYS_CAT_DISCO_ = "SYS_CAT_DISCO";
		public const String _SYS_CAT_PATH_ = "SYS_CAT_PATH";

		//

		public String Computer
		{
			get { return (String)GetValue(_COMPUTER_); }
			set { SetValue(_COMPUTER_, value); }
		}
		public String SysCatDisco
		{
			get { return (String)GetValue(_SYS_CAT_DISCO_); }
			set { SetValue(_SYS_CAT_DISCO_, value); }
		}
		public PathItem SysCatPath
		{
			get { return (PathItem)GetValue(_SYS_CAT_PATH_); }
			set { SetValue(_SYS_CAT_PATH_, value); }
		}
	}
}
