/*
 * Holds shell enumeration options and a list of hidden items, either copied from another instance
 * or set to defaults.
 */
using System.Diagnostics.CodeAnalysis;

namespace ValroVex.OS
{
  internal class ShellControlParams
  {
    #region Costruttori/Finalizzatore
    public ShellControlParams(ShellControlParams scp = null)
    {
      Hidden = new ShellItemCollection();
      Set(scp);
    }
    #endregion
    #region Metodi di utilità comuni
    /// <summary>
    /// Clears Hidden first, then copies the other instance's items into this instance's own
    /// collection. Null restores Enumerate true and folder enumeration, with Hidden left empty.
    /// Returns this for chaining.
    /// </summary>
    public ShellControlParams Set(ShellControlParams scp)
    {
      Hidden.Clear();
      if (scp != null)
      {
        Enumerate = scp.Enumerate;
        EnumFlags = scp.EnumFlags;
        Hidden.Add(scp.Hidden);
      }
      else
      {
        Enumerate = true;
        EnumFlags = ShellItemEnums.Folders;
      }
      return this;
    }
    #endregion
    #region Proprietà
    public bool Enumerate { get; set; }
    public ShellItemEnums EnumFlags { get; set; }
    public ShellItemCollection Hidden { get; private set; }
    #endregion
  }
}
