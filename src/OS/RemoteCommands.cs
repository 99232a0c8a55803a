using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using ValroVex.Interop;


using SmartAssembly.Attributes;

// RemotePaths functions

namespace ValroVex.OS
{
#if(TSApp)
  [DoNotObfuscateType]
#endif
  [Serializable, DoNotPruneType]
  public sealed class RemoteDirectoryHasSubArgs
  {
    public PathItem Path { get; set; }
    public PathKinds Kinds { get; set; }
  }
#if(TSApp)
  [DoNotObfuscateType]
#endif
  [Serializable, DoNotPruneType]
  public sealed class RemoteMoveDirectoryArgs
  {
    public PathItem Source { get; set; }
    public PathItem Destination { get; set; }
  }
  [DoNotObfuscateType]
  [Serializable, DoNotPruneType]
  public sealed class RemoteGetFileHashArgs
  {
    public PathItem Path { get; set; }
    public HashAlgorithmType Type { get; set; }
  }
#if(TSApp)
  [DoNotObfuscateType]
#endif
  [Serializable, DoNotPruneType]
  public sealed class RemoteCopyFileArgs
  {
    public PathItem Source { get; set; }
    public PathItem Destination { get; set; }
    public PathOverwrite Overwrite { get; set; }
    public bool Move { get; set; }
  }

  // RemoteLockFiles functions

  [Serializable, DoNotPruneType]
  public sealed class RemoteEnableLockByFileArgs
  {
    public PathItem Path { get; set; }
    public string Content { get; set; }
  }

  // RemoteFileSystems functions

#if(TSApp)
  [DoNotObfuscateType]
#endif
  [Serializable, DoNotPruneType]
  public sealed class RemotePathExistsArgs
  {
    public PathItem Path { get; set; }
    public PathItemKind Kind { get; set; }
  }
#if(TSApp)
  [DoNotObfuscateType]
#endif
  [Serializable, DoNotPruneType]
  public sealed class RemotePathSearchArgs
  {
    public PathItem Path { get; set; }
    public string Patterns { get; set; }
    public PathKinds Kinds { get; set; }
    public bool Recursive { get; set; }
  }
#if(TSApp)
  [DoNotObfuscateType]
#endif
  [Serializable, DoNotPruneType]
  public sealed class RemoteGetPathAttributesArgs
  {
    public PathItem Path { get; set; }
    public PathItemKind Kind { get; set; }
  }
#if(TSApp)
  [DoNotObfuscateType]
#endif
  [Serializable, DoNotPruneType]
  public sealed class RemoteSetPathAttributesArgs
  {
    public PathItem Path { get; set; }
    public PathItemKind Kind { get; set; }
    public FileAttributes Attributes { get; set; }
  }
#if(TSApp)
  [DoNotObfuscateType]
#endif
  [Serializable, DoNotPruneType]
  public sealed class RemoteGetPathInfoArgs
  {
    public PathItem Path { get; set; }
    public bool UTC { get; set; }
  }
#if(TSApp)
  [DoNotObfuscateType]
#endif
  [Serializable, DoNotPruneType]
  public sealed class RemotePathDeleteArgs
  {
    public PathItem Path { get; set; }
    public PathItemKind Kind { get; set; }
    public bool Forced { get; set; }
    public bool Tree { get; set; }
  }

}
