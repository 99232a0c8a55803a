/*
 * Recordset for the PERMESSI table with id and name columns mapped. It adds a name lookup that
 * returns a detached copy of the row. JointOpen builds SQL that joins permissions with their
 * archive links, the users who hold them and the archive list. An optional filter by user and by
 * archive serial can be applied.
 */
using System;
using ValroVex.Data;

namespace ValroVex.EDM
{
  //! Gestore tabella "PERMESSI".
  /*!
  Tabella di definizione dei permessi assegnabili agli utenti applicazione,
      sia comuni tra i gruppi che locali all'utente.
  */
  internal sealed class Permessi :
	                         EDMRecordset <Permessi, PermessiRecord>
  {
    public const string TuttiIDirittiName = "Tutti i diritti";
  	public const string _TABLE_ = "PERMESSI";

  #region Constructors

    public Permessi(EDMConfig config = null) :
        base(config, _TABLE_)
    {
      IdColumn = "ID_PERMESSO";
      NameColumn = "PERMESSO";
    }

  #endregion

    #region Static

    /// <summary>
    /// Returns the first string that EnumStringAttribute attaches to this enum value.
    /// </summary>
    public static string ColumnName(PermessiUtente permesso)
    {
      return EnumStringAttribute.FirstStringOf <PermessiUtente> (permesso);
    }

    public static PermessiRecord GetPermesso(EDMConfig config, string nome)
    {
      // A null name returns null without opening the table.
      if (nome == null) return null;
      using (Fault.ActionThrow())
      {
        using (var prs = new Permessi(config))
        {
          // Copies the row because the recordset holding it is disposed at the end of the using
          // block.
          return prs.OpenRowByName(nome) ? prs.Row?.Copy() : null;
        }
      }
    }

    internal static string JointOpen(UtentiRecord utente = null,
                                     string seriale = null,
                                     bool sortByUser = false)
    {
      // ValidTrimmedString(null) trims the serial and turns an empty value into null, and null
      // means "no serial filter".
      seriale = seriale.ValidTrimmedString(null);
      bool serialCondition = (seriale != null);
      string PERMESSI = Query.FormatName(_TABLE_);
      string ID_PERMESSO = Query.FormatName("ID_PERMESSO");
      string PERMESSO = Query.FormatName("PERMESSO");
      string UTENTE_PERMESSI = Query.FormatName(UtentePermessi._TABLE_);
      string ID_UTENTE = Query.FormatName("ID_UTENTE");
      string UTENTI = Query.FormatName("UTENTI");
      string UTENTE = Query.FormatName("UTENTE");
      string DB_PERMESSI = Query.FormatName(DbPermessi._TABLE_);
      string DB_ELENCO = Query.FormatName("DB_ELENCO");
      string GUID_Area = Query.FormatName("GUID_Area");
      string SYS_SERIALE = Query.FormatName("SYS_SERIALE");
      string ARCHIVIO = Query.FormatName("ARCHIVIO");
      // DB_PERMESSI is left-joined, but DB_ELENCO is then inner-joined on dp.SYS_SERIALE. A
      // permission therefore appears only when it has a DB_PERMESSI row whose serial exists in
      // DB_ELENCO and at least one user link.
      string sql = $"SELECT u.{ID_UTENTE}, u.{UTENTE}, de.{GUID_Area}, " +
                   $"de.{SYS_SERIALE}, de.{ARCHIVIO}, p.* FROM (((" +
                   $"{PERMESSI} AS p LEFT JOIN {DB_PERMESSI} AS dp ON " +
                   $"p.{ID_PERMESSO} = dp.{ID_PERMESSO}) INNER JOIN " +
                   $"{UTENTE_PERMESSI} AS up ON p.{ID_PERMESSO} = " +
                   $"up.{ID_PERMESSO}) INNER JOIN {UTENTI} AS u ON " +
                   $"up.{ID_UTENTE} = u.{ID_UTENTE}) INNER JOIN " +
                   $"{DB_ELENCO} AS de ON dp.{SYS_SERIALE} = " +
                   $"de.{SYS_SERIALE}";
      string filter = (utente == null ? "" : $"up.{ID_UTENTE} = " +
                                             $"{utente.Id}");
      if (serialCondition)
      {
        // Single quotes in the serial are doubled inside the SQL literal. Example: O'X becomes
        // 'O''X'. The condition is joined to any user condition with AND.
        filter = QueryExpression.Concat(filter, "dp." + SYS_SERIALE + " = '" +
                                      seriale.Replace("'", "''") +
                                      "'", QueryJunction.And);
      }
      if (filter.Length > 0) sql += (" WHERE " + filter);
      // ORDER BY is added unless both a user and a serial are given. Example: user 5 only gives
      // "WHERE up.ID_UTENTE = 5 ORDER BY p.PERMESSO", or ORDER BY u.UTENTE when sortByUser is
      // true.
      if (!(utente != null && serialCondition))
      {
        sql += (" ORDER BY " + (sortByUser ? "u." + UTENTE : "p." + PERMESSO));
      }
      return sql;
    }

    #endregion
  }
}
