using System;
using System.Data;
using System.Windows.Forms;

using ValroVex.Data;

namespace ValroVex.Forms
{
///////////////////////////////////////////////////////////////////////////////////////////////////
#region DataGridViewRowExtensions

internal static class DataGridViewRowExtensions
{
  /// <summary>Ottiene l'oggetto <see cref="DataRow"/> associato alla riga.</summary>
  /// <param name="row">Riga del <b>DataGridView</b>.</param>
  /// <returns>Il dato associato.</returns>
  public static DataRow GetDataRow(this DataGridViewRow row) =>
                 (row?.DataBoundItem as DataRowView)?.Row;

  /// <summary>
  /// Returns null when the row is null, detached, or the grid is not a RowsetControl; every marking
  /// helper below relies on that to do nothing.
  /// </summary>
  private static RowsetControl GridOf(DataGridViewRow row) => row?.DataGridView as RowsetControl;

  /// <summary>Ottiene un valore che indica se la riga è segnata.</summary>
  /// <param name="row">Riga del <b>DataGridView</b>.</param>
  /// <returns>Valore <b>true</b> o <b>false</b>.</returns>
  public static bool IsMarked(this DataGridViewRow row)
  {
    RowsetControl _RSGrid = GridOf(row);
    // Short-circuit keeps a row from a plain DataGridView reading as unmarked instead of calling
    // into a missing grid.
    return _RSGrid != null && _RSGrid.IsRowMarked(row.Index);
  }

  /// <summary>Imposta lo stato marcato-non-marcato della riga.</summary>
  /// <param name="row">Riga del <b>DataGridView</b>.</param>
  /// <param name="marked">Valore <b>true</b> o <b>false</b>.</param>
  public static void Mark(this DataGridViewRow row, bool marked = true) =>
                                                         GridOf(row)?.Mark(row.Index, marked);

  /// <summary>Determina l'indice della colonna specificata.</summary>
  /// <param name="row">Riga del <b>DataGridView</b>.</param>
  /// <param name="name">Nome della colonna.</param>
  /// <returns>Indice della colonna o -1 se non trovata.</returns>
  public static int CellIndex(this DataGridViewRow row, string name)
  {
    // A null or blank name ends as null here, so only real names reach the column loop.
    name = name.ValidTrimmedString(null);
    if (row == null || name == null)
    {
      return -1;
    }
    foreach (DataGridViewCell _Cell in row.Cells)
    {
      // The match ignores case and returns the first hit, so two columns whose names differ only
      // in case resolve to the lower index.
      if (_Cell.OwningColumn.Name.EqualsNoCase(name))
      {
        return _Cell.ColumnIndex;
      }
    }
    return -1;
  }

  /// <summary>Verifica se la colonna specificata esiste.</summary>
  /// <param name="row">Riga del <b>DataGridView</b>.</param>
  /// <param name="name">Nome della colonna.</param>
  /// <returns>Valore <b>true</b> o <b>false</b>.</returns>
  public static bool CellExists(this DataGridViewRow row, string name) => row.CellIndex(name) >= 0;

