/*
 * ComboBox that shows any control in a ToolStripDropDown in place of its own list. Assigning
 * DropDownControl switches the box to DropDownList and hosts the control in the popup, and
 * changing to another style clears it. While a control is set, WndProc keeps the drop-down
 * notification from the base and opens the popup through BeginInvoke, just below the box.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ValroVex.Forms
{
[ToolboxBitmap(typeof(ComboBox))]
class CustomComboBoxControl : ComboBox
{
    protected override void Dispose(bool disposing)
    {
        if(disposing)
            m_dropDown.DisposeIfValid();
        base.Dispose(disposing);
    }

    readonly ToolStripDropDown m_dropDown = new ToolStripDropDown();
    Control m_control;
    [Browsable(false)]
    public Control DropDownControl
    {
        get => m_control;
        set
        {
            if(value == m_control) return;
            m_dropDown.Items.Clear();
            // Assigns and tests in one step; null leaves the popup empty and the style unchanged.
            if((m_control = value) == null) return;
            DropDownStyle = ComboBoxStyle.DropDownList;
            m_dropDown.Items.Add(new ToolStripControlHost(m_control));
        }
    }

    protected override void OnDropDownStyleChanged(System.EventArgs e)
    {
        if(DropDownStyle != ComboBoxStyle.DropDownList)
            DropDownControl = null;
    }

    void OpenDropDown()
    {
        m_control.Dock = DockStyle.Fill;
        m_control.Width = DropDownWidth;
        m_control.Height = DropDownHeight;
        OnDropDown(System.EventArgs.Empty);
        m_dropDown.Show(this, 0, Height);
        m_control.Focus();
    }

    public void CloseDropDown()
    {
        m_dropDown.Close();
    }

    const int WM_USER = 0x400;
    const int WM_REFLECT = WM_USER + 0x1C00;
    const int WM_COMMAND = 0x0111;
    const int CBN_DROPDOWN = 7;
    static int HIWORD(int n)
    {
        return (n >> 16) & 0xffff;
    }

    protected override void WndProc(ref Message m)
    {
        // The reflected WM_COMMAND (0x2000 + 0x0111) whose WParam high word is CBN_DROPDOWN.
        if(m_control != null && m.Msg == WM_REFLECT + WM_COMMAND && HIWORD((int)m.WParam) == CBN_DROPDOWN)
        {
            BeginInvoke(new MethodInvoker(OpenDropDown));
            return;
        }
        base.WndProc(ref m);
    }
}
}
