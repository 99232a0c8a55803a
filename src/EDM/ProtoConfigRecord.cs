/*
 * A typed record for ProtoConfig rows. It holds a TIPOPROTO string, a CONFIG flag, the
 * RICHIESTORFILE and RICHIESTOSFILE flags, BLOCCO and RICHIESTO flags for R and S numbered 1 to 5,
 * the RICHIESTOROGG and RICHIESTOSOGG flags, LOADCOMBO and a read-only IDRec. Each property reads
 * by casting GetValue and writes through SetValue with the matching column constant.
 */
using System.Security.Principal;
using System.Windows;
using ValroVex;
using ValroVex.Data;

namespace ValroVex.EDM
{
#region EDMDb - SCDiag

sealed class ProtoConfigRecord : EDMRecord<ProtoConfig, ProtoConfigRecord>
{
	/// <summary>
	/// Each constant must match the column name exactly, because the getter and setter of its
	/// property both use it. A new numbered block needs four new constants, one for each of
	/// BLOCCOR, RICHIESTOR, BLOCCOS and RICHIESTOS.
	/// </summary>
	public const string _TIPOPROTO_ = "TIPOPROTO";
	public const string _CONFIG_ = "CONFIG";
	public const string _RICHIESTORFILE_ = "RICHIESTORFILE";
	public const string _RICHIESTOSFILE_ = "RICHIESTOSFILE";
	public const string _BLOCCOR1_ = "BLOCCOR1";
	public const string _RICHIESTOR1_ = "RICHIESTOR1";
	public const string _BLOCCOS1_ = "BLOCCOS1";
	public const string _RICHIESTOS1_ = "RICHIESTOS1";
	public const string _BLOCCOR2_ = "BLOCCOR2";
	public const string _RICHIESTOR2_ = "RICHIESTOR2";
	public const string _BLOCCOS2_ = "BLOCCOS2";
	public const string _RICHIESTOS2_ = "RICHIESTOS2";
	public const string _BLOCCOR3_ = "BLOCCOR3";
	public const string _RICHIESTOR3_ = "RICHIESTOR3";
	public const string _BLOCCOS3_ = "BLOCCOS3";
	public const string _RICHIESTOS3_ = "RICHIESTOS3";
	public const string _BLOCCOR4_ = "BLOCCOR4";
	public const string _RICHIESTOR4_ = "RICHIESTOR4";
	public const string _BLOCCOS4_ = "BLOCCOS4";
	public const string _RICHIESTOS4_ = "RICHIESTOS4";
	public const string _BLOCCOR5_ = "BLOCCOR5";
	public const string _RICHIESTOR5_ = "RICHIESTOR5";
	public const string _BLOCCOS5_ = "BLOCCOS5";
	public const string _RICHIESTOS5_ = "RICHIESTOS5";
	public const string _RICHIESTOROGG_ = "RICHIESTOROGG";
	public const string _RICHIESTOSOGG_ = "RICHIESTOSOGG";
	public const string _LOADCOMBO_ = "LOADCOMBO";
	public const string _IDRec_ = "IDRec";

	public string Tipoproto
	{
		// The casts convert through Any: a null or unconvertible value reads as the default
		// (null for the string, false for the bools) instead of throwing.
		get { return (string)GetValue(_TIPOPROTO_); }
		set { SetValue(_TIPOPROTO_, value); }
	}

	/// <summary>
	/// The property is named ConfigColumn while its column is CONFIG, so look it up by the constant
	/// rather than the property name.
	/// </summary>
	public bool ConfigColumn
	{
		get { return (bool)GetValue(_CONFIG_); }
		set { SetValue(_CONFIG_, value); }
	}

	/// <summary>
	/// RICHIESTORFILE and RICHIESTOSFILE are independent columns, so setting one leaves the other
	/// unchanged.
	/// </summary>
	public bool Richiestorfile
	{
		get { return (bool)GetValue(_RICHIESTORFILE_); }
		set { SetValue(_RICHIESTORFILE_, value); }
	}

	public bool Richiestosfile
	{
		get { return (bool)GetValue(_RICHIESTOSFILE_); }
		set { SetValue(_RICHIESTOSFILE_, value); }
	}

	/// <summary>
	/// The numbered flags come in sets of four for each number from 1 to 5: BLOCCOR, RICHIESTOR,
	/// BLOCCOS and RICHIESTOS. Every flag is its own column, and nothing here ties a BLOCCO flag to
	/// the RICHIESTO flag with the same number.
	/// </summary>
	public bool Bloccor1
	{
		get { return (bool)GetValue(_BLOCCOR1_); }
		set { SetValue(_BLOCCOR1_, value); }
	}

