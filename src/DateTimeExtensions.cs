using System;

namespace ValroVex
{
    /// <summary>
    /// Estensioni per <see cref="DateTime"/>.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The date truncated to the unit: Minutes drops seconds and fractions, Days keeps the date
        /// only. The Kind is kept.
        /// </summary>
        public static DateTime Round(this DateTime value, DateTimeRound round)
        {
            long unit;
            switch (round)
            {
                case DateTimeRound.Seconds: unit = TimeSpan.TicksPerSecond; break;
                case DateTimeRound.Minutes: unit = TimeSpan.TicksPerMinute; break;
                case DateTimeRound.Hours: unit = TimeSpan.TicksPerHour; break;
                default: unit = TimeSpan.TicksPerDay; break;
            }
            return new DateTime(value.Ticks - value.Ticks % unit, value.Kind);
        }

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
