using System.Windows.Forms;

namespace ValroVex.Forms
{
///////////////////////////////////////////////////////////////////////////////////////////////////
#region ListBoxExtensions

/// <summary>Estende i controlli <b>ListBox</b>.</summary>
internal static class ListBoxExtensions
{
  /// <summary>Aggiunge items a un controllo <b>ListBox</b>. Equivale a chiamare
  /// <see cref="ItemData.AddTo"/>, aggiungendo un controllo base per null.</summary>
  /// <param name="list">Controllo target.</param>
  /// <param name="data">Collezione dei dati.</param>
  /// <param name="options">Opzioni.</param>
  /// <returns>Numero di items aggiunti.</returns>
  public static int AddData(this ListBox list, IItemData data,
                            ItemDataOptions options = ItemDataOptions.Root) =>
                                                      ItemData.AddTo(list?.Items, data, options);

  /// <summary>Aggiunge un item con associato un valore.</summary>
  /// <param name="list">Controllo target.</param>
  /// <param name="value">Valore.</param>
  /// <param name="text">Testo; se null assume come testo il valore.</param>
  /// <returns>Indice dell'item aggiunto o -1 se non aggiunto.</returns>
  public static int AddData(this ListBox list, object value, string text = null) => list?.Items.Add(
                                                                       new ItemData(value, text)) ?? -1;

  /// <summary>Seleziona l'item con associato un valore specificato.</summary>
  /// <param name="list">Controllo target.</param>
  /// <param name="value">Valore.</param>
  /// <returns>Valore <b>true</b> o <b>false</b>.</returns>
  public static bool SelectData(this ListBox list, object value) =>
                                                    ItemData.SearchIn(list?.Items,
                                                                      value,
                                                                      _index =>
                                                                        {
                                                                          // The callback is given only the index of the item
                                                                          // whose value matches, and selecting it raises the
                                                                          // ListBox selection events.
                                                                          list.SelectedIndex = _index;
                                                                        });

  /// <summary>Ottiene l'item alla posizione specificata.</summary>
  /// <param name="list">Controllo target.</param>
  /// <param name="index">Indice; se -1 assume il selezionato.</param>
  /// <returns>L'item (se esistente).</returns>
  public static IItemData GetData(this ListBox list, int index = -1) =>
                                                     ItemData.GetFrom(list?.Items, index,
                                                                      list?.SelectedItem);

  /// <summary>Ottiene il valore associato a un item.</summary>
  /// <param name="list">Controllo target.</param>
  /// <param name="index">Indice; se -1 assume il selezionato.</param>
  /// <returns>Valore o un valore <i>null</i> (se non determinato o se item vuoto).</returns>
  public static Any GetValue(this ListBox list, int index = -1) => list.GetData(index)?.Value ??
                                                                   Any.Null;

  /// <summary>Ottiene il valore associato a un item.</summary>
  /// <typeparam name="T">Tipo di valore richiesto.</typeparam>
  /// <param name="list">Controllo target.</param>
  /// <param name="defValue">Valore predefinito (automaticamente convertito al tipo <i>T</i>).</param>
  /// <param name="index">Indice; se -1 assume il selezionato.</param>
  /// <returns>Valore espresso o <i>defValue</i>.</returns>
  public static T GetValue<T>(this ListBox list, T defValue, int index = -1) =>
                                                               list.GetValue(index).To(defValue);
}

#endregion
///////////////////////////////////////////////////////////////////////////////////////////////////
}
