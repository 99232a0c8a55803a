/*
 * Serializable description of a streamed item: its file information and its length.
 */
using System;
using IO = System.IO;

namespace ValroVex.Remote
{

  [Serializable, SmartAssembly.Attributes.DoNotPruneType, SmartAssembly.Attributes.DoNotObfuscateType]
  
  public class RemoteStreamInfo
  {

    #region Campi

    public OS.PathItemInfo FileInfo;
    public long Length;

    #endregion

  }
  
}
