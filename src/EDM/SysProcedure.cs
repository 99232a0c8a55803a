/*
 * Binds SYS_PROCEDURE as a plain EDM recordset, not a Dizionario, keyed by ID_Proc with Procedura
 * as its name column.
 */
using ValroVex.Data;
using ValroVex.EDM;

namespace ValroVex.EDM {
  internal sealed class SysProcedure : EDMRecordset<SysProcedure, SysProcedureRecord> {
    public const string _TABLE_ = "SYS_PROCEDURE";

    public SysProcedure(EDMConfig config = null) : base(config, _TABLE_) {
      IdColumn = "ID_Proc";
      NameColumn = "Procedura";
    }
  }
}
