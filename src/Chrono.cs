/*
 * Measures elapsed time with a Stopwatch and records laps: each NewTime call stores the time since
 * the previous lap (Partial) and since the stopwatch started (Total), and ChronoTime formats that
 * pair for display. Reset, which the constructor also calls, clears the recorded laps.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ValroVex {
    internal struct ChronoTime {
        public readonly TimeSpan Partial;
        public readonly TimeSpan Total;

        public ChronoTime(TimeSpan partial, TimeSpan total) {
            Partial = partial;
            Total = total;
        }

        public static readonly ChronoTime Zero = new ChronoTime(TimeSpan.Zero, TimeSpan.Zero);

        public string ToString(TimeSpanAutoUnit pars) {
            string s = Partial.ToAutoUnitString(pars);
            // Partial equals Total on the first lap, so that lap prints a single value.
            if (Total != Partial)
                s += " / " + Total.ToAutoUnitString(pars);
            return s;
        }

        public override string ToString() {
            return ToString(TimeSpanAutoUnit.ShortFormat);
        }
    }

    internal class Chrono {
        private readonly Stopwatch m_sw = new Stopwatch();
        private List<ChronoTime> m_times;

        public Chrono(bool start = false) {
            Reset(start);
        }

        public bool IsRunning { get { return m_sw.IsRunning; } }

        public TimeSpan Elapsed { get { return m_sw.Elapsed; } }

        public void Start() {
            m_sw.Start();
        }

        public void Stop() {
            m_sw.Stop();
        }

        public void Reset(bool restart = false) {
            if (restart)
                m_sw.Restart();
            else
                m_sw.Reset();
            m_times = null;
        }

        public int Count { get { return m_times?.Count ?? 0; } }

        public ChronoTime this[int index] {
            // An index outside the recorded laps yields Zero instead of throwing.
            get { return m_times.IsValidIndex(index) ? m_times[index] : ChronoTime.Zero; }
        }

        public ChronoTime NewTime() {
            var time = ChronoTime.Zero;
            // While the stopwatch is stopped nothing is recorded and Zero is returned.
            if (IsRunning) {
                if (m_times == null)
                    m_times = new List<ChronoTime>();
                int count = m_times.Count;
                TimeSpan oldTotal = (count > 0) ? m_times[count - 1].Total : TimeSpan.Zero;
                TimeSpan newTotal = m_sw.Elapsed;
                // Example: laps taken at 2s and 5s are stored as (2s, 2s) and then (3s, 5s).
                TimeSpan newPartial = newTotal - oldTotal;
                time = new ChronoTime(newPartial, newTotal);
                m_times.Add(time);
            }
            return time;
        }
    }
}
