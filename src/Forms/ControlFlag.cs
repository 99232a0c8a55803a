using System;

namespace ValroVex.Forms
{
    /// <summary>
    /// Indicatore di rientro: vale true finché è impostato da almeno un <see cref="Set()"/> non
    /// ancora eliminato.
    /// </summary>
    internal sealed class ControlFlag
    {
        private int m_count;

        /// <summary>
        /// Imposta l'indicatore fino all'eliminazione dell'oggetto restituito.
        /// </summary>
        public IDisposable Set() => Set(null);

        /// <summary>
        /// Imposta l'indicatore fino all'eliminazione dell'oggetto restituito; al rilascio esegue
        /// <paramref name="onRelease"/>.
        /// </summary>
        public IDisposable Set(Action onRelease)
        {
            m_count++;
            return new Release(this, onRelease);
        }

        public static implicit operator bool(ControlFlag flag) => flag != null && flag.m_count > 0;

        private sealed class Release : IDisposable
        {
            private ControlFlag m_flag;
            private readonly Action m_onRelease;

            public Release(ControlFlag flag, Action onRelease)
            {
                m_flag = flag;
                m_onRelease = onRelease;
            }

            public void Dispose()
            {
                // A second Dispose does nothing, so the count never drops twice for one Set.
                if (m_flag == null)
                    return;
                m_flag.m_count--;
                m_flag = null;
                // The action runs after this Set is released, so it sees the flag as the
                // enclosing code left it.
                m_onRelease?.Invoke();
            }
        }
    }
}
