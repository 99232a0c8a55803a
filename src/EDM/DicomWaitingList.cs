/*
 * Provides a typed recordset and record for PROTO_TABELLA, whose rows hold TIPO_TAB, RIC_SPE and
 * VALORE and are identified by IDRec.
 */
using System.Security.Principal;
using System.Windows;
using ValroVex;
using ValroVex.Data;

namespace ValroVex.EDM
{
#region EDMDb - SCDiag

sealed class ProtoTabella : EDMRecordset<ProtoTabella, ProtoTabellaRecord>
{
	public const string _TABLE_ = "PROTO_TABELLA";

	public ProtoTabella(EDMConfig config = null) : base(config, _TABLE_)
	{
		// IDRec is set as the id column, so the base recordset identifies rows by it.
		IdColumn = ProtoTabellaRecord._IDRec_;
	}
}

sealed class ProtoTabellaRecord : EDMRecord<ProtoTabella, ProtoTabellaRecord>
{
	public const string _TIPO_TAB_ = "TIPO_TAB";
	public const string _RIC_SPE_ = "RIC_SPE";
	public const string _VALORE_ = "VALORE";
	public const string _IDRec_ = "IDRec";

	public int TipoTab
	{
		get { return (int)GetValue(_TIPO_TAB_); }
		set { SetValue(_TIPO_TAB_, value); }
	}

	public int RicSpe
	{
		get { return (int)GetValue(_RIC_SPE_); }
		set { SetValue(_RIC_SPE_, value); }
	}

	public string Valore
	{
		get { return (string)GetValue(_VALORE_); }
		set { SetValue(_VALORE_, value); }
	}

	public int Idrec
	{
		// This property is read-only, and it returns -1 when IDRec holds no value.
		get { return GetValue<int>(_IDRec_, -1); } }
}
#endregion
}
