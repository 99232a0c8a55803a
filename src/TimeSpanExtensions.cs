/*
 * Formats a duration as a number in the largest unit it reaches, from milliseconds up to days,
 * followed by an Italian unit word. The number carries one remainder digit, or a two-digit
 * remainder for minutes and hours. The word's singular or plural ending is chosen from the count.
 */
using System;

namespace ValroVex {
    /// <summary>
    /// <b>Implementa metodi di estensione per la struttura <see cref="TimeSpan"/>.</b>
    /// </summary>
    /// <remarks>1.0</remarks>
    static class TimeSpanExtensions {
        
        /// <summary>
        /// <b>Restituisce un valore valido dell'intervallo temporale indicato.</b>
        /// </summary>
        /// <param name="span">Instanza.</param>
        /// <param name="defSpan">Valore predefinito per <see cref="TimeSpan.Zero"/>.</param>
        /// <returns>Valore valido.</returns>
        public static TimeSpan ValidValue(this TimeSpan span, TimeSpan defSpan)
            { return ! span.Equals(TimeSpan.Zero) ? span : defSpan; }

        /// <summary>
        /// <b>Descrive la durata temporale utilizzando una unità decimale automatica.</b>
        /// </summary>
        /// <param name="span">Durata temporale.</param>
        /// <param name="pars">Parametri opzionali di estrazione.</param>
        /// <returns>Testo descrittivo o vuoto.</returns>
        public static String ToAutoUnitString(this TimeSpan span, TimeSpanAutoUnit pars = TimeSpanAutoUnit.Default)
            {
            try {
                // The maximum span is described by fixed text rather than traced through the loop.
                if (span == TimeSpan.MaxValue)
                    return "diversi giorni";

                var ems = (Int64)span.TotalMilliseconds;
                var excludeMS = pars.HasFlag(TimeSpanAutoUnit.ExcludeMS);
                var shortFormat = pars.HasFlag(TimeSpanAutoUnit.ShortFormat);

                var factor = 1000;
                var token = ',';
                var name = shortFormat ? "ms" : "millisecond";
                bool plus = false;

                double parts = ems;
                Int32 what = 0;
                int rem = 0;
                // Each pass divides by the current unit's factor, keeps the remainder and moves up
                // one unit, stopping at days (what 4). ExcludeMS forces the first pass, so the
                // result is at least in seconds. Example: 90500 ms becomes 90 seconds with tenths
                // 5, then 1 minute with remainder 30, printed "1:30 minuti".
                for (; (what == 0 && excludeMS) || ((parts >= factor) && (what < 4)); parts = (Int32)parts) {
                    rem = (Int32)((Int64)parts % factor);
                    parts /= factor;
                    what++;

                    switch (what) {
                        case 1:
                            factor = 60;
                            token = ',';
                            name = shortFormat ? "s" : "second";
                            plus = false;
                            // Milliseconds shrink to tenths of a second, so 500 becomes 5, as in
                            // "1,5 secondi".
                            rem /= 100;
                            break;
                        case 2:
                            factor = 60;
                            token = ':';
                            name = shortFormat ? "m" : "minut";
                            plus = false;
                            break;
                        case 3:
                            factor = 24;
                            token = ':';
                            name = shortFormat ? "h" : "or";
                            plus = true;
                            break;
                        case 4:
                            token = ',';
                            name = shortFormat ? "gg" : "giorn";
                            plus = false;
                            // Leftover hours become tenths of a day: 36 hours leave 12, and 12 /
                            // 2.4 gives 5, printed "1,5 giorni".
                            rem = (Int32)(rem / 2.4);
                            break;
                        }
                    }

                string number = parts.ToString("N0");
                if (rem > 0) {
                    // With ExcludeMS the tenths of a second are dropped, so 400 ms reads "0
                    // secondi".
                    if (what == 1 && excludeMS)
                        rem = 0;
                    else
                        number += token.ToString() + rem.ToString(token == ':' ? "D2" : "D");
                    }

                // The singular ending is used only when the count is exactly 1 with no remainder;
                // hours take a/e, other units o/i.
                if (! shortFormat)
                    name = " " + name + ((Math.Abs(parts - 1d) < 1e-7 && rem == 0) ? (plus ? 'a' : 'o') : (plus ? 'e' : 'i'));

                return number + name;
                }
            catch {
                // Any exception yields an empty string instead of propagating.
                return "";
                }
            }
        }
    }
