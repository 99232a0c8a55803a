/*
 * Serializable record of a file system entry's path, kind, attributes, timestamps and size, with a
 * read-only view exposed through IComPathItemInfo.
 */
using System;
using System.IO;

namespace ValroVex.OS
{
    [Serializable]
    public sealed class PathItemInfo : IComPathItemInfo
    {        
        public PathItem Path { get; set; }
        string IComPathItemInfo.Path => Path;

        public PathItemKind Kind { get; set; }

        public FileAttributes Attributes { get; set; }

        public DateTime Creation { get; set; }

        public DateTime LastAccess { get; set; }

        public DateTime LastWrite { get; set; }

        public long FileSize { get; set; }
        /// <summary>
        /// The COM view gives the size as a decimal.
        /// </summary>
        decimal IComPathItemInfo.FileSize => FileSize;

        /// <summary>
        /// A null info or a null Path converts to PathItem.Empty.
        /// </summary>
        public static implicit operator PathItem(PathItemInfo info) => info?.Path ?? PathItem.Empty;
    }
}
