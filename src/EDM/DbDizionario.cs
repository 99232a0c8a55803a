/*
 * Reads dictionary definitions from DB_DIZIONARIO and turns a definition into an opened
 * dictionary. GetItem loads one definition by ID_DIZIONARIO and returns a copy of its row. On the
 * record, Type maps NOME_TABELLA to a DizionarioType and is recomputed only when the table name
 * changes. GetDizionario then builds the matching IDizionario, opens it filtered and stores it in
 * Config.Cache under a key derived from the type or the table name.
 */
using System;
using System.Data.SqlTypes;

using ValroVex;
using ValroVex.Data;
using ValroVex.DB;

namespace ValroVex.EDM
{
    sealed class DbDizionario : EDMRecordset<DbDizionario, DbDizionarioRecord>
    {
        public const string _TABLE_ = "DB_DIZIONARIO";

        public DbDizionario(EDMConfig config = null) : base(config, _TABLE_)
        {
            IdColumn = "ID_DIZIONARIO";
            DescColumn = "DIZIONARIO";
        }

        #region Helpers
        /// <summary>
        /// Returns null instead of throwing: a blank id, an id with no row, or any other failure is
        /// passed to Catch and yields null. The row is copied because dr is disposed when the using
        /// block exits.
        /// </summary>
        public static DbDizionarioRecord GetItem(EDMConfig config, string id)
        {
            try
            {
                using (Fault.ActionThrow())
                    using (var dr = new DbDizionario(config))
                    {
                        id = id.ValidTrimmedString("");
                        if (id.Length == 0) throw new ArgumentException("L'ID del dizionario non è stato specificato");

                        dr.OpenRowById(id);
                        if (dr.IsEmpty) throw new ArgumentException("ID '" + id + "' non trovato");

                        return dr.Row.Copy();
                    }
            }
            catch (Exception e)
            {
                e.Catch();
                return null;
            }
        }
        #endregion
    }
    sealed class DbDizionarioRecord : EDMRecord<DbDizionario, DbDizionarioRecord>
    {
        public const string _ID_DIZIONARIO_ = "ID_DIZIONARIO";
        public const string _DIZIONARIO_ = "DIZIONARIO";
        public const string _NOME_TABELLA_ = "NOME_TABELLA";

        public string Id { get => (string)GetValue(_ID_DIZIONARIO_); set => SetValue(_ID_DIZIONARIO_, value); }
        public string Dizionario { get => (string)GetValue(_DIZIONARIO_); set => SetValue(_DIZIONARIO_, value); }
        public string NomeTabella { get => (string)GetValue(_NOME_TABELLA_); set => SetValue(_NOME_TABELLA_, value); }

        #region Dynamic sync
        /// <summary>
        /// Cache behind Type: m_type holds the result for the table name stored in m_tabella.
        /// </summary>
        string m_tabella;
        DizionarioType m_type = DizionarioType.Custom;

        /// <summary>
        /// Carries the Type cache into copies, such as the one GetItem returns.
        /// </summary>
        protected override void OnPostCopyValuesTo(DbDizionarioRecord target)
        {
            base.OnPostCopyValuesTo(target);
            target.m_tabella = m_tabella;
            target.m_type = m_type;
        }

        public DizionarioType Type
        {
            get
            {
                var tabella = NomeTabella;
                // Recomputed only when NOME_TABELLA differs, ignoring case, from the name last
                // mapped, with Custom passed as the fallback.
                if (!m_tabella.EqualsNoCase(tabella))
                    using (Fault.ActionNone())
                        m_type = EnumStringAttribute.FirstItemWithString(m_tabella = tabella, DizionarioType.Custom, true);
                return m_type;
            }
        }

        /// <summary>
        /// Returns null when there is no config or on any failure. A custom dictionary needs a
        /// non-blank NomeTabella, which also becomes part of the cache key; other types use their
        /// enum string, giving keys of the form GetDizionario_ followed by that string.
        /// </summary>
        public IDizionario GetDizionario(bool cached = false)
        {
            if (!HasConfig) return null;
            try
            {
                using (Fault.ActionThrow())
                {
                    Config.NotExistsException();

                    var type = Type;
                    string tabella = null;
                    string id;
                    if (type == DizionarioType.Custom)
                    {
                        if ((tabella = NomeTabella.ValidTrimmedString("")).Length == 0)
                            throw new InvalidOperationException("Nome tabella mancante");
                        id = tabella;
                    }
                    else id = EnumStringAttribute.FirstStringOf(type);

                    id = "GetDizionario_" + id;

                    // A cached instance is reused only when cached is true and it is less than 10
                    // seconds old. Otherwise the entry under the same key is disposed and
                    // replaced, even when cached is false.
                    IDizionario d = cached ? Config.Cache[id].To<IDizionario>() : null;
                    if (d != null)
                        if (d.Age.TotalSeconds < 10) return d;

                    Config.Cache[id].DisposeIfValid();
                    switch (type)
                    {
                        case DizionarioType.Anagrafiche: d = new FiscoAnagrafiche(Config); break;
                        case DizionarioType.TipoDocF: d = new SysTipoDocF(Config); break;
                        case DizionarioType.Registri: d = new SysRegistri(Config); break;
                        default: d = new CustomDizionario(tabella, Config); break;
                    }

                    d.OpenFiltered();

                    Config.Cache[id] = d;
                    return d;
                }
            }
            catch (Exception e)
            {
                e.Catch();
                return null;
            }
        }
        #endregion
    }
}
