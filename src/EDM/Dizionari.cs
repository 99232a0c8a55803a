/*
 * Opens a dictionary stored in a table whose name the caller passes in, as
 * DbDizionarioRecord.GetDizionario does with NOME_TABELLA for custom dictionaries. Rows use IDDiz
 * as id and DESCRIZIONE as description, with VALORE, DESCRIZIONE and IDDiz as the filtered
 * columns, and each record serves as an IDizionarioEntry.
 */
using ValroVex;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.OS;


namespace ValroVex.EDM
{
    sealed class CustomDizionario : Dizionario<CustomDizionario, CustomDizionarioRecord>
    {
        public CustomDizionario(string dizionario, EDMConfig config = null) : base(dizionario, config)
        {
            IdColumn = "IDDiz";
            DescColumn = "DESCRIZIONE";
            _FilteredColumns = new[] { "VALORE", "DESCRIZIONE", "IDDiz" };
        }
    }
    sealed class CustomDizionarioRecord : EDMRecord<CustomDizionario, CustomDizionarioRecord>, IDizionarioEntry
    {
        public const string _VALORE_ = "VALORE";
        public const string _DESCRIZIONE_ = "DESCRIZIONE";
        public const string _IDDiz_ = "IDDiz";

        public string Valore { get => (string)GetValue(_VALORE_); set => SetValue(_VALORE_, value); }
        public string Descrizione { get => (string)GetValue(_DESCRIZIONE_); set => SetValue(_DESCRIZIONE_, value); }

        /// <summary>
        /// Read only; -1 when IDDiz has no value.
        /// </summary>
        public int Id { get => GetValue<int>(_IDDiz_, -1); }
        /// <summary>
        /// Explicit interface member that forwards to the base record's column list.
        /// </summary>
        string[] IDizionarioEntry.GetColumnsNames() => GetColumnsNames();
    }
}
