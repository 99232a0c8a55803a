/*
 * Provides a typed recordset and record for PROTO_DB. Each column is exposed as a property that
 * reads by casting GetValue and writes through SetValue with the same column constant. ID_REC
 * identifies the rows and is the only read-only property.
 */
using System;
using System.Security.Principal;
using System.Windows;

using ValroVex;
using ValroVex.Data;

namespace ValroVex.EDM
{
#region EDMDb - SCDiag

sealed class ProtoDb : EDMRecordset<ProtoDb, ProtoDbRecord>
{
	public const string _TABLE_ = "PROTO_DB";

	public ProtoDb(EDMConfig config = null) : base(config, _TABLE_)
	{
		// ID_REC is set as the id column, so the base recordset identifies and locates rows by it.
		IdColumn = ProtoDbRecord._ID_REC_;
	}
}

sealed class ProtoDbRecord : EDMRecord<ProtoDb, ProtoDbRecord>
{
	/// <summary>
	/// Each constant must match the column name exactly, because the getter and setter of a
	/// property both pass it to the record. Renaming a column therefore means changing only its
	/// constant.
	/// </summary>
	public const string _ID_REC_ = "ID_REC";
	public const string _ID_GRUPPO_ = "ID_GRUPPO";
	public const string _GUID_GRUPPO_ = "GUID_GRUPPO";
	public const string _ANNO_ = "ANNO";
	public const string _UNICO_ = "UNICO";
	public const string _PEC_ = "PEC";
	public const string _SYS_SERIALE_RIC_ = "SYS_SERIALE_RIC";
	public const string _SYS_SERIALE_SPE_ = "SYS_SERIALE_SPE";
	public const string _SYS_SERIALE_PEC_ = "SYS_SERIALE_PEC";
	public const string _START_RIC_ = "START_RIC";
	public const string _START_SPE_ = "START_SPE";
	public const string _SYS_SERIALE_RIC_ORIG_ = "SYS_SERIALE_RIC_ORIG";
	public const string _SYS_SERIALE_SPE_ORIG_ = "SYS_SERIALE_SPE_ORIG";
	public const string _ATTIVA_INSERIMENTO_ = "ATTIVA_INSERIMENTO";
	public const string _ETICHETTA_BARCODE_ = "ETICHETTA_BARCODE";

	/// <summary>
	/// This property is read-only and returns -1 when ID_REC holds no value.
	/// </summary>
	public int IdRec { get { return GetValue<int>(_ID_REC_, -1); } }

	public int IdGruppo
	{
		// A converting cast, so a null ID_GRUPPO or ANNO reads as zero instead of throwing.
		get { return (int)GetValue(_ID_GRUPPO_); }
		set { SetValue(_ID_GRUPPO_, value); }
	}

	public Guid GuidGruppo
	{
		// GUID_GRUPPO and ID_GRUPPO are separate columns, and nothing here keeps them consistent
		// with each other.
		get { return (Guid)GetValue(_GUID_GRUPPO_); }
		set { SetValue(_GUID_GRUPPO_, value); }
	}

	public int Anno
	{
		get { return (int)GetValue(_ANNO_); }
		set { SetValue(_ANNO_, value); }
	}

	public bool Unico
	{
		get { return (bool)GetValue(_UNICO_); }
		set { SetValue(_UNICO_, value); }
	}

	public bool Pec
	{
		get { return (bool)GetValue(_PEC_); }
		set { SetValue(_PEC_, value); }
	}

	public string SysSerialeRic
	{
		get { return (string)GetValue(_SYS_SERIALE_RIC_); }
		set { SetValue(_SYS_SERIALE_RIC_, value); }
	}

	public string SysSerialeSpe
	{
		get { return (string)GetValue(_SYS_SERIALE_SPE_); }
		set { SetValue(_SYS_SERIALE_SPE_, value); }
	}

	public string SysSerialePec
	{
		get { return (string)GetValue(_SYS_SERIALE_PEC_); }
		set { SetValue(_SYS_SERIALE_PEC_, value); }
	}

	/// <summary>
	/// START_RIC and START_SPE are typed as double, unlike the int IdGruppo and Anno, so using them
	/// as whole numbers needs an explicit conversion.
	/// </summary>
	public double StartRic
	{
		get { return (double)GetValue(_START_RIC_); }
		set { SetValue(_START_RIC_, value); }
	}

	public double StartSpe
	{
		get { return (double)GetValue(_START_SPE_); }
		set { SetValue(_START_SPE_, value); }
	}

	public string SysSerialeRicOrig
	{
		// The ORIG serials are separate columns from SYS_SERIALE_RIC and SYS_SERIALE_SPE, so
		// writing one does not change the other.
		get { return (string)GetValue(_SYS_SERIALE_RIC_ORIG_); }
		set { SetValue(_SYS_SERIALE_RIC_ORIG_, value); }
	}

	public string SysSerialeSpeOrig
	{
		get { return (string)GetValue(_SYS_SERIALE_SPE_ORIG_); }
		set { SetValue(_SYS_SERIALE_SPE_ORIG_, value); }
	}

	public bool AttivaInserimento
	{
		get { return (bool)GetValue(_ATTIVA_INSERIMENTO_); }
		set { SetValue(_ATTIVA_INSERIMENTO_, value); }
	}

	public string EtichettaBarcode
	{
		get { return (string)GetValue(_ETICHETTA_BARCODE_); }
		set { SetValue(_ETICHETTA_BARCODE_, value); }
	}
}
#endregion
}