  /// <summary>Ottiene la cella del <b>DataGridView</b> corrispondente all'identificazione della
  /// <i>cell</i> specificata.</summary>
  /// <param name="row">Riga del <b>DataGridView</b>.</param>
  /// <param name="cell">Identificativo della colonna.</param>
  /// <returns>Oggetto <see cref="DataGridViewCell"/> individuato.</returns>
  public static DataGridViewCell GetCell(this DataGridViewRow row, object cell)
  {
    // Kept outside the try so the catch can report the column identifier that failed to resolve.
    Any _Col = Any.Null;
    try
    {
      // Inside this scope the failures below are thrown and then caught locally, so callers get
      // null rather than an exception.
      using (Fault.ActionThrow(SeverityLevel.Warning))
      {
        if (row == null)
        {
          throw new RowsetException(RowsetExceptionCode.RowNotSpecified);
        }
        if (cell == null)
        {
          throw new RowsetException(RowsetExceptionCode.ColumnNotSpecified);
        }
        DataGridViewCell _Cell = cell as DataGridViewCell;
        if (_Cell == null)
        {
          // Any value that is neither numeric nor string, for example a column object, is rejected
          // as an invalid identifier.
          _Col = cell.ToAny();
          if (!_Col.IsNumeric && !_Col.IsString)
          {
            throw new ArgumentException("Identificativo colonna non valido");
          }
          // A numeric identifier is used as the column index as it stands; a string is looked up
          // by name, ignoring case.
          int _Index = _Col.IsNumeric ? (int)_Col : row.CellIndex((string)_Col);
          // Out-of-range indices, including -1 from a failed name lookup, leave the cell null and
          // give ColumnNotFound.
          if (_Index >= 0 && _Index < row.Cells.Count)
          {
            _Cell = row.Cells[_Index];
          }
          if (_Cell == null)
          {
            throw new RowsetException(RowsetExceptionCode.ColumnNotFound);
          }
        }
        else if (_Cell.DataGridView != row.DataGridView)
        {
          throw new RowsetException(RowsetExceptionCode.ColumnMismatch);
        }
        return _Cell;
      }
    }
    catch (Exception _X)
    {
      if (!_Col.IsNull) Fault.Catch(_X, _Col); else Fault.Catch(_X);
    }
    return null;
  }

  /// <summary>Ottiene il valore di una cella del <b>DataGridView</b>.</summary>
  /// <param name="row">Riga del <b>DataGridView</b>.</param>
  /// <param name="cell">Identificativo della colonna.</param>
  /// <returns>Valore racchiuso nella classe <see cref="Any"/>.</returns>
  public static Any GetValue(this DataGridViewRow row, object cell)
  {
    try
    {
      using (Fault.ActionThrow(SeverityLevel.Warning))
      {
        // GetCell returns null instead of throwing, so a missing column fails at the Value access
        // and is reported as a fault here.
        return new Any(GetCell(row, cell).Value);
      }
    }
    catch (Exception _X) { Fault.CatchAndDebug(_X); }
    return Any.Null;
  }

  /// <summary>Ottiene il valore di una cella del <b>DataGridView</b>.</summary>
  /// <typeparam name="T">Tipo di valore richiesto.</typeparam>
  /// <param name="row">Riga del <b>DataGridView</b>.</param>
  /// <param name="cell">Identificativo della colonna.</param>
  /// <param name="defValue">Valore predefinito (automaticamente convertito al tipo
  /// <i>T</i>).</param>
  /// <returns>Valore espresso o <i>defValue</i>.</returns>
  public static T GetValue<T>(this DataGridViewRow row, object cell, T defValue) =>
                                                       row.GetValue(cell).To(defValue);

  /// <summary>Modifica il valore di una cella del <b>DataGridView</b>.</summary>
  /// <param name="row">Riga del <b>DataGridView</b>.</param>
  /// <param name="cell">Identificativo della colonna.</param>
  /// <param name="value">Valore da assegnare.</param>
  /// <returns>Valore <b>true</b> o <b>false</b>.</returns>
  public static bool SetValue(this DataGridViewRow row, object cell, Any value)
  {
    // Kept outside the try so the fault report can name the column when the conversion or
    // assignment fails.
    string _Column = null;
    try
    {
      using (Fault.ActionThrow(SeverityLevel.Warning))
      {
        DataGridViewCell _Cell = row.GetCell(cell);
        _Column = _Cell.OwningColumn.Name;
        // DBNull skips conversion and is written as a database null; any other value must convert
        // to the cell's ValueType.
        if (!value.IsDBNull)
        {
          value = value.TryConvertTo(_Cell.ValueType);
          // A conversion that yields null means the value does not fit the column type, so the
          // write is refused and false returned.
          if (value.IsNull)
          {
            throw new RowsetException(RowsetExceptionCode.InvalidValue);
          }
        }
        _Cell.Value = value.DBValue;
        return true;
      }
    }
    catch (Exception _X) { Fault.Catch(_X, _Column, value); }
    return false;
  }
}

#endregion
///////////////////////////////////////////////////////////////////////////////////////////////////
}
