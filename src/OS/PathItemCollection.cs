using System.Collections.ObjectModel;
using System.Collections.Generic;
using SmartAssembly.Attributes;

// Collection per PathItem (considera il remoteId, comparison per ordinamento)

namespace ValroVex.OS
{
#if(TSApp)
  [DoNotObfuscateType]
#endif
  public sealed class PathItemCollection : Collection<PathItem>
  {
    public PathItemCollection()
    {
    }
    public PathItemCollection(IEnumerable<PathItem> paths)
    {
      Add(paths);
    }
    public PathItemCollection(IEnumerable<string> paths)
    {
      Add(paths);
    }

    #region Add
    public void Add(IEnumerable<PathItem> paths)
    {
      if (paths != null)
      {
        foreach (PathItem path in paths)
          Add(path);
      }
    }
    public void Add(IEnumerable<string> paths)
    {
      if (paths != null)
      {
        foreach (string path in paths)
          Add(path);
      }
    }
    #endregion
    #region Sort
    public void Sort()
    {
      if (Items is List<PathItem> items)
        items.Sort((x, y) => x.CompareTo(y));
    }
    #endregion
    #region ToLocal/ToRemote
    public PathItemCollection ToLocal()
    {
      PathItemCollection items = new PathItemCollection();
      foreach (PathItem item in this)
        items.Add(item.ToLocal());
      return items;
    }
    public PathItemCollection ToRemote(string remoteId)
    {
      PathItemCollection items = new PathItemCollection();
      foreach (PathItem item in this)
        items.Add(item.ToRemote(remoteId));
      return items;
    }
    #endregion

    #region Array
    public PathItem[] ToArray()
    {
      return ((List<PathItem>)Items).ToArray();
    }
    public string[] ToStringArray()
    {
      List<string> items = new List<string>();
      foreach (PathItem item in Items)
        items.Add(item);
      return items.ToArray();
    }
    #endregion
  }
}
