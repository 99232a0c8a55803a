using ValroVex;
using ValroVex.Forms;
using ValroVex.OS;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ValroVex.Forms {
  /// <summary>
  /// Controllo tree view per visualizzare elementi di shell
  /// </summary>
  [ToolboxBitmap(typeof(TreeView))]
  class ShellTreeControl : TreeView {

    //
    // Gestione degli eventi
    //

    /// <summary>
    /// Definita per evitare di aggiungere tutti i nodi al termine dei processi necessari ad
    /// inizializzare il control alla loro visualizzazione
    /// </summary>
    const string s_hasContent = "@Enumerable";

    /// <summary>
    /// Dichiazione di evento scatenato durante processo di aggiunta di un nuovo nodo
    /// </summary>
    [Description("Evento per controllo elemento da aggiungere"), Category("Behavior")]
    public event EventHandler<ShellControlCheckEventArgs> BeforeAdd;

    //
    // Costruttore
    //

    public ShellTreeControl() {
      //
      // Impostazione dimensione delle icone
      //
      SetIcons(false);
      //
      // Imposta il sort-order
      //
      TreeViewNodeSorter = new NodeSorter();
      //
      // Imposta la visualizzazione della selezione anchecon altro focus
      //
      HideSelection = false;
    }

    //
    // Gestione delle icone e della loro dimensione
    //

    void SetIcons(bool large = false) {
      ImageList = large ? ShellIcons.Large : ShellIcons.Small;
      var size = ImageList.ImageSize;
      // The extra 3 pixels keep icons from touching; with 16x16 icons the indent and the row
      // height are both 19.
      Indent = size.Width + 3;
      ItemHeight = size.Height + 3;
    }

    /// <summary>
    /// Proprieta' per indicare se il tree visualizza le grandi icone. Se cambia la proprieta,
    /// bisogna forzare il refresh dei dati
    /// </summary>
    [Description("Dimensione delle icone"), Category("Appearance")]
    [DefaultValue(false)]
    public bool LargeIcons {
      // Large icons are detected by comparing with the shared large image list, so any other image
      // list counts as small.
      get { return ImageList != null && ImageList.Equals(ShellIcons.Large); }
      // Changing the size only swaps the image list; nodes already in the tree keep their keys and
      // must be reloaded by the caller.
      set { if (LargeIcons != value) SetIcons(value); }
    }

    protected virtual void OnBeforeAdd(object sender, ShellControlCheckEventArgs e) {
      Fault.Invoke(BeforeAdd, this, e);
    }

    //
    // Accesso al contenuto
    //

    /// <summary>
    /// Aggiunge al nodo specificato il singolo elemento della shell
    /// </summary>
    public TreeNode AddItem(ShellItem si, ShellControlParams scp = null, TreeNode parent = null) {
      if (si == null) return null;
      try {
        var itemData = new ShellControlData(si, scp);
        //
        // Chiede conferma se aggiungere o meno l'elemento
        //
        if (!itemData.Check(OnBeforeAdd))
          return null; // tasto rinuncia selezionato
        //
        // Crea nodo
        //
        var newnode = new TreeNode();
        //
        // Imposta il nome del nodo
        //
        newnode.Text = itemData.Info.DisplayName;
        //
        // Chiave per le icone
        //
        newnode.ImageKey = ShellIcons.GetKeyOf(itemData.Item);
        // The selected key differs from the normal one so the selected node can show its own icon;
        // expand and collapse swap both keys together.
        newnode.SelectedImageKey = ShellIcons.GetKeyOf(itemData.Item, ShellItemIcons.Selected);
        newnode.Tag = itemData;
        //
        // Inserisce un nodo di test per capire se serve visualizzare il segno +
        //
        if (itemData.Params.Enumerate && itemData.Item.HasContent())
          newnode.Nodes.Add(s_hasContent, "");
        //
        // Aggiunge nodo
        //
        (parent?.Nodes ?? Nodes).Add(newnode);
        return newnode;
      } catch (Exception e) {
        Fault.Catch(e);
      }
      return null;
    }

    /// <summary>
    /// Aggiunge tutti gli elementi restituiti dalla enumerazione eseguita da ShellItem
    /// </summary>
    public bool AddContent(ShellItem si, ShellControlParams scp, TreeNode parent = null) {
      if (si == null)
        return false;
      try {
        using (new WaitCursor(this)) {
          if (scp == null)
            scp = new ShellControlParams();
          //
          // Inizializza l'enumerazione
          //
          if (!si.EnumObjects(scp.EnumFlags))
            return true;
          // EnumNext returns null at the end of the enumeration; each child is added under its own
          // fault scope so one failing item does not stop the rest.
          for (ShellItem child = si.EnumNext(); child != null; child = si.EnumNext())
            using (Fault.ActionNone()) {
              AddItem(child, scp, parent);
            }
          return true;
        }
      } catch (Exception e) {
        Fault.Catch(e);
        return false;
      } finally {
        // The enumeration is released in every case, including the early return when EnumObjects
        // fails and when an exception is caught.
        si.EnumRelease();
      }
    }

    public bool AddContent(ShellControlData scd, TreeNode parent = null) {
      return scd == null ? false : AddContent(scd.Item, scd.Params, parent);
    }

    /// <summary>
    /// Carica i nodi in un pseudo-nodo dopo aver cancellato un item fittizio
    /// </summary>
    public bool LoadNodeContent(TreeNode node, bool forced = false) {
      if (node == null) return false;
      try {
        var nodes = node.Nodes;
        // The placeholder child exists only so the node shows an expand sign before its real
        // children are loaded; removing it forces a load even if the caller passed forced as
        // false.
        if (nodes.ContainsKey(s_hasContent)) {
          nodes.RemoveByKey(s_hasContent);
          forced = true;
        }
        // A node that already has real children is never reloaded, and a node without the
        // placeholder is only loaded when forced, so opening an empty folder twice does not
        // enumerate it again.
        if (nodes.Count != 0 || !forced)
          return true;
        // Errors from the enumeration are rethrown here so they reach the catch below and the
        // method returns false instead of true.
        using (Fault.ActionThrow()) {
          return AddContent(node.Tag as ShellControlData, node);
        }
      } catch (Exception e) {
        Fault.Catch(e);
        return false;
      }
    }

    /// <summary>
    /// Indica se l'elemento specificato e' presente negli elementi di tipo TreeNode indicati
    /// </summary>
    TreeNode SearchInNodes(ShellItem si, TreeNodeCollection nodes) {
      foreach (TreeNode node in nodes) {
        ShellControlData nodedata = node.Tag as ShellControlData;
        ShellItem nodeitem = nodedata?.Item;
        if (nodeitem == null) continue;
        //
        // L'elemento e' il nodo cercato
        //
        if (si.Equals(nodeitem))
          return node;
        //
        // Se l'elemento e' presente dentro a questo nodo (cioe' uguale a questo nodo o
        // un suo discendente e quindi chiave dell'elemento inizia come la chiave del nodo)
        // cerco dnetro il nodo
        //
        if (!si.IsContainedIn(nodeitem))
          continue;
        //
        // Carica l'albero di esplorazione in questo nodo se non e' gia' caricato.
        // E' utile per trovare nodi anche se non trova la cartella richiesta e' talvolta
        // utile per il tracing perche' restituisce il PIDL del shell dove fallisce la
        // conversione da persist-name e quindi puo' servire per capire a quale punto
        // del PIDL si blocca il path store
        //
        using (Fault.ActionNone()) LoadNodeContent(node);
        //
        // Ora cerca all'interno dei nodi del nodo corrente
        //
        TreeNode found = SearchInNodes(si, node.Nodes);
        //
        // Se non e' presente lo inserisce
        //
        if (found == null && AddItem(si.GetFirstParent(nodeitem), nodedata.Params, node) != null)
          found = SearchInNodes(si, node.Nodes);
        if (found != null)
          return found;
      }
      return null;
    }

    /// <summary>
    /// Restituisce il nodo rappresentato dall'elemento specificato
    /// </summary>
    public TreeNode SearchItem(ShellItem si) {
      try {
        using (new WaitCursor(this)) {
          return SearchInNodes(si, Nodes);
        }
      } catch {
        // Any failure during the search is treated as not found.
        return null;
      }
    }

    /// <summary>
    /// Seleziona nel treeview il nodo corrispondente allo shell-item specificato
    /// </summary>
    public bool SelectItem(ShellItem si, bool expand = false) {
      TreeNode node = SearchItem(si);
      if (node == null)
        return false;
      SelectedNode = node;
      if (expand)
        node.Expand();
      node.EnsureVisible();
      return true;
    }

    public ShellControlData GetItemData(TreeNode node = null) {
      try {
        if (node == null)
          node = SelectedNode;
        return node?.Tag as ShellControlData;
      } catch {
      }
      return null;
    }

    public ShellItem GetItem(TreeNode node = null) {
      return GetItemData(node)?.Item;
    }

    //
    // Eventi
    //

    /// <summary>
    /// Carica i sottonodi di un nodo
    /// </summary>
    protected override void OnBeforeExpand(TreeViewCancelEventArgs e) {
      // Loading runs between BeginUpdate and EndUpdate so adding many children redraws the tree
      // once, before the base class expands the node.
      BeginUpdate();
      using (Fault.ActionNone()) {
        LoadNodeContent(e.Node);
      }
      EndUpdate();
      base.OnBeforeExpand(e);
    }

    /// <summary>
    /// Imposta le immagini del nodo espanso
    /// </summary>
    protected override void OnAfterExpand(TreeViewEventArgs e) {
      var snode = e.Node;
      ShellControlData snodedata = snode.Tag as ShellControlData;
      if (snodedata != null) {
        snode.ImageKey = ShellIcons.GetKeyOf(snodedata.Item, ShellItemIcons.Open);
        snode.SelectedImageKey = ShellIcons.GetKeyOf(snodedata.Item, ShellItemIcons.OpenSelected);
      }
      base.OnAfterExpand(e);
    }

    protected override void OnAfterCollapse(TreeViewEventArgs e) {
      var snode = e.Node;
      ShellControlData snodedata = snode.Tag as ShellControlData;
      if (snodedata != null) {
        snode.ImageKey = ShellIcons.GetKeyOf(snodedata.Item);
        snode.SelectedImageKey = ShellIcons.GetKeyOf(snodedata.Item, ShellItemIcons.Selected);
      }
      base.OnAfterCollapse(e);
    }

    /// <summary>
    /// Il sorter dei nodi
    /// </summary>
    class NodeSorter : IComparer {
      public int Compare(object x, object y) {
        TreeNode tx = x as System.Windows.Forms.TreeNode;
        TreeNode ty = y as System.Windows.Forms.TreeNode;
        // Nodes without ShellControlData pass null to the comparison together with their text.
        return ShellControlData.Compare(tx.Tag as ShellControlData, ty.Tag as ShellControlData, tx.Text, ty.Text);
      }
    }
  }
}
