/*
 * Shows a license in three lists: the customer's details with the installation ID, the details of
 * one issuer, and every licensed module grouped by issuer. OnLoad first builds the image list, the
 * monospace font and both context menus, then ViewLicenses fills the lists, because the item
 * builders need those objects. Selecting a module redraws the issuer list from the issuer stored
 * in that module's group, and clicking a module column header re-sorts the modules through the
 * nested comparer. OnDispose, called by the designer's Dispose, releases the objects created here.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using ValroVex.Data;
using ValroVex.OS;
using ValroVex.Security;
using ValroVex.Quamezo;

namespace ValroVex.Forms
{
///////////////////////////////////////////////////////////////////////////////////////////////////
#region LicenseForm

partial class LicenseForm : Form
{
  /// <summary>Comparatore per l'ordinamento delle liste.</summary>
  private class _Sorter : IComparer
  {
    /// <summary>
    /// Index of the subitem being compared, and whether the order is reversed.
    /// </summary>
    private int  m_column;
    private bool m_descending;

    /// <param name="column">Colonna di ordinamento.</param>
    public _Sorter(int column) => m_column = column;

      /// <param name="column">Colonna di ordinamento.</param>
    public void SetColumn(int column)
    {
      // Clicking the same column again flips the direction; a new column always starts ascending.
      // For example, SetColumn(2) twice in a row gives ascending, then descending.
      if (column == m_column)
      {
        m_descending = !m_descending;
        return;
      }
      m_column     = column;
      m_descending = false;
    }

    /// <summary>
    /// Uses the subitem's Tag when set, otherwise its Text. The subitems built here set no Tag, so
    /// every column compares as text; for example, a count of "10" sorts before "9".
    /// </summary>
    private IComparable Item(object obj)
    {
      ListViewItem.ListViewSubItem _SI = ((ListViewItem)obj).SubItems[m_column];
      return (_SI.Tag ?? _SI.Text) as IComparable;
    }

    /// <summary>Metodo invocato per confrontare due oggetti.</summary>
    /// <param name="x">Primo oggetto.</param>
    /// <param name="y">Secondo oggetto.</param>
    /// <returns>Risultato del confronto: &gt;0 se <i>x</i> è maggiore di <i>y</i>, zero se sono
    /// uguali, &lt;0 se <i>x</i> è minore di <i>y</i>.</returns>
    public int Compare(object x, object y)
    {
      // When x yields nothing comparable the result is -1, so x sorts first; the sign is then
      // flipped for descending order.
      int _Compare = Item(x)?.CompareTo(Item(y)) ?? -1;
      return m_descending ? -_Compare : _Compare;
    }
  }

  /// <summary>
  /// Never null after the constructor, which falls back to the empty license.
  /// </summary>
  private readonly ILicense  m_license;
  /// <summary>
  /// Issuer currently shown in lstIssuer, compared by reference so the same group does not redraw
  /// the list.
  /// </summary>
  private          ILicenseRegistry m_issuer;

  /// <summary>
  /// m_ccm belongs to the installation ID row of the customer list, m_lcm to the module list.
  /// </summary>
  private readonly ContextMenu        m_ccm = new ContextMenu();
  private readonly ContextMenu        m_lcm = new ContextMenu();
  private readonly ImageList      m_il = new ImageList();
  private readonly _Sorter        m_sorter = new _Sorter(0);

  /// <summary>
  /// Row holding the installation ID, used to hit-test right clicks. It is set only when
  /// ViewRegistry receives an ID.
  /// </summary>
  private ListViewItem            m_idItem;
  /// <summary>
  /// Null until OnLoad creates it; the list builders apply it to key and ID cells.
  /// </summary>
  private Font                    m_courier;

  private static readonly Color   Highlight = Color.Blue;
  private const string            s_used = "used", s_expired = "expired", s_unused = "unused";

  public LicenseForm(ILicense license)
  {
    m_license = license ?? ValroVex.Security.License.Empty;
    /////////////////////////////////////////////////////////////////////////////////////////////
    InitializeComponent();
    /////////////////////////////////////////////////////////////////////////////////////////////
  }

  private void OnDispose()
  {
    m_courier.DisposeIfValid();
    m_il.Dispose();
    m_ccm.Dispose();
    m_lcm.Dispose();
  }

  private void CopyId() => Clipboard.SetText(m_license.InstallationId);

  private void Export()
  {
    try
    {
      using (Fault.ActionThrow(SeverityLevel.Warning))
      {
        PathDirectoryDialog _Dlg = new PathDirectoryDialog(PathItem.UserDesktop,
                                                           "Esporta licenza d'uso");
        if (_Dlg.ShowDialog() == DialogResult.OK)
        {
          m_license.ExportTo(_Dlg.Path, PathOverwrite.Allow);
        }
      }
    }
    catch (Exception _X) { Fault.CatchAndMessage(_X); }
  }

  /// <summary>
  /// Rebuilds a two-column list with six fixed registry rows and, optionally, an installation ID
  /// row in the monospace font.
  /// </summary>
  private void ViewRegistry(ListView list, ILicenseRegistry registry = null,
                            string installationId = null)
  {
    ListViewItem _Add(string _desc, string _data, bool _courier)
    {
      ListViewItem _Item = new ListViewItem();
      _Item.Text          = _desc;
      // Must be false, or the subitem colour and font below are ignored in favour of the item's
      // style.
      _Item.UseItemStyleForSubItems = false;
      ListViewItem.ListViewSubItem _SI = _Item.SubItems.Add(_data);
      _SI.ForeColor       = Highlight;
      if (_courier)
      {
        _SI.Font = m_courier;
      }
      list.Items.Add(_Item);
      return _Item;
    }
    list.Clear();
    list.View           = View.Details;
    list.DisableColumnSizing();
    list.Sorting        = SortOrder.None;
    list.MultiSelect    = false;
    list.FullRowSelect  = true;
    list.HideSelection  = true;
    list.LabelEdit      = false;
    list.HeaderStyle    = ColumnHeaderStyle.None;
    list.Columns.Add("Descrizione", 110);
    list.Columns.Add("Dati");
    list.FitColumn();

    // With no registry, a blank one is shown, so the six rows still appear.
    if (registry == null)
    {
      registry = new LicenseRegistry();
    }
    _Add("Ragione Sociale", registry.Name.ValidString("-"), false);
    _Add("Cod. Fisc. / P.IVA", registry.VatCode.ValidString("-"), false);
    _Add("Indirizzo", registry.Address.ValidString("-"), false);
    _Add("CAP", registry.PostalCode.ValidString("-"), false);
    _Add("Città", registry.City.ValidString("-"), false);
    _Add("Provincia", registry.Province.ValidString("-"), false);
    if (installationId != null)
    {
      m_idItem = _Add("ID installazione", installationId, true);
    }
  }

  private void ViewLicenses() // View the license object
  {
    void _Add(ILicenseModule _module, ListViewGroup _group)
    {
      ListViewItem _Item = new ListViewItem();
      _Item.Text       = _module.Name;
      // Valid modules get the green image, Expired ones the red, and any other status the grey.
      switch (_module.Status)
      {
        case LicenseModuleStatus.Valid:
          _Item.ImageKey = s_used;
          break;
        case LicenseModuleStatus.Expired:
          _Item.ImageKey = s_expired;
          break;
        default:
          _Item.ImageKey = s_unused;
          break;
      }
      _Item.UseItemStyleForSubItems = false;
      _Item.SubItems.Add((string)_module.LicenseCode.ToAny());
      _Item.SubItems.Add(new ListViewItem.ListViewSubItem()
                                  { Text = _module.Key, ForeColor = Highlight, Font = m_courier });
      _Item.SubItems.Add(_module.ReleaseDate.ToShortDateString());
      int _Count = _module.Count;
      // A count of zero is shown as "-".
      _Item.SubItems.Add(_Count == 0 ? "-" : _Count.ToString());
      _Item.SubItems.Add(_module.Description).ForeColor = Highlight;
      _Item.Group      = _group;
      lstModules.Items.Add(_Item);
    }

    // The issuer list starts empty and is filled when a module is selected.
    ViewRegistry(lstCustomer, m_license.Customer, m_license.InstallationId);
    ViewRegistry(lstIssuer);

    lstModules.Clear();
    lstModules.View          = View.Details;
    lstModules.SmallImageList = m_il;
    lstModules.ListViewItemSorter = m_sorter;
    lstModules.MultiSelect   = false;
    lstModules.FullRowSelect = true;
    lstModules.HideSelection = true;
    lstModules.LabelEdit     = false;
    lstModules.Columns.Add("Nome", 80);
    lstModules.Columns.Add("Lic", 40);
    lstModules.Columns.Add("Chiave", 70);
    lstModules.Columns.Add("Rilascio", 70);
    lstModules.Columns.Add("Qt", 25, HorizontalAlignment.Center);
    lstModules.Columns.Add("Modulo");
    lstModules.ContextMenu   = m_lcm;

    // One group per license entry, named by the issuer's VAT code and carrying the issuer in Tag
    // for the selection handler.
    foreach (ILicenseEntry _Entry in m_license)
    {
      string     _VatCode = _Entry.Issuer.VatCode.ValidString("-");
      ListViewGroup _Group = new ListViewGroup()
                     {
                       Name   = _VatCode,
                       Header = $"Fornitore: {_Entry.Issuer.Name.ValidString("Licenza")} ({_VatCode})",
                       Tag    = _Entry.Issuer
                     };
      lstModules.Groups.Add(_Group);
      foreach (ILicenseModule _Module in _Entry)
      {
        _Add(_Module, _Group);
      }
    }
    // With no modules, a placeholder row with no group is added. Otherwise the first item is
    // selected, which raises SelectedIndexChanged and shows that item's issuer.
    if (lstModules.Items.Count == 0)
    {
      _Add(new LicenseModule() { Description = "Licenza assente" }, null);
    }
    else
    {
      lstModules.Items[0].Selected = true;
    }
    lstModules.FitColumn();
  }

  /// <summary>
  /// The images and the font must exist before ViewLicenses builds the items; base.OnLoad runs
  /// last, so Load handlers see the filled lists.
  /// </summary>
  protected override void OnLoad(EventArgs e)
  {
    m_il.ColorDepth = ColorDepth.Depth32Bit;
    m_il.Images.Clear();
    m_il.ImageSize  = new Size(16, 16);
    m_il.Images.Add(s_used,    PNGx16.nav_plain_green);
    m_il.Images.Add(s_expired, PNGx16.nav_plain_red);
    m_il.Images.Add(s_unused,  PNGx16.nav_plain_gray);
    Font _Def = lstModules.Font;
    // One unit larger than the module list's font, and bold.
    m_courier = new Font("Consolas", _Def.Size + 1F, FontStyle.Bold, _Def.Unit);
    m_ccm.MenuItems.Add("Copia ID installazione", (_sender, _e) => { CopyId(); });
    m_lcm.MenuItems.Add("Esporta licenza d'uso",  (_sender, _e) => { Export(); });
    ViewLicenses();
    base.OnLoad(e);
  }

  /// <summary>
  /// Column widths depend on the client size, so every list is refitted after a resize.
  /// </summary>
  protected override void OnSizeChanged(EventArgs e)
  {
    base.OnSizeChanged(e);
    lstCustomer.FitColumn();
    lstIssuer.FitColumn();
    lstModules.FitColumn();
  }

  private void splitRegistries_SplitterMoved(object sender, SplitterEventArgs e)
  {
    lstCustomer.FitColumn();
    lstIssuer.FitColumn();
  }

  /// <summary>
  /// Only a right click inside the ID row opens the copy menu.
  /// </summary>
  private void lstCustomer_MouseClick(object sender, MouseEventArgs e)
  {
    if (e.Button == MouseButtons.Right)
    {
      if (m_idItem.Bounds.Contains(e.Location))
      {
        m_ccm.Show(lstCustomer, e.Location);
      }
    }
  }

  private void lstModules_ColumnClick(object sender, ColumnClickEventArgs e)
  {
    m_sorter.SetColumn(e.Column);
    lstModules.Sort();
  }

  private void lstModules_SelectedIndexChanged(object sender, EventArgs e)
  {
    ListView.SelectedListViewItemCollection _SC = lstModules.SelectedItems;
    if (_SC.Count == 0)
    {
      return;
    }
    // The issuer comes from the selected item's group. The placeholder row has no group, so this
    // yields null and the issuer list shows a blank registry.
    ILicenseRegistry _Issuer = _SC[0].Group?.Tag as ILicenseRegistry;
    if (_Issuer == m_issuer)
    {
      return;
    }
    m_issuer = _Issuer;
    ViewRegistry(lstIssuer, _Issuer);
  }
}

#endregion
///////////////////////////////////////////////////////////////////////////////////////////////////
}
