/*
 * Record type for Fascicolo rows; it adds nothing to the generic ArchivioRecord base.
 */
using ValroVex;
using ValroVex.Data;
using ValroVex.DB;


namespace ValroVex.EDM
{
    sealed class FascicoloRecord : ArchivioRecord<Fascicolo, FascicoloRecord>
    {
    }
}
