/*
 * Reports a file's page count and, when asked, the size of each page, either locally or by
 * forwarding the request to a remote service. GetInfo does the work: a remote path goes through
 * RemoteClient to the GetImageInfo service method, which calls GetInfo again on the serving side.
 * Locally, PDFs are measured with PdfUtil and graphic files through System.Drawing frames.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;

using ValroVex.OS;
using ValroVex.DigiDoc;
using ValroVex.Remote;
using SmartAssembly.Attributes;
using Microsoft.Win32.SafeHandles;
using System.Diagnostics.Contracts;

namespace ValroVex.IMG {
  [Serializable]
  [DoNotObfuscateType, DoNotPruneType]
  public sealed class ImagePageInfo: IComImagePageInfo {

    public int Width { get; set; }
    public int Height { get; set; }

  }

  [Serializable]
  [DoNotObfuscateType, DoNotPruneType]
  public sealed class ImageInfo: IComImageInfo {

    public PathItemInfo File { get; set; }
    IComPathItemInfo IComImageInfo.File { get { return File; } }

    public int Pages { get; set; }
    public ImagePageInfo[] PagesInfos { get; set; }
    IComImagePageInfo[] IComImageInfo.PagesInfos { get { return Array.ConvertAll<ImagePageInfo, IComImagePageInfo>(PagesInfos, _pi => _pi); } }

  }

  [Serializable]
  [DoNotObfuscateType, DoNotPruneType]
  public sealed class RemoteGetImageInfoArgs {

    public PathItem Path { get; set; }
    public bool PagesInfos { get; set; }
    public bool UTC { get; set; }

  }

  sealed class ImageManager: IComImageManager {

    public static void AttachToService(IRemoteService service) {
      if(service != null) {
        service.AttachMethod(_GetImageInfo);
      }
    }

    /// <summary>
    /// Service-side handler attached by AttachToService; GetInfo also passes this same delegate to
    /// RemoteClient.Invoke to identify the remote method.
    /// </summary>
    [ServiceMethod("GetImageInfo")]
    static void _GetImageInfo(IServiceMethod method) {

      var args = method.DeserializeArgs<RemoteGetImageInfoArgs>();

      method.ValidatePath(args.Path);
      method.SerializeResult(GetInfo(args.Path, args.PagesInfos, args.UTC));
    }

    public static ImageInfo GetInfo(PathItem path, bool pagesInfos = false, bool utc = false) {

      try {
        using(Fault.ActionThrow()) {

          if(path.IsRemote) {
            return RemoteClient.Invoke<RemoteGetImageInfoArgs, ImageInfo>(path.RemoteId, _GetImageInfo, new RemoteGetImageInfoArgs {
              Path = path.ToLocal(),
              PagesInfos = pagesInfos,
              UTC = utc
            });
          }

          var info = new ImageInfo {
            File = path.GetInfo()
          };

          // Page sizes are gathered here and always turned into an array, so directories,
          // unrecognised types or pagesInfos == false give an empty array rather than null; Pages
          // stays 0 unless a branch sets it.
          var pagesInfos_ = new List<ImagePageInfo>();

          if(info.File.Kind == PathItemKind.File) {

            if(path.Extension().EqualsNoCase("pdf")) {

              var pdf = new PdfUtil();
              info.Pages = pdf.PagesCount(path);

              if(pagesInfos) {
                foreach(var sz in pdf.PageSizeAll(path)) {
                  pagesInfos_.Add(new ImagePageInfo { Width = (int)sz.Width, Height = (int)sz.Height });
                }
              }

            } else if(FileTypeCollection.DefaultType(path.Extension()).Kinds == FileTypeKinds.Graphic) {
            
              // Disposing the image releases the file that Image.FromFile holds open while its
              // frames are read.
              using(var image = Image.FromFile(path)) {
                var dimension = FrameDimension.Page;
                info.Pages = image.GetFrameCount(dimension);

                if(pagesInfos) {
                  for(int i = 0; i < info.Pages; ++i) {

                    image.SelectActiveFrame(dimension, i);
                    // SelectActiveFrame makes Width, Height and the resolutions refer to page i.
                    // Pixels divided by DPI give inches, and times 25.4 give millimetres,
                    // truncated: 2480 pixels at 300 DPI is 8.267 in, or 209.97 mm, stored as 209.
                    pagesInfos_.Add(new ImagePageInfo {
                      Width = (int)((image.Width / image.HorizontalResolution) * 25.4),
                      Height = (int)((image.Height / image.VerticalResolution) * 25.4)
                    });
                  }
                }
              }
            }
          }

          info.PagesInfos = pagesInfos_.ToArray();
          return info;
        }

      } catch(Exception ex) {

        // Any local or remote failure goes to Fault.Catch and is returned as null, so callers must
        // check for null.
        Fault.Catch(ex);
        return null;
      }
    }

    IComImageInfo IComImageManager.GetInfo(string path, bool pagesInfos, bool utc) {

      using(Interop.ComCore.FaultCheck(true)) {
        return GetInfo(path, pagesInfos, utc);
      }
    }
  }
}
