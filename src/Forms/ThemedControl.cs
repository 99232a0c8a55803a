/*
 * Base class for controls styled by the global ThemeManager. Each instance subscribes to its theme
 * change event, caches the current theme, and calls the subclass's UpdateTheme when the theme or
 * the Enabled state changes. Subclasses set m_fixedHeight in their UpdateSize override, and the
 * base then snaps the height to it. The designer reads IsFixedHeight to limit resizing.
 */
using ValroVex.OS;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ValroVex.Forms
{
    [Designer(typeof(ThemedControlDesigner))]
    internal abstract class ThemedControl : UserControl
    {
        /// <summary>
        /// Cached current theme that subclasses read inside UpdateTheme.
        /// </summary>
        protected Theme m_theme;

        /// <summary>
        /// Height a subclass requires, or -1 for a free height.
        /// </summary>
        protected int m_fixedHeight = -1;

        /// <summary>
        /// Runs before the subclass constructor, so m_theme is ready when the subclass first calls
        /// UpdateTheme.
        /// </summary>
        protected ThemedControl()
        {
            InitControl();
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes from the static event, so the disposed control no longer receives theme
            // changes or stays referenced by ThemeManager.
            ThemeManager.UIThemeChanged -= OnGlobalThemeChanged;
            base.Dispose(disposing);
        }

        protected abstract void UpdateTheme();

        private void SetTheme()
        {
            m_theme = ThemeManager.Theme;
        }

        private void InitControl()
        {
            BorderStyle = BorderStyle.None;

            ThemeManager.UIThemeChanged += OnGlobalThemeChanged;

            SetTheme();
        }

        internal bool IsFixedHeight
        {
            get { return m_fixedHeight >= 0; }
        }

        protected virtual void UpdateSize()
        {
            // Only a fixed height is applied, and width stays under the caller's control.
            if (m_fixedHeight >= 0)
            {
                if (m_fixedHeight != Size.Height)
                    Size = new Size(Size.Width, (m_fixedHeight >= 0) ? m_fixedHeight : Size.Height);
            }
        }

        /// <summary>
        /// Reloads the cached theme before restyling, so UpdateTheme sees the new colors.
        /// </summary>
        private void OnGlobalThemeChanged(object sender, System.EventArgs e)
        {
            SuspendLayout();
            SetTheme();
            UpdateTheme();
            ResumeLayout();
        }

        /// <summary>
        /// These members are hidden from the designer and can be set only by subclasses, because
        /// colors and border come from the theme.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool AutoSize { get { return base.AutoSize; }
                                   protected set { base.AutoSize = value; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Color BackColor { get { return base.BackColor; }
                                     protected set { base.BackColor = value; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new BorderStyle BorderStyle { get { return base.BorderStyle; }
                                             protected set { base.BorderStyle = value; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Color ForeColor { get { return base.ForeColor; }
                                     protected set { base.ForeColor = value; } }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            SuspendLayout();

            // The subclass's UpdateSize runs first and the resize event is raised after it.
            UpdateSize();

            ResumeLayout();

            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Disabled and enabled states use different theme colors.
        /// </summary>
        protected override void OnEnabledChanged(System.EventArgs e)
        {
            SuspendLayout();

            UpdateTheme();

            ResumeLayout();

            base.OnEnabledChanged(e);
        }
    }

    internal class ThemedControlDesigner : System.Windows.Forms.Design.ControlDesigner
    {
        public override System.Windows.Forms.Design.SelectionRules SelectionRules
        {
            get
            {
                var ctrl = Control as ThemedControl;

                // With a fixed height the designer allows only moving and horizontal resizing.
                return (ctrl != null && ctrl.IsFixedHeight) ? (System.Windows.Forms.Design.SelectionRules.Moveable |
                                                               System.Windows.Forms.Design.SelectionRules.LeftSizeable |
                                                               System.Windows.Forms.Design.SelectionRules.RightSizeable)
                                                            : System.Windows.Forms.Design.SelectionRules.AllSizeable;
            }
        }
    }
}
