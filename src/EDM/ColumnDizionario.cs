using ValroVex.Data;
using ValroVex.DB;
using ValroVex.OS;

namespace ValroVex.EDM
{
    /// <summary>
    /// Associa i parametri di dizionario di una colonna al relativo collegamento.
    /// </summary>
    internal sealed class ColumnDizionario
    {
        internal ColumnDizionario(DbDizionarioRecord dp, DbDizionarioLinkRecord dl) { Params = dp; Link = dl; }
        public DbDizionarioRecord Params { get; }
        public DbDizionarioLinkRecord Link { get; }

        /// <summary>
        /// Each part is copied when present. A null part stays null, so the copy is as independent
        /// as the records' own Copy methods make it.
        /// </summary>
        public ColumnDizionario Copy()
        {
            return new ColumnDizionario(Params?.Copy(), Link?.Copy());
        }
    }
}
