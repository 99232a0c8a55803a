using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Data;

namespace ValroVex.DigiDoc
{
    /// <summary>
    /// Holds one Bitmap in bmp plus a managed copy of its pixel bytes. The default constructor
    /// leaves both null, so a load or CreateNew must come before the pixel methods; some of them
    /// test rgbValues for null and return early, others assume an image is present.
    /// </summary>
    class BmpUtil : IDisposable
    {
        /// <summary>
        /// Only ever assigned a clone made inside LoadFromBitmap, so disposing it never affects a
        /// bitmap the caller still holds.
        /// </summary>
        Bitmap bmp = null;

        /// <summary>
        /// Set by LoadFromBitmap from the loaded bitmap rather than read from bmp on each call;
        /// Height works the same way.
        /// </summary>
        public int Width
        {
            get
            {
                return _width;
            }
        }
        public int Height
        {
            get
            {
                return _height;
            }
        }

        /// <summary>
        /// Row-major copy of the locked bits: |stride| bytes per row, with rows padded by GDI+ to a
        /// multiple of four bytes. For 1bpp each byte holds eight pixels with the leftmost in the
        /// high bit; for 24bpp each pixel is three bytes in blue, green, red order. Edits here
        /// reach bmp only through SaveBits.
        /// </summary>
        byte[] rgbValues = null;
        /// <summary>
        /// Signed stride from LockBits; a negative value marks bottom-up row order, which
        /// GetBytePointer and GetXYfromBytePointer handle by counting rows from the bottom.
        /// </summary>
        int _stride = 0;
        /// <summary>
        /// Length of one row in rgbValues, used to split an index into row and column.
        /// </summary>
        int _strideAbs = 0;
        /// <summary>
        /// True when palette entry 0 is white and entry 1 black, so a set bit is a black pixel.
        /// False for the black-first palette, where GetPixel and SetPixel reverse the sense of the
        /// bit.
        /// </summary>
        private bool bitNero = false;
        /// <summary>
        /// Byte value of eight black pixels in a row; whole-byte comparisons with it let
        /// GetPointList and GetPointDataTable skip fully black bytes when asked for partly black
        /// ones only.
        /// </summary>
        private byte NERO = 0x0; // Diventa BIANCO con bitNero=true
        /// <summary>
        /// Byte value of eight white pixels; comparing whole bytes with it lets the scans skip
        /// empty stretches eight pixels at a time, and Clear fills the image with it.
        /// </summary>
        private byte BIANCO = 0xff; // Diventa NERO con bitNero=true

        /// <summary>
        /// Shortest run, in pixels, that counts as a line; also the distance limit in several of
        /// the pattern merge tests.
        /// </summary>
        const int _lineLenght = 70;
        /// <summary>
        /// Largest thickness, in pixels, a line-sized box may have; also the largest column gap
        /// that still joins one stretch in GetInvertedAreaList.
        /// </summary>
        const int _lineTickness = 12;

        /// <summary>
        /// Image size captured at load time; GetBytePointer and the pixel accessors use it for
        /// their 1-based range checks.
        /// </summary>
        private int _width = 0;
        private int _height = 0;

        /// <summary>
        /// Extremes of pattern corners set by SetPatternCounters and GetPatternListFast: pxMin and
        /// pxMax are the smallest and largest Rect.X, pyMin and pyMax the same for Rect.Y, so pxMax
        /// is a left edge, not a right one. An empty pattern list leaves them at int.MaxValue and
        /// int.MinValue.
        /// </summary>
        public int pxMin = 0;
        public int pxMax = 0;
        public int pyMin = 0;
        public int pyMax = 0;

        /// <summary>
        /// Kind counts from the last pattern list built on this instance; GetPatternList,
        /// GetPatternListFast, GetLineHorizList and GetLineVertList each overwrite them, and
        /// NoiseClear reads FontTot to decide on its mask pass.
        /// </summary>
        public int FontTot = 0;
        public int LineTotH = 0;
        public int LineTotV = 0;
        public int RumoreTot = 0;
        public int SconosciutoTot = 0;

        # region LoadSave
        /// <summary>
        /// Leaves the instance empty; Rotation uses this form and calls CreateNew before drawing
        /// into it.
        /// </summary>
        public BmpUtil()
        {
        }
        /// <summary>
        /// Starts from a blank 1bpp page that CreateNew fills with white.
        /// </summary>
        public BmpUtil(int width, int height)
        {
            CreateNew(width, height);
        }
        /// <summary>
        /// Only 1bpp and 24bpp are accepted; any other format is reported through Fault.Catch by
        /// CreateNew.
        /// </summary>
        public BmpUtil(int width, int height, PixelFormat pixelFormat)
        {
            CreateNew(width, height, pixelFormat);
        }
        /// <summary>
        /// The caller keeps its bitmap; LoadFromBitmap stores a clone.
        /// </summary>
        public BmpUtil(Bitmap bitmap)
        {
            LoadFromBitmap(bitmap);
        }

        /// <summary>
        /// Frees the bitmap and drops the pixel array. LoadFromBitmap and LoadFromFile call this
        /// before loading, so an instance can be filled again after Dispose.
        /// </summary>
        public void Dispose()
        {
            if (bmp != null) { bmp.Dispose(); }
            rgbValues = null;
        }

        /// <summary>
        /// ToBitmap writes pending edits back first, so the copy includes them; the new instance
        /// owns a clone of its own.
        /// </summary>
        public BmpUtil Clone()
        {
            return new BmpUtil(ToBitmap());
        }

