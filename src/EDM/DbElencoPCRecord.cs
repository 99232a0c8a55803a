/*
 * Row type for DbElencoPC that pairs a computer name with an archive serial and a documents path.
 * Each property reads or writes its named column through GetValue and SetValue.
 */
using System;
using System.Windows;

using ValroVex;
using ValroVex.Data;
using ValroVex.OS;

namespace ValroVex.EDM
{
	/// <summary>
	/// EDM <see cref="DbElencoPC"/> <see cref="DataRow"/>.
	/// </summary>
	internal sealed class DbElencoPCRecord : EDMRecord<DbElencoPC, DbElencoPCRecord>
	{
		/// <summary>
		/// Workstation interessata.
		/// </summary>
		public const String _COMPUTER_ = "COMPUTER";
		public const String _SYS_SERIALE_ = "SYS_SERIALE";
		public const String _SYS_PATH_DOCS_ = "SYS_PATH_DOCS";


		/// <inheritdoc cref="_COMPUTER_"/>
		public String Computer
		{
			get { return (String)GetValue(_COMPUTER_); }
			set { SetValue(_COMPUTER_, value); }
		}
		public String SysSeriale
		{
			get { return (String)GetValue(_SYS_SERIALE_); }
			set { SetValue(_SYS_SERIALE_, value); }
		}
		/// <summary>
		/// The PathItem stored for this computer and serial in SYS_PATH_DOCS.
		/// </summary>
		public PathItem SysPathDocs
		{
			get { return (PathItem)GetValue(_SYS_PATH_DOCS_); }
			set { SetValue(_SYS_PATH_DOCS_, value); }
		}
	}
}
