/*
 * A scrollable picture viewer that draws one Image scaled by a zoom factor, with the vertical
 * scale also multiplied by the image's horizontal-to-vertical resolution ratio. The zoom setters
 * and Zoom go through SetZoom, which stores the factor and mode, and UpdateFactor turns them into
 * AutoScrollMinSize so the scrollbars match the scaled image. OnPaint then builds a matrix from
 * the factor and AutoScrollPosition. A left-button drag pans by moving AutoScrollPosition, and the
 * wheel zooms in or out. Select keeps rectangles in image pixel coordinates, which are painted
 * translucent over the image.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ValroVex.Forms
{
    [ToolboxBitmap(typeof(PictureBox))]
    [Obsolete("Non è ancora completo")]
    internal class PictureControl : ScrollableControl
    {
        public static readonly float ActualSizeFactor = 1.0f;

        private Image m_image;
        private Point m_mouse;
        private Point m_scroll;
        private BorderStyle m_borderStyle = BorderStyle.FixedSingle;
        private InterpolationMode m_im = InterpolationMode.High;
        /// <summary>
        /// Multiplier on the vertical scale only; it is 1 without an image.
        /// </summary>
        private float m_imageRatio = 1.0f;
        private float m_zoomFactor = ActualSizeFactor;
        /// <summary>
        /// Mode of the last zoom request; Fit and SidesFit make OnPaint recompute m_zoomFactor from
        /// the client size on every paint.
        /// </summary>
        private PictureZoom m_zoom;
        private float m_zoomIOFactor = 0.2f;
        private Color m_selectionColor = Color.Yellow;
        private int m_selectionAlpha = 100;
        private readonly System.Collections.Generic.List<Rectangle> m_selections = new System.Collections.Generic.List<Rectangle>();

        /// <exclude />
        public PictureControl()
        {
            // UserPaint, AllPaintingInWmPaint and DoubleBuffer let OnPaint draw everything in one
            // buffered pass. ResizeRedraw repaints on resize, which the Fit modes need because
            // they are computed in OnPaint.
            this.SetStyle(ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.DoubleBuffer, true);

            base.AutoScroll = true;
            this.BackColor = Color.DimGray;
            // Set through base because the Cursor and AutoScroll overrides below ignore
            // assignments.
            base.Cursor = Cursors.SizeAll;
        }

        #region Private

        /// <exclude />
        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                if (m_borderStyle == BorderStyle.FixedSingle)
                {
                    cp.Style |= 0x800000; // WS_BORDER
                }
                else if (m_borderStyle == BorderStyle.Fixed3D)
                {
                    cp.ExStyle |= 0x20000; // WS_EX_CLIENTEDGE
                }
                return cp;
            }
        }

        private bool HasImage
        {
            get
            {
                try
                {
                    // Any exception while reading Height, for instance from an image that can no
                    // longer be read, counts as no image.
                    return m_image != null && m_image.Height >= 0;
                }
                catch
                {
                    return false;
                }
            }
        }

        private void UpdateFactor()
        {
            // Scrollable area is the scaled image size rounded up, e.g. an 801 px wide image at
            // factor 0.5 gives 401. Without an image it falls back to the client size.
            base.AutoScrollMinSize = HasImage ?
                new Size(
                    (int)Math.Ceiling(m_image.Width * m_zoomFactor),
                    (int)Math.Ceiling(m_image.Height * (m_zoomFactor * m_imageRatio)))
                :
                this.ClientSize;
        }

        #endregion

        [Category("Appearance")]
        [Description("Stile del bordo")]
        [DefaultValue(BorderStyle.FixedSingle)]
        public BorderStyle BorderStyle
        {
            get { return m_borderStyle; }
            set
            {
                if (value == m_borderStyle) return;
                m_borderStyle = value;
                // Recreating the handle makes Windows read CreateParams again, so the new border
                // style takes effect.
                this.RecreateHandle();
                this.Invalidate();
            }
        }

        [Category("Appearance")]
        [Description("Tipo di interpolazione")]
        [DefaultValue(InterpolationMode.High)]
        public InterpolationMode InterpolationMode
        {
            get { return m_im; }
            set
            {
                if (value == m_im) return;
                m_im = value;
                this.Invalidate();
            }
        }

        [Category("Appearance")]
        [Localizable(true)]
        [Bindable(true)]
        [Description("Immagine da usare")]
        public Image Image
        {
            get { return m_image; }
            set
            {
                if (value == m_image) return;
                m_image = value;
                // A 200×100 dpi image gives ratio 2, so its rows are drawn twice as tall relative
                // to its columns.
                m_imageRatio = (HasImage) ? m_image.HorizontalResolution / m_image.VerticalResolution : 1f;
                UpdateFactor();
                this.Invalidate();
            }
        }

        /// <exclude />
        [SuppressMessage("Design", "CA1062:Convalida argomenti di metodi pubblici")]
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_mouse = Control.MousePosition;
                // AutoScrollPosition reads back negative offsets but is set with positive ones, so
                // the sign is flipped here to keep m_scroll in settable form.
                m_scroll = new Point(-this.AutoScrollPosition.X, -this.AutoScrollPosition.Y);
            }
            base.OnMouseDown(e);
        }

        /// <exclude />
        [SuppressMessage("Design", "CA1062:Convalida argomenti di metodi pubblici")]
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Screen coordinates are used so the reference point does not shift while the
                // content scrolls under the cursor.
                Point mouse = Control.MousePosition;
                var d = new Size(Point.Subtract(mouse, new Size(m_mouse)));
                // Moving the mouse 10 px right gives d = (10, 0), and the scroll offset drops by
                // 10, so the image follows the cursor.
                this.AutoScrollPosition = m_scroll = Point.Subtract(m_scroll, d);
                m_mouse = mouse;
            }
            base.OnMouseMove(e);
        }

        #region Zoom

        private bool SetZoom(float factor, PictureZoom zoom = PictureZoom.Custom)
        {
            // The factor passes through Any.InRange with 0.02 and 10 before the comparison.
            // SetZoom returns false and skips the repaint when neither the factor nor the mode
            // changes.
            factor = Any.InRange(factor, 0.02f, 10f);
            if (factor == m_zoomFactor && zoom == m_zoom)
                return false;

            m_zoomFactor = factor;
            m_zoom = zoom;
            UpdateFactor();
            this.Invalidate();
            return true;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float ZoomFactor
        {
            get { return m_zoomFactor; }
            set
            {
                this.SetZoom(value);
            }
        }

        [Category("Behavior")]
        [Description("Fattore di zoom in/out (0.05-0.5)")]
        [DefaultValue(0.2f)]
        public float ZoomInOutFactor
        {
            get { return m_zoomIOFactor; }
            set
            {
                // Passed through Any.InRange with 0.05 and 0.5; In multiplies and Out divides by 1
                // plus this value.
                m_zoomIOFactor = Any.InRange(value, 0.05f, 0.5f);
            }
        }

        /// <summary>
        /// Ridimensiona l'immagine in base al fattore passato
        /// </summary>
        /// <param name="zoom">Fattore da utilizzare</param>
        public void Zoom(PictureZoom zoom, Point center = default)
        {
            float factor = m_zoomFactor;
            switch (zoom)
            {
                case PictureZoom.ActualSize:
                    factor = ActualSizeFactor;
                    break;
                // Sets the factor so one image inch covers one screen inch, e.g. 96 dpi screen
                // over a 300 dpi image gives 0.32.
                case PictureZoom.ActualDPI:
                    // Without an image the current factor is kept.
                    if (HasImage)
                        using (var g = this.CreateGraphics())
                            factor = g.DpiX / m_image.HorizontalResolution;
                    break;
                case PictureZoom.In:
                    // Multiplying here and dividing in Out makes an In followed by an Out return
                    // to the same factor unless a bound was hit, e.g. 1.0 → 1.2 → 1.0 with the
                    // default 0.2.
                    factor *= 1f + m_zoomIOFactor;
                    break;
                case PictureZoom.Out:
                    factor /= 1f + m_zoomIOFactor;
                    break;
            }
            this.SetZoom(factor, zoom);
        }

        /// <exclude />
        [SuppressMessage("Design", "CA1062:Convalida argomenti di metodi pubblici")]
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // A negative wheel delta zooms out and a positive one zooms in.
            this.Zoom(e.Delta < 0 ? PictureZoom.Out : PictureZoom.In, e.Location);
        }

        #endregion

        #region Marker

        [Category("Appearance")]
        [Description("Colore delle aree selezionate")]
        [DefaultValue(typeof(Color), nameof(Color.Yellow))]
        public Color SelectionColor
        {
            get { return m_selectionColor; }
            set
            {
                if (value == m_selectionColor) return;
                m_selectionColor = value;
                this.Invalidate();
            }
        }

        [Category("Appearance")]
        [Description("Trasparenza delle aree selezionate")]
        [DefaultValue(100)]
        public int SelectionAlpha
        {
            get { return m_selectionAlpha; }
            set
            {
                // The value passes through Any.InRange with 20 and 200 before the change check.
                value = Any.InRange(value, 20, 200);
                if (value == m_selectionAlpha) return;
                m_selectionAlpha = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Seleziona un area
        /// </summary>
        public void Select(Rectangle selection, bool add = false)
        {
            // Without add, earlier selections are dropped. An empty rectangle is never stored, so
            // Select(Rectangle.Empty) clears all selections.
            if (!add)
                m_selections.Clear();
            if (!selection.IsEmpty)
                m_selections.Add(selection);

            this.Invalidate();
        }

        #endregion

        /// <exclude />
        [SuppressMessage("Design", "CA1062:Convalida argomenti di metodi pubblici")]
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!HasImage)
            {
                return;
            }

            int width = m_image.Width, height = m_image.Height;
            switch (m_zoom)
            {
                // The smaller of the two fits keeps the whole image visible, e.g. a 400×300 client
                // with an 800×400 image at ratio 1 gives 0.5 and 0.75, so 0.5.
                case PictureZoom.Fit:
                    {
                        float widthFactor = (float)this.ClientSize.Width / width;
                        float heightFactor = (float)this.ClientSize.Height / (height * m_imageRatio);
                        m_zoomFactor = widthFactor < heightFactor ? widthFactor : heightFactor;
                        UpdateFactor();
                        break;
                    }
                case PictureZoom.SidesFit:
                    // Fits the width only, so the height may scroll.
                    m_zoomFactor = (float)this.ClientSize.Width / width;
                    UpdateFactor();
                    break;
                default:
                    break;
            }

            // X is scaled by the zoom factor and Y by the zoom factor times the resolution ratio,
            // matching the sizes UpdateFactor gave the scroll area.
            Matrix transform = new Matrix(m_zoomFactor, 0, 0, m_zoomFactor * m_imageRatio, 0, 0);
            Point pan = this.AutoScrollPosition;
            // Translate prepends by default, so the offset is applied in image units before
            // scaling and is therefore divided by the scale. For example, pan -100 at zoom 2
            // becomes -50 image pixels, which is -100 on screen.
            transform.Translate(pan.X / m_zoomFactor, pan.Y / (m_zoomFactor * m_imageRatio));
            e.Graphics.Transform = transform;
            e.Graphics.InterpolationMode = this.InterpolationMode;

            var rect = new Rectangle(0, 0, m_image.Width, height);
            // Source and destination are the same pixel rectangle, so all scaling comes from the
            // transform.
            e.Graphics.DrawImage(m_image, rect, rect, GraphicsUnit.Pixel);

            if (m_selections.Count < 1)
                return;

            e.Graphics.CompositingMode = CompositingMode.SourceOver;
            // The transform is still set, so selections are given in image pixels and move and
            // scale with the image.
            using (var brush = new SolidBrush(Color.FromArgb(this.SelectionAlpha, SelectionColor)))
            {
                foreach (var sel in m_selections)
                {
                    e.Graphics.FillRectangle(brush, sel);
                }
            }
        }

        #region Hide inherited properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Cursor Cursor { get { return base.Cursor; } set { } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool AutoScroll { get { return base.AutoScroll; } set { } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Size AutoScrollMinSize { get { return base.AutoScrollMinSize; } set { } }

        #endregion
    }
}
