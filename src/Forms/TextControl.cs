/*
 * Wraps a borderless TextBox, inset 4 pixels, in a themed control that paints its own border. The
 * background, text and border colors follow the theme and whether the text box has focus. A
 * Required field gets a two-pixel bar along its left edge.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ValroVex.Forms
{
    [ToolboxBitmap(typeof(TextBox))]
    internal class TextControl : ThemedControl
    {
        private readonly TextBox m_txt = new TextBox();
        private Color m_border = Color.Black;
        private bool m_focused;
        private bool m_required;

        public TextControl()
        {
            InitControl();
        }

        /// <summary>
        /// Places the text box inside a 4-pixel margin, so a 96 x 20 control gives a text box at
        /// (4,4) sized 88 x 12. A single-line text box keeps its font-based height, so the fixed
        /// height is read back from the text box plus the margins. For example, a text box 20 high
        /// makes the control 28 high. Multiline clears the fixed height.
        /// </summary>
        protected override void UpdateSize()
        {
            var x = 4;
            var y = 4;

            m_txt.Left = x;
            m_txt.Top = y;
            m_txt.Width = Width - x * 2;
            m_txt.Height = Height - y * 2;

            m_fixedHeight = m_txt.Multiline ? -1 : m_txt.Height + y * 2;

            base.UpdateSize();
        }

        /// <summary>
        /// Three states. Disabled uses muted interface colors. Focused uses the active selection
        /// color with the normal selection border. Otherwise it draws black on white. The inner
        /// text box gets the same colors, so the margin blends into it.
        /// </summary>
        protected override void UpdateTheme()
        {
            if (!Enabled)
            {
                ForeColor = m_theme.Interface.To(80);
                BackColor = m_theme.Interface.To(15);

                m_border = m_theme.Interface.To(15);
            }
            else if (m_focused)
            {
                ForeColor = System.Drawing.Color.Black;
                BackColor = m_theme.Selection.Active;

                m_border = m_theme.Selection.Normal;
            }
            else
            {
                ForeColor = System.Drawing.Color.Black;
                BackColor = System.Drawing.Color.White;

                m_border = m_theme.Interface.To(15);
            }

            m_txt.BackColor = BackColor;
            m_txt.ForeColor = ForeColor;
        }

        private void InitControl()
        {
            SuspendLayout();

            Name = "TextControl";

            // The text box handle is created here, before the control is shown.
            m_txt.CreateControl();
            m_txt.BorderStyle = BorderStyle.None;
            m_txt.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_txt.Enter += OnTxtEnter;
            m_txt.Leave += OnTxtLeave;
            Controls.Add(m_txt);

            // m_theme is already set by the base constructor, so the first styling can run here.
            UpdateTheme();

            // Setting Size triggers UpdateSize, which fixes the height for a single-line text box.
            Size = new Size(96, 20);

            ResumeLayout(false);
        }

        [System.ComponentModel.Description("Flag campo obbligatorio")]
        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.DefaultValue(false)]
        public bool Required
        {
            get { return m_required; }
            set
            {
                if (value == m_required)
                    return;

                m_required = value;
                Invalidate();
            }
        }

        [System.ComponentModel.Description("Visualizzazione multilinea")]
        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.DefaultValue(false)]
        public bool Multiline
        {
            get { return m_txt.Multiline; }
            set
            {
                if (value == m_txt.Multiline)
                    return;

                m_txt.Multiline = value;

                SuspendLayout();
                UpdateSize();
                ResumeLayout();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var rc = ClientRectangle;
            // The border is drawn around the client area, in the 4-pixel margin outside the text
            // box.
            ControlPaint.DrawBorder(e.Graphics, rc, m_border, ButtonBorderStyle.Solid);

            if (Required && Enabled)
            {
                using (var pen = new Pen(m_theme.Base.Required))
                {
                    // Two one-pixel lines in the Required color over the left border mark the
                    // field, and only while it is enabled.
                    e.Graphics.DrawLine(pen, rc.Left, rc.Top, rc.Left, rc.Bottom);
                    e.Graphics.DrawLine(pen, rc.Left + 1, rc.Top, rc.Left + 1, rc.Bottom);
                }
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Focus state lives in m_focused because the colors depend on it. Entering also selects
        /// all text.
        /// </summary>
        private void OnTxtEnter(object sender, System.EventArgs e)
        {
            m_focused = true;
            SuspendLayout();
            UpdateTheme();
            ResumeLayout();
            m_txt.SelectAll();
        }

        private void OnTxtLeave(object sender, System.EventArgs e)
        {
            m_focused = false;
            SuspendLayout();
            UpdateTheme();
            ResumeLayout();
        }
    }
}
