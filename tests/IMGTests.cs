using System;
using System.IO;
using System.Linq;
using ValroVex.IMG;
using Xunit;

namespace ValroVex.Tests
{
    // Mono can fail to load PdfPig when two test classes load it at once ("Method has zero
    // rva"): the classes that read PDFs run one after the other.
    [Collection("PdfPig")]
    public class IMGTests : IDisposable
    {
        readonly TempFolder tmp = new TempFolder();
        string dir => tmp.Path;

        public void Dispose() { tmp.Dispose(); }

        /// <summary>
        /// An uncompressed 8-bit grey TIFF with one page per width x height pair, at the given dpi
        /// (libgdiplus can read multi-page TIFFs but not write them).
        /// </summary>
        internal static void WriteTiff(string path, int dpi, params int[] sizes)
        {
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write((byte)'I'); w.Write((byte)'I'); w.Write((ushort)42); w.Write(8u);
                for (int p = 0; p < sizes.Length; p += 2)
                {
                    int width = sizes[p], height = sizes[p + 1];
                    long ifd = w.BaseStream.Position, res = ifd + 2 + 12 * 12 + 4, data = res + 8;
                    var tags = new (ushort tag, ushort type, uint value)[] {
                        (256, 4, (uint)width), (257, 4, (uint)height), (258, 3, 8), (259, 3, 1), (262, 3, 1),
                        (273, 4, (uint)data), (277, 3, 1), (278, 4, (uint)height), (279, 4, (uint)(width * height)),
                        (282, 5, (uint)res), (283, 5, (uint)res), (296, 3, 2) };
                    w.Write((ushort)tags.Length);
                    foreach (var t in tags)
                    {
                        w.Write(t.tag); w.Write(t.type); w.Write(1u);
                        if (t.type == 3) { w.Write((ushort)t.value); w.Write((ushort)0); } else w.Write(t.value);
                    }
                    w.Write(p + 2 < sizes.Length ? (uint)(data + width * height) : 0u);
                    w.Write((uint)dpi); w.Write(1u);
                    w.Write(new byte[width * height]);
                }
            }
        }

        [Fact]
        public void GetInfo_TwoPageTiff_GivesPagesAndSizesInMillimetres()
        {
            string path = Path.Combine(dir, "scan.tif");
            WriteTiff(path, 150, 300, 600, 600, 300);
            var info = ImageManager.GetInfo(path, true);
            Assert.Equal(2, info.Pages);
            Assert.Equal(new[] { 50, 101, 101, 50 }, info.PagesInfos.SelectMany(p => new[] { p.Width, p.Height }));
        }

        [Fact]
        public void GetInfo_TwoPagePdf_GivesPagesAndSizes_OnlyWhenAsked()
        {
            string path = Path.Combine(dir, "doc.pdf");
            File.WriteAllBytes(path, DigiDocTests.InvoicePdf());
            var info = ImageManager.GetInfo(path, true);
            Assert.Equal(2, info.Pages);
            Assert.Equal(new[] { 209, 297, 148, 209 }, info.PagesInfos.SelectMany(p => new[] { p.Width, p.Height }));

            info = ImageManager.GetInfo(path);
            Assert.Equal(2, info.Pages);
            Assert.Empty(info.PagesInfos);
        }
    }
}