        /// <summary>
        /// Builds a temporary 1bpp bitmap, loads it (LoadFromBitmap keeps its own clone, so the
        /// temporary can be disposed at once), then Clear sets every byte to BIANCO, giving an
        /// all-white page under whichever palette order was just read.
        /// </summary>
        public void CreateNew(int width, int height)
        {
            Bitmap workBmp = new Bitmap(width, height, PixelFormat.Format1bppIndexed);

            LoadFromBitmap(workBmp);
            workBmp.Dispose();

            // Clear runs after the load because BIANCO depends on the palette LoadFromBitmap has
            // just read.
            Clear();
        }
        /// <summary>
        /// Accepts 1bpp, which goes through the two-argument overload and ends cleared to white,
        /// and 24bpp, which is loaded without a Clear. Any other format throws inside the guarded
        /// block before anything is loaded, the exception goes to Fault.Catch, and the previous
        /// image stays in place.
        /// </summary>
        public void CreateNew(int width, int height, PixelFormat pixelFormat)
        {
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    switch (pixelFormat)
                    {
                        case PixelFormat.Format1bppIndexed:
                        case PixelFormat.Format24bppRgb:
                            if (pixelFormat == PixelFormat.Format1bppIndexed)
                            {
                                CreateNew(width, height);
                            }
                            else if (pixelFormat == PixelFormat.Format24bppRgb)
                            {
                                // The 24bpp temporary is disposed once LoadFromBitmap holds its
                                // clone.
                                Bitmap workBmp = new Bitmap(width, height, pixelFormat);

                                LoadFromBitmap(workBmp);
                                workBmp.Dispose();
                            }
                            break;
                        default:
                            throw new Exception("PixelFormat non valido.");
                    }
                }
            }
            catch (Exception exc)
            {
                Fault.Catch(exc);
            }
        }
        /// <summary>
        /// Reads the size first, then replaces the current image with a clone. A 1bpp source keeps
        /// its format and palette, and the palette order sets how bits map to black; any other
        /// source format is cloned as 24bpp. Either way LoadBits fills rgbValues from the new
        /// bitmap.
        /// </summary>
        public void LoadFromBitmap(Bitmap bitmap)
        {
            _width = bitmap.Width;
            _height = bitmap.Height;

            if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed)
            {
                // Dispose frees this instance's own bmp before the clone is taken, so the argument
                // must be a separate bitmap; every caller in this class passes one, such as the
                // result of ToBitmap or ToBlackWhite.
                Dispose();

                bmp = (Bitmap)bitmap.Clone();
                LoadBits();

                // Only the two pure black/white orders change the mapping; any other palette keeps
                // bitNero, NERO and BIANCO from the previous load, or from the field defaults on a
                // fresh instance.
                Color col0 = bmp.Palette.Entries[0];
                Color col1 = bmp.Palette.Entries[1];
                if (col0.ToArgb() == Color.Black.ToArgb())
                {
                    // Black first: a set bit is white, so 0xff is eight white pixels and 0x00
                    // eight black ones.
                    if (col1.ToArgb() == Color.White.ToArgb()) { bitNero = false; NERO = 0x0; BIANCO = 0xff; }
                }
                else if (col0.ToArgb() == Color.White.ToArgb())
                {
                    // White first: a set bit is black, so 0xff is eight black pixels and 0x00
                    // eight white ones.
                    if (col1.ToArgb() == Color.Black.ToArgb()) { bitNero = true; NERO = 0xff; BIANCO = 0x0; }
                }
            }
            else
            {
                Dispose();

                // Any format other than 1bpp becomes 24bpp here.
                Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                // Clone with a rectangle and a format converts the pixels; the black/white fields
                // are left as they were, since the 24bpp path does not use the bits through the
                // palette.
                bmp = bitmap.Clone(rect, PixelFormat.Format24bppRgb);
                LoadBits();
            }
        }
        /// <summary>
        /// Returns a converted copy of bmp for the caller to own and dispose. Array edits not yet
        /// written back by SaveBits are absent from it, and this image is not changed.
        /// </summary>
        public Bitmap ConvertPixelFormat(PixelFormat pixelFormat)
        {
            Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
            Bitmap _bmp = bmp.Clone(rect, pixelFormat);
            return _bmp;
        }
        /// <summary>
        /// The file is opened read-only with read sharing, and the decoded image is cloned by
        /// LoadFromBitmap while the stream is still open.
        /// </summary>
        public void LoadFromFile(string fileBmp)
        {
            Dispose();

            using (System.IO.FileStream fs = new System.IO.FileStream(fileBmp, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                LoadFromBitmap((Bitmap)Image.FromStream(fs));
            }
        }
        /// <summary>
        /// The GDI handle is copied into a GDI+ bitmap and then deleted, so ownership of hBitmap
        /// passes to this method and the caller must not use the handle afterwards. The copy
        /// becomes 24bpp in LoadFromBitmap unless it is 1bpp.
        /// </summary>
        public void LoadFromHBitmap(IntPtr hBitmap)
        {
            LoadFromBitmap(Image.FromHbitmap(hBitmap));
            Gdi32.DeleteObject(hBitmap);
        }
        /// <summary>
        /// Saves bmp, not rgbValues: call SaveBits or ToBitmap first, otherwise the file shows the
        /// image as of the last write-back.
        /// </summary>
        public void SaveToFile(string fileBmp)
        {
            SaveToFile(fileBmp, ImageFormat.Bmp);
        }
        public void SaveToFile(string fileBmp, ImageFormat imageFormat)
        {
            // FileMode.Create replaces any existing file, and FileShare.None keeps other readers
            // out while it is written.
            using (FileStream fs = new FileStream(fileBmp, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                bmp.Save(fs, imageFormat);
            }
        }
        /// <summary>
        /// Locks the whole bitmap in its own format and copies |stride| × height bytes, padding
        /// included, into a new array; the lock is released at once, so later edits exist only in
        /// rgbValues. Example: a 1bpp image 100 pixels wide needs 13 bytes per row, gets a stride
        /// of 16, and 50 rows give 800 bytes.
        /// </summary>
        private void LoadBits()
        {
            if (bmp == null) { return; }

            Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);

            BitmapData bitmapData = bmp.LockBits(rect, ImageLockMode.ReadWrite, bmp.PixelFormat);
            IntPtr intPtr = bitmapData.Scan0;
            _stride = bitmapData.Stride;

            _strideAbs = Math.Abs(_stride);
            // The byte count uses the absolute stride so that it is also positive for bottom-up
            // layouts.
            int numPixelBytes = _strideAbs * bmp.Height;

            rgbValues = new byte[numPixelBytes];
            Marshal.Copy(intPtr, rgbValues, 0, numPixelBytes);

            bmp.UnlockBits(bitmapData);
        }
        /// <summary>
        /// Copies the whole array back over the locked bits. The array must still match this bmp in
        /// length, which holds as long as rgbValues was filled by LoadBits on the same bitmap.
        /// </summary>
        public void SaveBits()
        {
            if (bmp == null) { return; }

            Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);

            BitmapData bitmapData = bmp.LockBits(rect, ImageLockMode.ReadWrite, bmp.PixelFormat);
            IntPtr intPtr = bitmapData.Scan0;

            Marshal.Copy(rgbValues, 0, intPtr, rgbValues.Length);
            bmp.UnlockBits(bitmapData);

            // A bitmap still tagged 96 dpi is retagged 300 dpi on every write-back, other
            // resolutions are left; only the resolution stored with the image changes, not its
            // pixels.
            if (bmp.HorizontalResolution == 96.0f && bmp.VerticalResolution == 96.0f)
            {
                bmp.SetResolution(300.0F, 300.0F);
            }
        }
        # endregion

        # region PixlesMethod

        // Restituisce l'indice in rgbValues corrispondente alla coordinata del pixel
        public int GetBytePointer(int x, int y)
        {
            // int.MinValue marks a coordinate outside the 1-based image; callers test for a
            // negative result before indexing.
            int nP = int.MinValue;
            int nC = 0;
            if (x < 1 || x > _width || y < 1 || y > _height) { return nP; }

            // With a positive stride, row y starts (y - 1) strides into the array; a negative
            // stride stores rows bottom-up, so row y starts (Height - y) strides in.
            if (_stride > 0)
            {
                nC = (y - 1) * _strideAbs;
            }
            else
            {
                nC = (bmp.Height - y) * _strideAbs;
            }

            switch (bmp.PixelFormat)
            {
                case PixelFormat.Format24bppRgb:
                    // Three bytes per pixel: x = 4 on row 1 gives 0 + 12 - 3 = 9, the blue byte of
                    // that pixel.
                    nC += (x) * 3 - 3;
                    break;
                case PixelFormat.Format1bppIndexed:
                    // Eight pixels per byte: with a stride of 16, (x = 10, y = 3) gives 2 × 16 + 9
                    // / 8 = 33. The bit inside the byte is picked by GetPixel and SetPixel.
                    nC += (x - 1) / 8;
                    break;
            }

            nP = nC;
            return nP;
        }
        /// <summary>
        /// Byte-level inverse of GetBytePointer. For 1bpp it returns the first pixel held by the
        /// byte: index 33 with stride 16 gives x = 9, y = 3, the byte that also holds x = 10.
        /// Padding bytes at the end of a row give an x beyond Width, which the callers filter out.
        /// </summary>
        public void GetXYfromBytePointer(int nP, out int x, out int y)
        {
            x = 0;
            y = 0;
            // An index outside rgbValues leaves x and y at 0, a coordinate outside the image.
            if (nP >= 0 && nP < rgbValues.Length)
            {
                if (bmp.PixelFormat == PixelFormat.Format1bppIndexed)
                {
                    x = ((nP % _strideAbs) * 8) + 1;
                }
                if (bmp.PixelFormat == PixelFormat.Format24bppRgb)
                {
                    // 24bpp: (nP % stride) / 3 + 1, so index 9 maps back to x = 4.
                    x = ((nP % _strideAbs) / 3) + 1;
                }

                y = (nP / _strideAbs) + 1;

                // Bottom-up layout: rows were counted from the bottom, so the row number is
                // mirrored to match GetBytePointer.
                if (_stride < 0)
                {
                    y = bmp.Height - y + 1;
                }
            }
        }

        /// <summary>
        /// Returns true for black. Points outside the image read as white, so neighbour tests can
        /// run on edge pixels without their own bounds checks.
        /// </summary>
        public bool GetPixel(int x, int y)
        {
            int nP = GetBytePointer(x, y);
            if (nP < 0) { return false; }

            // The leftmost pixel sits in the high bit: x = 10 gives (9 % 8) = 1 and mask 0x40.
            byte maskBit = (byte)(0x80 >> ((x - 1) % 8));
            byte b = rgbValues[nP];
            // With the black-first palette a black pixel is a 0 bit; inverting the byte makes
            // black read as a set bit for both palette orders.
            if (bitNero == false) { b = (byte)~b; }
            if ((b & maskBit) == maskBit)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Points outside the image are ignored. Only the one bit changes; the other seven pixels
        /// sharing the byte keep their values.
        /// </summary>
        public void SetPixel(int x, int y, bool black)
        {
            int nP = GetBytePointer(x, y);
            if (nP < 0) { return; }

            byte maskBit = (byte)(0x80 >> ((x - 1) % 8));
            byte b = rgbValues[nP];
            if (black)
            {
                // When bitNero is true a set bit is black, so black sets the bit; the black-first
                // palette clears it instead, and white does the reverse in both cases.
                if (bitNero)
                {
                    rgbValues[nP] = (byte)(b | maskBit);
                }
                else
                {
                    rgbValues[nP] = (byte)(b & ~maskBit);
                }
            }
            else
            {
                if (bitNero)
                {
                    rgbValues[nP] = (byte)(b & ~maskBit);
                }
                else
                {
                    rgbValues[nP] = (byte)(b | maskBit);
                }
            }
        }

        /// <summary>
        /// Writes a 24bpp pixel in blue, green, red byte order; points outside the image are
        /// ignored, and the length test keeps the three writes inside the array.
        /// </summary>
        public void SetPixelColor(int x, int y, Color col)
        {
            if (x < 1 || x > _width || y < 1 || y > _height) { return; }
            int nP = GetBytePointer(x, y);
            if (nP + 2 < rgbValues.Length)
            {
                rgbValues[nP + 2] = col.R;
                rgbValues[nP + 1] = col.G;
                rgbValues[nP + 0] = col.B;
            }
        }
        /// <summary>
        /// Points outside the image return black, so the copy loops in Shift, the flips and Crop
        /// read black wherever a source lies past an edge.
        /// </summary>
        public Color GetPixelColor(int x, int y)
        {
            Color res = Color.Black;
            if (x < 1 || x > _width || y < 1 || y > _height) { return res; }
            int nP = GetBytePointer(x, y);
            if (nP + 2 < rgbValues.Length)
            {
                res = Color.FromArgb(rgbValues[nP + 2], rgbValues[nP + 1], rgbValues[nP + 0]);
            }
            return res;
        }
        # endregion

        # region BmpTools
        /// <summary>
        /// Writes rgbValues back into bmp and returns a clone that the caller owns; this is the
        /// usual way to commit edits and hand the image out. Returns null when nothing is loaded.
        /// </summary>
        public Bitmap ToBitmap()
        {
            if (rgbValues == null) { return null; }

            SaveBits();
            Bitmap workBmp = (Bitmap)bmp.Clone();
            return workBmp;
        }

        /// <summary>
        /// Passes Right and Bottom, which are X + Width and Y + Height, to the inclusive loops
        /// below, so Rectangle(1, 1, 3, 2) sets x 1..4 and y 1..3.
        /// </summary>
        public void SetArea(Rectangle rect, bool black)
        {
            SetArea(rect.Left, rect.Top, rect.Right, rect.Bottom, black);
        }
        /// <summary>
        /// Sets pixel by pixel through SetPixel, so points off the image are skipped; nothing is
        /// written back to bmp.
        /// </summary>
        public void SetArea(int x1, int y1, int x2, int y2, bool black)
        {
            for (int x = x1; x <= x2; x++)
            {
                for (int y = y1; y <= y2; y++)
                {
                    SetPixel(x, y, black);
                }
            }
        }
        /// <summary>
        /// Writes the same byte everywhere, padding included: for 1bpp that sets eight pixels per
        /// byte according to the palette, for 24bpp every channel of every pixel.
        /// </summary>
        public void SetBackColor(byte color)
        {
            if (rgbValues == null) { return; }
            for (int x = 0; x < rgbValues.Length; x++)
            {
                rgbValues[x] = color;
            }
        }

        /// <summary>
        /// Counts black pixels for 1bpp and non-white pixels for 24bpp; returns 0 when nothing is
        /// loaded.
        /// </summary>
        public int GetPixelCount()
        {
            int pixels = 0;
            if (rgbValues == null) { return pixels; }
            int len = rgbValues.Length;
            if (bmp.PixelFormat == PixelFormat.Format1bppIndexed)
            {
                for (int i = 0; i < len; i++)
                {
                    // Bytes equal to BIANCO hold no black pixel and are skipped whole; the others
                    // are expanded into their eight pixels, clipped at the image width so padding
                    // bits after the last column are not counted.
                    if (rgbValues[i] != BIANCO)
                    {
                        int x1;
                        int y1;
                        GetXYfromBytePointer(i, out x1, out y1);
                        int x2 = x1 + 7;
                        if (x1 <= bmp.Width)
                        {
                            if (x2 > bmp.Width) { x2 = bmp.Width; }
                            for (int x = x1; x <= x2; x++)
                            {
                                if (GetPixel(x, y1)) { pixels += 1; }
                            }
                        }
                    }
                }
            }
            else if (bmp.PixelFormat == PixelFormat.Format24bppRgb)
            {
                for (int i = 0; i + 2 < len; i += 3)
                {
                    // A 24bpp pixel counts unless all three channels are 255.
                    if (rgbValues[i + 0] != 0xff || rgbValues[i + 1] != 0xff || rgbValues[i + 2] != 0xff)
                    {
                        pixels += 1;
                    }
                }
            }
            return pixels;
        }

        /// <summary>
        /// Works on rgbValues only; SaveBits or ToBitmap must follow to commit. For 1bpp, flipping
        /// every bit swaps black and white with either palette order; for 24bpp each channel
        /// becomes 255 minus itself.
        /// </summary>
        public void Invert()
        {
            if (rgbValues == null) { return; }
            int len = rgbValues.Length;
            if (bmp.PixelFormat == PixelFormat.Format1bppIndexed)
            {
                for (int i = 0; i < len; i++)
                {
                    rgbValues[i] = (byte)~rgbValues[i];
                }
            }
            else if (bmp.PixelFormat == PixelFormat.Format24bppRgb)
            {
                for (int i = 0; i < len; i++)
                {
                    rgbValues[i] = (byte)(0xff - rgbValues[i]);
                }
            }
        }

        /// <summary>
        /// Each rectangle is inverted and written back in turn; bytes shared by overlapping
        /// rectangles are inverted twice and so return to their first state.
        /// </summary>
        public void InvertArea(List<Rectangle> areaList)
        {
            foreach (Rectangle rect in areaList)
            {
                InvertArea(rect);
            }
        }
        /// <summary>
        /// Flips whole bytes, so pixels that share a byte with the area's edges flip too, and rows
        /// run from Y to Y + Height inclusive. Example: X = 10, Width = 20 gives x1 = 9, x2 = 30
        /// and bytes starting at 9, 17 and 25, covering pixels 9..32. Ends with SaveBits.
        /// </summary>
        public void InvertArea(Rectangle area)
        {
            // The first x is moved back to the first pixel of its byte, so each step of 8 lands in
            // the next byte and the byte of the last pixel is not skipped.
            int x1 = area.X - (area.X - 1) % 8;
            int x2 = area.X + area.Width;
            for (int y = area.Y, y2 = area.Y + area.Height; y <= y2; y++)
            {
                for (int x = x1; x <= x2; x += 8)
                {
                    // The byte pointer is taken at each step's x, which the realignment above
                    // keeps on a byte's first pixel.
                    int nP = GetBytePointer(x, y);
                    // Pixels outside the image have no byte.
                    if (nP >= 0) rgbValues[nP] = (byte)~rgbValues[nP];
                }
            }

            SaveBits();
        }

        /// <summary>
        /// Finds solid horizontal bars and returns the stretches of each bar that are mostly black
        /// column by column and at least _lineLenght wide. Without a list it builds one with line
        /// detection, which may first convert the image to 1bpp.
        /// </summary>
        public List<Rectangle> GetInvertedAreaList(List<Pattern> patList = null)
        {
            List<Rectangle> areaList = new List<Rectangle>();
            List<Pattern> barList = new List<Pattern>();
            List<int> pointList = new List<int>();

            if (patList == null) { patList = GetPatternList(true); }

            int tot = patList.Count;
            for (int i = 0; i < tot; i++)
            {
                Pattern pk = patList[i];
                // A bar is a LINEAORIZ pattern thicker than 12 pixels, at least 70 wide, more than
                // five times wider than tall and over 65 percent black.
                if (pk.Kind == Pattern.KindType.LINEAORIZ && pk.Rect.Height > _lineTickness && pk.Rect.Width >= _lineLenght && pk.ratioH > 5.0 && pk.density > 65.0)
                {
                    barList.Add(pk);
                }
            }

            areaList.Clear();
            foreach (Pattern pk in barList)
            {
                pointList.Clear();
                int x1 = pk.Rect.X;
                int x2 = pk.Rect.Right;
                int y1 = pk.Rect.Y;
                int y2 = pk.Rect.Bottom;

                // Columns are tested left to right, so pointList holds the kept x values in
                // ascending order.
                for (int x = x1; x <= x2; x++)
                {
                    int numPtsCol = 0;
                    for (int y = y1; y <= y2; y++)
                    {
                        if (GetPixel(x, y))
                        {
                            numPtsCol += 1;
                        }
                    }

                    // Integer division: a bar 15 pixels tall needs at least 7 black pixels in a
                    // column for that column to count.
                    if (numPtsCol >= pk.Rect.Height / 2)
                    {
                        pointList.Add(x);
                    }
                }

                // Fewer than two kept columns give no stretch for this bar.
                if (pointList.Count < 2)
                {
                    continue;
                }

                // Columns are grouped into stretches; a gap wider than _lineTickness closes the
                // current stretch at the column before the gap. Example: columns 100..200 and
                // 300..400 give the stretch 100..200, width 101, when the jump to 300 is seen; the
                // last stretch closes at the pair before lastX, here 300..399, width 100.
                int lastX = pointList[pointList.Count - 1];
                for (int i = 0; i <= pointList.Count - 2; i++)
                {
                    int x = pointList[i];
                    if (i == 0)
                    {
                        x1 = pointList[i];
                    }
                    else
                    {
                        x2 = pointList[i + 1];

                        // The next column lies within 12 pixels and is not the last one: the
                        // stretch goes on.
                        if (x2 <= x + _lineTickness && x2 < lastX) { continue; }

                        x2 = x;
                        int lk = x2 - x1 + 1;
                        if (lk >= _lineLenght)
                        {
                            // Each area keeps the bar's top and full height; only its horizontal
                            // extent comes from the column stretch.
                            areaList.Add(new Rectangle(x1, pk.Rect.Y, lk, pk.Rect.Height));
                        }

                        x1 = pointList[i + 1];
                    }
                }
            }

            return areaList;
        }
        /// <summary>
        /// Rebuilds the image from sampled black runs and keeps only large areas of stamped
        /// crossings; the original content is cleared along the way and the result is committed
        /// with SaveBits, so run it on a copy when the original is still needed.
        /// </summary>
        public List<Rectangle> GetInvertedAreaList_Experitmental()
        {
            List<Rectangle> areaList = new List<Rectangle>();

            List<LineBlack> lbHList = new List<LineBlack>();
            List<LineBlack> lbVList = new List<LineBlack>();
            int x1 = 1;
            int x2 = _width;
            int y1 = 1;
            int y2 = _height;
            // Only every fifth column, and later every fifth row, is scanned.
            int numPx = 5;
            int numPy = 5;

            bool puntoNero = false;
            // Runs shorter than four black pixels are not recorded.
            int puntiNero = 4;
            int conta = 0;
            int x;
            int y;
            // Vertical pass: records black runs in the sampled columns.
            for (x = x1; x <= x2; x += numPx)
            {
                conta = 0;
                for (y = y1; y <= y2; y++)
                {
                    if (GetPixel(x, y))
                    {
                        puntoNero = true;
                        conta += 1;
                    }
                    else
                    {
                        if (puntoNero)
                        {
                            if (conta >= puntiNero)
                            {
                                LineBlack lb = new LineBlack();
                                lb.x1 = x;
                                lb.x2 = x;
                                // y is the first white row after the run, so black rows 10..13 are
                                // stored as y1 = 10, y2 = 14.
                                lb.y1 = y - conta;
                                lb.y2 = y;
                                lb.counter = 1;
                                lbVList.Add(lb);
                            }
                            puntoNero = false;
                            conta = 0;
                        }
                    }
                }
                // A run reaching the bottom edge is closed here, after the loop has moved y one
                // past the last row.
                if (puntoNero)
                {
                    if (conta >= puntiNero)
                    {
                        LineBlack lb = new LineBlack();
                        lb.x1 = x;
                        lb.x2 = x;
                        lb.y1 = y - conta;
                        lb.y2 = y;
                        lb.counter = 1;
                        lbVList.Add(lb);
                    }
                    puntoNero = false;
                    conta = 0;
                }
            }

            // Horizontal pass, the same scheme along the sampled rows.
            for (y = y1; y <= y2; y += numPy)
            {
                conta = 0;
                for (x = x1; x <= x2; x++)
                {
                    if (GetPixel(x, y))
                    {
                        puntoNero = true;
                        conta += 1;
                    }
                    else
                    {
                        if (puntoNero)
                        {
                            if (conta >= puntiNero)
                            {
                                LineBlack lb = new LineBlack();
                                lb.x1 = x - conta;
                                lb.x2 = x;
                                lb.y1 = y;
                                lb.y2 = y;
                                lb.counter = 1;
                                lbHList.Add(lb);
                            }
                            puntoNero = false;
                            conta = 0;
                        }
                    }
                }
                if (puntoNero)
                {
                    if (conta >= puntiNero)
                    {
                        LineBlack lb = new LineBlack();
                        lb.x1 = x - conta;
                        lb.x2 = x;
                        lb.y1 = y;
                        lb.y2 = y;
                        lb.counter = 1;
                        lbHList.Add(lb);
                    }
                    puntoNero = false;
                    conta = 0;
                }
            }
            Fault.DebugWrite(string.Format("BmpUtil.conta = {0}", conta), SeverityLevel.Information);

            // The image is cleared and only the recorded runs are redrawn, so a grid of sampled
            // strokes replaces the original; SaveBits commits it before the region list is read.
            Clear();
            DrawLineBlack(lbVList);
            DrawLineBlack(lbHList);
            SaveBits();
            // 3x3 regions for every black point; points within two pixels of an edge are left out
            // by GetPointRegionList.
            List<PointRegion> prL1 = GetPointRegionList(null, true, false);


            List<PointRegion> ptList = new List<PointRegion>();
            // A plus shape: the centre and its four straight neighbours black, its diagonals
            // white.
            String pattern1 = "010111010";
            foreach (PointRegion pr in prL1)
            {
                if (pr.region3x3 == pattern1)
                {
                    int totNeri = 0;
                    // The eight points five pixels away in each direction are tested for the same
                    // plus shape; at least five of the eight must match, so isolated crossings are
                    // dropped.
                    string r1 = GetRegion3x3(pr.point.X, pr.point.Y - 5);
                    string r2 = GetRegion3x3(pr.point.X + 5, pr.point.Y);
                    string r3 = GetRegion3x3(pr.point.X, pr.point.Y + 5);
                    string r4 = GetRegion3x3(pr.point.X - 5, pr.point.Y);
                    string r5 = GetRegion3x3(pr.point.X - 5, pr.point.Y - 5);
                    string r6 = GetRegion3x3(pr.point.X + 5, pr.point.Y - 5);
                    string r7 = GetRegion3x3(pr.point.X + 5, pr.point.Y + 5);
                    string r8 = GetRegion3x3(pr.point.X - 5, pr.point.Y + 5);
                    if (r1 == pattern1) { totNeri += 1; }
                    if (r2 == pattern1) { totNeri += 1; }
                    if (r3 == pattern1) { totNeri += 1; }
                    if (r4 == pattern1) { totNeri += 1; }
                    if (r5 == pattern1) { totNeri += 1; }
                    if (r6 == pattern1) { totNeri += 1; }
                    if (r7 == pattern1) { totNeri += 1; }
                    if (r8 == pattern1) { totNeri += 1; }
                    if (totNeri < 5) { continue; }

                    // The kept point is stored with the MaskBits.Nero3x3 and MaskBits.Nero5x5
                    // strings as its regions; the 5x5 string is stamped below.
                    ptList.Add(new PointRegion(pr.point, MaskBits.Nero3x3, MaskBits.Nero5x5));
                }
            }

            // Second redraw: only the 5x5 stamps at the kept points remain.
            Clear();
            foreach (PointRegion pr in ptList)
            {
                SetRegion5x5(pr.point.X, pr.point.Y, pr.region5x5);
            }
            SaveBits();

            // Patterns of the stamped image without line detection; those fitting within 300 × 300
            // are erased, so only larger stamped areas survive.
            List<Pattern> patList = GetPatternList(false);
            foreach (Pattern pat in patList)
            {
                if (pat.Rect.Width <= 300 && pat.Rect.Height <= 300)
                {
                    DrawPoint(pat.PointList, false);
                }
            }
            SaveBits();

            return areaList;
        }

        /// <summary>
        /// Paints each run's inclusive box black through SetPixel; nothing is committed here.
        /// </summary>
        public void DrawLineBlack(List<LineBlack> lbList)
        {
            foreach (LineBlack lb in lbList)
            {
                for (int x = lb.x1; x <= lb.x2; x++)
                {
                    for (int y = lb.y1; y <= lb.y2; y++)
                    {
                        SetPixel(x, y, true);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the content by dx, dy into a new image of the same size and reloads it; whatever
        /// is pushed past an edge is lost.
        /// </summary>
        public void Shift(int dx, int dy)
        {
            if (rgbValues == null) { return; }

            BmpUtil workBmp = new BmpUtil(bmp.Width, bmp.Height, bmp.PixelFormat);
            int ymax = workBmp.Height;
            int xmax = workBmp.Width;

            if (bmp.PixelFormat == PixelFormat.Format1bppIndexed)
            {
                // 1bpp: only black points are moved onto the white work image; the explicit test
                // drops those past the right or bottom edge, and SetPixel drops those past the
                // left or top.
                foreach (Point p in GetPointList())
                {
                    int xn = p.X + dx;
                    int yn = p.Y + dy;
                    if (xn > xmax || yn > ymax) { continue; }
                    workBmp.SetPixel(xn, yn, true);
                }
            }
            else if (bmp.PixelFormat == PixelFormat.Format24bppRgb)
            {
                // 24bpp copies every pixel colour; target pixels that no source reaches keep
                // whatever the new work bitmap held.
                for (int y = 1; y <= ymax; y++)
                {
                    for (int x = 1; x <= xmax; x++)
                    {
                        int xn = x + dx;
                        int yn = y + dy;
                        if (xn > xmax || yn > ymax || xn < 1 || yn < 1) { continue; }
                        Color col = GetPixelColor(x, y);
                        workBmp.SetPixelColor(xn, yn, col);
                    }
                }
            }

            // ToBitmap commits the work image and returns a clone, which LoadFromBitmap clones
            // again, so the work instance can be disposed right after.
            LoadFromBitmap(workBmp.ToBitmap());
            workBmp.Dispose();
        }

        /// <summary>
        /// Lists the black pixels of a 1bpp image in array order, row by row and left to right when
        /// the stride is positive. With noiseOnly, bytes equal to NERO (eight black pixels) are
        /// skipped, so only pixels in partly black bytes are returned. Empty when nothing is
        /// loaded.
        /// </summary>
        public List<Point> GetPointList(bool noiseOnly = false)
        {
            List<Point> pointList = new List<Point>();
            if (rgbValues == null) { return pointList; }

            int tot = rgbValues.Length;
            int bmpWidth = bmp.Width;
            for (int i = 0; i < tot; i++)
            {
                if (rgbValues[i] != BIANCO)
                {
                    if (noiseOnly)
                    {
                        if (rgbValues[i] == NERO) { continue; }
                    }
                    int x1;
                    int y1;
                    GetXYfromBytePointer(i, out x1, out y1);
                    // The byte's first pixel is x1 and its eight pixels run to x1 + 7, clipped at
                    // the width so padding bits after the last column are ignored.
                    int x2 = x1 + 7;
                    if (x1 <= bmpWidth)
                    {
                        if (x2 > bmpWidth) { x2 = bmpWidth; }
                        for (int x = x1; x <= x2; x++)
                        {
                            if (GetPixel(x, y1)) { pointList.Add(new Point(x, y1)); }
                        }
                    }
                }
            }
            return pointList;
        }
        /// <summary>
        /// Same walk as GetPointList, one row per black pixel, holding its 5x5 neighbourhood as a
        /// 25-character row-major string ('1' black, off-image '0') and the centre 3x3 cut from it.
        /// The c3x3 and c5x5 columns are lengths of those strings after RemoveChars("0").
        /// </summary>
        public DataTable GetPointDataTable(bool noiseOnly = false)
        {
            DataTable dt = new DataTable("Points", "BmpUtil");
            dt.Columns.Add(new DataColumn("x", typeof(int)));
            dt.Columns.Add(new DataColumn("y", typeof(int)));
            dt.Columns.Add(new DataColumn("r3x3", typeof(string)));
            dt.Columns.Add(new DataColumn("c3x3", typeof(int)));
            dt.Columns.Add(new DataColumn("r5x5", typeof(string)));
            dt.Columns.Add(new DataColumn("c5x5", typeof(int)));
            // With nothing loaded the table is returned with its six columns and no rows.
            if (rgbValues == null) { return dt; }

            int tot = rgbValues.Length;
            int bmpWidth = bmp.Width;
            for (int i = 0; i < tot; i++)
            {
                if (rgbValues[i] != BIANCO)
                {
                    if (noiseOnly)
                    {
                        if (rgbValues[i] == NERO) { continue; }
                    }
                    int x1;
                    int y1;
                    GetXYfromBytePointer(i, out x1, out y1);
                    int x2 = x1 + 7;
                    if (x1 <= bmpWidth)
                    {
                        if (x2 > bmpWidth) { x2 = bmpWidth; }
                        for (int x = x1; x <= x2; x++)
                        {
                            if (GetPixel(x, y1))
                            {
                                DataRow dr = dt.NewRow();
                                string r5x5 = GetRegion5x5(x, y1);
                                string r3x3 = GetRegion3x3From5x5(r5x5);
                                dr["x"] = x;
                                dr["y"] = y1;
                                dr["r3x3"] = r3x3;
                                dr["c3x3"] = r3x3.RemoveChars("0").Length;
                                dr["r5x5"] = r5x5;
                                dr["c5x5"] = r5x5.RemoveChars("0").Length;

                                dt.Rows.Add(dr);
                            }
                        }
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// Mirrors left to right: x maps to Width - (x - 1), so x = 1 goes to Width and x = Width
        /// to 1. 1bpp moves only black points onto a white image, 24bpp copies every colour, and
        /// the result is reloaded.
        /// </summary>
        public void FlipH()
        {
            if (rgbValues == null) { return; }

            BmpUtil workBmp = new BmpUtil(bmp.Width, bmp.Height, bmp.PixelFormat);
            int xmax = workBmp.Width;
            int ymax = workBmp.Height;

            if (bmp.PixelFormat == PixelFormat.Format1bppIndexed)
            {
                List<Point> pointList = GetPointList();
                int tot = pointList.Count;
                for (int i = 0; i < tot; i++)
                {
                    int x = xmax - (pointList[i].X - 1);
                    int y = pointList[i].Y;
                    workBmp.SetPixel(x, y, true);
                }
            }
            else if (bmp.PixelFormat == PixelFormat.Format24bppRgb)
            {
                for (int y = 1; y <= ymax; y++)
                {
                    for (int x = 1; x <= xmax; x++)
                    {
                        Color col = GetPixelColor(x, y);
                        int xn = xmax - (x - 1);
                        int yn = y;
                        workBmp.SetPixelColor(xn, yn, col);
                    }
                }
            }

            LoadFromBitmap(workBmp.ToBitmap());
            workBmp.Dispose();
        }
        /// <summary>
        /// Mirrors top to bottom: y maps to Height - (y - 1), so row 1 swaps with the last row.
        /// </summary>
        public void FlipV()
        {
            if (rgbValues == null) { return; }

            BmpUtil workBmp = new BmpUtil(bmp.Width, bmp.Height, bmp.PixelFormat);
            int xmax = workBmp.Width;
            int ymax = workBmp.Height;

            if (bmp.PixelFormat == PixelFormat.Format1bppIndexed)
            {
                List<Point> pointList = GetPointList();
                int tot = pointList.Count;
                for (int i = 0; i < tot; i++)
                {
                    int x = pointList[i].X;
                    int y = ymax - (pointList[i].Y - 1);
                    workBmp.SetPixel(x, y, true);
                }
            }
            else if (bmp.PixelFormat == PixelFormat.Format24bppRgb)
            {
                for (int y = 1; y <= ymax; y++)
                {
                    for (int x = 1; x <= xmax; x++)
                    {
                        int xn = x;
                        int yn = ymax - (y - 1);
                        Color col = GetPixelColor(x, y);
                        workBmp.SetPixelColor(xn, yn, col);
                    }
                }
            }

            LoadFromBitmap(workBmp.ToBitmap());
            workBmp.Dispose();
        }

        /// <summary>
        /// Mirrors both axes, the same as a half turn: (1, 1) maps to (Width, Height).
        /// </summary>
        public void Flip()
        {
            if (rgbValues == null) { return; }

            BmpUtil workBmp = new BmpUtil(bmp.Width, bmp.Height, bmp.PixelFormat);
            int xmax = workBmp.Width;
            int ymax = workBmp.Height;

            if (bmp.PixelFormat == PixelFormat.Format1bppIndexed)
            {
                List<Point> pointList = GetPointList();
                int tot = pointList.Count;
                for (int i = 0; i < tot; i++)
                {
                    int x = bmp.Width - (pointList[i].X - 1);
                    int y = bmp.Height - (pointList[i].Y - 1);
                    workBmp.SetPixel(x, y, true);
                }
            }
            else if (bmp.PixelFormat == PixelFormat.Format24bppRgb)
            {
                for (int y = 1; y <= ymax; y++)
                {
                    for (int x = 1; x <= xmax; x++)
                    {
                        int xn = xmax - (x - 1);
                        int yn = ymax - (y - 1);
                        Color col = GetPixelColor(x, y);
                        workBmp.SetPixelColor(xn, yn, col);
                    }
                }
            }

            LoadFromBitmap(workBmp.ToBitmap());
            workBmp.Dispose();
        }

        /// <summary>
        /// Keeps the region from (x1, y1) to (x2, y2) in a new image of (x2 - x1) by (y2 - y1). A
        /// point maps to (x - x1, y - y1), so column x1 and row y1 land on 0 and are dropped by the
        /// setters; with x1 = 10 and x2 = 20 the kept columns are 11..20, at new x 1..10.
        /// </summary>
        public void Crop(int x1, int y1, int x2, int y2)
        {
            if (rgbValues == null) { return; }

            int xmax = x2 - x1;
            int ymax = y2 - y1;

            BmpUtil workBmp = new BmpUtil(xmax, ymax, bmp.PixelFormat);

            if (bmp.PixelFormat == PixelFormat.Format1bppIndexed)
            {
                List<Point> pointList = GetPointList();
                int tot = pointList.Count;
                for (int i = 0; i < tot; i++)
                {
                    Point p = pointList[i];
                    if (p.X >= x1 && p.X <= x2 && p.Y >= y1 && p.Y <= y2)
                    {
                        int x = p.X - x1;
                        int y = p.Y - y1;
                        workBmp.SetPixel(x, y, true);
                    }
                }
            }
            else if (bmp.PixelFormat == PixelFormat.Format24bppRgb)
            {
                for (int y = y1; y <= y2; y++)
                {
                    for (int x = x1; x <= x2; x++)
                    {
                        int xn = x - x1;
                        int yn = y - y1;
                        workBmp.SetPixelColor(xn, yn, GetPixelColor(x, y));
                    }
                }
            }

            LoadFromBitmap(workBmp.ToBitmap());
            workBmp.Dispose();
        }

        public int GetAdiacentCount3x3(Point p)
        {
            return GetAdiacentCount3x3(p.X, p.Y);
        }
        /// <summary>
        /// Counts black pixels among the eight neighbours, giving 0..8; neighbours off the image
        /// count as white.
        /// </summary>
        public int GetAdiacentCount3x3(int x, int y)
        {
            int adiacentCount = 0;
            if (GetPixel(x, y - 1)) { adiacentCount++; }
            if (GetPixel(x + 1, y - 1)) { adiacentCount++; }
            if (GetPixel(x + 1, y)) { adiacentCount++; }
            if (GetPixel(x + 1, y + 1)) { adiacentCount++; }
            if (GetPixel(x, y + 1)) { adiacentCount++; }
            if (GetPixel(x - 1, y + 1)) { adiacentCount++; }
            if (GetPixel(x - 1, y)) { adiacentCount++; }
            if (GetPixel(x - 1, y - 1)) { adiacentCount++; }
            return adiacentCount;
        }

        // Elimina i punti sperduti
        public void SpikeClear()
        {
            // Leaves out the outermost pixel on each side of the image.
            SpikeClear(2, 2, bmp.Width - 1, bmp.Height - 1);
        }
        /// <summary>
        /// Converts to 1bpp first when needed. Points come from GetPointList(true), so pixels
        /// inside fully black bytes are not examined. The list is taken once, before any wipe, and
        /// walked in array order, so clearing one point can lower the neighbour count of points
        /// after it. Commits with SaveBits.
        /// </summary>
        public void SpikeClear(int x1, int y1, int x2, int y2)
        {
            if (bmp.PixelFormat != PixelFormat.Format1bppIndexed) { LoadFromBitmap(this.ToBlackWhite()); }

            List<Point> pointList = GetPointList(true);
            int tot = pointList.Count;

            for (int i = 0; i < tot; i++)
            {
                int x = pointList[i].X;
                int y = pointList[i].Y;
                if (x >= x1 && x <= x2 && y >= y1 && y <= y2)
                {
                    int adia = GetAdiacentCount3x3(x, y);
                    // A black pixel with at most one black neighbour has its whole 3x3
                    // neighbourhood overwritten with MaskBits.Bianco3x3, that neighbour included.
                    if (adia <= 1) { SetRegion3x3(x, y, MaskBits.Bianco3x3); }
                }
            }
            SaveBits();
        }

        // Cerca il punto acdiacente
        private bool GetPointSud(Point pCurrent, ref Point pAdiacent, bool large = false, bool fixDirection = false)
        {
            // Tries straight down first (also two rows down when large is set), then down-right,
            // then down-left; the first black pixel found goes to pAdiacent. fixDirection limits
            // the search to the straight step.
            if (GetPointS(pCurrent, ref pAdiacent, large)) { return true; }
            if (fixDirection) { return false; }

            if (GetPointSE(pCurrent, ref pAdiacent)) { return true; }
            if (GetPointSO(pCurrent, ref pAdiacent)) { return true; }

            return false;
        }
        /// <summary>
        /// Same scheme upwards: straight up, then up-right, then up-left.
        /// </summary>
        private bool GetPointNord(Point pCurrent, ref Point pAdiacent, bool large = false, bool fixDirection = false)
        {
            if (GetPointN(pCurrent, ref pAdiacent, large)) { return true; }
            if (fixDirection) { return false; }

            if (GetPointNE(pCurrent, ref pAdiacent)) { return true; }
            if (GetPointNO(pCurrent, ref pAdiacent)) { return true; }

            return false;
        }
        /// <summary>
        /// Same scheme to the left: straight left, then down-left, then up-left.
        /// </summary>
        private bool GetPointOvest(Point pCurrent, ref Point pAdiacent, bool large = false, bool fixDirection = false)
        {
            if (GetPointO(pCurrent, ref pAdiacent, large)) { return true; }
            if (fixDirection) { return false; }

            if (GetPointSO(pCurrent, ref pAdiacent)) { return true; }
            if (GetPointNO(pCurrent, ref pAdiacent)) { return true; }

            return false;
        }
        /// <summary>
        /// Same scheme to the right: straight right, then down-right, then up-right.
        /// </summary>
        private bool GetPointEst(Point pCurrent, ref Point pAdiacent, bool large = false, bool fixDirection = false)
        {
            if (GetPointE(pCurrent, ref pAdiacent, large)) { return true; }
            if (fixDirection) { return false; }

            if (GetPointSE(pCurrent, ref pAdiacent)) { return true; }
            if (GetPointNE(pCurrent, ref pAdiacent)) { return true; }

            return false;
        }

        /// <summary>
        /// One pixel down, and with large also two down, which bridges a one-pixel white gap. When
        /// nothing is found pAdiacent is left as it was.
        /// </summary>
        private bool GetPointS(Point pCurrent, ref Point pAdiacent, bool large = false)
        {
            int x1 = pCurrent.X;
            int y1 = pCurrent.Y;
            int px = 0;
            int py = 1;
            int x = x1 + px;
            int y = y1 + py;
            if (GetPixel(x, y)) { pAdiacent.X = x; pAdiacent.Y = y; return true; }

            if (large == false) { return false; }
            px = 0;
            py = 2;
            x = x1 + px;
            y = y1 + py;
            if (GetPixel(x, y)) { pAdiacent.X = x; pAdiacent.Y = y; return true; }

            return false;
        }
        /// <summary>
        /// The diagonal steps have no two-pixel variant.
        /// </summary>
        private bool GetPointSE(Point pCurrent, ref Point pAdiacent)
        {
            int x1 = pCurrent.X;
            int y1 = pCurrent.Y;
            int px = 1;
            int py = 1;
            int x = x1 + px;
            int y = y1 + py;
            if (GetPixel(x, y)) { pAdiacent.X = x; pAdiacent.Y = y; return true; }

            return false;
        }
        private bool GetPointSO(Point pCurrent, ref Point pAdiacent)
        {
            int x1 = pCurrent.X;
            int y1 = pCurrent.Y;
            int px = -1;
            int py = 1;
            int x = x1 + px;
            int y = y1 + py;
            if (GetPixel(x, y)) { pAdiacent.X = x; pAdiacent.Y = y; return true; }

            return false;
        }

        /// <summary>
        /// One pixel right, and with large also two right, bridging a one-pixel gap along a row.
        /// </summary>
        private bool GetPointE(Point pCurrent, ref Point pAdiacent, bool large = false)
        {
            int x1 = pCurrent.X;
            int y1 = pCurrent.Y;
            int px = 1;
            int py = 0;
            int x = x1 + px;
            int y = y1 + py;
            if (GetPixel(x, y)) { pAdiacent.X = x; pAdiacent.Y = y; return true; }

            if (large == false) { return false; }
            px = 2;
            py = 0;
            x = x1 + px;
            y = y1 + py;
            if (GetPixel(x, y)) { pAdiacent.X = x; pAdiacent.Y = y; return true; }

            return false;
        }
        /// <summary>
        /// One pixel up, and with large also two up.
        /// </summary>
        private bool GetPointN(Point pCurrent, ref Point pAdiacent, bool large = false)
        {
            int x1 = pCurrent.X;
            int y1 = pCurrent.Y;
            int px = 0;
            int py = -1;
            int x = x1 + px;
            int y = y1 + py;
            if (GetPixel(x, y)) { pAdiacent.X = x; pAdiacent.Y = y; return true; }

            if (large == false) { return false; }
            px = 0;
            py = -2;
            x = x1 + px;
            y = y1 + py;
            if (GetPixel(x, y)) { pAdiacent.X = x; pAdiacent.Y = y; return true; }

            return false;
        }
        private bool GetPointNE(Point pCurrent, ref Point pAdiacent)
        {
            int x1 = pCurrent.X;
            int y1 = pCurrent.Y;
            int px = 1;
            int py = -1;
            int x = x1 + px;
            int y = y1 + py;
            if (GetPixel(x, y)) { pAdiacent.X = x; pAdiacent.Y = y; return true; }

            return false;
        }

        /// <summary>
        /// One pixel left, and with large also two left.
        /// </summary>
        private bool GetPointO(Point pCurrent, ref Point pAdiacent, bool large = false)
        {
            int x1 = pCurrent.X;
            int y1 = pCurrent.Y;
            int px = -1;
            int py = 0;
            int x = x1 + px;
            int y = y1 + py;
            if (GetPixel(x, y)) { pAdiacent.X = x; pAdiacent.Y = y; return true; }

            if (large == false) { return false; }
            px = -2;
            py = 0;
            x = x1 + px;
            y = y1 + py;
            if (GetPixel(x, y)) { pAdiacent.X = x; pAdiacent.Y = y; return true; }

            return false;
        }
        private bool GetPointNO(Point pCurrent, ref Point pAdiacent)
        {
            int x1 = pCurrent.X;
            int y1 = pCurrent.Y;
            int px = -1;
            int py = -1;
            int x = x1 + px;
            int y = y1 + py;
            if (GetPixel(x, y)) { pAdiacent.X = x; pAdiacent.Y = y; return true; }

            return false;
        }
        // Individua i nuclei in base alla connessione dei pixel ---|

        public List<Pattern> GetPatternList(bool lineDetect = true, bool lineMerge = true)
        {
            // Whole image; the overload keeps the scan three pixels inside every edge.
            return GetPatternList(1, 1, bmp.Width, bmp.Height, lineDetect, lineMerge);
        }
        /// <summary>
        /// Splits the black pixels into 8-connected patterns, classifies each one, then
        /// reclassifies and merges them in a fixed order. Returns FONT patterns first, then
        /// SCONOSCIUTO, LINEAORIZ, LINEAVERT and RUMORE, and refreshes the counters and
        /// pxMin..pyMax. Apart from a possible conversion to 1bpp, this image's pixels are not
        /// changed.
        /// </summary>
        public List<Pattern> GetPatternList(int x1, int y1, int x2, int y2, bool lineDetect = true, bool lineMerge = true)
        {
            // Lets the line walks after tracing step two pixels at a time, bridging one-pixel
            // gaps.
            bool large = true;
            if (bmp.PixelFormat != PixelFormat.Format1bppIndexed) { LoadFromBitmap(ToBlackWhite()); }
            List<Pattern> pList = new List<Pattern>();
            List<Pattern> pRumore = new List<Pattern>();
            List<Pattern> pUnk = new List<Pattern>();
            List<Pattern> pLineH = new List<Pattern>();
            List<Pattern> pLineV = new List<Pattern>();
            // Tracing erases pixels, so it runs on a copy. The copy is built from bmp, so array
            // edits not yet written back with SaveBits are missing from it, while the line walks
            // further down read this instance's rgbValues.
            BmpUtil workBmp = new BmpUtil(bmp);
            List<Point> pList1 = new List<Point>();
            Point p = new Point();
            Point pc = new Point(0, 0);

            // Clamps the scan to at least three pixels from each edge.
            int extraBorder = 3;
            if (x1 < extraBorder) { x1 = extraBorder; }
            if (x2 > workBmp.Width - extraBorder) { x2 = workBmp.Width - extraBorder; }
            if (y1 < extraBorder) { y1 = extraBorder; }
            if (y2 > workBmp.Height - extraBorder) { y2 = workBmp.Height - extraBorder; }
            bool erlyEnd = false;
            bool isLineH = false;
            bool isLineV = false;

            // Line detection runs first and the lines found are erased from the copy, so text
            // touching a rule is traced apart from it. It also turns lineMerge off.
            if (lineDetect)
            {
                lineMerge = false;
                pLineV = GetLineVertList(x1, y1, x2, y2);
                pLineH = GetLineHorizList(x1, y1, x2, y2);
                workBmp.DrawPattern(pLineH, false);
                workBmp.DrawPattern(pLineV, false);
            }

            int pStep = 1;
            for (int y = y1; y <= y2; y++)
            {
                for (int x = x1; x <= x2; x += pStep)
                {
                    // Whole white bytes are skipped: the step goes to the first pixel of the next
                    // byte, e.g. from x = 11 in the byte holding 9..16 to x = 17. When the next
                    // byte starts a new row, the pixel is tested normally.
                    int bp = workBmp.GetBytePointer(x, y);
                    if (workBmp.rgbValues[bp] == BIANCO)
                    {
                        int xTmp;
                        int yTmp;
                        workBmp.GetXYfromBytePointer(bp + 1, out xTmp, out yTmp);
                        if (yTmp == y) { pStep = xTmp - x; continue; }
                    }

                    pStep = 1;
                    // A pixel still black in the copy starts a new pattern; traced pixels were
                    // erased, so each pixel joins only one pattern.
                    if (workBmp.GetPixel(x, y))
                    {
                        int xCurrent = x;
                        int yCurrent = y;
                        isLineH = false;
                        isLineV = false;
                        pList1.Clear();

                        // Where the backtrack search resumes: points before it were already found
                        // to have no black neighbour, and since pixels are only ever erased they
                        // cannot gain one.
                        int pntNext = 0;
                        NextPoint:
                        while (true)
                        {
                            // Ha uscita entrare! Esce se il punto è sul border
                            if (xCurrent > x1 && xCurrent < x2 && yCurrent > y1 && yCurrent < y2)
                            {
                                // The point is recorded and erased in the copy before the search,
                                // so the walk never returns to it.
                                pc.X = xCurrent;
                                pc.Y = yCurrent;
                                pList1.Add(pc);
                                workBmp.SetPixel(xCurrent, yCurrent, false);

                                // Walk order: east, south, west, north, each with its two
                                // diagonals; the first black neighbour becomes the next point.
                                if (workBmp.GetPointEst(pc, ref p, false, false))
                                {
                                    xCurrent = p.X;
                                    yCurrent = p.Y;
                                    continue;
                                }
                                if (workBmp.GetPointSud(pc, ref p, false, false))
                                {
                                    xCurrent = p.X;
                                    yCurrent = p.Y;
                                    continue;
                                }
                                if (workBmp.GetPointOvest(pc, ref p, false, false))
                                {
                                    xCurrent = p.X;
                                    yCurrent = p.Y;
                                    continue;
                                }
                                if (workBmp.GetPointNord(pc, ref p, false, false))
                                {
                                    xCurrent = p.X;
                                    yCurrent = p.Y;
                                    continue;
                                }

                                // Dead end: search the recorded points from pntNext on for one
                                // that still has a black neighbour and resume from there; when
                                // none has one, the pattern is complete.
                                int tot1 = pList1.Count;
                                for (int i = pntNext; i < tot1; i++)
                                {
                                    pc = pList1[i];
                                    if (workBmp.GetPointEst(pc, ref p, false, false))
                                    {
                                        xCurrent = p.X;
                                        yCurrent = p.Y;
                                        pntNext = i;
                                        goto NextPoint;
                                    }
                                    if (workBmp.GetPointSud(pc, ref p, false, false))
                                    {
                                        xCurrent = p.X;
                                        yCurrent = p.Y;
                                        pntNext = i;
                                        goto NextPoint;
                                    }
                                    if (workBmp.GetPointOvest(pc, ref p, false, false))
                                    {
                                        xCurrent = p.X;
                                        yCurrent = p.Y;
                                        pntNext = i;
                                        goto NextPoint;
                                    }
                                    if (workBmp.GetPointNord(pc, ref p, false, false))
                                    {
                                        xCurrent = p.X;
                                        yCurrent = p.Y;
                                        pntNext = i;
                                        goto NextPoint;
                                    }
                                }
                            }
                            // Reached when the pattern is complete or when the current point lies
                            // on or beyond the scan border; in the latter case pixels not yet
                            // reached stay black in the copy and are picked up later as other
                            // patterns.
                            break;
                        }

                        if (pList1.Count > 0)
                        {
                            // MemoPattern classifies the points and appends the pattern to the
                            // list for its kind; FONT patterns go into pList.
                            MemoPattern(ref pList1, ref pList, ref pLineH, ref pLineV, ref pRumore, ref pUnk, ref isLineH, ref isLineV);
                        }
                    }
                }
            }

            // Wide, solid FONT patterns are tested as possible horizontal rules. density > 95 with
            // ratioH > 10 × ratioV means width over height above about 3.16: a 40 × 10 block has
            // ratioH 4 and ratioV 0.25, and 4 > 2.5.
            int work = 0;
            for (work = 0; work < pList.Count; work++)
            {
                if (pList[work].density > 95 && pList[work].ratioH > (pList[work].ratioV * 10))
                {
                    int xLine = pList[work].Rect.X;
                    int yStart = pList[work].Rect.Y - 1;
                    int yEnd = pList[work].Rect.Y + pList[work].Rect.Height + 1;
                    // For each row from one above the pattern to one past its bottom, walks east
                    // from its left edge on this image, bridging one-pixel gaps; _lineLenght steps
                    // make it a line. Failing that, the same walk goes west from the right edge.
                    for (int y = yStart; y <= yEnd; y++)
                    {
                        pc.X = xLine;
                        pc.Y = y;
                        int check = 0;
                        // Reset for each row, so a row that fails in both directions does not end
                        // the search.
                        erlyEnd = false;
                        while (true)
                        {
                            if (GetPointE(pc, ref p, large))
                            {
                                pc = p;
                                check += 1;
                                if (check >= _lineLenght) { erlyEnd = true; break; }
                            }
                            else { break; }
                        }

                        if (erlyEnd)
                        {
                            break;
                        }
                        else
                        {
                            pc.X = pList[work].Rect.X + pList[work].Rect.Width - 1;
                            pc.Y = y;
                            check = 0;
                            erlyEnd = false;
                            while (true)
                            {
                                if (GetPointO(pc, ref p, large))
                                {
                                    pc = p;
                                    check += 1;
                                    if (check >= _lineLenght) { erlyEnd = true; break; }
                                }
                                else { break; }
                            }
                        }

                        if (erlyEnd)
                        {
                            break;
                        }
                    }

                    // The pattern moves to the horizontal list; the index steps back so the
                    // element that slid into this slot is not skipped.
                    if (erlyEnd)
                    {
                        pList[work].Kind = Pattern.KindType.LINEAORIZ;
                        pLineH.Add(pList[work]);
                        pList.RemoveAt(work);
                        work -= 1;
                    }
                }
            }
            // Same test for tall solid patterns, walking south from the top and then north from
            // the row just below the bottom.
            for (work = 0; work < pList.Count; work++)
            {
                if (pList[work].density > 95 && pList[work].ratioV > (pList[work].ratioH * 10))
                {
                    int yLine = pList[work].Rect.Y;
                    int xStart = pList[work].Rect.X - 1;
                    int xEnd = pList[work].Rect.X + pList[work].Rect.Width + 1;
                    for (int x = xStart; x <= xEnd; x++)
                    {
                        pc.X = x;
                        pc.Y = yLine;
                        int check = 0;
                        erlyEnd = false;
                        while (true)
                        {
                            if (GetPointS(pc, ref p, large))
                            {
                                pc = p;
                                check += 1;
                                if (check >= _lineLenght) { erlyEnd = true; break; }
                            }
                            else { break; }
                        }

                        if (erlyEnd)
                        {
                            break;
                        }
                        else
                        {
                            pc.X = x;
                            // check is not reset before this upward walk, so the steps down and
                            // the steps up add together toward _lineLenght.
                            pc.Y = pList[work].Rect.Y + pList[work].Rect.Height;
                            while (true)
                            {
                                if (GetPointN(pc, ref p, large))
                                {
                                    pc = p;
                                    check += 1;
                                    if (check >= _lineLenght) { erlyEnd = true; break; }
                                }
                                else { break; }
                            }
                        }

                        if (erlyEnd)
                        {
                            break;
                        }
                    }

                    if (erlyEnd)
                    {
                        pList[work].Kind = Pattern.KindType.LINEAVERT;
                        pLineV.Add(pList[work]);
                        pList.RemoveAt(work);
                        work -= 1;
                    }
                }
            }

            // SCONOSCIUTO patterns whose left edge lies within _lineLenght of a FONT pattern's
            // become FONT when top, bottom and height each differ by less than half that pattern's
            // height, when they sit inside its vertical span, or when their density is over 90.
            for (int workunk = 0; workunk < pUnk.Count; workunk++)
            {
                Pattern pkunk = pUnk[workunk];
                // The count is taken once, so patterns appended to pList in this loop are not
                // compared here.
                for (int workbig = pList.Count, i = 0; i < workbig; i++)
                {
                    Pattern pkbig = pList[i];
                    // Integer division before the conversion: a height of 21 gives hh = 10.
                    double hh = pkbig.Rect.Height / 2;
                    double dst1 = Math.Abs(pkunk.Rect.Top - pkbig.Rect.Top);
                    double dst2 = Math.Abs(pkunk.Rect.Bottom - pkbig.Rect.Bottom);
                    double dst3 = Math.Abs(pkunk.Rect.Height - pkbig.Rect.Height);

                    if (Math.Abs(pkunk.Rect.Left - pkbig.Rect.Left) < _lineLenght)
                    {
                        if (dst1 < hh && dst2 < hh && dst3 < hh || (pkunk.Rect.Top >= pkbig.Rect.Top && pkunk.Rect.Bottom <= pkbig.Rect.Bottom || pkunk.density > 90))
                        {
                            pkunk.Kind = Pattern.KindType.FONT;
                            pList.Add(pkunk);
                            pUnk.RemoveAt(workunk);
                            workunk -= 1;
                            break;
                        }
                    }
                }
            }
            // RUMORE patterns wider or taller than two pixels are merged into the first FONT
            // pattern close to them: bottom near its top with a side edge within its width, inside
            // or overlapping it, or starting near its right edge with top or bottom aligned within
            // hh.
            for (int workrumore = 0; workrumore < pRumore.Count; workrumore++)
            {
                Pattern pkrum = pRumore[workrumore];
                if (pkrum.Rect.Width > 2 || pkrum.Rect.Height > 2)
                {
                    for (int workbig = 0; workbig < pList.Count; workbig++)
                    {
                        Pattern pkbig = pList[workbig];
                        // Half the FONT pattern's height plus one: a height of 20 gives 11.
                        int hh = pkbig.Rect.Height / 2 + 1;
                        int sopra = Math.Abs(pkrum.Rect.Bottom - pkbig.Rect.Top);
                        int sinis = Math.Abs(pkrum.Rect.Left - pkbig.Rect.Left);
                        int sdest = Math.Abs(pkrum.Rect.Right - pkbig.Rect.Right);

                        int cinis = Math.Abs(pkrum.Rect.Left - pkbig.Rect.Right);
                        int sotto = Math.Abs(pkrum.Rect.Top - pkbig.Rect.Top);
                        int csopr = Math.Abs(pkrum.Rect.Bottom - pkbig.Rect.Bottom);
                        bool merge = false;
                        int refdim = pkbig.Rect.Width;

                        if (sopra <= hh)
                        {
                            if (sinis <= refdim || sdest <= refdim)
                            {
                                merge = true;
                                // The first test jumps straight to the merge and skips the
                                // remaining ones.
                                goto LocMerge;
                            }
                        }
                        if (pkbig.Rect.Contains(pkrum.Rect))
                        {
                            merge = true;
                        }
                        else if (pkbig.Rect.IntersectsWith(pkrum.Rect))
                        {
                            merge = true;
                        }
                        else if (cinis <= refdim)
                        {
                            if (sotto <= hh || csopr <= hh)
                            {
                                merge = true;
                            }
                        }

                        LocMerge:
                        if (merge)
                        {
                            pkrum.Kind = Pattern.KindType.FONT;
                            // The RUMORE pattern is merged into the FONT pattern with MergeWith,
                            // both are flagged, and it is removed from its list; the index steps
                            // back to keep the next element.
                            pkbig.MergeWith(pkrum);
                            pkbig.merged = true;
                            pkrum.merged = true;
                            pRumore.RemoveAt(workrumore);
                            workrumore -= 1;
                            break;
                        }
                    }
                }
            }

            // FONT patterns at most three pixels wide that touch two horizontal lines, each within
            // two pixels of the pattern's top or bottom, become vertical lines.
            for (int workpat = 0; workpat < pList.Count; workpat++)
            {
                Pattern pkPat = pList[workpat];
                int check = 0;
                for (int workLineH = 0; workLineH < pLineH.Count; workLineH++)
                {
                    Pattern pkLinH = pLineH[workLineH];
                    // The loop stops at the first line whose top lies more than the pattern's
                    // height below the pattern's top; lines later in the list are not examined for
                    // this pattern.
                    if ((pkLinH.Rect.Y - pkPat.Rect.Y) > pkPat.Rect.Height)
                    {
                        break;
                    }

                    if (pkPat.Rect.Width <= 3)
                    {
                        if (CalcRectContact(pkPat.Rect, pkLinH.Rect, true, true))

                        {
                            int lineTop = Math.Abs(pkPat.Rect.Top - pkLinH.Rect.Bottom);
                            int lineBot = Math.Abs(pkPat.Rect.Bottom - pkLinH.Rect.Top);
                            if (lineTop <= 2 || lineBot <= 2)
                            {
                                check += 1;
                                if (check >= 2)
                                {
                                    pkPat.Kind = Pattern.KindType.LINEAVERT;
                                    pLineV.Add(pkPat);
                                    pList.RemoveAt(workpat);
                                    workpat -= 1;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // FONT patterns at most two pixels tall are merged into a horizontal line when their
            // top is within two pixels of the line's top or of its bottom edge and their left edge
            // lies within the line's span, or when they overlap it.
            for (int workpat = 0; workpat < pList.Count; workpat++)
            {
                Pattern pkPat = pList[workpat];
                for (int workLineH = 0; workLineH < pLineH.Count; workLineH++)
                {
                    Pattern pkLinH = pLineH[workLineH];
                    // Stops at the first line starting more than two rows below the pattern.
                    if ((pkLinH.Rect.Y - pkPat.Rect.Y) > 2) { break; }
                    if (pkLinH.Kind == Pattern.KindType.LINEAORIZ)
                    {
                        if (pkPat.Rect.Height <= 2)
                        {
                            bool mergeTop = pkPat.Rect.Y == pkLinH.Rect.Y || pkPat.Rect.Y == pkLinH.Rect.Y - 1 || pkPat.Rect.Y == pkLinH.Rect.Y + 1 || pkPat.Rect.Y == pkLinH.Rect.Y - 2 || pkPat.Rect.Y == pkLinH.Rect.Y + 2; // l'1 e il 2 sono per piccole discrepanze di valori (vibrazioni)
                            bool mergeBot = pkPat.Rect.Y == pkLinH.Rect.Y + pkLinH.Rect.Height || pkPat.Rect.Y == pkLinH.Rect.Y + pkLinH.Rect.Height - 1 || pkPat.Rect.Y == pkLinH.Rect.Y + pkLinH.Rect.Height + 1 || pkPat.Rect.Y == pkLinH.Rect.Y + pkLinH.Rect.Height - 2 || pkPat.Rect.Y == pkLinH.Rect.Y + pkLinH.Rect.Height + 2;
                            bool mergeInt = pkPat.Rect.IntersectsWith(pkLinH.Rect);
                            bool distIni = pkPat.Rect.X >= pkLinH.Rect.X && !(pkPat.Rect.X > pkLinH.Rect.X + pkLinH.Rect.Width);
                            bool mergeTB = mergeTop && distIni;
                            mergeBot = mergeBot && distIni;

                            if (mergeTB || mergeBot || mergeInt)
                            {
                                pkPat.Kind = Pattern.KindType.LINEAORIZ;
                                pkPat.merged = true;
                                pkLinH.MergeWith(pkPat);
                                pkLinH.merged = true;
                                pList.RemoveAt(workpat);
                                workpat -= 1;
                                break;
                            }
                        }
                    }
                }
            }

            // Column counterpart for FONT patterns at most two pixels wide against vertical lines;
            // matches are merged into the line and leave the FONT list.
            for (int workpat = 0; workpat < pList.Count; workpat++)
            {
                Pattern pkPat = pList[workpat];
                for (int totlinev = pLineV.Count, i = 0; i < totlinev; i++)
                {
                    Pattern pkLinV = pLineV[i];
                    if ((pkLinV.Rect.X - pkPat.Rect.X) > 2) { break; }
                    if (pkLinV.Kind == Pattern.KindType.LINEAVERT)
                    {
                        if (pkPat.Rect.Width <= 2)
                        {
                            bool mergeMin = pkPat.Rect.X == pkLinV.Rect.X || pkPat.Rect.X == pkLinV.Rect.X - 1 || pkPat.Rect.X == pkLinV.Rect.X + 1 || pkPat.Rect.X == pkLinV.Rect.X - 2 || pkPat.Rect.X == pkLinV.Rect.X + 2;
                            bool mergeMax = pkPat.Rect.X == pkLinV.Rect.X + pkLinV.Rect.Height || pkPat.Rect.X == pkLinV.Rect.X + pkLinV.Rect.Height - 1 || pkPat.Rect.X == pkLinV.Rect.X + pkLinV.Rect.Height + 1 || pkPat.Rect.X == pkLinV.Rect.X + pkLinV.Rect.Height - 2 || pkPat.Rect.X == pkLinV.Rect.X + pkLinV.Rect.Height + 2;
                            bool mergeInt = pkPat.Rect.IntersectsWith(pkLinV.Rect);
                            bool distIni = pkPat.Rect.Y >= pkLinV.Rect.Y && !(pkPat.Rect.Y > pkLinV.Rect.Y + pkLinV.Rect.Height);
                            bool mergeTB = mergeMin && distIni;
                            mergeMax = mergeMax && distIni;

                            if (mergeTB || mergeMax || mergeInt)
                            {
                                pkPat.Kind = Pattern.KindType.LINEAVERT;
                                pkLinV.merged = true;
                                pkLinV.MergeWith(pkPat);
                                pkPat.merged = true;
                                pList.RemoveAt(workpat);
                                workpat -= 1;
                                break;
                            }
                        }
                    }
                }
            }
            // A vertical line whose top, bottom and height each lie within five pixels of some
            // FONT pattern's gets kind FONT and is moved to the FONT list.
            for (int workLineV = 0; workLineV < pLineV.Count; workLineV++)
            {
                Pattern pkLineV = pLineV[workLineV];
                for (int workpat = 0; workpat < pList.Count; workpat++)
                {
                    Pattern pkPat = pList[workpat];
                    double distTop = Math.Abs(pkLineV.Rect.Top - pkPat.Rect.Top);
                    double distBot = Math.Abs(pkLineV.Rect.Bottom - pkPat.Rect.Bottom);
                    double distH = Math.Abs(pkLineV.Rect.Height - pkPat.Rect.Height);
                    if (distTop <= 5.0 && distBot <= 5.0 && distH <= 5.0)
                    {
                        pkLineV.Kind = Pattern.KindType.FONT;
                        pList.Add(pkLineV);
                        pLineV.RemoveAt(workLineV);
                        workLineV -= 1;
                        break;
                    }
                }
            }

            // Se connessi li unisce e dichiara tutti come LINEAORIZ
            for (int wmsx = 0; wmsx < pLineH.Count; wmsx++)
            {
                // Each later line is compared with line wmsx; the inner loop stops when line wmsx
                // starts more than five rows below the later one.
                for (int wmdx = wmsx + 1; wmdx < pLineH.Count; wmdx++)
                {
                    if ((pLineH[wmsx].Rect.Y - pLineH[wmdx].Rect.Y) > 5)
                    {
                        break;
                    }

                    bool mergeTop = pLineH[wmdx].Rect.Y == pLineH[wmsx].Rect.Y || pLineH[wmdx].Rect.Y == pLineH[wmsx].Rect.Y - 1 || pLineH[wmdx].Rect.Y == pLineH[wmsx].Rect.Y + 1 || pLineH[wmdx].Rect.Y == pLineH[wmsx].Rect.Y - 2 || pLineH[wmdx].Rect.Y == pLineH[wmsx].Rect.Y + 2; // l'1 e il 2 sono per piccole discrepanze di valori (vibrazioni)
                    bool mergeBot = pLineH[wmdx].Rect.Y == pLineH[wmsx].Rect.Y + pLineH[wmsx].Rect.Height || pLineH[wmdx].Rect.Y == pLineH[wmsx].Rect.Y + pLineH[wmsx].Rect.Height - 1 || pLineH[wmdx].Rect.Y == pLineH[wmsx].Rect.Y + pLineH[wmsx].Rect.Height + 1 || pLineH[wmdx].Rect.Y == pLineH[wmsx].Rect.Y + pLineH[wmsx].Rect.Height - 2 || pLineH[wmdx].Rect.Y == pLineH[wmsx].Rect.Y + pLineH[wmsx].Rect.Height + 2;
                    bool mergeInt = pLineH[wmsx].Rect.Contains(pLineH[wmdx].Rect);
                    // Joined when the later line's top is within two pixels of wmsx's top or
                    // bottom and their left edges lie within _lineLenght of each other, or when
                    // wmsx's rectangle contains it.
                    bool distIni = Math.Abs(pLineH[wmdx].Rect.X - pLineH[wmsx].Rect.X) <= _lineLenght;

                    if ((mergeTop || mergeBot) && distIni || mergeInt)
                    {
                        pLineH[wmsx].MergeWith(pLineH[wmdx]);
                        pLineH[wmsx].merged = true;
                        pLineH.RemoveAt(wmdx);
                        wmdx -= 1;
                    }
                }
                // After any merge the flag is cleared and wmsx is visited again, so the grown line
                // is compared with the remaining lines until a pass joins nothing.
                if (pLineH[wmsx].merged)
                {
                    pLineH[wmsx].merged = false;
                    wmsx -= 1;
                }
            }
            // Se connessi li unisce e dichiara tutti come LINEAVERT
            for (int wmsx = 0; wmsx < pLineV.Count; wmsx++)
            {
                // Same repeat-until-stable joining for vertical lines, by left edges and tops
                // within _lineLenght, without an early stop.
                for (int wmdx = wmsx + 1; wmdx < pLineV.Count; wmdx++)
                {
                    // l'1 e il 2 sono per piccole discrepanze di valori (vibrazioni)
                    bool mergeLeft = (pLineV[wmdx].Rect.X == pLineV[wmsx].Rect.X || pLineV[wmdx].Rect.X == pLineV[wmsx].Rect.X - 1 || pLineV[wmdx].Rect.X == pLineV[wmsx].Rect.X + 1 || pLineV[wmdx].Rect.X == pLineV[wmsx].Rect.X - 2 || pLineV[wmdx].Rect.X == pLineV[wmsx].Rect.X + 2);
                    // l'1 e il 2 sono per piccole discrepanze di valori (vibrazioni)
                    bool mergeRight = (pLineV[wmdx].Rect.X == pLineV[wmsx].Rect.X + pLineV[wmsx].Rect.Width || pLineV[wmdx].Rect.X == pLineV[wmsx].Rect.X + pLineV[wmsx].Rect.Width - 1 || pLineV[wmdx].Rect.X == pLineV[wmsx].Rect.X + pLineV[wmsx].Rect.Width + 1 || pLineV[wmdx].Rect.X == pLineV[wmsx].Rect.X + pLineV[wmsx].Rect.Width - 2 || pLineV[wmdx].Rect.X == pLineV[wmsx].Rect.X + pLineV[wmsx].Rect.Width + 2);
                    bool mergeInt = pLineV[wmsx].Rect.Contains(pLineV[wmdx].Rect);
                    bool distIni = Math.Abs(pLineV[wmdx].Rect.Y - pLineV[wmsx].Rect.Y) <= _lineLenght;

                    if ((mergeLeft || mergeRight) && distIni || mergeInt)
                    {
                        pLineV[wmsx].MergeWith(pLineV[wmdx]);
                        pLineV[wmsx].merged = true;
                        pLineV.RemoveAt(wmdx);
                        wmdx -= 1;
                    }
                }
                if (pLineV[wmsx].merged)
                {
                    pLineV[wmsx].merged = false;
                    wmsx -= 1;
                }
            }
            // Se una linea è contenuta in un'altra nella posizione verticale viene rimossa
            for (int wmx = 0; wmx < pLineH.Count; wmx++)
            {
                // A vertical line lying inside a horizontal line's rectangle is merged into it and
                // removed; the next loop does the reverse.
                for (int wmy = 0; wmy < pLineV.Count; wmy++)
                {
                    if (pLineH[wmx].Rect.Contains(pLineV[wmy].Rect))
                    {
                        pLineH[wmx].MergeWith(pLineV[wmy]);
                        pLineH[wmx].merged = true;
                        pLineV.RemoveAt(wmy);
                        wmy -= 1;
                    }
                }
            }
            // Se una linea è contenuta in un'altra nella posizione orrizontale viene rimossa
            for (int wmy = 0; wmy < pLineV.Count; wmy++)
            {
                for (int wmx = 0; wmx < pLineH.Count; wmx++)
                {
                    if (pLineV[wmy].Rect.Contains(pLineH[wmx].Rect))
                    {
                        pLineV[wmy].MergeWith(pLineH[wmx]);
                        pLineV[wmy].merged = true;
                        pLineH.RemoveAt(wmx);
                        wmx -= 1;
                    }
                }
            }
            // Runs only when lineDetect is false, since line detection turns lineMerge off. A
            // second trace without line detection keeps text joined to touching rules: its FONT
            // patterns mark touching SCONOSCIUTO patterns as FONT, and its FONT or SCONOSCIUTO
            // patterns longer than _lineLenght but under 300 on both sides mark lines inside them
            // as FONT.
            if (lineMerge)
            {
                // lineMerge false stops the recursion after one level; the call also overwrites
                // the counters, which SetPatternCounters sets again below.
                List<Pattern> patListFast = GetPatternList(false, false);
                int totFast = patListFast.Count;
                for (int i = 0; i < totFast; i++)
                {
                    Pattern pkfast = patListFast[i];
                    // Marked patterns change kind but stay in the list they are in.
                    if (pkfast.Kind == Pattern.KindType.FONT)
                    {
                        for (int nn = 0; nn < pUnk.Count; nn++)
                        {
                            Pattern nnx = pUnk[nn];
                            if (pkfast.Rect.Contains(nnx.Rect) || pkfast.Rect.IntersectsWith(nnx.Rect) || CalcRectContact(pkfast.Rect, nnx.Rect, true, false))
                            {
                                nnx.Kind = Pattern.KindType.FONT;
                            }
                        }
                    }

                    if (pkfast.Kind == Pattern.KindType.FONT || pkfast.Kind == Pattern.KindType.SCONOSCIUTO)
                    {
                        if (pkfast.Rect.Width > _lineLenght || pkfast.Rect.Height > _lineLenght)
                        {
                            if (pkfast.Rect.Width < 300 && pkfast.Rect.Height < 300)
                            {
                                for (int nn = 0; nn < pLineV.Count; nn++)
                                {
                                    Pattern nnx = pLineV[nn];
                                    if (pkfast.Rect.Contains(nnx.Rect))
                                    {
                                        nnx.Kind = Pattern.KindType.FONT;
                                    }
                                }
                                for (int nn = 0; nn < pLineH.Count; nn++)
                                {
                                    Pattern nnx = pLineH[nn];
                                    if (pkfast.Rect.Contains(nnx.Rect))
                                    {
                                        nnx.Kind = Pattern.KindType.FONT;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Result order: FONT, SCONOSCIUTO, LINEAORIZ, LINEAVERT, RUMORE; kinds changed by the
            // lineMerge step stay in their old group.
            pList.AddRange(pUnk);
            pList.AddRange(pLineH);
            pList.AddRange(pLineV);
            pList.AddRange(pRumore);
            pRumore.Clear();
            pLineH.Clear();
            pLineV.Clear();
            pUnk.Clear();
            // The counters follow each pattern's Kind, not the group it sits in.
            SetPatternCounters(ref pList);

            return pList;
        }



        public List<Pattern> GetPatternListFast()
        {
            // Whole image; the overload clamps the scan three pixels inside every edge.
            return GetPatternListFast(1, 1, bmp.Width, bmp.Height);
        }
        /// <summary>
        /// One-pass variant: each pattern is classified as soon as it is traced, lines are found
        /// during the trace rather than beforehand, and there is no merging step. Also sets the
        /// counters and pxMin..pyMax, widened by three pixels where that stays inside the image.
        /// </summary>
        public List<Pattern> GetPatternListFast(int x1, int y1, int x2, int y2)
        {
            if (bmp.PixelFormat != PixelFormat.Format1bppIndexed) { LoadFromBitmap(ToBlackWhite()); }
            List<Pattern> pList = new List<Pattern>();
            List<Pattern> pFont = new List<Pattern>();
            List<Pattern> pRumore = new List<Pattern>();
            List<Pattern> pLineV = new List<Pattern>();
            List<Pattern> pLineH = new List<Pattern>();
            List<Pattern> pUnk = new List<Pattern>();
            // Tracing erases pixels in this copy, leaving this image unchanged; as in
            // GetPatternList, array edits not yet written back are not in it.
            BmpUtil workBmp = new BmpUtil(bmp);
            Rectangle rct = new Rectangle();
            Point p = new Point();
            Point pc = new Point(0, 0);

            int extraBorder = 3;
            if (x1 < extraBorder) { x1 = extraBorder; }
            if (x2 > workBmp.Width - extraBorder) { x2 = workBmp.Width - extraBorder; }

            if (y1 < extraBorder) { y1 = extraBorder; }
            if (y2 > workBmp.Height - extraBorder) { y2 = workBmp.Height - extraBorder; }
            bool erlyEnd = false;

            for (int y = y1; y <= y2; y++)
            {
                for (int x = x1; x <= x2;)
                {
                    int bytePointer = workBmp.GetBytePointer(x, y);
                    int step;
                    bool isWhite = workBmp.rgbValues[bytePointer] == BIANCO;
                    // A white byte advances x by 8 at once; otherwise pixels are tested one at a
                    // time.
                    if (isWhite) { step = 8; } else { step = 1; }

                    bool nextRow = false;
                    if (step == 1 && workBmp.GetPixel(x, y))
                    {
                        int xCurrent = x;
                        int yCurrent = y;
                        bool isLineH = false;
                        bool isLineV = false;

                        while (true)
                        {
                            // The point where a line split off was erased during the previous
                            // trace; it is set black again so the new trace starts from it as the
                            // line's first point, and so that point belongs to both patterns.
                            if (erlyEnd)
                            {
                                erlyEnd = false;
                                workBmp.SetPixel(xCurrent, yCurrent, true);
                            }

                            // porta alla rimozione delle linee in una sola scansione ma produce effetti spiacevoli su linee curve
                            List<Point> pList1 = new List<Point>();
                            rct.X = -1;
                            rct.Y = -1;
                            rct.Width = -1;
                            rct.Height = -1;

                            int pntNext = 0;
                            // Bounding box of the points so far, updated with each point.
                            int wmin = int.MaxValue;
                            int wmax = int.MinValue;
                            int hmin = int.MaxValue;
                            int hmax = int.MinValue;

                            NextPoint:
                            while (true)
                            {
                                // Ha uscita entrare! Esce se il punto è sul border
                                if (xCurrent > x1 && xCurrent < x2 && yCurrent > y1 && yCurrent < y2)
                                {
                                    pc.X = xCurrent;
                                    pc.Y = yCurrent;
                                    pList1.Add(pc);
                                    workBmp.SetPixel(xCurrent, yCurrent, false);

                                    if (xCurrent < wmin) { wmin = xCurrent; }
                                    if (xCurrent > wmax) { wmax = xCurrent; }
                                    if (yCurrent < hmin) { hmin = yCurrent; }
                                    if (yCurrent > hmax) { hmax = yCurrent; }
                                    rct.X = wmin;
                                    rct.Y = hmin;
                                    rct.Width = wmax - wmin + 1;
                                    rct.Height = hmax - hmin + 1;

                                    // Until a line is found, each new point measures runs through
                                    // it on the copy, bridging one-pixel gaps: east, then west, up
                                    // to _lineLenght steps, then south with no limit. Erased
                                    // pixels do not count, so a run only extends through pixels
                                    // not yet traced.
                                    if (!isLineH && !isLineV)
                                    {
                                        Point pLast = pc;
                                        int runLengthH = 0;
                                        while (workBmp.GetPointE(pc, ref p, true))
                                        {
                                            pc = p;
                                            runLengthH += 1;
                                            if (runLengthH >= _lineLenght) { isLineH = true; break; }
                                        }
                                        if (!isLineH)
                                        {
                                            pc = pLast;
                                            runLengthH = 0;
                                            while (workBmp.GetPointO(pc, ref p, true))
                                            {
                                                pc = p;
                                                runLengthH += 1;
                                                if (runLengthH >= _lineLenght) { isLineH = true; break; }
                                            }
                                        }
                                        if (!isLineH)
                                        {
                                            pc = pLast;
                                            int runLengthV = 0;
                                            while (workBmp.GetPointS(pc, ref p, true))
                                            {
                                                pc = p;
                                                runLengthV += 1;
                                            }
                                            if (runLengthV >= _lineLenght) { isLineV = true; }
                                        }

                                        // A line found after the pattern already has two points
                                        // ends this pattern early, so the text traced so far and
                                        // the line become separate patterns. A line found at the
                                        // very first point is followed directly instead.
                                        if ((isLineH || isLineV) && pList1.Count >= 2)
                                        {
                                            erlyEnd = true;
                                            break;
                                        }
                                        // The run measurements moved pc; it is put back before the
                                        // normal neighbour search.
                                        pc = pLast;
                                    }

                                    // In line mode the walk only goes east (horizontal) or south
                                    // (vertical), up to two pixels per step, and ends at the first
                                    // wider gap; pixels beside the path stay black for later
                                    // patterns.
                                    if (isLineH)
                                    {
                                        if (workBmp.GetPointE(pc, ref p, true))
                                        {
                                            xCurrent = p.X;
                                            yCurrent = p.Y;
                                            continue;
                                        }
                                        break;
                                    }
                                    else if (isLineV)
                                    {
                                        if (workBmp.GetPointS(pc, ref p, true))
                                        {
                                            xCurrent = p.X;
                                            yCurrent = p.Y;
                                            continue;
                                        }
                                        break;
                                    }

                                    if (workBmp.GetPointEst(pc, ref p, false, false))
                                    {
                                        xCurrent = p.X;
                                        yCurrent = p.Y;
                                        continue;
                                    }
                                    if (workBmp.GetPointSud(pc, ref p, false, false))
                                    {
                                        xCurrent = p.X;
                                        yCurrent = p.Y;
                                        continue;
                                    }
                                    if (workBmp.GetPointOvest(pc, ref p, false, false))
                                    {
                                        xCurrent = p.X;
                                        yCurrent = p.Y;
                                        continue;
                                    }
                                    if (workBmp.GetPointNord(pc, ref p, false, false))
                                    {
                                        xCurrent = p.X;
                                        yCurrent = p.Y;
                                        continue;
                                    }

                                    // Dead end: the same backtrack search as in GetPatternList,
                                    // resuming from pntNext.
                                    int tot1 = pList1.Count;
                                    for (int i = pntNext; i < tot1; i++)
                                    {
                                        pc = pList1[i];
                                        if (workBmp.GetPointEst(pc, ref p, false, false))
                                        {
                                            xCurrent = p.X;
                                            yCurrent = p.Y;
                                            pntNext = i;
                                            goto NextPoint;
                                        }
                                        if (workBmp.GetPointSud(pc, ref p, false, false))
                                        {
                                            xCurrent = p.X;
                                            yCurrent = p.Y;
                                            pntNext = i;
                                            goto NextPoint;
                                        }
                                        if (workBmp.GetPointOvest(pc, ref p, false, false))
                                        {
                                            xCurrent = p.X;
                                            yCurrent = p.Y;
                                            pntNext = i;
                                            goto NextPoint;
                                        }
                                        if (workBmp.GetPointNord(pc, ref p, false, false))
                                        {
                                            xCurrent = p.X;
                                            yCurrent = p.Y;
                                            pntNext = i;
                                            goto NextPoint;
                                        }
                                    }
                                }
                                break;
                            }

                            // The trace collected at least one point, so rct holds its real
                            // bounding box.
                            if (pList1.Count > 0)
                            {
                                if (rct.Width < 0) { rct.Width = 1; }
                                if (rct.Height < 0) { rct.Height = 1; }
                                Pattern pk = new Pattern();
                                pk.Rect = rct;
                                pk.PointList.AddRange(pList1);

                                // h is height/width, w width/height, density the black points as a
                                // percentage of the box. The first matching rule sets the kind: a
                                // 100 × 3 box gives h 0.03 and w 33.33 and is LINEAORIZ; a 4 × 4
                                // box is RUMORE; a 10 × 20 box with h 2 is FONT.
                                double h = Math.Round((double)rct.Height / (double)rct.Width, 2);
                                double w = Math.Round((double)rct.Width / (double)rct.Height, 2);
                                double density = Math.Round((double)pk.PointList.Count / (double)(rct.Width * rct.Height) * 100.0, 0);
                                pk.ratioH = w;
                                pk.ratioV = h;
                                pk.density = density;
                                // A line followed from its first point takes the line kind
                                // directly; a pattern cut short by a line goes through the shape
                                // rules and falls back to the line kind only when none of them
                                // match.
                                if (isLineH && !erlyEnd)
                                {
                                    pk.Kind = Pattern.KindType.LINEAORIZ;
                                }
                                else if (isLineV && !erlyEnd)
                                {
                                    pk.Kind = Pattern.KindType.LINEAVERT;
                                }
                                else if (h < 0.1 && w > 20 && rct.Width >= _lineLenght && rct.Height <= _lineTickness)
                                {
                                    pk.Kind = Pattern.KindType.LINEAORIZ;
                                }
                                else if (w < 0.1 && h > 20 && rct.Height >= _lineLenght && rct.Width <= _lineTickness)
                                {
                                    pk.Kind = Pattern.KindType.LINEAVERT;
                                }
                                else if (h < 0.1 && w > 20 && rct.Width >= _lineLenght && rct.Height <= _lineTickness)
                                {
                                    pk.Kind = Pattern.KindType.LINEAORIZ;
                                }
                                else if (h > 4 && w < 0.5 && rct.Height >= _lineLenght && rct.Width <= _lineTickness)
                                {
                                    pk.Kind = Pattern.KindType.LINEAVERT;
                                }
                                else if (w > 4 && h < 0.5 && rct.Width >= _lineLenght && rct.Height <= _lineTickness)
                                {
                                    pk.Kind = Pattern.KindType.LINEAORIZ;
                                }
                                else if (rct.Width <= 5 && rct.Height <= 5)
                                {
                                    // Boxes up to 5 × 5 that are not line-shaped are RUMORE.
                                    pk.Kind = Pattern.KindType.RUMORE;
                                }
                                else if (h >= 0.8 && h <= 5 && rct.Height < _lineLenght)
                                {
                                    pk.Kind = Pattern.KindType.FONT;
                                }
                                else if (density == 100 && rct.Width == rct.Height && rct.Height < _lineTickness)
                                {
                                    pk.Kind = Pattern.KindType.FONT;
                                }
                                else if (erlyEnd && isLineH)
                                {
                                    pk.Kind = Pattern.KindType.LINEAORIZ;
                                }
                                else if (erlyEnd && isLineV)
                                {
                                    pk.Kind = Pattern.KindType.LINEAVERT;
                                }
                                else if (density >= 30 && w >= 0.7)
                                {
                                    pk.Kind = Pattern.KindType.FONT;
                                }
                                else if (density >= 30 && w < 0.7)
                                {
                                    pk.Kind = Pattern.KindType.FONT;
                                }
                                else
                                {
                                    pk.Kind = Pattern.KindType.SCONOSCIUTO;
                                }

                                // Patterns are grouped by kind so that the result comes out
                                // ordered by kind.
                                if (pk.Kind == Pattern.KindType.FONT)
                                {
                                    pFont.Add(pk);
                                }
                                else if (pk.Kind == Pattern.KindType.LINEAORIZ)
                                {
                                    pLineH.Add(pk);
                                }
                                else if (pk.Kind == Pattern.KindType.LINEAVERT)
                                {
                                    pLineV.Add(pk);
                                }
                                else if (pk.Kind == Pattern.KindType.RUMORE)
                                {
                                    pRumore.Add(pk);
                                }
                                else if (pk.Kind == Pattern.KindType.SCONOSCIUTO)
                                {
                                    pUnk.Add(pk);
                                }
                            }

                            // After an early split the trace restarts from the split point when it
                            // lies inside the border; otherwise the rest of the row is skipped.
                            if (erlyEnd)
                            {
                                if (xCurrent > x1 && xCurrent < x2 && yCurrent > y1 && yCurrent < y2)
                                {
                                    continue;
                                }
                                erlyEnd = false;
                                nextRow = true;
                            }
                            break;
                        }
                    }
                    if (nextRow) { break; }
                    x += step;
                }
            }
            // Result order: FONT, LINEAORIZ, LINEAVERT, RUMORE, SCONOSCIUTO.
            pList.Clear();
            pList.AddRange(pFont);
            pList.AddRange(pLineH);
            pList.AddRange(pLineV);
            pList.AddRange(pRumore);
            pList.AddRange(pUnk);
            pFont.Clear();
            pLineH.Clear();
            pLineV.Clear();
            pRumore.Clear();
            pUnk.Clear();
            // Same counting as SetPatternCounters, done inline.
            FontTot = 0;
            LineTotH = 0;
            LineTotV = 0;
            RumoreTot = 0;
            SconosciutoTot = 0;
            int tot = pList.Count;
            pxMin = int.MaxValue;
            pxMax = int.MinValue;
            pyMin = int.MaxValue;
            pyMax = int.MinValue;
            for (int i = 0; i < tot; i++)
            {
                if (pList[i].Kind == Pattern.KindType.FONT)
                {
                    FontTot += 1;
                }
                else if (pList[i].Kind == Pattern.KindType.LINEAORIZ)
                {
                    LineTotH += 1;
                }
                else if (pList[i].Kind == Pattern.KindType.LINEAVERT)
                {
                    LineTotV += 1;
                }
                else if (pList[i].Kind == Pattern.KindType.RUMORE)
                {
                    RumoreTot += 1;
                }
                else if (pList[i].Kind == Pattern.KindType.SCONOSCIUTO)
                {
                    SconosciutoTot += 1;
                }

                if (pList[i].Rect.X < pxMin) { pxMin = pList[i].Rect.X; }
                if (pList[i].Rect.X > pxMax) { pxMax = pList[i].Rect.X; }
                if (pList[i].Rect.Y < pyMin) { pyMin = pList[i].Rect.Y; }
                if (pList[i].Rect.Y > pyMax) { pyMax = pList[i].Rect.Y; }
            }
            // The corner extremes are widened by extraBorder only where the result stays inside
            // 1..Width or 1..Height.
            if (pxMin - extraBorder >= 1) { pxMin -= extraBorder; }
            if (pxMax + extraBorder <= bmp.Width) { pxMax += extraBorder; }
            if (pyMin - extraBorder >= 1) { pyMin -= extraBorder; }
            if (pyMax + extraBorder <= bmp.Height) { pyMax += extraBorder; }

            return pList;
        }
        /// <summary>
        /// Resets and recounts the kinds and corner extremes over the list; unlike
        /// GetPatternListFast it adds no border margin. The list is not reassigned despite ref.
        /// </summary>
        private void SetPatternCounters(ref List<Pattern> patList)
        {
            FontTot = 0;
            LineTotH = 0;
            LineTotV = 0;
            RumoreTot = 0;
            SconosciutoTot = 0;
            int tot = patList.Count;
            pxMin = int.MaxValue;
            pxMax = int.MinValue;
            pyMin = int.MaxValue;
            pyMax = int.MinValue;
            for (int i = 0; i < tot; i++)
            {
                if (patList[i].Kind == Pattern.KindType.FONT)
                {
                    FontTot += 1;
                }
                else if (patList[i].Kind == Pattern.KindType.LINEAORIZ)
                {
                    LineTotH += 1;
                }
                else if (patList[i].Kind == Pattern.KindType.LINEAVERT)
                {
                    LineTotV += 1;
                }
                else if (patList[i].Kind == Pattern.KindType.RUMORE)
                {
                    RumoreTot += 1;
                }
                else if (patList[i].Kind == Pattern.KindType.SCONOSCIUTO)
                {
                    SconosciutoTot += 1;
                }

                if (patList[i].Rect.X < pxMin) { pxMin = patList[i].Rect.X; }
                if (patList[i].Rect.X > pxMax) { pxMax = patList[i].Rect.X; }
                if (patList[i].Rect.Y < pyMin) { pyMin = patList[i].Rect.Y; }
                if (patList[i].Rect.Y > pyMax) { pyMax = patList[i].Rect.Y; }
            }
        }


        /// <summary>
        /// Black pixels among the 3x3 around (x, y), row by row, the centre only when
        /// currentInclude is set; off-image cells count as white.
        /// </summary>
        public List<Point> GetRegion3x3PointList(int x, int y, bool currentInclude = false)
        {
            List<Point> punti = new List<Point>();
            if (GetPixel(x - 1, y - 1)) { punti.Add(new Point(x - 1, y - 1)); }
            if (GetPixel(x, y - 1)) { punti.Add(new Point(x, y - 1)); }
            if (GetPixel(x + 1, y - 1)) { punti.Add(new Point(x + 1, y - 1)); }
            if (GetPixel(x - 1, y)) { punti.Add(new Point(x - 1, y)); }
            if (GetPixel(x, y) && currentInclude) { punti.Add(new Point(x, y)); }
            if (GetPixel(x + 1, y)) { punti.Add(new Point(x + 1, y)); }
            if (GetPixel(x - 1, y + 1)) { punti.Add(new Point(x - 1, y + 1)); }
            if (GetPixel(x, y + 1)) { punti.Add(new Point(x, y + 1)); }
            if (GetPixel(x + 1, y + 1)) { punti.Add(new Point(x + 1, y + 1)); }
            return punti;
        }
        /// <summary>
        /// True when the rectangles touch along an edge: one edge within one unit of the opposite
        /// edge of the other, with their spans overlapping on the other axis. Overlap and
        /// containment count only when their flags are set. Right and Bottom are X + Width and Y +
        /// Height.
        /// </summary>
        public static bool CalcRectContact(Rectangle r1, Rectangle r2, bool includeIntersect = false, bool includeContain = false)
        {
            bool rectCont = false;

            // Rettangoli affiancati
            bool byt1 = Math.Abs(r1.Bottom - r2.Top) <= 1;
            // The b-flags test edge distances; the h, v and the later y/x flags test whether one
            // rectangle's edge falls within the other's span.
            bool byb1 = Math.Abs(r1.Top - r2.Bottom) <= 1;
            bool bxr1 = Math.Abs(r1.Right - r2.Left) <= 1;
            bool bxl1 = Math.Abs(r1.Left - r2.Right) <= 1;
            bool hfl1 = r1.Left >= r2.Left && !(r1.Left > r2.Right);
            bool hfr1 = r1.Right >= r2.Left && !(r1.Right > r2.Right);
            bool vyt1 = r1.Top >= r2.Top && !(r1.Top > r2.Bottom);
            bool vyb1 = r1.Bottom >= r2.Top && !(r1.Top > r2.Bottom);
            bool byt2 = r2.Left >= r1.Left && !(r2.Left > r1.Right);
            bool byr2 = r2.Right >= r1.Left && !(r2.Right > r1.Right);
            bool bxt2 = r2.Top >= r1.Top && !(r2.Top > r1.Bottom);
            bool bxb2 = r2.Bottom >= r1.Top && !(r2.Top > r1.Bottom);

            // Example: r1 (0,0,10,5) and r2 (2,5,3,3): r1.Bottom 5 meets r2.Top 5; neither side of
            // r1 falls within r2's span, but r2.Left 2 falls within 0..10, so the sixth test
            // reports contact.
            if (byt1 && (hfl1 || hfr1)) { rectCont = true; }
            else if (byb1 && (hfl1 || hfr1)) { rectCont = true; }
            else if (bxr1 && (vyt1 || vyb1)) { rectCont = true; }
            else if (bxl1 && (vyt1 || vyb1)) { rectCont = true; }
            else if (byb1 && (byt2 || byr2)) { rectCont = true; }
            else if (byt1 && (byt2 || byr2)) { rectCont = true; }
            else if (bxl1 && (bxt2 || bxb2)) { rectCont = true; }
            else if (bxr1 && (bxt2 || bxb2)) { rectCont = true; }

            // Rentangoli sovrapposti
            if (!rectCont)
            {
                // Tested only when no edge contact was found, and only on request.
                if (includeIntersect)
                {
                    rectCont = r1.IntersectsWith(r2);
                }
            }
            // Rettangoli contenuti
            if (!rectCont)
            {
                if (includeContain)
                {
                    rectCont = r1.Contains(r2) || r2.Contains(r1);
                }
            }

            return rectCont;
        }

        /// <summary>
        /// Recomputes Rect, ratioH (width/height), ratioV (height/width) and density (percent of
        /// the box that is black) from the points, then assigns the first matching kind.
        /// </summary>
        private void SetPatternType(ref Pattern pfound, bool isLineH = false, bool isLineV = false)
        {
            Rectangle rct = CalcRect(pfound.PointList);
            int rctArea = rct.Width * rct.Height;
            // Line-sized boxes: at least _lineLenght long and at most _lineTickness thick, in
            // either direction.
            bool isW = rct.Width >= _lineLenght && rct.Height <= _lineTickness;
            bool isH = rct.Height >= _lineLenght && rct.Width <= _lineTickness;
            double h = Math.Round((double)rct.Height / (double)rct.Width, 2);
            double w = Math.Round((double)rct.Width / (double)rct.Height, 2);
            double density = Math.Round((double)pfound.PointList.Count / (double)(rct.Width * rct.Height) * 100.0, 0);
            pfound.Rect = rct;
            pfound.ratioH = w;
            pfound.ratioV = h;
            pfound.density = density;

            // The caller's line flag also needs a line-sized box: an 80 × 2 run passed as a
            // horizontal line is LINEAORIZ, while the same flag on a 30 × 2 box falls through to
            // the shape rules.
            if (isLineH && isW)
            {
                pfound.Kind = Pattern.KindType.LINEAORIZ;
            }
            else if (isLineV && isH)
            {
                pfound.Kind = Pattern.KindType.LINEAVERT;
            }
            else if (h < 0.1 && w > 20 && isW)
            {
                pfound.Kind = Pattern.KindType.LINEAORIZ;
            }
            else if (w < 0.1 && h > 20 && isH)
            {
                pfound.Kind = Pattern.KindType.LINEAVERT;
            }
            else if (h < 0.1 && w > 20 && isW)
            {
                pfound.Kind = Pattern.KindType.LINEAORIZ;
            }

            else if (h > 4 && w < 0.5 && isH)
            {
                pfound.Kind = Pattern.KindType.LINEAVERT;
            }
            else if (w > 4 && h < 0.5 && isW)
            {
                pfound.Kind = Pattern.KindType.LINEAORIZ;
            }
            else if (rct.Width <= 5 && rct.Height <= 5)
            {
                // Boxes up to 5 × 5 are RUMORE, so the square-and-full FONT rule below only
                // reaches sides 6 to 11; a fully black 3 × 3 is still RUMORE.
                pfound.Kind = Pattern.KindType.RUMORE;
            }

            else if (rct.Width > 300 && rct.Height > 300)
            {
                // Boxes over 300 on both sides are SCONOSCIUTO before any text rule is tried.
                pfound.Kind = Pattern.KindType.SCONOSCIUTO;
            }
            else if (h >= 0.8 && h <= 5 && rct.Height < _lineLenght && rctArea > 25)
            {
                // Upright boxes up to five times taller than wide, under _lineLenght tall and over
                // 25 pixels in area are FONT: a 30 × 30 box with h 1 qualifies.
                pfound.Kind = Pattern.KindType.FONT;
            }
            else if (density == 100 && rct.Width == rct.Height && rct.Height < _lineTickness && rctArea > 8)
            {
                pfound.Kind = Pattern.KindType.FONT;
            }
            else if (density >= 30 && w >= 0.7 && rctArea > 25)
            {
                // Any other box over 25 pixels in area and at least 30 percent black is FONT,
                // whatever its shape, split only by w into two branches with the same result.
                pfound.Kind = Pattern.KindType.FONT;
            }
            else if (density >= 30 && w < 0.7 && rctArea > 25)
            {
                pfound.Kind = Pattern.KindType.FONT;
            }
            else if (density >= 75 && rctArea >= 9 && rctArea <= 25)
            {
                // Small boxes of 9 to 25 pixels in area need at least 75 percent black.
                pfound.Kind = Pattern.KindType.FONT;

            }

            else
            {
                pfound.Kind = Pattern.KindType.SCONOSCIUTO;
            }
        }
        /// <summary>
        /// Builds a pattern from a copy of the traced points, classifies it and appends it to the
        /// list for its kind; the ref parameters are not reassigned.
        /// </summary>
        private void MemoPattern(ref List<Point> patternPointList, ref List<Pattern> plFont, ref List<Pattern> plLineH, ref List<Pattern> plLineV, ref List<Pattern> plRumore, ref List<Pattern> plUnk, ref bool isLineH, ref bool isLineV)
        {
            Pattern pk = new Pattern();
            pk.PointList.AddRange(patternPointList);
            SetPatternType(ref pk, isLineH, isLineV);
            if (pk.Kind == Pattern.KindType.FONT)
            {
                plFont.Add(pk);
            }
            else if (pk.Kind == Pattern.KindType.LINEAORIZ)
            {
                plLineH.Add(pk);
            }
            else if (pk.Kind == Pattern.KindType.LINEAVERT)
            {
                plLineV.Add(pk);
            }
            else if (pk.Kind == Pattern.KindType.RUMORE)
            {
                plRumore.Add(pk);
            }
            else if (pk.Kind == Pattern.KindType.SCONOSCIUTO)
            {
                plUnk.Add(pk);
            }
        }

        /// <summary>
        /// Inclusive bounding box: points (2, 3) and (5, 7) give X = 2, Y = 3, Width = 4, Height =
        /// 5. An empty list gives an empty Rectangle, since the fields are only set inside the
        /// loop.
        /// </summary>
        public static Rectangle CalcRect(List<Point> pointList)
        {
            Rectangle rct = new Rectangle();
            int xmin = int.MaxValue;
            int xmax = int.MinValue;
            int ymin = int.MaxValue;
            int ymax = int.MinValue;
            int tot = pointList.Count;
            for (int i = 0; i < tot; i++)
            {
                if (pointList[i].X < xmin) { xmin = pointList[i].X; }
                if (pointList[i].X > xmax) { xmax = pointList[i].X; }
                if (pointList[i].Y < ymin) { ymin = pointList[i].Y; }
                if (pointList[i].Y > ymax) { ymax = pointList[i].Y; }
                rct.X = xmin;
                rct.Y = ymin;
                rct.Width = xmax - xmin + 1;
                rct.Height = ymax - ymin + 1;
            }

            return rct;
        }

        /// <summary>
        /// Euclidean distance rounded to the nearest integer: (0, 0) to (3, 4) gives 5.
        /// </summary>
        public int CalcPointDist(Point p1, Point p2)
        {
            double dx = p2.X - p1.X;
            double dy = p2.Y - p1.Y;
            double dxq = Math.Pow(dx, 2);
            double dyq = Math.Pow(dy, 2);
            return (int)Math.Round(Math.Sqrt(dxq + dyq));
        }

        /// <summary>
        /// Indices of every byte not equal to BIANCO, i.e. each 1bpp byte holding at least one
        /// black pixel, padding included; needs a loaded image.
        /// </summary>
        public List<int> GetPixelPointerList()
        {
            List<int> pList = new List<int>();
            int len = rgbValues.Length;
            for (int i = 0; i < len; i++)
            {
                if (rgbValues[i] != BIANCO)
                {
                    pList.Add(i);
                }
            }
            return pList;
        }

        public List<Pattern> GetLineHorizList()
        {
            // Whole image through the clamped overload.
            return GetLineHorizList(1, 1, _width, _height);
        }
        /// <summary>
        /// Finds horizontal runs of at least 70 pixels. The inner scan tolerates gaps of up to two
        /// white pixels; three pixels on the left and top and four on the right and bottom are skipped.
        /// </summary>
        public List<Pattern> GetLineHorizList(int x1, int y1, int x2, int y2)
        {
            List<Pattern> pList = new List<Pattern>();
            List<Point> pList1 = new List<Point>();
            if (x1 < 4) { x1 = 4; }
            if (x2 > _width - 4) { x2 = _width - 4; }

            if (y1 < 4) { y1 = 4; }
            if (y2 > _height - 4) { y2 = _height - 4; }
            for (int y = y1; y <= y2; y++)
            {
                for (int x = x1; x <= x2;)
                {
                    int bytePointer = GetBytePointer(x, y);
                    // Whole white bytes are skipped by jumping to the first pixel of the next byte
                    // on the same row.
                    if (rgbValues[bytePointer] == BIANCO)
                    {
                        int xTmp;
                        int yTmp;
                        GetXYfromBytePointer(bytePointer + 1, out xTmp, out yTmp);
                        if (yTmp == y) { x += xTmp - x; continue; }
                    }

                    int pStep = 1;
                    if (GetPixel(x, y))
                    {
                        int conta1 = 0;
                        // Counts positions from x while the pixel there or one of the next two is
                        // black, so gaps of up to two white pixels keep the run going; the count
                        // stops at x2. Example: black 10..50, white 51..52, black 53..90 counts
                        // straight through to 90.
                        for (int i = x; i <= x2; i++)
                        {
                            if (GetPixel(i, y))
                            {
                                conta1 += 1;
                            }
                            else if (GetPixel(i + 1, y))
                            {
                                conta1 += 1;
                            }
                            else if (GetPixel(i + 2, y))
                            {
                                conta1 += 1;
                            }
                            else
                            {
                                break;
                            }
                        }

                        // A run of at least _lineLenght positions becomes a line pattern.
                        if (conta1 >= _lineLenght)
                        {
                            pList1.Clear();
                            // Every position from x to x + conta1 is added, gap positions
                            // included, plus the pixel just above or below when it is black and
                            // the one beyond it is white, so at most one extra row on each side
                            // joins the run.
                            for (int i = x; i <= x + conta1; i++)
                            {
                                pList1.Add(new Point(i, y));
                                if (GetPixel(i, y - 1) && !GetPixel(i, y - 2))
                                {
                                    pList1.Add(new Point(i, y - 1));
                                }
                                if (GetPixel(i, y + 1) && !GetPixel(i, y + 2))
                                {
                                    pList1.Add(new Point(i, y + 1));
                                }
                            }

                            Pattern pk = new Pattern();
                            pk.PointList.AddRange(pList1);
                            SetPatternType(ref pk, true, false);
                            pList.Add(pk);
                            // Scanning resumes just past the last point added.
                            pStep = conta1 + 1;
                        }
                    }

                    x += pStep;
                }
            }

            // Touching, overlapping or nested line patterns are merged in one pass into the
            // earlier one; a grown pattern is not compared again with entries before it. Runs
            // found on adjacent rows of a thick rule can join this way.
            for (int i = 0; i < pList.Count; i++)
            {
                for (int j = i + 1; j < pList.Count; j++)
                {
                    if (CalcRectContact(pList[i].Rect, pList[j].Rect, true, true))
                    {
                        pList[i].MergeWith(pList[j]);
                        pList.RemoveAt(j);
                        j -= 1;
                    }
                }
            }

            // Overwrites the instance counters with this list's counts.
            SetPatternCounters(ref pList);
            return pList;
        }
        public List<Pattern> GetLineVertList()
        {
            // Whole image through the clamped overload.
            return GetLineVertList(1, 1, bmp.Width, bmp.Height);
        }
        /// <summary>
        /// Column counterpart of GetLineHorizList: scans column by column without the white-byte
        /// skip, bridges gaps of up to two pixels downward, and adds the pixel left or right of the
        /// run where the run is one column thick on that side.
        /// </summary>
        public List<Pattern> GetLineVertList(int x1, int y1, int x2, int y2)
        {
            List<Pattern> pList = new List<Pattern>();
            List<Point> pList1 = new List<Point>();
            if (x1 < 4) { x1 = 4; }
            if (x2 > _width - 4) { x2 = _width - 4; }
            if (y1 < 4) { y1 = 4; }
            if (y2 > _height - 4) { y2 = _height - 4; }
            for (int x = x1; x <= x2; x++)
            {
                for (int y = y1; y <= y2; y++)
                {
                    if (GetPixel(x, y))
                    {
                        int conta1 = 0;
                        for (int i = y; i <= y2; i++)
                        {
                            if (GetPixel(x, i))
                            {
                                conta1 += 1;
                            }
                            else if (GetPixel(x, i + 1))
                            {
                                conta1 += 1;
                            }
                            else if (GetPixel(x, i + 2))
                            {
                                conta1 += 1;
                            }
                            else
                            {
                                break;
                            }
                        }

                        if (conta1 >= _lineLenght)
                        {
                            pList1.Clear();
                            for (int i = y; i <= y + conta1; i++)
                            {
                                pList1.Add(new Point(x, i));
                                if (GetPixel(x - 1, i) && !GetPixel(x - 2, i))
                                {
                                    pList1.Add(new Point(x - 1, i));
                                }
                                if (GetPixel(x + 1, i) && !GetPixel(x + 2, i))
                                {
                                    pList1.Add(new Point(x + 1, i));
                                }
                            }

                            Pattern pk = new Pattern();
                            pk.PointList.AddRange(pList1);
                            SetPatternType(ref pk, true, false);
                            pList.Add(pk);
                            // Skips past the run: with the loop's own increment the next test is
                            // at y + conta1 + 1.
                            y += conta1;
                        }
                    }
                }
            }

            for (int i = 0; i < pList.Count; i++)
            {
                for (int j = i + 1; j < pList.Count; j++)
                {
                    if (CalcRectContact(pList[i].Rect, pList[j].Rect, true, true))
                    {
                        pList[i].MergeWith(pList[j]);
                        pList.RemoveAt(j);
                        j -= 1;
                    }
                }
            }

            SetPatternCounters(ref pList);
            return pList;
        }
        # endregion

        # region Rotation
        /// <summary>
        /// Rotates about pCenter with the usual rotation matrix and truncates toward zero. Since
        /// image y grows downward, a positive angle turns clockwise on screen: (10, 0) about (0, 0)
        /// by 90 degrees gives (0, 10).
        /// </summary>
        public Point CalcPointRotation(Point point, double angleG, Point pCenter)
        {
            Point pRot = new Point();
            double angleR = CalcDeg2Rad(angleG);
            double cosa = Math.Cos(angleR);
            double sina = Math.Sin(angleR);
            int xc = pCenter.X;
            int yc = pCenter.Y;
            int x = point.X - xc;
            int y = point.Y - yc;
            pRot.X = (int)((x * cosa) - (y * sina));
            pRot.Y = (int)((x * sina) + (y * cosa));
            pRot.X += xc;
            pRot.Y += yc;
            return pRot;
        }
        /// <summary>
        /// Angle of the line through the points, in degrees within -90..90 from the arctangent of
        /// dy/dx. Equal x values give ±90 through division by zero in double arithmetic; equal
        /// points give NaN.
        /// </summary>
        public double CalcAngle(Point p1, Point p2)
        {
            double dst = Math.Atan((double)(p2.Y - p1.Y) / (double)(p2.X - p1.X));
            return CalcRad2Deg(dst);
        }
        public double CalcRad2Deg(double radians)
        {
            return (radians * 180.0) / Math.PI;
        }
        public double CalcDeg2Rad(double degrees)
        {
            return (degrees * Math.PI) / 180.0;
        }


        public List<int> GetDistinctX()
        {
            return GetDistinctX(1, 1, bmp.Width, bmp.Height);
        }
        /// <summary>
        /// Collects, over all rows, the columns covered by black runs 6 to 12 pixels long, sorted
        /// ascending without duplicates. A run is counted where a black pixel is followed by white.
        /// Example: black at 10..17 gives counter 8 at x = 17 and adds columns 9..16, the range x -
        /// counter to x - 1.
        /// </summary>
        public List<int> GetDistinctX(int x1, int y1, int x2, int y2)
        {
            List<int> xAny = new List<int>();
            int counter = 0;
            int stepY = 1;
            int padding = 6;
            int stepX = 1;
            bool point;
            bool next;

            // The range is clamped to the image; the inner loop stops at x2 - 1 because each step
            // also reads x + 1.
            if (x1 < 1) { x1 = 1; }
            if (x2 > bmp.Width) { x2 = bmp.Width; }

            if (y1 < 1) { y1 = 1; }
            if (y2 > bmp.Height) { y2 = bmp.Height; }

            for (int y = y1; y <= y2; y += stepY)
            {
                for (int x = x1; x < x2; x += stepX)
                {
                    point = GetPixel(x, y);
                    next = GetPixel(x + 1, y);
                    if (!point && next) { counter = 0; continue; }
                    if (point && next) { counter += 1; continue; }
                    if (point && !next)
                    {
                        counter += 1;
                        if (counter >= padding && counter <= _lineTickness)
                        {
                            for (int i = x - counter; i < x; i++)
                            {
                                if (!xAny.Contains(i)) { xAny.Add(i); }
                            }
                        }
                    }
                }
            }
            xAny.Sort();
            return xAny;
        }

        /// <summary>
        /// Componentwise minimum, so the result need not equal either input point.
        /// </summary>
        public Point CalcTopLeft(Point p1, Point p2)
        {
            int x;
            if (p1.X < p2.X) { x = p1.X; } else { x = p2.X; }
            int y;
            if (p1.Y < p2.Y) { y = p1.Y; } else { y = p2.Y; }

            return new Point(x, y);
        }
        /// <summary>
        /// Componentwise maximum, the opposite corner to CalcTopLeft.
        /// </summary>
        public Point CalcBottomRight(Point p1, Point p2)
        {
            int x;
            if (p1.X > p2.X) { x = p1.X; } else { x = p2.X; }
            int y;
            if (p1.Y > p2.Y) { y = p1.Y; } else { y = p2.Y; }

            return new Point(x, y);
        }


        /// <summary>
        /// p1 is used as the corner as given, with inclusive sizes: (2, 3) and (5, 7) give (2, 3,
        /// 4, 5). When p2 lies left of or above p1 the rectangle still starts at p1; CalcTopLeft
        /// supplies the corner for unordered points.
        /// </summary>
        public Rectangle CalcRect(Point p1, Point p2)
        {
            int w = Math.Abs(p2.X - p1.X) + 1;
            int h = Math.Abs(p2.Y - p1.Y) + 1;
            return new Rectangle(p1.X, p1.Y, w, h);
        }

        /// <summary>
        /// Horizontal lines first, then vertical; each call resets the counters, so afterwards they
        /// hold the vertical call's counts only.
        /// </summary>
        public List<Pattern> GetLineList()
        {
            List<Pattern> pList = new List<Pattern>();
            pList.AddRange(GetLineHorizList(1, 1, bmp.Width, bmp.Height));
            pList.AddRange(GetLineVertList(1, 1, bmp.Width, bmp.Height));
            return pList;
        }

        /// <summary>
        /// Paints, or with black false erases, only the points of patterns of the given kind; works
        /// on rgbValues without committing.
        /// </summary>
        public void DrawPattern(List<Pattern> pList, Pattern.KindType pKindType, bool black)
        {
            foreach (Pattern pk in pList)
            {
                if (pk.Kind == pKindType)
                {
                    DrawPoint(pk.PointList, black);
                }
            }
        }
        /// <summary>
        /// Paints or erases one pattern's points.
        /// </summary>
        public void DrawPattern(Pattern pat, bool black)
        {
            DrawPoint(pat.PointList, black);
        }
        /// <summary>
        /// Paints or erases the points of every pattern in the list, whatever its kind.
        /// </summary>
        public void DrawPattern(List<Pattern> pList, bool black)
        {
            foreach (Pattern pk in pList)
            {
                DrawPoint(pk.PointList, black);
            }
        }

        /// <summary>
        /// Points off the image are skipped by SetPixel.
        /// </summary>
        public void DrawPoint(Point[] pointList, bool black)
        {
            foreach (Point p in pointList) { SetPixel(p.X, p.Y, black); }
        }
        public void DrawPoint(List<Point> pointList, bool black)
        {
            foreach (Point p in pointList) { SetPixel(p.X, p.Y, black); }
        }
        # endregion

        /// <summary>
        /// Sets every byte, padding included, to BIANCO; needs a loaded image.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < rgbValues.Length; i++)
            {
                rgbValues[i] = BIANCO;
            }
        }

        // Rimuove i punti sparsi evitando i dispersi (DITHERING)
        public void AntiDithering()
        {
            // Returns at once when nothing is loaded.
            if (rgbValues == null) { return; }
            if (bmp.PixelFormat != PixelFormat.Format1bppIndexed) { LoadFromBitmap(ToBlackWhite()); }

            // The first round starts from every black pixel.
            List<Point> pntList0 = GetPointList();
            List<Point> pntList1 = new List<Point>();

            List<string> r13x3 = new List<string>();
            List<string> r23x3 = new List<string>();

            // Masks for a white hole one pixel right of a black pixel: each string is a 3x3 region
            // read row by row with a white centre, and a match on the region around the hole gets
            // it filled.
            string rg = "";
            rg += "111";
            rg += "101";
            rg += "111";
            r13x3.Add(rg);

            rg = "";
            rg += "011";
            rg += "101";
            rg += "111";
            r13x3.Add(rg);

            rg = "";
            rg += "101";
            rg += "101";
            rg += "111";
            r13x3.Add(rg);

            rg = "";
            rg += "110";
            rg += "101";
            rg += "111";
            r13x3.Add(rg);

            rg = "";
            rg += "111";
            rg += "100";
            rg += "111";
            r13x3.Add(rg);

            rg = "";
            rg += "111";
            rg += "101";
            rg += "110";
            r13x3.Add(rg);

            rg = "";
            rg += "111";
            rg += "101";
            rg += "101";
            r13x3.Add(rg);

            rg = "";
            rg += "111";
            rg += "101";
            rg += "011";
            r13x3.Add(rg);

            rg = "";
            rg += "001";
            rg += "101";
            rg += "111";
            r13x3.Add(rg);

            rg = "";
            rg += "100";
            rg += "101";
            rg += "111";
            r13x3.Add(rg);

            rg = "";
            rg += "110";
            rg += "100";
            rg += "111";
            r13x3.Add(rg);

            rg = "";
            rg += "111";
            rg += "100";
            rg += "110";
            r13x3.Add(rg);

            rg = "";
            rg += "111";
            rg += "101";
            rg += "100";
            r13x3.Add(rg);

            rg = "";
            rg += "111";
            rg += "101";
            rg += "001";
            r13x3.Add(rg);

            rg = "";
            rg += "010";
            rg += "101";
            rg += "111";
            r13x3.Add(rg);

            rg = "";
            rg += "110";
            rg += "101";
            rg += "110";
            r13x3.Add(rg);

            rg = "";
            rg += "111";
            rg += "101";
            rg += "010";
            r13x3.Add(rg);

            rg = "";
            rg += "011";
            rg += "101";
            rg += "011";

            rg = "";
            rg += "011";
            rg += "101";
            rg += "110";
            r13x3.Add(rg);

            rg = "";
            rg += "101";
            rg += "101";
            rg += "101";
            r13x3.Add(rg);

            rg = "";
            rg += "110";
            rg += "101";
            rg += "011";
            r13x3.Add(rg);

            rg = "";
            rg += "010";
            rg += "101";
            rg += "010";
            r13x3.Add(rg);

            // Rotazioni lineari
            rg = "";
            // The second mask set is compared with the region around the black pixel itself, whose
            // middle row reads black, black, white; a match fills the white pixel to its right.
            rg += "111";
            rg += "110";
            rg += "111";
            r23x3.Add(rg);

            rg = "";
            rg += "011";
            rg += "110";
            rg += "111";
            r23x3.Add(rg);

            rg = "";
            rg += "101";
            rg += "110";
            rg += "111";
            r23x3.Add(rg);

            rg = "";
            rg += "110";
            rg += "110";
            rg += "111";
            r23x3.Add(rg);

            rg = "";
            rg += "111";
            rg += "110";
            rg += "111";
            r23x3.Add(rg);

            rg = "";
            rg += "111";
            rg += "110";
            rg += "110";
            r23x3.Add(rg);

            rg = "";
            rg += "111";
            rg += "110";
            rg += "101";
            r23x3.Add(rg);

            rg = "";
            rg += "111";
            rg += "110";
            rg += "011";
            r23x3.Add(rg);

            rg = "";
            rg += "001";
            rg += "110";
            rg += "111";
            r23x3.Add(rg);

            rg = "";
            rg += "111";
            rg += "110";
            rg += "001";
            r23x3.Add(rg);

            rg = "";
            rg += "001";
            rg += "110";
            rg += "001";
            r23x3.Add(rg);

            // Repeats until a round fills nothing. After a round that fills something, the next
            // round examines only points collected near candidate holes in that round: candidates,
            // their left neighbours and the filled pixels.
            bool foundNoise = true;
            while (foundNoise)
            {
                foundNoise = false;
                for (int i = 0; i < pntList0.Count; i++)
                {
                    Point p = pntList0[i];
                    int x = p.X;
                    int y = p.Y;

                    string reg3 = GetRegionEst3(x, y);
                    // '101' or '100' read eastward: the next pixel to the right is white.
                    if (reg3 == "101" || reg3 == "100")
                    {
                        pntList1.Add(new Point(x, y));
                        pntList1.Add(new Point(x - 1, y));

                        string r1 = GetRegion3x3(x + 1, y);
                        foreach (string rg1 in r13x3)
                        {
                            if (r1 == rg1)
                            {
                                SetPixel(x + 1, y, true);
                                pntList1.Add(new Point(x + 1, y));
                                foundNoise = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // '110' centred on the pixel: black on its left, white on its right.
                        reg3 = GetRegionCenterH3(x, y);
                        if (reg3 == "110")
                        {
                            pntList1.Add(new Point(x, y));
                            pntList1.Add(new Point(x - 1, y));

                            string r2 = GetRegion3x3(x, y);
                            foreach (string rg1 in r23x3)
                            {
                                if (r2 == rg1)
                                {
                                    SetPixel(x + 1, y, true);
                                    pntList1.Add(new Point(x + 1, y));
                                    foundNoise = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (foundNoise)
                {
                    pntList0.Clear();
                    pntList0.AddRange(pntList1);
                    pntList1.Clear();
                }
            }

            // NoiseClear then erases RUMORE and line patterns and commits rgbValues, fills
            // included.
            NoiseClear();
        }

        // Ri-disegna la cornice in bianco per i 3 pixel più esterni dell'immagine
        public void BorderFill()
        {
            // The top band is rows 1..3 while the bottom band starts at maxH - 3, giving four
            // rows: with a height of 100, rows 97..100 are whitened. The left and right columns
            // follow the same rule.
            int maxW = _width;
            int maxH = _height;
            int brd = 3;

            // 1bpp pixels are cleared bit by bit; 24bpp pixels are painted white. Ends with
            // SaveBits.
            if (bmp.PixelFormat == PixelFormat.Format1bppIndexed)
            {
                for (int y = 1; y <= brd; y++)
                {
                    for (int x = 1; x <= maxW; x++)
                    {
                        SetPixel(x, y, false);
                    }
                }
                for (int y = maxH - brd; y <= maxH; y++)
                {
                    for (int x = 1; x <= maxW; x++)
                    {
                        SetPixel(x, y, false);
                    }
                }
                for (int y = 1; y <= maxH; y++)
                {
                    for (int x = 1; x <= brd; x++)
                    {
                        SetPixel(x, y, false);
                    }
                }
                for (int y = 1; y <= maxH; y++)
                {
                    for (int x = maxW - brd; x <= maxW; x++)
                    {
                        SetPixel(x, y, false);
                    }
                }
            }
            else
            {
                for (int y = 1; y <= brd; y++)
                {
                    for (int x = 1; x <= maxW; x++)
                    {
                        SetPixelColor(x, y, Color.White);
                    }
                }
                for (int y = maxH - brd; y <= maxH; y++)
                {
                    for (int x = 1; x <= maxW; x++)
                    {
                        SetPixelColor(x, y, Color.White);
                    }
                }
                for (int y = 1; y <= maxH; y++)
                {
                    for (int x = 1; x <= brd; x++)
                    {
                        SetPixelColor(x, y, Color.White);
                    }
                }
                for (int y = 1; y <= maxH; y++)
                {
                    for (int x = maxW - brd; x <= maxW; x++)
                    {
                        SetPixelColor(x, y, Color.White);
                    }
                }
            }
            SaveBits();
        }

        // optionaly only cross
        public void Filling(bool crossOnly = false, List<Point> pointList = null)
        {
            // Converts to 1bpp when needed.
            if (bmp.PixelFormat != PixelFormat.Format1bppIndexed) { LoadFromBitmap(ToBlackWhite()); }

            // Without a list every black pixel is examined. The list is fixed at the start, so
            // pixels filled here are not examined in turn.
            if (pointList == null) { pointList = GetPointList(); }
            int tot = pointList.Count;
            for (int i = 0; i < tot; i++)
            {
                Point p = pointList[i];
                int x = p.X;
                int y = p.Y;

                // Cross rule: the pixel directly below is white while its left, right and lower
                // neighbours are black, so a one-pixel hole is filled. This is the only rule used
                // when crossOnly is set.
                if (GetPixel(x - 1, y + 1) && GetPixel(x + 1, y + 1) && GetPixel(x, y + 2) && !GetPixel(x, y + 1))
                {
                    SetPixel(x, y + 1, true);
                }
                else if (!crossOnly)
                {
                    // The other rules close gaps to the right of the point when the outline around
                    // them is black: the first four fill gaps of 1 × 2, 2 × 1, 2 × 2 and 3 × 2
                    // pixels.
                    if (GetPixel(x + 1, y - 1) && GetPixel(x + 2, y) && GetPixel(x + 2, y + 2) && GetPixel(x + 1, y + 3) && GetPixel(x, y + 1) && !GetPixel(x + 1, y) && !GetPixel(x + 1, y + 1))
                    {
                        SetPixel(x + 1, y, true);
                        SetPixel(x + 1, y + 1, true);
                    }
                    else if (GetPixel(x + 1, y - 1) && GetPixel(x + 2, y - 1) && GetPixel(x + 3, y) && GetPixel(x + 1, y + 1) && GetPixel(x + 2, y + 1) && !GetPixel(x + 1, y) && !GetPixel(x + 2, y))
                    {
                        SetPixel(x + 1, y, true);
                        SetPixel(x + 2, y, true);
                    }
                    else if (GetPixel(x + 1, y - 1) && GetPixel(x + 2, y - 1) && GetPixel(x + 3, y) && GetPixel(x + 3, y + 1) && GetPixel(x + 2, y + 2) && GetPixel(x + 1, y + 2) && GetPixel(x, y + 1))
                    {
                        SetPixel(x + 1, y, true);
                        SetPixel(x + 2, y, true);
                        SetPixel(x + 1, y + 1, true);
                        SetPixel(x + 2, y + 1, true);
                    }
                    else if (GetPixel(x + 1, y - 1) && GetPixel(x + 2, y - 1) && GetPixel(x + 3, y - 1) && GetPixel(x + 4, y) && GetPixel(x + 4, y + 1) && GetPixel(x + 3, y + 2) && GetPixel(x + 2, y + 2) && GetPixel(x + 1, y + 2) && GetPixel(x, y + 1))
                    {
                        SetPixel(x + 1, y, true);
                        SetPixel(x + 2, y, true);
                        SetPixel(x + 3, y, true);
                        SetPixel(x + 1, y + 1, true);
                        SetPixel(x + 2, y + 1, true);
                        SetPixel(x + 3, y + 1, true);
                    }
                    else if (GetPixel(x + 1, y - 1) && GetPixel(x + 2, y - 1) && GetPixel(x + 3, y) && GetPixel(x + 3, y + 1) && GetPixel(x + 3, y + 2) && GetPixel(x + 2, y + 2) && GetPixel(x + 1, y + 2) && GetPixel(x, y + 2) && GetPixel(x, y + 1))
                    {
                        SetPixel(x + 1, y, true);
                        SetPixel(x + 2, y, true);
                        SetPixel(x + 1, y + 1, true);
                        SetPixel(x + 2, y + 2, true);
                        SetPixel(x + 1, y + 3, true);
                        SetPixel(x + 2, y + 3, true);
                    }
                }
            }

            // Commits all fills at once.
            SaveBits();
        }

        /// <summary>
        /// For each pixel in a partly black byte, reads the 12 pixels from it rightwards; a match
        /// with one of the regular dot or dash sequences erases all 12. Edits stay in rgbValues
        /// until SaveBits or ToBitmap.
        /// </summary>
        public void LineDottedClear()
        {
            if (bmp.PixelFormat != PixelFormat.Format1bppIndexed) { LoadFromBitmap(ToBlackWhite()); }
            // Pixels in fully black bytes are left out, so solid strokes are not examined.
            List<Point> pntList = GetPointList(true);
            int tot = pntList.Count;
            string bits = "";
            string pattern = "";
            // Twelve zeros, matching num = _lineTickness pixels read per point.
            string blank = "000000000000";
            int num = _lineTickness;
            for (int i = 0; i < tot; i++)
            {
                Point p = pntList[i];
                int x = p.X;
                int y = p.Y;
                pattern = GetRowPixels(x, y, num);

                bits = "101010101010";
                if (pattern == bits) { SetRowPixels(x, y, blank); continue; }

                bits = "110110110110";
                if (pattern == bits) { SetRowPixels(x, y, blank); continue; }

                bits = "110011001100";
                if (pattern == bits) { SetRowPixels(x, y, blank); continue; }

                bits = "100100100100";
                if (pattern == bits) { SetRowPixels(x, y, blank); continue; }

                bits = "100010001000";
                if (pattern == bits) { SetRowPixels(x, y, blank); continue; }

                bits = "100010001000";
                if (pattern == bits) { SetRowPixels(x, y, blank); continue; }
            }
        }
        /// <summary>
        /// Reads numPixels pixels from x rightwards as '1' or '0'; off-image pixels read '0'.
        /// </summary>
        public string GetRowPixels(int x, int y, int numPixels)
        {
            string pixels = "";
            for (int i = x; i < x + numPixels; i++)
            {
                if (GetPixel(i, y)) { pixels = pixels + "1"; } else { pixels = pixels + "0"; }
            }
            return pixels;
        }
        /// <summary>
        /// '1' paints black, any other character white; off-image positions are skipped.
        /// </summary>
        public void SetRowPixels(int x, int y, string pixels)
        {
            for (int i = 0; i < pixels.Length; i++)
            {
                if (pixels.Substring(i, 1) == "1")
                {
                    SetPixel(x + i, y, true);
                }
                else
                {
                    SetPixel(x + i, y, false);
                }
            }
        }

        // Rimuove la parte rumorosa deltesto (BACKGROUND)
        public void NoiseClear(List<Pattern> patList = null)
        {
            // Converts to 1bpp when needed.
            if (bmp.PixelFormat != PixelFormat.Format1bppIndexed) { LoadFromBitmap(ToBlackWhite()); }
            // A missing list is built with line detection, which also refreshes FontTot; when a
            // list is passed in, FontTot still comes from whatever pattern call last ran on this
            // instance.
            if (patList == null) { patList = GetPatternList(true, true); }

            // Erases the points of RUMORE, LINEAORIZ and LINEAVERT patterns from rgbValues.
            DrawPattern(patList, Pattern.KindType.RUMORE, false);
            DrawPattern(patList, Pattern.KindType.LINEAORIZ, false);
            DrawPattern(patList, Pattern.KindType.LINEAVERT, false);

            // Only pages with more than 4000 FONT patterns get the mask pass.
            if (FontTot > 4000)
            {
                NoisePatternClear(patList);
            }

            // Commits the erasures and any mask changes.
            SaveBits();
        }
        /// <summary>
        /// Changes patList in place: patterns one pixel tall are erased and removed. For the
        /// others, each point with a full 5x5 neighbourhood is compared with the MaskBits.Rumore5x5
        /// and Rumore3x3 masks, and a match overwrites that neighbourhood with the matching Bianco
        /// mask. Nothing is committed here.
        /// </summary>
        public void NoisePatternClear(List<Pattern> patList)
        {
            bool found = true;
            if (patList == null) { patList = GetPatternList(false, true); }
            int maskTot5x5 = MaskBits.Rumore5x5.Count;
            int maskTot3x3 = MaskBits.Rumore3x3.Count;

            // found is cleared at the start of the round and nothing sets it again, so one round
            // runs.
            while (found)
            {
                found = false;
                for (int i = 0; i < patList.Count; i++)
                {
                    Pattern pat = patList[i];
                    // The region strings are read for all of the pattern's points before any of
                    // them is overwritten.
                    List<PointRegion> prList = GetPointRegionList(pat.PointList);
                    if (pat.Rect.Height == 1)
                    {
                        DrawPattern(pat, false);
                        patList.RemoveAt(i);
                        i -= 1;
                        continue;
                    }

                    for (int j = 0; j < prList.Count; j++)
                    {
                        PointRegion pr = prList[j];
                        string r5x5 = pr.region5x5;
                        string r3x3 = pr.region3x3;

                        int k;
                        string mask;
                        for (k = 0; k < maskTot5x5; k++)
                        {
                            mask = MaskBits.Rumore5x5[k];
                            // A 5x5 match wipes the region and ends the 5x5 search; the 3x3 test
                            // below still runs on the string read earlier.
                            if (r5x5 == mask)
                            {
                                SetRegion5x5(pr.point.X, pr.point.Y, MaskBits.Bianco5x5);
                                break;
                            }
                        }

                        for (k = 0; k < maskTot3x3; k++)
                        {
                            mask = MaskBits.Rumore3x3[k];
                            if (r3x3 == mask)
                            {
                                SetRegion3x3(pr.point.X, pr.point.Y, MaskBits.Bianco3x3);
                                break;
                            }
                        }
                    }
                }
            }
        }

        # region FontAnalisys
        /// <summary>
        /// Share of '1' characters rounded to two decimals: '010111010' gives 5/9 = 0.56. An empty
        /// string divides zero by zero and gives NaN.
        /// </summary>
        public double CalcRegionDensity(string region)
        {
            int total = 0;
            for (int i = 0; i < region.Length; i++)
            {
                if (region.Substring(i, 1) == "1")
                {
                    total++;
                }
            }
            return Math.Round((double)total / (double)region.Length, 2);
        }

        public List<PointRegion> GetRegion5x5List()
        {
            // Whole image through the clamped overload.
            return GetRegion5x5List(1, 1, bmp.Width, bmp.Height);
        }
        /// <summary>
        /// Tiles the image with 5x5 cells centred every five pixels from x1, y1 (clamped to at
        /// least 3), so the cells touch without overlapping: centres 3, 8, 13 cover pixels 1..5,
        /// 6..10, 11..15. Cells differing from MaskBits.Bianco5x5 are returned with only region5x5
        /// set.
        /// </summary>
        public List<PointRegion> GetRegion5x5List(int x1, int y1, int x2, int y2)
        {
            List<PointRegion> list = new List<PointRegion>();

            if (x1 < 3) { x1 = 3; }
            if (x2 > bmp.Width - 3) { x2 = bmp.Width - 3; }

            if (y1 < 3) { y1 = 3; }
            if (y2 > bmp.Height - 3) { y2 = bmp.Height - 3; }

            string b25x5 = MaskBits.Bianco5x5;
            for (int y = y1; y <= y2; y += 5)
            {
                for (int x = x1; x <= x2; x += 5)
                {
                    string r = GetRegion5x5(x, y);
                    if (r != b25x5)
                    {
                        PointRegion pr = new PointRegion();
                        pr.point = new Point(x, y);
                        pr.region5x5 = r;
                        list.Add(pr);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Nine characters row by row from the top-left, '1' for black; off-image cells read '0'.
        /// GetRegion3x3From5x5 and SetRegion3x3 use the same order.
        /// </summary>
        public string GetRegion3x3(int x, int y)
        {
            string result = "";
            if (GetPixel(x - 1, y - 1)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x, y - 1)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x + 1, y - 1)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x - 1, y)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x, y)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x + 1, y)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x - 1, y + 1)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x, y + 1)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x + 1, y + 1)) { result += "1"; } else { result += "0"; }
            return result;
        }
        /// <summary>
        /// Twenty-five characters in the same row-major order; index 12 is the centre.
        /// </summary>
        public string GetRegion5x5(int x, int y)
        {
            string result = "";

            if (GetPixel(x - 2, y - 2)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x - 1, y - 2)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x, y - 2)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x + 1, y - 2)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x + 2, y - 2)) { result += "1"; } else { result += "0"; }

            if (GetPixel(x - 2, y - 1)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x - 1, y - 1)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x, y - 1)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x + 1, y - 1)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x + 2, y - 1)) { result += "1"; } else { result += "0"; }

            if (GetPixel(x - 2, y)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x - 1, y)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x, y)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x + 1, y)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x + 2, y)) { result += "1"; } else { result += "0"; }

            if (GetPixel(x - 2, y + 1)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x - 1, y + 1)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x, y + 1)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x + 1, y + 1)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x + 2, y + 1)) { result += "1"; } else { result += "0"; }

            if (GetPixel(x - 2, y + 2)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x - 1, y + 2)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x, y + 2)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x + 1, y + 2)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x + 2, y + 2)) { result += "1"; } else { result += "0"; }

            return result;
        }
        /// <summary>
        /// Left, centre, right.
        /// </summary>
        public string GetRegionCenterH3(int x, int y)
        {
            string row = "";
            if (GetPixel(x - 1, y)) { row += "1"; } else { row += "0"; }
            if (GetPixel(x, y)) { row += "1"; } else { row += "0"; }
            if (GetPixel(x + 1, y)) { row += "1"; } else { row += "0"; }
            return row;
        }
        /// <summary>
        /// Above, centre, below.
        /// </summary>
        public string GetRegionCenterV3(int x, int y)
        {
            string column = "";
            if (GetPixel(x, y - 1)) { column += "1"; } else { column += "0"; }
            if (GetPixel(x, y)) { column += "1"; } else { column += "0"; }
            if (GetPixel(x, y + 1)) { column += "1"; } else { column += "0"; }
            return column;
        }
        /// <summary>
        /// The pixel and the two to its right, read left to right.
        /// </summary>
        public string GetRegionEst3(int x, int y)
        {
            string result = "";
            if (GetPixel(x, y)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x + 1, y)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x + 2, y)) { result += "1"; } else { result += "0"; }
            return result;
        }
        /// <summary>
        /// Read outward from the pixel, so '100' means black here and white one and two to the
        /// left.
        /// </summary>
        public string GetRegionOvest3(int x, int y)
        {
            string result = "";
            if (GetPixel(x, y)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x - 1, y)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x - 2, y)) { result += "1"; } else { result += "0"; }
            return result;
        }
        /// <summary>
        /// The pixel and the two below it, read downward.
        /// </summary>
        public string GetRegionSud3(int x, int y)
        {
            string result = "";
            if (GetPixel(x, y)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x, y + 1)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x, y + 2)) { result += "1"; } else { result += "0"; }
            return result;
        }
        /// <summary>
        /// The pixel and the two above it, read upward.
        /// </summary>
        public string GetRegionNord3(int x, int y)
        {
            string result = "";
            if (GetPixel(x, y)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x, y - 1)) { result += "1"; } else { result += "0"; }
            if (GetPixel(x, y - 2)) { result += "1"; } else { result += "0"; }
            return result;
        }

        /// <summary>
        /// Swaps '0' and '1' through a placeholder 'X'; any 'X' already in the input comes out as
        /// '1'.
        /// </summary>
        public string GetRegionInverse(string bits)
        {
            bits = bits.Replace("0", "X").Replace("1", "0").Replace("X", "1");
            return bits;
        }
        /// <summary>
        /// Picks indices 6..8, 11..13 and 16..18, the inner 3x3 of a row-major 5x5 string; any
        /// other length gives an empty string.
        /// </summary>
        public string GetRegion3x3From5x5(string bits)
        {
            string result = "";
            if (bits.Length == 25)
            {
                result += bits.Substring(6, 1);
                result += bits.Substring(7, 1);
                result += bits.Substring(8, 1);
                result += bits.Substring(11, 1);
                result += bits.Substring(12, 1);
                result += bits.Substring(13, 1);
                result += bits.Substring(16, 1);
                result += bits.Substring(17, 1);
                result += bits.Substring(18, 1);
            }
            return result;
        }

        /// <summary>
        /// Writes all nine pixels, '1' as black and any other character as white, so white cells in
        /// the string erase; a string shorter than nine characters makes Substring throw.
        /// </summary>
        public void SetRegion3x3(int x, int y, string region3x3value)
        {
            string g = region3x3value.Substring(0, 1);
            SetPixel(x - 1, y - 1, g == "1");
            g = region3x3value.Substring(1, 1);
            SetPixel(x, y - 1, g == "1");
            g = region3x3value.Substring(2, 1);
            SetPixel(x + 1, y - 1, g == "1");
            g = region3x3value.Substring(3, 1);
            SetPixel(x - 1, y, g == "1");
            g = region3x3value.Substring(4, 1);
            SetPixel(x, y, g == "1");
            g = region3x3value.Substring(5, 1);
            SetPixel(x + 1, y, g == "1");
            g = region3x3value.Substring(6, 1);
            SetPixel(x - 1, y + 1, g == "1");
            g = region3x3value.Substring(7, 1);
            SetPixel(x, y + 1, g == "1");
            g = region3x3value.Substring(8, 1);
            SetPixel(x + 1, y + 1, g == "1");
        }
        /// <summary>
        /// Same for 25 pixels in row-major order centred on (x, y).
        /// </summary>
        public void SetRegion5x5(int x, int y, string region5x5value)
        {
            string g = region5x5value.Substring(0, 1);
            SetPixel(x - 2, y - 2, g == "1");
            g = region5x5value.Substring(1, 1);
            SetPixel(x - 1, y - 2, g == "1");
            g = region5x5value.Substring(2, 1);
            SetPixel(x, y - 2, g == "1");
            g = region5x5value.Substring(3, 1);
            SetPixel(x + 1, y - 2, g == "1");
            g = region5x5value.Substring(4, 1);
            SetPixel(x + 2, y - 2, g == "1");
            g = region5x5value.Substring(5, 1);
            SetPixel(x - 2, y - 1, g == "1");
            g = region5x5value.Substring(6, 1);
            SetPixel(x - 1, y - 1, g == "1");
            g = region5x5value.Substring(7, 1);
            SetPixel(x, y - 1, g == "1");
            g = region5x5value.Substring(8, 1);
            SetPixel(x + 1, y - 1, g == "1");
            g = region5x5value.Substring(9, 1);
            SetPixel(x + 2, y - 1, g == "1");
            g = region5x5value.Substring(10, 1);
            SetPixel(x - 2, y, g == "1");
            g = region5x5value.Substring(11, 1);
            SetPixel(x - 1, y, g == "1");
            g = region5x5value.Substring(12, 1);
            SetPixel(x, y, g == "1");
            g = region5x5value.Substring(13, 1);
            SetPixel(x + 1, y, g == "1");
            g = region5x5value.Substring(14, 1);
            SetPixel(x + 2, y, g == "1");
            g = region5x5value.Substring(15, 1);
            SetPixel(x - 2, y + 1, g == "1");
            g = region5x5value.Substring(16, 1);
            SetPixel(x - 1, y + 1, g == "1");
            g = region5x5value.Substring(17, 1);
            SetPixel(x, y + 1, g == "1");
            g = region5x5value.Substring(18, 1);
            SetPixel(x + 1, y + 1, g == "1");
            g = region5x5value.Substring(19, 1);
            SetPixel(x + 2, y + 1, g == "1");
            g = region5x5value.Substring(20, 1);
            SetPixel(x - 2, y + 2, g == "1");
            g = region5x5value.Substring(21, 1);
            SetPixel(x - 1, y + 2, g == "1");
            g = region5x5value.Substring(22, 1);
            SetPixel(x, y + 2, g == "1");
            g = region5x5value.Substring(23, 1);
            SetPixel(x + 1, y + 2, g == "1");
            g = region5x5value.Substring(24, 1);
            SetPixel(x + 2, y + 2, g == "1");
        }

        /// <summary>
        /// Builds a PointRegion for each point at least two pixels inside every edge; others are
        /// left out. With r5x5 the 3x3 is cut from the 5x5 string when r3x3 is set; without r5x5
        /// the 3x3 is read directly whatever r3x3 says. A region not computed stays an empty
        /// string. Defaults to every black pixel.
        /// </summary>
        public List<PointRegion> GetPointRegionList(List<Point> punti = null, bool r3x3 = true, bool r5x5 = true)
        {
            List<PointRegion> list = new List<PointRegion>();
            string r3 = "";
            string r5 = "";

            if (punti == null) { punti = GetPointList(); }
            int count = punti.Count;
            for (int k = 0; k < count; k++)
            {
                Point p = punti[k];
                if (p.X - 2 >= 1 && p.Y - 2 >= 1 && p.X + 2 <= bmp.Width && p.Y + 2 <= bmp.Height)
                {
                    if (r5x5)
                    {
                        r5 = GetRegion5x5(p.X, p.Y);
                        if (r3x3)
                        {
                            r3 = GetRegion3x3From5x5(r5);
                        }
                    }
                    else
                    {
                        r3 = GetRegion3x3(p.X, p.Y);
                    }
                    list.Add(new PointRegion(p, r3, r5));
                }
            }
            return list;
        }
        # endregion

        // Metodi per la conversione del formato immagine Bit Per Pixel ---|

        # region Gray,Colore

        // Da RGB a Scala di Grigi
        public Bitmap ToGray()
        {
            // Works on a copy: ToBitmap commits this image first, then every pixel of the copy
            // gets its rounded equal-weight average in all channels, e.g. (200, 100, 30) gives
            // 110. Only 24bpp input is accepted; the exception for other formats goes to
            // Fault.Catch. This image keeps its colours.
            BmpUtil workBmp = null;
            try
            {
                using (Fault.ActionMessage())
                {
                    if (bmp.PixelFormat != PixelFormat.Format24bppRgb)
                    {
                        throw new Exception("Invalid PixelFormat");
                    }
                    workBmp = new BmpUtil(this.ToBitmap());
                    int rowBytes = workBmp._strideAbs;
                    int rowCount = workBmp.Height;
                    int lenav = workBmp.rgbValues.Length - 1;
                    for (int y = 0; y < rowCount; y++)
                    {
                        // Byte offsets per row are y × stride; within a row they step by three,
                        // from blue to green to red.
                        int wx = y * rowBytes;
                        for (int x = 0; x < rowBytes; x += 3)
                        {
                            int wB = x + wx;
                            int wG = x + 1 + wx;
                            int wR = x + 2 + wx;

                            // Stops at the end of the buffer.
                            if (wR >= lenav) { break; }

                            byte gray = (byte)CalcGray(workBmp.rgbValues[wR], workBmp.rgbValues[wG], workBmp.rgbValues[wB]);
                            workBmp.rgbValues[wB] = gray;
                            workBmp.rgbValues[wG] = gray;
                            workBmp.rgbValues[wR] = gray;
                        }
                    }
                    workBmp.SaveBits();
                }
            }
            catch (Exception exc)
            {
                Fault.Catch(exc);
            }
            return workBmp.ToBitmap();
        }

        // Converte RGB pi+ grigi in Bianco e nero
        public Bitmap ToBlackWhite()
        {
            // For 24bpp this instance is turned into 1bpp in place with a threshold derived from
            // the image, and a copy of the result is returned; for other formats a copy of the
            // current image is returned as it is. Callers such as GetPatternList reload the
            // returned copy, which holds the same pixels.
            BmpUtil workBmp = null;
            if (bmp.PixelFormat == PixelFormat.Format24bppRgb)
            {
                // The colour pixels are kept in a clone, since CreateNew below replaces this image
                // with a blank 1bpp one.
                workBmp = Clone();
                int rowBytes = workBmp._strideAbs;
                int rowCount = workBmp.Height;
                int lenav = workBmp.rgbValues.Length - 1;

                int[] counter = new int[25];
                int totcounter = 0;

                CreateNew(_width, _height, PixelFormat.Format1bppIndexed);

                this.Clear();
                for (int y = 0; y < rowCount; y++)
                {
                    int wx = y * rowBytes;
                    for (int x = 0; x < rowBytes; x += 3)
                    {
                        int wB = x + wx;
                        int wG = x + 1 + wx;
                        int wR = x + 2 + wx;

                        if (wR >= lenav) { break; }

                        byte R = workBmp.rgbValues[wR];
                        byte G = workBmp.rgbValues[wG];
                        byte B = workBmp.rgbValues[wB];

                        byte gray;
                        // First pass gives each pixel one gray level: near-black becomes 10;
                        // bright, strongly yellow, cyan or near-white colours become 255; neutral
                        // grays keep their level, or take the darkest channel when channels differ
                        // by at most 10; other colours use CalcGray. Example: (220, 220, 220) sums
                        // to 660 and becomes 255.
                        if (R < 10 && G < 10 && B < 10) { gray = 10; }
                        else
                        if (R + G + B >= 660) { gray = 255; }
                        else
                        if (R >= 210 && G >= 190 && B >= 0) { gray = 255; } // Giallo
                        else
                        if (R >= 0 && G >= 190 && B >= 210) { gray = 255; } // Celeste
                        else
                        if (R > 240 && G > 240 && B > 240) { gray = 255; } // Bianco
                        else
                        if (R >= 190 && G >= 190 && B <= 100) { gray = 255; } // Giallo Celeste
                        else
                        if (G >= 240 && R >= 240) { gray = 255; }
                        else
                        if (B >= 240 && R >= 240) { gray = 255; }
                        else
                        if (B >= 240 && G >= 240) { gray = 255; }
                        else
                        if (B == G && G == R) { gray = G; }
                        else
                        if (Math.Abs(B - G) <= 10 && Math.Abs(G - R) <= 10 && Math.Abs(B - R) <= 10) { gray = 255; if (B < gray) { gray = B; } if (G < gray) { gray = G; } if (R < gray) { gray = R; } }
                        else
                        {
                            gray = (byte)CalcGray(R, G, B);
                        }

                        workBmp.rgbValues[wR] = gray;
                        workBmp.rgbValues[wG] = gray;
                        workBmp.rgbValues[wB] = gray;
                        // Levels above 240 stay out of the histogram; the rest fall into bins of
                        // ten levels, 0..24.
                        if (gray > 240)
                        {
                            totcounter += 1;
                        }
                        else
                        {
                            counter[gray / 10]++;
                        }
                    }
                }

                // tot counts pixels at or below 240; pixelLight sums bins 13..18 (levels 130..189)
                // and totcounter is reused for bins 19..24 (levels 190..240).
                int tot = 0;
                int pixelLight = 0;
                totcounter = 0;
                for (int i = 0; i < counter.Length; i++)
                {
                    tot += counter[i];
                    if (i > 12 && i <= 18)
                    {
                        pixelLight += counter[i];
                    }
                    else if (i > 18 && i <= 24)
                    {
                        totcounter += counter[i];
                    }
                }
                double perc1 = (double)pixelLight * 1d / (double)tot * 1d;
                double perc2 = (double)totcounter * 1d / (double)tot * 1d;
                // The threshold rises with the share of light pixels: 140 plus 80 times that
                // share, then raised to a band value. Example: shares 0.2 and 0.1 give 164, which
                // the band 161..170 turns into 170. A value between bands, such as 150.5, is left
                // as it is and truncated to 150 by the byte cast.
                double cor = 140.0 + ((perc1 + perc2) * 80);
                if (cor >= 131 && cor <= 140) { cor = 140; }
                else if (cor >= 141 && cor <= 150) { cor = 150; }
                else if (cor >= 151 && cor <= 160) { cor = 160; }
                else if (cor >= 161 && cor <= 170) { cor = 170; }
                else if (cor >= 171 && cor <= 180) { cor = 180; }
                else if (cor >= 181) { cor = 200; }
                else if (cor >= 201) { cor = 210; }
                byte lightBackDet = (byte)cor;

                // Second pass: each pixel whose level, read from the green byte, is at or below
                // the threshold is set black in this image, at coordinates taken from the clone's
                // byte index.
                for (int y = 0; y < rowCount; y++)
                {
                    int wx = y * rowBytes;
                    for (int x = 0; x < rowBytes; x += 3)
                    {
                        int wB = x + wx;
                        int wG = x + 1 + wx;
                        int wR = x + 2 + wx;
                        if (wR >= lenav) { break; }
                        byte gray = workBmp.rgbValues[wG];
                        if (gray <= lightBackDet)
                        {
                            int px;
                            int py;
                            workBmp.GetXYfromBytePointer(wB, out px, out py);
                            this.SetPixel(px, py, true);
                        }
                    }
                }

                // Commits the black pixels before the clone is disposed and the copy returned.
                SaveBits();
            }
            if (workBmp != null) { workBmp.Dispose(); }
            return this.ToBitmap();
        }

        /// <summary>
        /// Averages R + G + B over the 24bpp pixels and divides by three for a mean level, then
        /// maps it to a value falling from 50 to 0 as the mean rises: 170..179 gives 50, a mean of
        /// 205 gives 35, 240..254 gives 0, and any mean below 170 or exactly 255 leaves 0. Reads
        /// rgbValues directly, so uncommitted edits count.
        /// </summary>
        public int CalcBackground()
        {
            int outR = 0;
            int rowBytes = _strideAbs;
            int rowCount = Height;
            int lenav = rgbValues.Length - 1;

            long sumColor = 0;
            int conta = 0;

            try
            {
                using (Fault.ActionThrow())
                {
                    if (bmp.PixelFormat != PixelFormat.Format24bppRgb)
                    {
                        throw new Exception("Invalid PixelFormat");
                    }

                    // ritorna 0 se ce background chiaro
                    for (int y = 0; y < rowCount; y++)
                    {
                        int wx = y * rowBytes;
                        for (int x = 0; x < rowBytes; x += 3)
                        {
                            int wB = x + wx;
                            int wG = x + 1 + wx;
                            int wR = x + 2 + wx;
                            if (wR >= lenav) { break; }

                            byte R = rgbValues[wR];
                            byte G = rgbValues[wG];
                            byte B = rgbValues[wB];

                            int somma = R + G + B;
                            sumColor += somma;
                            conta += 1;
                        }
                    }

                    // The sum is a long so that large images do not overflow before the division.
                    int color = (int)(sumColor / conta);

                    color = color / 3;
                    if (color >= 170 && color < 180) { outR = 50; }
                    if (color >= 180 && color < 190) { outR = 45; }
                    if (color >= 190 && color < 200) { outR = 40; }
                    if (color >= 200 && color < 210) { outR = 35; }
                    if (color >= 210 && color < 220) { outR = 30; }
                    if (color >= 220 && color < 230) { outR = 25; }
                    if (color >= 230 && color < 240) { outR = 15; }
                    if (color >= 240 && color < 255) { outR = 0; }
                }
            }
            catch (Exception exc)
            {
                Fault.Catch(exc);
            }
            return outR;
        }

        /// <summary>
        /// Returns a copy with blue and green set to zero; ToBitmap commits this image first, and
        /// the final ToBitmap commits the copy's edits.
        /// </summary>
        public Bitmap ToRed()
        {
            BmpUtil workBmp = null;
            try
            {
                using (Fault.ActionThrow())
                {
                    if (bmp.PixelFormat != PixelFormat.Format24bppRgb)
                    {
                        throw new Exception("Invalid PixelFormat");
                    }

                    workBmp = new BmpUtil(this.ToBitmap());
                    int rowBytes = workBmp._strideAbs;
                    int rowCount = workBmp.Height;
                    int lenav = workBmp.rgbValues.Length - 1;
                    for (int y = 0; y < rowCount; y++)
                    {
                        int wx = y * rowBytes;
                        for (int x = 0; x < rowBytes; x += 3)
                        {
                            int wB = x + wx;
                            int wG = x + 1 + wx;
                            int wR = x + 2 + wx;

                            if (wR >= lenav) { break; }
                            workBmp.rgbValues[wB] = 0x00;
                            workBmp.rgbValues[wG] = 0x00;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Fault.Catch(exc);
            }
            return workBmp.ToBitmap();
        }

        /// <summary>
        /// Returns a copy with green and red set to zero, committed by the final ToBitmap.
        /// </summary>
        public Bitmap ToBlue()
        {
            BmpUtil workBmp = null;
            try
            {
                using (Fault.ActionThrow())
                {
                    if (bmp.PixelFormat != PixelFormat.Format24bppRgb)
                    {
                        throw new Exception("Invalid PixelFormat");
                    }

                    workBmp = new BmpUtil(this.ToBitmap());
                    int rowBytes = workBmp._strideAbs;
                    int rowCount = workBmp.Height;
                    int lenav = workBmp.rgbValues.Length - 1;
                    for (int y = 0; y < rowCount; y++)
                    {
                        int wx = y * rowBytes;
                        for (int x = 0; x < rowBytes; x += 3)
                        {
                            int wG = x + 1 + wx;
                            int wR = x + 2 + wx;

                            if (wR >= lenav) { break; }
                            workBmp.rgbValues[wG] = 0x00;
                            workBmp.rgbValues[wR] = 0x00;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Fault.Catch(exc);
            }
            return workBmp.ToBitmap();
        }

        /// <summary>
        /// Returns a copy with blue and red set to zero, committed by the final ToBitmap.
        /// </summary>
        public Bitmap ToGreen()
        {
            BmpUtil workBmp = null;
            try
            {
                using (Fault.ActionThrow())
                {
                    if (bmp.PixelFormat != PixelFormat.Format24bppRgb)
                    {
                        throw new Exception("Invalid PixelFormat");
                    }

                    workBmp = new BmpUtil(this.ToBitmap());
                    int rowBytes = workBmp._strideAbs;
                    int rowCount = workBmp.Height;
                    int lenav = workBmp.rgbValues.Length - 1;
                    for (int y = 0; y < rowCount; y++)
                    {
                        int wx = y * rowBytes;
                        for (int x = 0; x < rowBytes; x += 3)
                        {
                            int wB = x + wx;
                            int wR = x + 2 + wx;

                            if (wR >= lenav) { break; }
                            workBmp.rgbValues[wB] = 0x00;
                            workBmp.rgbValues[wR] = 0x00;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Fault.Catch(exc);
            }
            return workBmp.ToBitmap();
        }

        // Converte da scala di grigi a RGB lasciando i bianchi e i neri come sono
        public Bitmap ToColorFromGray()
        {
            // Works on a copy; the red byte is taken as the gray level, and pure white and pure
            // black pixels are kept.
            BmpUtil workBmp = null;
            try
            {
                using (Fault.ActionThrow(SeverityLevel.Warning))
                {
                    if (bmp.PixelFormat != PixelFormat.Format24bppRgb)
                    {
                        throw new Exception("Invalid PixelFormat");
                    }

                    workBmp = new BmpUtil(this.ToBitmap());
                    // The table is filled once for all 256 levels before the pixel loop, so the
                    // random search in CalcRGBFromGray runs 256 times rather than once per pixel.
                    Dictionary<byte, Color> dic = new Dictionary<byte, Color>();
                    for (int x = 0; x <= 255; x++)
                    {
                        dic.Add((byte)x, CalcRGBFromGray((byte)x));
                    }

                    for (int y = 0; y < workBmp.Height; y++)
                    {
                        int wx = y * workBmp._strideAbs;
                        for (int x = 0; x < workBmp._strideAbs; x += 3)
                        {
                            int wB = x + wx;
                            int wG = x + 1 + wx;
                            int wR = x + 2 + wx;

                            if (wR >= workBmp.rgbValues.Length) { break; }

                            byte B = workBmp.rgbValues[wB];
                            byte G = workBmp.rgbValues[wG];
                            byte R = workBmp.rgbValues[wR];

                            if (R == 255 && G == 255 && B == 255) { continue; }
                            if (R == 0 && G == 0 && B == 0) { continue; }

                            byte gray = R;
                            Color col;
                            dic.TryGetValue(gray, out col);

                            workBmp.rgbValues[wB] = col.B;
                            workBmp.rgbValues[wG] = col.G;
                            workBmp.rgbValues[wR] = col.R;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Fault.Catch(exc);
            }

            workBmp.SaveBits();
            return workBmp.ToBitmap();
        }

        /// <summary>
        /// Searches at random for a non-neutral colour whose weighted gray (algorithm 2) rounds
        /// exactly to GRAY; levels up to 10 and from 245 up return the neutral colour. For GRAY up
        /// to 170 green must be the largest channel. A fresh Random per call makes the chosen
        /// colour differ between runs; without a match within maxloop draws, white is returned.
        /// </summary>
        private Color CalcRGBFromGray(byte GRAY)
        {
            Color result = Color.White;

            if (GRAY <= 10) { return Color.FromArgb(GRAY, GRAY, GRAY); }
            if (GRAY >= 245) { return Color.FromArgb(GRAY, GRAY, GRAY); }

            double maxR = 182.42700000000002;
            double maxG = 54.1875;
            double maxB = 18.3855;
            // Every GRAY reaching this line is above 10, so this branch is taken each time and
            // every channel is drawn from 0..254.
            if (GRAY > 1) { maxR = 255; maxG = 255; maxB = 255; }

            Random rnd = new Random();
            double recordMin = 0.001;
            bool record = false;
            int loop = 0;
            int maxloop = 49744125;
            while (record == false)
            {
                loop += 1;
                int r = rnd.Next((int)maxG);
                int g = rnd.Next((int)maxR);
                int b = rnd.Next((int)maxB);
                // Neutral triples are redrawn without testing.
                if (r == g && g == b) { continue; }
                bool ok = false;
                if (GRAY <= 170)
                {
                    if (g > r && g > b)
                    {
                        ok = true;
                    }
                }
                else
                {
                    ok = true;
                }

                if (ok)
                {
                    double gray = Math.Abs(GRAY - CalcGray(r, g, b, 2));
                    // recordMin is 0.001 and CalcGray returns whole numbers, so only an exact
                    // match ends the search.
                    if (gray < recordMin) { recordMin = gray; result = Color.FromArgb(r, g, b); record = true; }
                }

                if (loop > maxloop)
                {
                    break;
                }
            }

            return result;
        }
        /// <summary>
        /// Weighted sum of the channels rounded to a whole number, ties to even as Math.Round does
        /// by default. Case 4, the default, weights all three by 0.333; case 5 averages the four
        /// rounded results; any other ALGNUM returns 0.
        /// </summary>
        private double CalcGray(int r, int g, int b, int ALGNUM = 4)
        {
            double output = 0;

            switch (ALGNUM)
            {
                case 1:
                    output = r * 0.2125 + g * 0.7154 + b * 0.0721;
                    break;
                case 2: // medio
                    output = r * 0.299 + g * 0.587 + b * 0.114;
                    break;
                case 3:
                    output = r * 0.5 + g * 0.419 + b * 0.081;
                    break;
                case 4: // buono assolutamente
                    output = r * 0.333 + g * 0.333 + b * 0.333;
                    break;
                case 5:
                    output = CalcGray(r, g, b, 1);
                    output += CalcGray(r, g, b, 2);
                    output += CalcGray(r, g, b, 3);
                    output += CalcGray(r, g, b, 4);
                    output /= 4.0;
                    break;
            }
            return Math.Round(output, 0);
        }
        #endregion

        #region Dithering
        /// <summary>
        /// Turns this image into gray in place, then renders it as 1bpp in 3x3 cells centred at 2,
        /// 5, 8 and so on: the nine levels of a cell are summed and mapped to one of ten patterns,
        /// darker cells getting more black. Returns the new bitmap; this instance stays gray. 24bpp
        /// only.
        /// </summary>
        public Bitmap Dithering()
        {
            BmpUtil workBmp = null;
            try
            {
                using (Fault.ActionThrow())
                {
                    if (bmp.PixelFormat != PixelFormat.Format24bppRgb)
                    {
                        throw new Exception("Invalid PixelFormat");
                    }

                    int width = bmp.Width;
                    int height = bmp.Height;
                    // 2550 is 255 × 10; nine white pixels sum to 2295, so the index computed below
                    // never exceeds 9.
                    int max = 0xff * 10;
                    LoadFromBitmap(ToGray());

                    // A fresh 1bpp page, white after CreateNew, receives the cell patterns.
                    workBmp = new BmpUtil(width, height);

                    List<string> wordPatt = new List<string>();
                    wordPatt.Add("000000000");
                    wordPatt.Add("000010000");
                    wordPatt.Add("000011000");
                    wordPatt.Add("010011000");
                    wordPatt.Add("010011100");
                    wordPatt.Add("010111100");
                    wordPatt.Add("010111101");
                    wordPatt.Add("011111101");
                    wordPatt.Add("111111101");
                    wordPatt.Add("111111111");

                    // The loops stop before height - 1 and width - 1, so rows and columns that do
                    // not fill a whole cell stay white.
                    for (int y = 2; y < height - 1; y += 3)
                    {
                        for (int x = 2; x < width - 1; x += 3)
                        {
                            // On the gray image all three channels match, so the byte at each
                            // pointer (blue) stands for the pixel's level.
                            int z1 = GetBytePointer(x - 1, y - 1);
                            int z2 = GetBytePointer(x, y - 1);
                            int z3 = GetBytePointer(x + 1, y - 1);
                            int z4 = GetBytePointer(x - 1, y);
                            int z5 = GetBytePointer(x, y);
                            int z6 = GetBytePointer(x + 1, y);
                            int z7 = GetBytePointer(x - 1, y + 1);
                            int z8 = GetBytePointer(x, y + 1);
                            int z9 = GetBytePointer(x + 1, y + 1);

                            // Examples: all white gives 2295 / 2550 × 10 = 9, turned into pattern
                            // 0 with no black; all black gives 0, turned into pattern 9, all
                            // black; level 128 gives 1152 / 2550 × 10 = 4.5, truncated to 4,
                            // pattern 5 with five black pixels.
                            int index = (int)(((rgbValues[z1] + rgbValues[z2] + rgbValues[z3] + rgbValues[z4] + rgbValues[z5] + rgbValues[z6] + rgbValues[z7] + rgbValues[z8] + rgbValues[z9]) * 1.0 / max * 1.0 * 10.0));
                            index = 10 - index - 1;
                            workBmp.SetRegion3x3(x, y, wordPatt[index]);
                        }
                    }
                    workBmp.SaveBits();
                }
            }
            catch (Exception exc)
            {
                Fault.Catch(exc);
            }
            return workBmp.ToBitmap();
        }
        #endregion

        /// <summary>
        /// Rotates a 1bpp image by angleDec degrees about its centre onto a canvas large enough for
        /// the rotated corners, then reloads it. Each black point is moved forward and rounded up
        /// with Math.Ceiling; gaps this leaves are patched only by Filling's cross rule on the
        /// moved points. At angle 0 every point and the canvas size stay as they were.
        /// </summary>
        public void Rotation(double angleDec)
        {
            BmpUtil rot = new BmpUtil();
            Point pCenter = new Point(0, 0);
            List<Point> rotPointList = new List<Point>();
            List<Point> tmp = new List<Point>();

            double angleRad = CalcDeg2Rad(angleDec);
            double sinusAlfa = Math.Sin(angleRad);
            double cosiAlfa = Math.Cos(angleRad);

            pCenter.X = bmp.Width / 2;
            pCenter.Y = bmp.Height / 2;

            // Canvas size comes from the four rotated corners; offsetX and offsetY move the
            // smallest corner coordinate to 0.
            Point TA = new Point(0, 0);
            Point BA = new Point(0, bmp.Height);
            Point BB = new Point(bmp.Width, bmp.Height);
            Point TB = new Point(bmp.Width, 0);
            Point ptC1 = CalcPointRotation(TA, angleDec, pCenter);
            Point ptC2 = CalcPointRotation(BA, angleDec, pCenter);
            Point ptC3 = CalcPointRotation(BB, angleDec, pCenter);
            Point ptC4 = CalcPointRotation(TB, angleDec, pCenter);

            tmp.Add(ptC2);
            tmp.Add(ptC3);
            tmp.Add(ptC1);
            tmp.Add(ptC4);

            int xmin = int.MaxValue;
            int ymin = int.MaxValue;
            int xmax = int.MinValue;
            int ymax = int.MinValue;
            int tot = tmp.Count;
            for (int i = 0; i < tot; i++)
            {
                int x = tmp[i].X;
                int y = tmp[i].Y;
                if (x < xmin) { xmin = x; }
                if (x > xmax) { xmax = x; }
                if (y < ymin) { ymin = y; }
                if (y > ymax) { ymax = y; }
            }

            int offsetX = 0 - xmin;
            int offsetY = 0 - ymin;
            int newWidth = xmax - xmin;
            int newHeight = ymax - ymin;

            // CreateNew leaves rot as a white 1bpp canvas.
            rot.CreateNew(newWidth, newHeight);

            xmin = int.MaxValue;
            ymin = int.MaxValue;
            xmax = int.MinValue;
            ymax = int.MinValue;

            tmp = GetPointList();
            tot = tmp.Count;
            for (int i = 0; i < tot; i++)
            {
                int tx = tmp[i].X - pCenter.X;
                int ty = tmp[i].Y - pCenter.Y;
                // Same rotation as CalcPointRotation plus the canvas offset, rounded up instead of
                // truncated.
                int x = (int)(Math.Ceiling(((tx) * cosiAlfa) - (ty * sinusAlfa) + pCenter.X + offsetX));
                int y = (int)(Math.Ceiling(((tx) * sinusAlfa) + (ty * cosiAlfa) + pCenter.Y + offsetY));
                if (x < xmin) { xmin = x; }
                if (x > xmax) { xmax = x; }
                if (y < ymin) { ymin = y; }
                if (y > ymax) { ymax = y; }
                rotPointList.Add(new Point(x, y));
            }
            rot.DrawPoint(rotPointList, true);

            // Only the moved points are checked, with crossOnly set.
            rot.Filling(true, rotPointList);

            // The rotated canvas replaces this image, including its new size.
            LoadFromBitmap(rot.ToBitmap());
        }

        // angle expressed in degrees
        public double CalcSkewAngle()
        {
            // Angles are in tenths of a degree: normals from 70.0 to 110.0 in steps of one degree.
            // Lines of text near horizontal vote for normals near 90.
            int halfAngleStart = 7 * 100;
            int halfAngleEnd = 11 * 100;
            int angleStep = 10;

            // Offsetting r by rhoMax keeps the index non-negative. The array width of 2*rhoMax
            // covers r from -(W+H) to +(W+H).
            int rhoMax = bmp.Width + bmp.Height;
            int[,] hist = new int[halfAngleEnd + 1, rhoMax * 2];

            List<Point> lPoints = GetPointList();
            int totPoints = lPoints.Count;
            int localMax = 0;
            int positionOfMax = int.MinValue;
            int bmpHeight = bmp.Height;
            // At most about 25000 points vote: the step is the point count divided by 25000, at
            // least 1, and sampling starts at index 1.
            int skipPixel = totPoints / 25000;
            if (skipPixel < 1) { skipPixel = 1; }
            for (int p = 1; p < totPoints; p += skipPixel)
            {
                int xo = lPoints[p].X;
                // y is flipped so that it grows upward.
                int yo = bmpHeight - lPoints[p].Y;

                for (int angle = halfAngleStart; angle <= halfAngleEnd; angle += angleStep)
                {
                    double halfAngle = CalcDeg2Rad((double)angle / 10d);
                    // Hough vote: r = x cos θ + y sin θ, shifted by rhoMax to index the histogram.
                    int r = rhoMax + (int)Math.Round(xo * Math.Cos(halfAngle) + yo * Math.Sin(halfAngle));
                    hist[angle, r]++;

                    // Keeps the first angle to reach the highest count; later ties keep the
                    // earlier angle.
                    if (hist[angle, r] > localMax)
                    {
                        localMax = hist[angle, r];
                        positionOfMax = angle;
                    }
                }
            }

            // Turns the winning normal into a tilt: 93.0 degrees (930) gives (900 - 930) / 10 =
            // -3. With fewer than two points nothing votes and positionOfMax stays int.MinValue.
            return (900d - (double)positionOfMax) / 10d;
        }
        /// <summary>
        /// Rotates by the opposite of the measured tilt, only when it exceeds 0.2 degrees either
        /// way.
        /// </summary>
        public void DeSkew()
        {
            double angle = CalcSkewAngle();
            if (Math.Abs(angle) > 0.2)
            {
                Rotation(angle * -1);
            }
        }

        /// <summary>
        /// Cleaning order: border, isolated specks, then pattern-based noise and line removal, then
        /// gap filling. BorderFill and SpikeClear commit with SaveBits, which matters because
        /// GetPatternList traces a copy of bmp and would not see uncommitted edits.
        /// </summary>
        public void DoOCRcleaner()
        {
            if (bmp.PixelFormat != PixelFormat.Format1bppIndexed) { LoadFromBitmap(ToBlackWhite()); }

            BorderFill();
            SpikeClear();

            // The pattern list is built on the image after border and speck removal and passed to
            // NoiseClear, which then does not trace the image again.
            List<Pattern> pList = GetPatternList();
            NoiseClear(pList);
            Filling();
            pList.Clear();
        }

        #region DaVedere
        /// <summary>
        /// Maps each source pixel forward onto the scaled grid; the canvas is floor(size × factor)
        /// + 1. Enlarging paints the truncated position plus the pixel right of and below it where
        /// the scaled coordinate has a fraction: factor 1.5 sends (3, 3) to 4.5 and paints (4,4),
        /// (5,4), (4,5) and (5,5). Shrinking paints one pixel, moved right or down by a fraction:
        /// factor 0.5 sends (3, 4) to (1.5, 2) and paints (2, 2).
        /// </summary>
        public void Scale(double scaleFactor)
        {
            int outWidht = (int)((_width * scaleFactor) + 1);
            int outHeight = (int)((_height * scaleFactor) + 1);
            BmpUtil outBmp = new BmpUtil(outWidht, outHeight, bmp.PixelFormat);

            // 1bpp moves only black points onto the white canvas; 24bpp copies every pixel's
            // colour.
            if (bmp.PixelFormat == PixelFormat.Format1bppIndexed)
            {
                outBmp.Clear();
                List<Point> pList = GetPointList();
                int tot = pList.Count;
                for (int i = 0; i < tot; i++)
                {
                    Point p = pList[i];
                    double px = p.X * scaleFactor;
                    double py = p.Y * scaleFactor;
                    int ipx = (int)px;
                    int ipy = (int)py;
                    double ppx = px - ipx;
                    double ppy = py - ipy;

                    if (scaleFactor > 1)
                    {
                        outBmp.SetPixel(ipx, ipy, true);
                        if (ppx > 0) { outBmp.SetPixel(ipx + 1, ipy, true); }
                        if (ppy > 0) { outBmp.SetPixel(ipx, ipy + 1, true); }
                        if (ppx > 0 && ppy > 0) { outBmp.SetPixel(ipx + 1, ipy + 1, true); }
                    }
                    else
                    {
                        if (ppx > 0 && ppy > 0)
                        {
                            outBmp.SetPixel(ipx + 1, ipy + 1, true);
                        }
                        else if (ppx > 0)
                        {
                            outBmp.SetPixel(ipx + 1, ipy, true);
                        }
                        else if (ppy > 0)
                        {
                            outBmp.SetPixel(ipx, ipy + 1, true);
                        }
                    }
                }
            }
            else
            {
                for (int iy = 1; iy <= _height; iy++)
                {
                    for (int ix = 1; ix <= _width; ix++)
                    {
                        double px = ix * scaleFactor;
                        double py = iy * scaleFactor;
                        int ipx = (int)px;
                        int ipy = (int)py;
                        double ppx = px - ipx;
                        double ppy = py - ipy;
                        Color col = GetPixelColor(ix, iy);

                        if (scaleFactor > 1)
                        {
                            outBmp.SetPixelColor(ipx, ipy, col);
                            if (ppx > 0) { outBmp.SetPixelColor(ipx + 1, ipy, col); }
                            if (ppy > 0) { outBmp.SetPixelColor(ipx, ipy + 1, col); }
                            if (ppx > 0 && ppy > 0) { outBmp.SetPixelColor(ipx + 1, ipy + 1, col); }
                        }
                        else
                        {
                            if (ppx > 0 && ppy > 0)
                            {
                                outBmp.SetPixelColor(ipx + 1, ipy + 1, col);
                            }
                            else if (ppx > 0)
                            {
                                outBmp.SetPixelColor(ipx + 1, ipy, col);
                            }
                            else if (ppy > 0)
                            {
                                outBmp.SetPixelColor(ipx, ipy + 1, col);
                            }
                        }
                    }
                }
            }
            // The scaled image replaces this one; Width and Height come from the reloaded bitmap.
            LoadFromBitmap(outBmp.ToBitmap());
        }

        /// <summary>
        /// Replaces this image with a 24bpp rendering of the patterns on a background filled with
        /// the NERO byte. A missing list is computed first, from the current image, before it is
        /// replaced. FONT is red, LINEAORIZ blue, LINEAVERT green, RUMORE gray and SCONOSCIUTO
        /// violet; a pattern of another kind keeps the previous colour.
        /// </summary>
        public void DrawPatternColor(List<Pattern> patList = null, bool drawPoint = true, bool drawArea = false)
        {
            if (patList == null) { patList = GetPatternList(); }
            CreateNew(bmp.Width, bmp.Height, PixelFormat.Format24bppRgb);
            SetBackColor(NERO);

            Color col = Color.Black;
            foreach (Pattern pat in patList)
            {
                if (pat.Kind == Pattern.KindType.FONT) { col = Color.Red; }
                else if (pat.Kind == Pattern.KindType.LINEAORIZ) { col = Color.Blue; }
                else if (pat.Kind == Pattern.KindType.LINEAVERT) { col = Color.Green; }
                else if (pat.Kind == Pattern.KindType.RUMORE) { col = Color.Gray; }
                else if (pat.Kind == Pattern.KindType.SCONOSCIUTO) { col = Color.Violet; }

                // With drawPoint false every point is gray and only the outlines, when drawArea is
                // set, carry the kind colour.
                if (drawPoint)
                {
                    foreach (Point p in pat.PointList)
                    {
                        SetPixelColor(p.X, p.Y, col);
                    }
                }
                else
                {
                    foreach (Point p in pat.PointList)
                    {
                        SetPixelColor(p.X, p.Y, Color.Gray);
                    }
                }

                if (drawArea)
                {
                    DrawRect(pat.Rect, col);
                }
            }
            // Commits the rendering.
            SaveBits();
        }

        /// <summary>
        /// Paints four bands, each thickness + 1 pixels wide, using Right and Bottom (X + Width, Y
        /// + Height) as inclusive limits: Rectangle(10, 10, 5, 5) with thickness 1 covers rows
        /// 10..11 and 14..15 and columns 10..11 and 14..15. 24bpp only; off-image pixels are
        /// skipped and nothing is committed.
        /// </summary>
        public void DrawRect(Rectangle rect, Color col, int thickness = 1)
        {
            try
            {
                using (Fault.ActionThrow())
                {
                    if (bmp.PixelFormat != PixelFormat.Format24bppRgb)
                    {
                        throw new Exception("Invalid PixelFormat");
                    }

                    for (int x = rect.Left; x <= rect.Right; x++)
                    {
                        for (int y = rect.Top; y <= rect.Top + thickness; y++)
                        {
                            SetPixelColor(x, y, col);
                        }
                    }
                    for (int x = rect.Left; x <= rect.Right; x++)
                    {
                        for (int y = rect.Bottom - thickness; y <= rect.Bottom; y++)
                        {
                            SetPixelColor(x, y, col);
                        }
                    }

                    for (int y = rect.Top; y <= rect.Bottom; y++)
                    {
                        for (int x = rect.Left; x <= rect.Left + thickness; x++)
                        {
                            SetPixelColor(x, y, col);
                        }
                    }
                    for (int y = rect.Top; y <= rect.Bottom; y++)
                    {
                        for (int x = rect.Right - thickness; x <= rect.Right; x++)
                        {
                            SetPixelColor(x, y, col);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Fault.Catch(exc);
            }
        }
        #endregion

    }
}
