// STAND-IN: a small replacement for System.util.RectangleJ of iTextSharp 5.x, which no registry
// serves. Only the members that src/DigiDoc (PdfTextWord) uses: the constructor, X, Y, Width,
// Height and Add.
using System;

namespace System.util
{
    /// <summary>
    /// A rectangle as PdfTextWord holds it: X is the left edge, Y the top edge, and the box extends
    /// Width to the right and Height downward, with Y growing upward as in PDF page space.
    /// </summary>
    internal class RectangleJ
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        public RectangleJ(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Grows this rectangle to the smallest one that also covers rect.
        /// </summary>
        public void Add(RectangleJ rect)
        {
            float left = Math.Min(X, rect.X);
            float right = Math.Max(X + Width, rect.X + rect.Width);
            float top = Math.Max(Y, rect.Y);
            float bottom = Math.Min(Y - Height, rect.Y - rect.Height);
            X = left;
            Y = top;
            Width = right - left;
            Height = top - bottom;
        }
    }
}
