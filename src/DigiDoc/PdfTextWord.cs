/*
 * Holds one extracted word: its text, font, its box in PDF coordinates where y grows upward, its
 * place in rows, columns and zones, and links to neighbouring words and labels. The edge, size and
 * centre properties are computed from Rect each time they are read. CenterPoint, LeftPoint and
 * RightPoint are stored values that only SetRect refreshes. The proximity and distance methods
 * compare this word's geometry with another word's, and IsLabel and IsColumn classify the word
 * from Type and LabelRifCounter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.util;

namespace ValroVex.DigiDoc
{
    class PdfTextWord
    {
        public string Text;            // Testo della parola esempio.
        public string Match;
        public PdfTextType Type = PdfTextType.Unknow;           // Tipo 
        public PdfTextAlign Align = PdfTextAlign.Horizontal;    // Allineamento 
        public PdfTextZone Zone = PdfTextZone.Unknow;      // Zona documento
        public int PageNumber;         // Numero pagina alla quale appartiene la parola. [1,2,3..]
        public float PageHeight;       // Altezza del foglio, es. 800.
        public float PageWidth;        // Larghezza del foglio, es. 600.

        /// <summary>
        /// Rect.Y is the top edge and Rect.Height extends downward from it, so Bottom is Y minus
        /// Height. The -1 values stand until SetRect is called.
        /// </summary>
        public RectangleJ Rect = new RectangleJ(-1, -1, -1, -1);     // Rettangolo della parola (X Y Width Height) (left, top, with, height)
        /// <summary>
        /// These three points are copies taken when SetRect runs; changing Rect directly leaves
        /// them out of date.
        /// </summary>
        public PointF CenterPoint = new PointF(0, 0);  // Punto centrale del rettangolo della parola (X, Y)
        public PointF LeftPoint = new PointF(0, 0);    // Punto sulla sinistra della parola (X, Y)
        public PointF RightPoint = new PointF(0, 0);   // Punto sulla destra della parola (X, Y)
        public string FontName = "";         // Nome del font.
        public float CharacterSpacing;  // Spazio tra un carattere e l'altro.
        public float FontSize;          // Dimensione del font

        public int RowNumber;          // Numero di riga relativo a tutta la pagina (da 0 a ..).
        public int ColNumber;          // Numero di colonna (da 0 a ..).
        public int WordNumber;         // Numero della parola per tutta la pagina (da 0 a ..).
        public int ChunkNumber;        // Numero del gruppo di parole (come frasi) (da 0 a ..).

        public PdfTextRow RowParent;        // riga di appartenenza della parola
        public List<PdfTextWord> WordsColumn = new List<PdfTextWord>();       // parole appartenenti alla stessa colonna

        public PdfTextWord WordToTop;       // parola piu vicina in alto
        public PdfTextWord WordToLeft;      // parola piu vicina a sinistra
        public PdfTextWord WordToBottom;    // parola piu vicina in basso
        public PdfTextWord WordToRight;     // parola piu vicina a destra
        public PdfTextWord WordLabel;       // etichetta di riferimento

        /// <summary>
        /// With Zone left at Unknow, every one of these zone groupings is false.
        /// </summary>
        public bool ZoneTop { get { return Zone == PdfTextZone.TopSx || Zone == PdfTextZone.TopDx; } }
        public bool ZoneMiddle { get { return Zone == PdfTextZone.MiddleSx || Zone == PdfTextZone.MiddleDx; } }
        public bool ZoneBottom { get { return Zone == PdfTextZone.BottomSx || Zone == PdfTextZone.BottomDx; } }
        public bool ZoneHalfSx { get { return Zone == PdfTextZone.TopSx || Zone == PdfTextZone.MiddleSx || Zone == PdfTextZone.BottomSx; } }
        public bool ZoneHalfDx { get { return Zone == PdfTextZone.TopDx || Zone == PdfTextZone.MiddleDx || Zone == PdfTextZone.BottomDx; } }
        /// <summary>
        /// This compares against half the page height with y growing upward. For example, with
        /// PageHeight 800, a Top of 500 is in the top half. A Top of exactly 400 is in neither
        /// half.
        /// </summary>
        public bool ZoneHalfTop { get { return Top > (PageHeight / 2); } }
        public bool ZoneHalfBottom { get { return Top < (PageHeight / 2); } }

        /// <summary>
        /// Abs keeps the size positive even if the edges are reversed. After SetRect(10, 60, 50,
        /// 20), Width is 41 and Height is 41 because of the +1 that SetRect adds.
        /// </summary>
        public float Width { get { return Math.Abs(Right - Left); } }
        public float Height { get { return Math.Abs(Top - Bottom); } }
        /// <summary>
        /// The centre is measured from Left and from Bottom. With Left 10 and Width 41, CenterX is
        /// 30.5.
        /// </summary>
        public float CenterX { get { return Left + (Width / 2F); } }
        public float CenterY { get { return Bottom + (Height / 2F); } }
        public float Top { get { return Rect.Y; } }
        public float Y1 { get { return Rect.Y; } }
        public float Left { get { return Rect.X; } }
        public float X1 { get { return Rect.X; } }
        public float Bottom { get { return Rect.Y - Rect.Height; } }
        public float Y2 { get { return Rect.Y - Rect.Height; } }
        public float Right { get { return Rect.X + Rect.Width; } }
        public float X2 { get { return Rect.X + Rect.Width; } }

        public bool IsSameFontOf(PdfTextWord otherWord)
        {
            // Both the font name and the font size must match exactly. The size is compared as a
            // float with ==.
            return (FontName == otherWord.FontName) && (FontSize == otherWord.FontSize);
        }
        public bool IsSameChunkOf(PdfTextWord otherWord)
        {
            // The row is checked along with the chunk, so equal chunk numbers on different rows do
            // not count as the same chunk.
            return (ChunkNumber == otherWord.ChunkNumber) && (RowNumber == otherWord.RowNumber);
        }
        /// <summary>
        /// Returns true only for two words on the same page and row whose horizontal gap is within
        /// a threshold. Words on different rows are never near, whatever their distance.
        /// </summary>
        public bool IsNearOf(PdfTextWord otherWord)
        {
            bool bRet = false;
            float iDistance = float.MaxValue;

            if (otherWord.PageNumber == PageNumber && otherWord.RowNumber == RowNumber)
            {
                // The threshold is five times this word's CharacterSpacing. It is replaced by 33
                // when both words are in the lower half of the page. For example, with spacing 2
                // the threshold is 10, so a gap of 20 counts as near only in the lower half.
                float distanceThreshold = CharacterSpacing * 5;
                if (ZoneHalfBottom && otherWord.ZoneHalfBottom)
                {
                    distanceThreshold = 33;
                }
                // If the other word starts to the right, the gap is measured from its left edge to
                // this word's right edge. Otherwise the gap is from the other word's right edge to
                // this word's left edge. Overlapping boxes give a negative gap, which counts as
                // near.
                if (Right < otherWord.Left)
                {
                    iDistance = otherWord.Left - Right;
                }
                else
                {
                    iDistance = Left - otherWord.Right;
                }
                if (iDistance <= distanceThreshold)
                {
                    bRet = true;
                }
            }
            return bRet;
        }

        /// <summary>
        /// A word is a label either because it was referenced as one at least once or because its
        /// Type is one of the listed label types.
        /// </summary>
        public bool IsLabel {get { return LabelRifCounter > 0 || Type == PdfTextType.Label_CF ||
            Type == PdfTextType.Label_DocNum || Type == PdfTextType.Label_Date ||Type == PdfTextType.Label_PI ||
            Type == PdfTextType.Label_SpeseBolli || Type == PdfTextType.Label_SpeseImballo || Type == PdfTextType.Label_SpeseTrasporto || Type == PdfTextType.Label_SpeseIncasso ||
            Type == PdfTextType.Label_SpeseVarie || Type == PdfTextType.Label_TotDoc || Type == PdfTextType.Label_TotImponibile || Type == PdfTextType.Label_Abbuono ||
            Type == PdfTextType.Label_Acconto || Type == PdfTextType.Label_Omaggi || Type == PdfTextType.Label_TotPagare;
        }}
        /// <summary>
        /// A word referenced as a label two or more times is treated as a column heading.
        /// </summary>
        public bool IsColumn { get { return LabelRifCounter >= 2; } }

        public int LabelRifCounter;   
        public bool IsValue;
        public bool IsFlagged;
        public bool IsDocType;

        /// <summary>
        /// Euclidean distance between the two top-left corners.
        /// </summary>
        public float DistanceTopLeftOf(PdfTextWord otherWord)
        {
            double catA = (otherWord.Top - Top); catA = Math.Pow(catA, 2);
            double catB = otherWord.Left - Left; catB = Math.Pow(catB, 2);
            float ipotenusa = (float)Math.Sqrt(catA + catB);
            return ipotenusa;
        }
        /// <summary>
        /// Each of these distances pairs one chosen horizontal edge or centre with the vertical
        /// centres of the two words. For example, LeftToRight measures from this word's left edge
        /// to the other word's right edge.
        /// </summary>
        public float DistanceLeftToLeft(PdfTextWord otherWord)
        {
            double catA = (Left - otherWord.Left); catA = Math.Pow(catA, 2);
            double catB = (CenterY - otherWord.CenterY); catB = Math.Pow(catB, 2);
            float ipotenusa = (float)Math.Sqrt(catA + catB);
            return ipotenusa;
        }
        public float DistanceCenterToCenter(PdfTextWord otherWord)
        {
            double catA = (CenterX - otherWord.CenterX); catA = Math.Pow(catA, 2);
            double catB = (CenterY - otherWord.CenterY); catB = Math.Pow(catB, 2);
            float ipotenusa = (float)Math.Sqrt(catA + catB);
            return ipotenusa;
        }
        public float DistanceRightToRight(PdfTextWord otherWord)
        {
            double catA = (Right - otherWord.Right); catA = Math.Pow(catA, 2);
            double catB = (CenterY - otherWord.CenterY); catB = Math.Pow(catB, 2);
            float ipotenusa = (float)Math.Sqrt(catA + catB);
            return ipotenusa;
        }
        public float DistanceLeftToRight(PdfTextWord otherWord)
        {
            double catA = (Left - otherWord.Right); catA = Math.Pow(catA, 2);
            double catB = (CenterY - otherWord.CenterY); catB = Math.Pow(catB, 2);
            float ipotenusa = (float)Math.Sqrt(catA + catB);
            return ipotenusa;
        }
        public float DistanceRightToLeft(PdfTextWord otherWord)
        {
            double catA = (Right - otherWord.Left); catA = Math.Pow(catA, 2);
            double catB = (CenterY - otherWord.CenterY); catB = Math.Pow(catB, 2);
            float ipotenusa = (float)Math.Sqrt(catA + catB);
            return ipotenusa;
        }
        
        /// <summary>
        /// The arguments are edges, not a width and height. One is added to each size, so a box
        /// from 10 to 50 gets Width 41 and Right 51. The stored points are then recomputed from the
        /// new Rect. RightPoint keeps the right argument, which is one less than Right.
        /// </summary>
        public void SetRect(float left, float top, float right, float bottom)
        {
            Rect.Y = top;
            Rect.Height = Math.Abs(top - bottom) + 1;
            Rect.X = left;
            Rect.Width = Math.Abs(right - left) + 1;

            CenterPoint.X = CenterX;
            CenterPoint.Y = CenterY;
            LeftPoint.X = left;
            LeftPoint.Y = CenterY;
            RightPoint.X = right;
            RightPoint.Y = CenterY;
        }
        /// <summary>
        /// Returns the raw Text, which is what PdfTextRow joins with spaces.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
