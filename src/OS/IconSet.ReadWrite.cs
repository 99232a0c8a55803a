using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ValroVex.OS
{
    internal sealed partial class IconSet
    {
        #region Resource wrapper
        private partial class _Resource
        {
            /// <summary>
            /// Loads and locks the resource found in the module; a failure throws.
            /// </summary>
            public unsafe _Resource(IntPtr module, IntPtr info)
            {
                Size = SizeofResource(module, info);
                m_handle = LoadResource(module, info);
                if (m_handle == IntPtr.Zero)
                    throw new IconSetException(IconSetExceptionCode.LoadResourceFailed);
                Pointer = LockResource(m_handle);
                if (Pointer == null)
                    throw new IconSetException(IconSetExceptionCode.LoadResourceFailed);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads an .ico stream: the ICONDIR header, its entries, and the image data each entry
        /// points to.
        /// </summary>
        public static IconSet FromIcon(Stream stream)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    var reader = new BinaryReader(stream);
                    long start = stream.Position;
                    // idReserved must be 0 and idType 1 (icon).
                    if (reader.ReadUInt16() != 0 || reader.ReadUInt16() != 1)
                        throw new IconSetException(IconSetExceptionCode.InvalidHeader);
                    int count = reader.ReadUInt16();
                    if (count == 0)
                        throw new IconSetException(IconSetExceptionCode.EmptyIcon);

                    var set = new IconSet();
                    for (int i = 0; i < count; i++)
                    {
                        set.m_formats.Add(new _Format
                        {
                            Entry = new ICONDIRENTRY
                            {
                                bWidth = reader.ReadByte(),
                                bHeight = reader.ReadByte(),
                                bColorCount = reader.ReadByte(),
                                bReserved = reader.ReadByte(),
                                wPlanes = reader.ReadUInt16(),
                                wBitCount = reader.ReadUInt16(),
                                dwBytesInRes = reader.ReadUInt32(),
                                dwImageOffset = reader.ReadUInt32()
                            }
                        });
                    }
                    foreach (var format in set.m_formats)
                    {
                        stream.Position = start + format.Entry.dwImageOffset;
                        format.Data = reader.ReadBytes((int)format.Entry.dwBytesInRes);
                        if (format.Data.Length != format.Entry.dwBytesInRes)
                            throw new IconSetException(IconSetExceptionCode.InvalidFormat);
                    }
                    return set;
                }
            }
            catch (Exception ex)
            {
                Catch(ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the group icon resource of a module (Windows): the RT_GROUP_ICON directory names
        /// the RT_ICON resources that hold each image.
        /// </summary>
        /// <param name="library">The module file, a DLL or an EXE.</param>
        /// <param name="name">The resource name, or "#id" for a numeric id.</param>
        public static unsafe IconSet FromLibrary(PathItem library, string name)
        {
            IntPtr module = IntPtr.Zero;
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    module = LoadLibraryEx(library, IntPtr.Zero, LOAD_LIBRARY_AS_DATAFILE);
                    if (module == IntPtr.Zero)
                        throw new IconSetException(IconSetExceptionCode.LoadLibraryFailed);

                    IntPtr info = FindResource(module, name, RT_GROUP_ICON);
                    if (info == IntPtr.Zero)
                        throw new IconSetException(IconSetExceptionCode.ResourceNotFound);

                    var set = new IconSet();
                    using (var group = new _Resource(module, info))
                    {
                        var dir = (GRPICONDIR*)group.Pointer;
                        if (dir->idType != 1 || dir->idCount == 0)
                            throw new IconSetException(IconSetExceptionCode.InvalidHeader);
                        var entries = &dir->idEntries;
                        for (int i = 0; i < dir->idCount; i++)
                        {
                            var entry = entries[i];
                            IntPtr iconInfo = FindResource(module, ResourceName(entry.nID), RT_ICON);
                            if (iconInfo == IntPtr.Zero)
                                throw new IconSetException(IconSetExceptionCode.ResourceNotFound);
                            using (var icon = new _Resource(module, iconInfo))
                            {
                                var data = new byte[icon.Size];
                                fixed (byte* pData = data)
                                    CopyBytes((byte*)icon.Pointer, pData, (uint)icon.Size);
                                set.m_formats.Add(new _Format
                                {
                                    Entry = new ICONDIRENTRY
                                    {
                                        bWidth = entry.bWidth,
                                        bHeight = entry.bHeight,
                                        bColorCount = entry.bColorCount,
                                        bReserved = entry.bReserved,
                                        wPlanes = entry.wPlanes,
                                        wBitCount = entry.wBitCount,
                                        dwBytesInRes = (uint)data.Length
                                    },
                                    Data = data
                                });
                            }
                        }
                    }
                    return set;
                }
            }
            catch (Exception ex)
            {
                Catch(ex);
                return null;
            }
            finally
            {
                if (module != IntPtr.Zero)
                    FreeLibrary(module);
            }
        }

        /// <summary>
        /// Writes the formats as an .ico stream; the image offsets are computed from the header
        /// and entry sizes (6 + 16 bytes each).
        /// </summary>
        private static bool Save(Stream stream, params _Format[] formats)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    if (formats.Length == 0)
                        throw new IconSetException(IconSetExceptionCode.EmptyIcon);
                    var writer = new BinaryWriter(stream);
                    writer.Write((ushort)0);
                    writer.Write((ushort)1);
                    writer.Write((ushort)formats.Length);
                    uint offset = 6 + 16 * (uint)formats.Length;
                    foreach (var format in formats)
                    {
                        var entry = format.Entry;
                        writer.Write(entry.bWidth);
                        writer.Write(entry.bHeight);
                        writer.Write(entry.bColorCount);
                        writer.Write(entry.bReserved);
                        writer.Write(entry.wPlanes);
                        writer.Write(entry.wBitCount);
                        writer.Write((uint)format.Data.Length);
                        writer.Write(offset);
                        offset += (uint)format.Data.Length;
                    }
                    foreach (var format in formats)
                        writer.Write(format.Data);
                    writer.Flush();
                    return true;
                }
            }
            catch (Exception ex)
            {
                Catch(ex, IconSetExceptionCode.SaveFailed);
                return false;
            }
        }
        #endregion
    }
}
