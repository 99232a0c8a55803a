/*
 * Sets a DateTimePicker value within MinDate and MaxDate: an in-range value is used as is, and
 * otherwise defValue, or today when it is left at default, goes through Any.InRange with those
 * bounds; a null picker is ignored.
 */
using System;
using System.Windows.Forms;

namespace ValroVex.Forms
{
static class DateTimePickerExtensions
{
    public static void SafeSetValue(this DateTimePicker dtp, DateTime value, DateTime defValue = default(DateTime))
    {
        if(dtp == null)
            return;
        DateTime min = dtp.MinDate;
        DateTime max = dtp.MaxDate;
        dtp.Value = (value >= min && value <= max) ? value : Any.InRange(defValue.Equals(DateTime.MinValue) ? DateTime.Today : defValue, min, max);
    }
}
}
