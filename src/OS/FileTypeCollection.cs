using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using SmartAssembly.Attributes;

namespace ValroVex.OS
{
#if(TSApp)
  [DoNotObfuscateType]
#endif
  internal class FileTypeCollection : Collection<FileType>
  {
    public FileTypeCollection()
      : base(new List<FileType>())
    {
      AllFiles = true;
      Clear();
    }
    public FileTypeCollection(FileTypeKinds kinds)
      : this()
    {
      AddDef(kinds);
      Sort();
    }
    public FileTypeCollection(string extensions, bool addUndef = true)
      : this()
    {
      AddDef(extensions, addUndef);
      Sort();
    }
    ~FileTypeCollection()
    {
      Clear();
    }

    #region AllFiles
    public bool AllFiles { get; set; }
    #endregion
    #region Metodi Collection

    protected override void ClearItems()
    {
      base.ClearItems();
      m_default = -1;
      m_selected = -1;
    }
    #endregion

    #region Add
    public void Add(FileTypeCollection types)
    {
      if (types == null) return;
      foreach (FileType type in types)
        Add(type);
    }
    #endregion
    #region DefaultType
    private static readonly FileType[] s_defTypes = new FileType[] {
      new FileType("Libreria di sistema", "dll", FileTypeKinds.System, "application/x-msdownload"),
      new FileType("Eseguibile", "exe", FileTypeKinds.System, "application/x-msdownload"),
      new FileType("File di configurazione", "ini", FileTypeKinds.System, "text/plain"),
      new FileType("File di configurazione", "config", FileTypeKinds.System, "text/xml"),
      new FileType("Documento XML", "xml", FileTypeKinds.System, "text/xml"),
      new FileType("Schema XML", "xsd", FileTypeKinds.System, "text/xml"),
      new FileType("File di licenza", "lic", FileTypeKinds.System, "text/plain"),
      new FileType("File di registro", "reg", FileTypeKinds.System, "text/plain"),
      new FileType("File spool", "spo", FileTypeKinds.System, "text/plain"),
      new FileType("Microsoft PCM wave", "wav", FileTypeKinds.Audio, "audio/x-wav"),
      new FileType("MPEG Audio Layer 3", "mp3", FileTypeKinds.Audio, "audio/mpeg"),
      new FileType("Microsoft Windows AVI", "avi", FileTypeKinds.Video, "video/x-msvideo"),
      new FileType("MPEG Video", "mpg,mpeg", FileTypeKinds.Video, "video/mpeg"),
      new FileType("Adobe Photoshop", "psd", FileTypeKinds.Graphic, "image/vnd.adobe.photoshop"),
      new FileType("Bitmap", "bmp", FileTypeKinds.Graphic, "image/bmp"),
      new FileType("CompuServe GIF", "gif", FileTypeKinds.Graphic, "image/gif"),
      new FileType("Encapsuled PostScript Document", "eps", FileTypeKinds.Graphic, "application/postscript"),
      new FileType("JPEG File Interchange", "jpg,jpeg", FileTypeKinds.Graphic, "image/jpeg"),
      new FileType("Kodak PhotoCD", "pcd", FileTypeKinds.Graphic, "image/x-photo-cd"),
      new FileType("Microsoft Windows Animated Cursor", "ani", FileTypeKinds.Graphic, "image/x-win-bitmap"),
      new FileType("Microsoft Windows Cursor", "cur", FileTypeKinds.Graphic, "image/x-win-bitmap"),
      new FileType("Microsoft Windows Icon", "ico", FileTypeKinds.Graphic, "image/x-icon"),
      new FileType("Microsoft Windows Metafile", "wmf", FileTypeKinds.Graphic, "application/x-msmetafile"),
      new FileType("Portable Network Graphics", "png", FileTypeKinds.Graphic, "image/png"),
      new FileType("PostScript Document", "ps", FileTypeKinds.Graphic, "application/postscript"),
      new FileType("Scalable Vector Graphics Format", "svg", FileTypeKinds.Graphic, "image/svg+xml"),
      new FileType("TARGA", "tga", FileTypeKinds.Graphic, "image/x-tga"),
      new FileType("TIFF", "tif,tiff", FileTypeKinds.Graphic, "image/tiff"),
      new FileType("ZSoft PCX", "pcx", FileTypeKinds.Graphic, "image/x-pcx"),
      new FileType("File di testo", "txt", FileTypeKinds.Office, "text/plain"),
      new FileType("Comma-Seperated Values", "csv", FileTypeKinds.Office, "text/csv"),
      new FileType("Microsoft Access", "mdb", FileTypeKinds.Office, "application/x-msaccess"),
      new FileType("Microsoft Excel", "xls", FileTypeKinds.Office, "application/vnd.ms-excel"),
      new FileType("Microsoft Excel 2007", "xlsx", FileTypeKinds.Office, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"),
      new FileType("Microsoft PowerPoint", "ppt", FileTypeKinds.Office, "application/vnd.ms-powerpoint"),
      new FileType("Microsoft PowerPoint 2007", "pptx", FileTypeKinds.Office, "application/vnd.openxmlformats-officedocument.presentationml.presentation"),
      new FileType("Microsoft Publisher", "pub", FileTypeKinds.Office, "application/x-mspublisher"),
      new FileType("Microsoft Word", "doc", FileTypeKinds.Office, "application/msword"),
      new FileType("Microsoft Word 2007", "docx", FileTypeKinds.Office, "application/vnd.openxmlformats-officedocument.wordprocessingml.document"),
      new FileType("Portable Document Format", "pdf", FileTypeKinds.Office, "application/pdf"),
      new FileType("Rich Text Format", "rtf", FileTypeKinds.Office, "application/rtf"),
      new FileType("Archivio compresso RAR", "rar", FileTypeKinds.Archive, "application/x-rar-compressed"),
      new FileType("Archivio compresso ZIP", "zip", FileTypeKinds.Archive, "application/zip"),
      new FileType("PKCS7 Message", "p7m", FileTypeKinds.Sign, "application/pkcs7-mime"),
      new FileType("PKCS7 Message Detached", "p7s", FileTypeKinds.Sign, "application/pkcs7-signature"),
      new FileType("Signed Portable Document Format", "pdf", FileTypeKinds.Sign, "application/pdf"),
      new FileType("Time Stamp Response", "tsr", FileTypeKinds.TimeStamp, "application/timestamp-reply"),
      new FileType("Time Stamp Token", "tst", FileTypeKinds.TimeStamp, "application/vnd.etsi.timestamp-token"),
      new FileType("Time Stamp Data", "tsd", FileTypeKinds.TimeStamp, "application/timestamped-data"),
      new FileType("Sorgente C#", "cs", FileTypeKinds.System, "text/plain")
    };
    public static FileType DefaultType(string extension, bool newType = false)
    {
      FileType type = FileType.Empty;
      if (extension.IsNullOrEmpty()) return type;
      bool found = false;
      foreach (FileType ftype in s_defTypes)
      {
        found = ftype.CheckExtension(extension);
        if (found)
        {
          type = ftype;
          break;
        }
      }
      if (!found && newType)
        type = new FileType(null, extension, FileTypeKinds.Other);
      return type;
    }
    #endregion

    #region AddDef
    public void AddDef(FileTypeKinds kinds)
    {
      foreach (FileType type in s_defTypes)
      {
        bool found = kinds == FileTypeKinds.All;
        if (!found)
          found = (type.Kinds | kinds) == kinds;
        if (found)
          Add(type);
      }
    }
    public void AddDef(string extensions, bool addUndef = true)
    {
      try
      {
        if (extensions != null)
        {
          string[] names = extensions.ToLower().Split(new[] { ',' });
          for (int i = 0; i < names.Length; i++)
          {
            names[i] = names[i].Trim();
            if (names[i].Length > 0)
            {
              FileType type = DefaultType(names[i], addUndef);
              if (!type.Equals(FileType.Empty))
                Add(type);
            }
          }
        }
      }
      catch { }
    }
    #endregion
    #region IndexOf
    public int IndexOf(string extension)
    {
      return Items is List<FileType> items ? items.FindIndex(_type => _type.CheckExtension(extension)) : -1;
    }
    #endregion
    #region Sort
    public void Sort()
    {
      if (Items is List<FileType> items)
        items.Sort((x, y) => Any.Compare(x, y, AnyNumericCompare.ByValue));
    }
    #endregion

    #region Default/Selected
    private int VerifyIndex(int index, bool allFiles = false)
    {
      int i = Count - 1;
      if (index > i) index = i;
      int j = i < 0 || !allFiles || AllFiles ? -1 : 0;
      if (index >= j)
        return index;
      return j;
    }
    private int m_default;
    public int Default
    {
      get
      {
        return VerifyIndex(m_default);
      }
      set
      {
        m_default = value;
      }
    }
    private int m_selected;
    public int Selected
    {
      get
      {
        return VerifyIndex(m_selected, true);
      }
      set
      {
        m_selected = value;
      }
    }
    #endregion

    #region Filters
    internal string GetBoxFilters(bool native = false)
    {
      string filters = "";

      for (int i = 0; i < Items.Count; i++)
        filters += Items[i].GetBoxFilter();
      if (AllFiles || filters.Length == 0)
        filters += new FileType("Tutti i file", "*", FileTypeKinds.Other).GetBoxFilter();

      filters = native ? filters.Replace('|', '\0') : filters.Substring(0, filters.Length - 1);

      return filters;
    }
    #endregion
  }
}
