/*
 * Typed accessors for a GRUPPI row: a read-only id, plus the group name and e-mail.
 */
using ValroVex.Data;

namespace ValroVex.EDM
{
  //! Record tabella "GRUPPI".
  /*!
  Tabella dei gruppi di utenti applicazione.
  */
  internal sealed class GruppiRecord :
                              EDMRecord <Gruppi, GruppiRecord>
  {
    public const string _ID_GRUPPO_ = "ID_GRUPPO";
    public const string _GRUPPO_  = "GRUPPO";
    public const string _EMAIL_   = "EMAIL";
    #region Properties

    public int IdGruppo
    {
      // -1 is the fallback passed to GetValue when the row has no id value.
      get { return GetValue <int> (_ID_GRUPPO_, -1); }
    }

    public string Gruppo
    {
      get { return (string)GetValue (_GRUPPO_); }
      set { SetValue(_GRUPPO_, value); }
    }

    public string Email
    {
      get { return (string)GetValue(_EMAIL_); }
      set { SetValue(_EMAIL_, value); }
    }

    #endregion
  }
}