	public bool Richiestor1
	{
		get { return (bool)GetValue(_RICHIESTOR1_); }
		set { SetValue(_RICHIESTOR1_, value); }
	}

	public bool Bloccos1
	{
		get { return (bool)GetValue(_BLOCCOS1_); }
		set { SetValue(_BLOCCOS1_, value); }
	}

	public bool Richiestos1
	{
		get { return (bool)GetValue(_RICHIESTOS1_); }
		set { SetValue(_RICHIESTOS1_, value); }
	}

	/// <summary>
	/// Block 2 follows the same four-flag layout as block 1, and so do blocks 3 to 5 below.
	/// </summary>
	public bool Bloccor2
	{
		get { return (bool)GetValue(_BLOCCOR2_); }
		set { SetValue(_BLOCCOR2_, value); }
	}

	public bool Richiestor2
	{
		get { return (bool)GetValue(_RICHIESTOR2_); }
		set { SetValue(_RICHIESTOR2_, value); }
	}

	public bool Bloccos2
	{
		get { return (bool)GetValue(_BLOCCOS2_); }
		set { SetValue(_BLOCCOS2_, value); }
	}

	public bool Richiestos2
	{
		get { return (bool)GetValue(_RICHIESTOS2_); }
		set { SetValue(_RICHIESTOS2_, value); }
	}

	public bool Bloccor3
	{
		get { return (bool)GetValue(_BLOCCOR3_); }
		set { SetValue(_BLOCCOR3_, value); }
	}

	public bool Richiestor3
	{
		get { return (bool)GetValue(_RICHIESTOR3_); }
		set { SetValue(_RICHIESTOR3_, value); }
	}

	public bool Bloccos3
	{
		get { return (bool)GetValue(_BLOCCOS3_); }
		set { SetValue(_BLOCCOS3_, value); }
	}

	public bool Richiestos3
	{
		get { return (bool)GetValue(_RICHIESTOS3_); }
		set { SetValue(_RICHIESTOS3_, value); }
	}

	public bool Bloccor4
	{
		get { return (bool)GetValue(_BLOCCOR4_); }
		set { SetValue(_BLOCCOR4_, value); }
	}

	public bool Richiestor4
	{
		get { return (bool)GetValue(_RICHIESTOR4_); }
		set { SetValue(_RICHIESTOR4_, value); }
	}

	public bool Bloccos4
	{
		get { return (bool)GetValue(_BLOCCOS4_); }
		set { SetValue(_BLOCCOS4_, value); }
	}

	public bool Richiestos4
	{
		get { return (bool)GetValue(_RICHIESTOS4_); }
		set { SetValue(_RICHIESTOS4_, value); }
	}

	public bool Bloccor5
	{
		get { return (bool)GetValue(_BLOCCOR5_); }
		set { SetValue(_BLOCCOR5_, value); }
	}

	public bool Richiestor5
	{
		get { return (bool)GetValue(_RICHIESTOR5_); }
		set { SetValue(_RICHIESTOR5_, value); }
	}

	public bool Bloccos5
	{
		get { return (bool)GetValue(_BLOCCOS5_); }
		set { SetValue(_BLOCCOS5_, value); }
	}

	public bool Richiestos5
	{
		get { return (bool)GetValue(_RICHIESTOS5_); }
		set { SetValue(_RICHIESTOS5_, value); }
	}

	/// <summary>
	/// RICHIESTOROGG and RICHIESTOSOGG are another R and S pair, separate from the FILE pair and
	/// from the numbered blocks.
	/// </summary>
	public bool Richiestorogg
	{
		get { return (bool)GetValue(_RICHIESTOROGG_); }
		set { SetValue(_RICHIESTOROGG_, value); }
	}

	public bool Richiestosogg
	{
		get { return (bool)GetValue(_RICHIESTOSOGG_); }
		set { SetValue(_RICHIESTOSOGG_, value); }
	}

	/// <summary>
	/// LOADCOMBO is a plain flag column; this record attaches no other behavior to it.
	/// </summary>
	public bool Loadcombo
	{
		get { return (bool)GetValue(_LOADCOMBO_); }
		set { SetValue(_LOADCOMBO_, value); }
	}

	/// <summary>
	/// This property is read-only and returns -1 when IDRec holds no value.
	/// </summary>
	public int Idrec
	{
		get { return GetValue<int>(_IDRec_, -1); }
	}
}
#endregion
}
