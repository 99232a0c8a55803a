using System.Drawing;
using System.Windows.Forms;

using ValroVex.OS;

namespace ValroVex.Forms
{
///////////////////////////////////////////////////////////////////////////////////////////////////
#region ShellIcons

/// <summary>Repository delle icone del sistema operativo.</summary>
internal static class ShellIcons
{
  /// <summary>
  /// Lists are sized from the desktop icon the shell reports, so they follow the system icon size
  /// instead of assuming 16 or 32.
  /// </summary>
  private static ImageList CreateIL(bool large)
  {
    ImageList _IL = new ImageList();

    // Get the desktop icon to set reference size
    Icon _Icon = new ShellItem(ShellItems.Desktop, ShellItemUser.Current).
                                                                    GetIcon(large
                                                                    ? ShellItemIcons.Large
                                                                    : ShellItemIcons.Small);
    int _Size = large ? 32 : 16;
    // Falls back to 16x16 or 32x32 only when the shell gives no desktop icon.
    _IL.ImageSize  = _Icon?.Size ?? new Size(_Size, _Size);

    // Set the color depth
    _IL.ColorDepth = ColorDepth.Depth32Bit;

    return _IL;
  }

  /////////////////////////////////////////////////////////////////////////////////////////////////

  private static ImageList s_small = null;
  /// <summary>
  /// Both lists are created on first use and never released; keys are always added to both, so a
  /// key valid in one is valid in the other.
  /// </summary>
  private static ImageList s_large = null;

  /// <summary>Ottiene la collezione delle icone <b>small</b> (16x16).</summary>
  /// <value>Oggetto <see cref="ImageList"/>.</value>
  public static ImageList Small => s_small ?? (s_small = CreateIL(false));

  /// <summary>Ottiene la collezione delle icone <b>big</b> (32x32).</summary>
  /// <value>Oggetto <see cref="ImageList"/>.</value>
  public static ImageList Large => s_large ?? (s_large = CreateIL(true));

  /// <summary>Aggiunge alle liste delle icone due icone indicizzate corrispondenti alla
  /// risorsa specificata.</summary>
  /// <param name="id">Identificativo.</param>
  /// <param name="small">Icona <b>small</b>.</param>
  /// <param name="large">Icona <b>big</b>.</param>
  /// <returns>Chiave relativa alle immagini <b>small</b> e <b>big</b>.</returns>
  public static string AddCustom(int id, Icon small, Icon large = null)
  {
    // With neither icon given no key is created and the empty string tells the caller to use a
    // generic icon.
    if (small == null && large == null)
    {
      return "";
    }
    // The id is written as at least four hex digits, for example 255 gives "cu_00FF"; the prefix
    // keeps these keys apart from shell icon keys.
    string _Key = $"cu_{id:X4}";
    // Only the small list is checked, since both lists always receive the same keys together.
    if (Small.Images.ContainsKey(_Key))
    {
      return _Key;
    }
    // A missing size reuses the other icon, so both lists always get an image.
    Small.Images.Add(_Key, small ?? large);
    Large.Images.Add(_Key, large ?? small);
    return _Key;
  }

  /// <summary>Aggiunge alle liste delle icone due icone indicizzate corrispondenti a <i>item</i>.
  /// </summary>
  /// <param name="item">Oggetto <see cref="ShellItem"/>.</param>
  /// <param name="icon">Icona da includere, con possibilità di combinazione binaria.</param>
  /// <returns>Chiave relativa alle immagini <b>small</b> e <b>large</b>.</returns>
  /// <remarks>In mancanza di specifiche, un icona può corrispondere a uno qualunque delle tre
  /// combinazioni <see cref="ShellItemIcons.Small"/>, <see cref="ShellItemIcons.Normal"/> e
  /// <see cref="ShellItemIcons.Large"/> che è comunque aggiunta alle collezioni delle immagini
  /// <b>Small</b> e <b>Large</b> (in caso di <i>Normal</i> si considera come <i>Small</i>).<br/>
  /// Può accadere che l'applicazione richieda differenziazioni tra le icone in base al fatto
  /// che siano <b>selezionate</b> o <b>aperte</b>. In quest'ultimo caso <i>item</i> non dovrebbe
  /// essere un <i>SpecialFolder</i> o un oggetto caricato sulla <b>Shell</b>, poiché in quei casi
  /// può capitare che sia restituita la stessa immagine (di solito la più piccola cartella
  /// generica). In ogni caso se la ricerca fallisce le funzioni restitcuiscono la stringa vuota e il
  /// controllo della collezione di immagini dovrebbe aggiungere l'icona generica.</remarks>
  public static string GetKeyOf(ShellItem item, ShellItemIcons icon = ShellItemIcons.Small)
  {
    if (item == null)
    {
      return "";
    }
    int _IconId = item.GetIconId(icon);
    if (_IconId < 0)
    {
      return "";
    }
    // Open and selected variants get their own key; for example icon id 42, open and not selected,
    // gives "oi_002A".
    string _Key =
          $"{(icon.HasFlag(ShellItemIcons.Open) ? 'o' : 'n')}{(icon.HasFlag(ShellItemIcons.Selected)
                                                                        ? 's' : 'i')}_{_IconId:X4}";
    if (Small.Images.ContainsKey(_Key))
    {
      return _Key;
    }
    // The small list keeps only the open and selected flags, so a Large or Normal request still
    // stores a small image.
    Small.Images.Add(_Key, item.GetIcon(icon & ShellItemIcons.OpenSelected));
    // The large list always stores the large form of the same open and selected variant.
    Large.Images.Add(_Key, item.GetIcon(icon | ShellItemIcons.Large));
    return _Key;
  }
}

#endregion
///////////////////////////////////////////////////////////////////////////////////////////////////
}
