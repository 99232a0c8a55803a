/*
 * Passes a fixed log name, the license and stage mode to AlbenixLog.
 */
using ValroVex.Security;

namespace ValroVex.EDM
{
    internal sealed class QuamezoLog : AlbenixLog
    {
        public QuamezoLog(ILicense license, bool stage = false) : base("Quamezo", license, stage)
        {
        }
    }
}
