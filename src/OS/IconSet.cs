/*
 * Represents an icon as an ordered collection of image formats that can be sorted by colour depth
 * and size, enumerated, written back out as icon data, or turned into an Icon. The Icon and file
 * loaders hand a stream to the stream overload of FromIcon, and a numeric library id becomes a
 * string resource name. Saving and icon creation all go through the static helpers with an array
 * of formats, whether that is the whole set or just one format. Failures are wrapped in
 * IconSetException, passed to Fault.Catch, and reported as null or false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace ValroVex.OS
{
    internal sealed partial class IconSet : IEnumerable<IIconFormat>
    {
        #region Constants
        /// <summary>
        /// Win32 LoadLibraryEx flag that maps a module only as data, so its resources can be read
        /// without running its code.
        /// </summary>
        private const int LOAD_LIBRARY_AS_DATAFILE = 0x00000002;

        private const int IMAGE_ICON = 1;

        private static readonly IntPtr RT_ICON = new IntPtr(3);

        /// <summary>
        /// 3 + 11 gives 14, the Win32 value of RT_GROUP_ICON.
        /// </summary>
        private static readonly IntPtr RT_GROUP_ICON = RT_ICON + 11;
        #endregion

        #region Functions
        [DllImport("kernel32", CharSet = CharSet.Auto)]
        private static extern IntPtr LoadLibraryEx([MarshalAs(UnmanagedType.LPTStr)] string lpLibFileName, IntPtr hFile, int dwFlags);

        [DllImport("kernel32", CharSet = CharSet.Auto)]
        private static extern IntPtr FindResource(IntPtr hInstance, [MarshalAs(UnmanagedType.LPTStr)] string lpName, IntPtr lpType);

        [DllImport("kernel32")]
        private static extern int SizeofResource(IntPtr hInstance, IntPtr hResInfo);

        [DllImport("kernel32")]
        private static extern IntPtr LoadResource(IntPtr hInstance, IntPtr hResInfo);

        [DllImport("kernel32")]
        private static unsafe extern void* LockResource(IntPtr hResData);

        [DllImport("kernel32")]
        private static extern int FreeResource(IntPtr hResData);

        [DllImport("kernel32")]
        private static extern int FreeLibrary(IntPtr hLibModule);
        #endregion

        #region Resource wrapper
        private partial class _Resource : IDisposable
        {
            /// <summary>
            /// The finalizer frees the handle if Dispose is never called.
            /// </summary>
            ~_Resource() => Dispose(false);

            private void Dispose(bool disposing)
            {
                // A zero handle has nothing to release.
                if (m_handle != IntPtr.Zero)
                    FreeResource(m_handle);
            }

            public void Dispose()
            {
                Dispose(true);
                // Stops the finalizer from freeing the same handle a second time.
                GC.SuppressFinalize(this);
            }

            private readonly IntPtr m_handle;

            public int Size { get; }

            public unsafe void* Pointer { get; }
        }
        #endregion

        #region Icon structure
        /// <summary>
        /// Pack = 2 matches the .ico header: three 16-bit fields followed by the first of idCount
        /// entries.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private struct ICONDIR
        {
            public UInt16 idReserved;
            public UInt16 idType;
            public UInt16 idCount;
            public ICONDIRENTRY idEntries;
        }

        /// <summary>
        /// 16 bytes per entry, the layout used in .ico files, where dwImageOffset locates the image
        /// bytes.
        /// </summary>
        private struct ICONDIRENTRY
        {
            public byte bWidth;
            public byte bHeight;
            public byte bColorCount;
            public byte bReserved;
            public UInt16 wPlanes;
            public UInt16 wBitCount;
            public UInt32 dwBytesInRes;
            public UInt32 dwImageOffset;
        }

        /// <summary>
        /// The group-icon resource header has the same layout as ICONDIR, but its entries are
        /// GRPICONDIRENTRY.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private struct GRPICONDIR
        {
            public UInt16 idReserved;
            public UInt16 idType;
            public UInt16 idCount;
            public GRPICONDIRENTRY idEntries;
        }

        /// <summary>
        /// Pack = 2 keeps this at 14 bytes (4 + 2 + 2 + 4 + 2) rather than padding it to 16, with a
        /// 16-bit resource id nID in place of the file offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private struct GRPICONDIRENTRY
        {
            public byte bWidth;
            public byte bHeight;
            public byte bColorCount;
            public byte bReserved;
            public UInt16 wPlanes;
            public UInt16 wBitCount;
            public UInt32 dwBytesInRes;
            public UInt16 nID;
        }
        #endregion

        #region Format
        private class _Format : IIconFormat
        {
            public ICONDIRENTRY Entry { get; set; }

            public byte[] Data { get; set; }

            /// <summary>
            /// A stored width or height of 0 stands for 256, because the field is one byte.
            /// </summary>
            private int _Fix(int x) => x == 0 ? 256 : x;

            public int Width => _Fix(Entry.bWidth);

            public int Height => _Fix(Entry.bHeight);

            /// <summary>
            /// A nonzero palette count gives 1 if it is below 16 (for example 2) and 4 otherwise
            /// (for example 16); with no palette count, wBitCount is used, or 8 if that is also 0.
            /// </summary>
            public int BitCount => Entry.bColorCount != 0 ? (Entry.bColorCount < 16 ? 1 : 4) : (Entry.wBitCount != 0 ? Entry.wBitCount : 8);

            /// <summary>
            /// A single format is saved by passing it alone to the same static helpers the whole
            /// set uses.
            /// </summary>
            public bool Save(Stream stream) => IconSet.Save(stream, this);

            public bool Save(PathItem file, PathOverwrite overwrite) => IconSet.Save(file, overwrite, this);

            public Icon CreateIcon() => IconSet.CreateIcon(this);
        }
        #endregion

        #region Members
        private readonly List<_Format> m_formats = new List<_Format>();
        #endregion

        #region Properties
        public int Count => m_formats.Count;

        /// <summary>
        /// An out-of-range index returns null instead of throwing.
        /// </summary>
        public IIconFormat this[int index] => m_formats.IsValidIndex(index) ? m_formats[index] : null;
        #endregion

        #region Methods
        public void Sort(IconSetSort flags = IconSetSort.Default)
        {
            // Bit count is compared first, then area, width and height. Each group is descending
            // unless its ascending flag is set.
            m_formats.Sort((_Format _a, _Format _b) =>
            {
                int v = _a.BitCount;
                int d = v.CompareTo(_b.BitCount);
                if (d != 0)
                    return flags.TestFlags(IconSetSort.AscendingBitCount) ? d : -d;

                // Area compares first; with AscendingSize, for example, 32x16 (512) sorts before 24x24 (576).
                v = _a.Width * _a.Height;
                d = v.CompareTo(_b.Width * _b.Height);

                // Equal areas are separated by width, then height, so with AscendingSize 16x32
                // sorts before 32x16.
                if (d == 0)
                {
                    v = _a.Width;
                    d = v.CompareTo(_b.Width);
                }
                if (d == 0)
                {
                    v = _a.Height;
                    d = v.CompareTo(_b.Height);
                }
                // Formats that match on every key compare as 0, and List.Sort is not stable, so
                // their relative order can change.
                return d != 0 ? (flags.TestFlags(IconSetSort.AscendingSize) ? d : -d) : 0;
            }
            );
        }

        /// <summary>
        /// Changing the list while enumerating makes the List enumerator throw
        /// InvalidOperationException.
        /// </summary>
        public IEnumerator<IIconFormat> GetEnumerator()
        {
            foreach (var b in m_formats)
                yield return b;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Both buffers must hold at least size bytes. A size of 0 copies nothing.
        /// </summary>
        private static unsafe void CopyBytes(byte* pSource, byte* pDestination, uint size)
        {
            for (uint i = 0; i < size; i++)
            {
                *pDestination++ = *pSource++;
            }
        }

        /// <summary>
        /// Wraps any other exception in an IconSetException with the given code, keeping the
        /// original as the inner exception; an existing IconSetException is passed on unchanged.
        /// </summary>
        [SkipOnTrace]
        private static void Catch(Exception ex, IconSetExceptionCode code = IconSetExceptionCode.LoadFailed) => Fault.Catch(ex is IconSetException ? ex : new IconSetException(code, ex));

        public static IconSet FromIcon(Icon icon)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    using (var stream = new MemoryStream())
                    {
                        // The icon is written into memory and rewound, so the stream overload
                        // reads it from the start.
                        icon.Save(stream);
                        stream.Position = 0;

                        return FromIcon(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                Catch(ex);

                // Any failure is reported through Catch and returns null.
                return null;
            }            
        }

        public static IconSet FromIcon(PathItem file)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    // FileShare.Read lets other readers open the file at the same time.
                    using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                        return FromIcon(stream);
                }
            }
            catch (Exception ex)
            {
                Catch(ex);

                return null;
            }
        }

        /// <summary>
        /// Win32 takes integer resource ids as "#" plus the number, so 5 becomes "#5".
        /// </summary>
        private static string ResourceName(int id) => $"#{id}";

        public static IconSet FromLibrary(PathItem library, int id) => FromLibrary(library, ResourceName(id));

        public bool Save(Stream stream) => Save(stream, m_formats.ToArray());

        private static bool Save(PathItem file, PathOverwrite overwrite, params _Format[] formats)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    // The destination is prepared under the overwrite policy first.
                    // FileMode.Create then truncates any existing file.
                    PathManager.InitDestinationFile(file, overwrite);

                    using (var stream = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.Read))
                        return Save(stream, formats);
                }
            }
            catch (Exception ex)
            {
                // Save errors carry SaveFailed and return false.
                Catch(ex, IconSetExceptionCode.SaveFailed);
                return false;
            }
        }

        public bool Save(PathItem file, PathOverwrite overwrite = PathOverwrite.Allow) => Save(file, overwrite, m_formats.ToArray());

        private static Icon CreateIcon(params _Format[] formats)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    using (var stream = new MemoryStream())
                    {
                        Save(stream, formats);
                        // Rewinds so that the Icon constructor reads the data just written from
                        // the start.
                        stream.Position = 0;

                        return new Icon(stream);
                    }
                }
            }
            catch (Exception ex)
            {
                Catch(ex, IconSetExceptionCode.CreationFailed);
                return null;
            }
        }

        /// <summary>
        /// Builds one Icon that holds every format, while _Format.CreateIcon builds an Icon from a
        /// single format.
        /// </summary>
        public Icon CreateIcon() => CreateIcon(m_formats.ToArray());
        #endregion
    }
}
