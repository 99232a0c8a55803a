/*
 * Gives the window handle of this application's active form, or IntPtr.Zero when none is active.
 */
using System;
using System.Windows.Forms;

namespace ValroVex.Forms
{
    internal static class FormExtensions
    {
        public static IntPtr ActiveFormHandle
        {
            get
            {
                var value = Form.ActiveForm;
                return (value != null) ? value.Handle : IntPtr.Zero;
            }
        }
    }
}
