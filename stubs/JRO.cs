// STUB - replacement of the COM interop assembly of "Microsoft Jet and Replication Objects"
// (JRO, msjro.dll), which no package registry serves. Only JetEngine.CompactDatabase, called by
// DatabaseJet.OnRepair, late bound through IDispatch (see ADODB.DispatchObject): on Windows it
// compacts through the real Jet engine; elsewhere creating the engine throws and the repair ends
// in its own error handling.
using ADODB;

namespace JRO
{
    internal sealed class JetEngine : DispatchObject
    {
        public JetEngine() : base("JRO.JetEngine")
        {
        }

        public void CompactDatabase(string sourceConnection, string destConnection) =>
            Call("CompactDatabase", sourceConnection, destConnection);
    }
}
