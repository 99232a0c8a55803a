/*
 * Typed access to one row of the auth rules table: flags, name, permissions, tags, and three
 * definition strings that are parsed on demand. Tags is stored as one comma-separated column. Both
 * reading and writing pass it through CleanTags, so the list is trimmed, free of case-insensitive
 * duplicates and sorted. ParseObjectsDef picks the definition class from Type. CollectElements
 * chooses between the user definition and the object definition and hands the collection to the
 * parsed result. ParseRecordFilter turns the stored filter text into a QueryExpression, or gives
 * null when it cannot be parsed.
 */
using System;
using System.Collections.Generic;
using ValroVex.Data;
using ValroVex.Security;

namespace ValroVex.EDM
{
  internal sealed class AuthRulesRecord :
                              EDMRecord <AuthRules, AuthRulesRecord>
  {
    public const string _ID_Rec_ = "ID_Rec";
    public const string _GUID_   = "GUID";
    public const string _Enabled_ = "Enabled";
    public const string _Type_   = "Type";
    public const string _Name_   = "Name";
    public const string _Permissions_ = "Permissions";
    public const string _Tags_   = "Tags";
    public const string _Users_Def_ = "Users_Def";
    public const string _Objects_Def_ = "Objects_Def";
    public const string _Record_Filter_ = "Record_Filter";
    public const string _Notes_  = "Notes";
    #region Properties

    /// <summary>
    /// Exposed as long but read as int, with -1 as the fallback when there is no id value.
    /// </summary>
    public long IdRec
    {
      get { return GetValue<int>(_ID_Rec_, -1); }
    }

    public Guid Guid
    {
      get { return (Guid)GetValue(_GUID_); }
    }

    public bool Enabled
    {
      get { return (bool)GetValue(_Enabled_); }
      set { SetValue(_Enabled_, value); }
    }

    public AuthType Type
    {
      // AuthType.Apps is the fallback passed to GetValue when the column gives no usable value.
      get { return GetValue<AuthType>(_Type_, AuthType.Apps); }
      set { SetValue(_Type_, value); }
    }

    public string Name
    {
      get { return (string)GetValue(_Name_); }
      set { SetValue(_Name_, value); }
    }

    public Any Permissions
    {
      get { return GetValue(_Permissions_); }
      set { SetValue(_Permissions_, value); }
    }

    /// <summary>
    /// Trims each tag and drops empty ones. It also drops case-insensitive duplicates and keeps the
    /// first spelling, then sorts ordinally, which is case-sensitive. Example: " b, A ,a,,B" gives
    /// "b","A","a","","B" after trimming. "a" and "B" are dropped as duplicates and "" as empty,
    /// and the ordinal sort gives A, b.
    /// </summary>
    IEnumerable <string> CleanTags(IEnumerable <string> tags)
    {
      var result = new List <string>();
      foreach (var tag in tags)
      {
        var _tag = tag.Trim();
        if (_tag.Length > 0 && (!result.Exists(_tag1
                                                => _tag.EqualsNoCase(_tag1))))
        {
          result.Add(_tag);
        }
      }
      result.Sort(string.CompareOrdinal);
      return result;
    }

    public IEnumerable <string> Tags
    {
      get
      {
        // A null Tags column reads as an empty list.
        return CleanTags(((string)GetValue(_Tags_) ?? "").Split(','));
      }
      set
      {
        // Stores the cleaned list, so reading Tags back gives the same sequence the setter
        // produced.
        SetValue(_Tags_, string.Join(",", CleanTags(value)));
      }
    }

    public string UsersDef
    {
      get { return (string)GetValue(_Users_Def_); }
      set { SetValue(_Users_Def_, value); }
    }

    public AuthUsers ParseUsersDef()
    {
      return AuthDefinition <AuthUsers, AuthUsersAttr>.Parse(this, UsersDef);
    }

    public string ObjectsDef
    {
      get { return (string)GetValue(_Objects_Def_); }
      set { SetValue(_Objects_Def_, value); }
    }

    public IAuthDefinition ParseObjectsDef()
    {
      // Only Apps and Archivi have an object definition. Any other type gives null, and
      // CollectElements passes that null on.
      switch (Type)
      {
        case AuthType.Apps:
          return AuthDefinition < AuthApps, AuthAppsAttr >.Parse
                                                      (this, ObjectsDef);
        case AuthType.Archivi:
          return AuthDefinition <AuthArchivi, AuthArchiviAttr>.Parse(
                                                    this, ObjectsDef);
        default:
          return null;
      }
    }

    public string RecordFilter
    {
      get { return (string)GetValue(_Record_Filter_); }
      set { SetValue(_Record_Filter_, value); }
    }

    public QueryExpression ParseRecordFilter()
    {
      var filter = new QueryExpression();
      // A filter text that QueryExpression.Parse rejects gives null rather than an empty
      // expression.
      if (!filter.Parse(RecordFilter)) return null;
      return filter;
    }

    public string Notes
    {
      get { return (string)GetValue(_Notes_); }
      set { SetValue(_Notes_, value); }
    }

    #endregion

    public string SingleLineNotes
    {
      // Hands newline, carriage return and tab to RemoveChars with a space as replacement, for
      // display on one line.
      get { return Notes.RemoveChars("\n\r\t", ' '); }
    }

    public IItemData CollectElements(AuthElementsType elementsType,
                           AuthDefCollect collect = AuthDefCollect.Defined)
    {
      // Users selects the user definition. Every other elementsType value selects the object
      // definition, which depends on Type.
      var definition = (elementsType == AuthElementsType.Users ?
                              ParseUsersDef() :
                              ParseObjectsDef());
      if (definition == null) return null;
      return definition.CollectElements(collect);
    }

    #region Constructors

    public AuthRulesRecord()
    {
    }

    #endregion
  }
}
