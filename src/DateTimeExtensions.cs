using System;

namespace ValroVex
{
    /// <summary>
    /// Estensioni per <see cref="DateTime"/>.
    /// </summary>
    public static partial class DateTimeExtensions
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
    }
}
