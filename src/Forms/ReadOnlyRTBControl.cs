/*
 * RichTextBox that stays read-only, out of the tab order and in window colours. ReadOnly and
 * TabStop are hidden behind private setters, and their change handlers set them back if they are
 * changed through the base type. WndProc drops focus, enable and set-cursor messages before the
 * base sees them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ValroVex.Forms
{
//==========================================================================
sealed class ReadOnlyRTBControl : RichTextBox
{
    const int WM_SETFOCUS = 0x0007;
    const int WM_ENABLE = 0x000A;
    const int WM_SETCURSOR = 0x0020;

    public ReadOnlyRTBControl()
    {
        ReadOnly = true;
        TabStop = false;
        BackColor = SystemColors.Window;
        ForeColor = SystemColors.WindowText;
    }

    #region Proprietà

    /// <summary>
    /// The DefaultValue attributes match the colours set in the constructor, so the designer treats
    /// those colours as defaults.
    /// </summary>
    [DefaultValue(typeof(Color), "Window")]
    public override Color BackColor
    {
        get => base.BackColor;
        set => base.BackColor = value;
    }
    [DefaultValue(typeof(Color), "WindowText")]
    public override Color ForeColor
    {
        get => base.ForeColor;
        set => base.ForeColor = value;
    }
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool ReadOnly
    {
        get => base.ReadOnly;
        private set => base.ReadOnly = value;
    }
    protected override void OnReadOnlyChanged(EventArgs e)
    {
        // Reassigning here raises the event again with ReadOnly already true, which ends the
        // recursion; the same holds for TabStop below.
        if(!ReadOnly)
            ReadOnly = true;
        base.OnReadOnlyChanged(e);
    }
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool TabStop
    {
        get => base.TabStop;
        private set => base.TabStop = value;
    }
    protected override void OnTabStopChanged(EventArgs e)
    {
        if(TabStop)
            TabStop = false;
        base.OnTabStopChanged(e);
    }

    #endregion

    #region Metodi

    protected override void WndProc(ref Message m)
    {
        switch(m.Msg)
        {
        case WM_SETFOCUS:
        case WM_ENABLE:
        case WM_SETCURSOR:
            return;
        }
        base.WndProc(ref m);
    }

    #endregion
}
}
