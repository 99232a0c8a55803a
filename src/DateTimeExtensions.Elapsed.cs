using System;

namespace ValroVex
{
    public static partial class DateTimeExtensions
    {
        /// <summary>
        /// Whole days gone from the date to now: a date 36 hours ago gives 1, a future date a
        /// negative count.
        /// </summary>
        public static int ElapsedDays(this DateTime value)
        {
            return (DateTime.Now - value).Days;
        }
    }
}
