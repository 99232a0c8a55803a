using System;
using ValroVex;
using ValroVex.Data;

namespace ValroVex.EDM
{
  //! Record tabella "AREE".
  /*!
  Tabella delle aree di quamezozione uffici.
  */
  internal sealed class AreeRecord :
	                    EDMRecord <Aree, AreeRecord>
  {
	/// <summary>
	/// ID_PARENT is the old integer link. GUID_Parent replaces it.
	/// </summary>
	public const string _ID_AREA_ = "ID_AREA";
	public const string _ID_PARENT_ = "ID_PARENT";
  public const string _GUID_ = "GUID";
  public const string _GUID_Parent_ = "GUID_Parent";
  public const string _AREA_ = "AREA";
#region Properties

  public int Id
  {
    // Returns -1 when the row has no id. Guid getters convert and give Guid.Empty on null.
    get { return GetValue <int> (_ID_AREA_, -1); }
  }

  public Guid Guid
  {
    get { return (Guid)GetValue (_GUID_); }
  }

  public Guid GuidParent
  {
    get { return (Guid)GetValue (_GUID_Parent_); }
    set { SetValue(_GUID_Parent_, value); }
  }

	public string Area
	{
		get
		{
			return (string)GetValue(_AREA_);
		}
		set
		{
			SetValue(_AREA_, value);
		}
	}

#endregion
  }
}
