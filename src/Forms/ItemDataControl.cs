using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ValroVex.Quamezo;

namespace ValroVex.Forms
{
    /// <summary>
    /// Tree view di un albero <see cref="IItemData"/>: ogni nodo porta il proprio elemento nel Tag.
    /// </summary>
    [ToolboxBitmap(typeof(TreeView))]
    internal class ItemDataControl : TreeView
    {
        private const string s_branch = nameof(ItemIconType.Branch);
        private const string s_expanded = nameof(ItemIconType.ExpandedBranch);
        private const string s_leaf = nameof(ItemIconType.Leaf);

        private readonly ImageList m_small = new ImageList();
        private readonly ImageList m_large = new ImageList();
        private ItemCustomIconHandler m_customIcons;

        public ItemDataControl()
        {
            HideSelection = false;
            SetCustomIcons(null);
            SetIcons(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ImageList = null;
                m_small.Dispose();
                m_large.Dispose();
            }
            base.Dispose(disposing);
        }

        private void SetIcons(bool large)
        {
            ImageList = large ? m_large : m_small;
            // As in ShellTreeControl, 3 extra pixels keep the icons apart.
            var size = ImageList.ImageSize;
            Indent = size.Width + 3;
            ItemHeight = size.Height + 3;
        }

        [Description("Flag icone grandi (24x24)"), Category("Appearance")]
        [DefaultValue(false)]
        public bool LargeIcons
        {
            get { return ImageList == m_large; }
            set { if (LargeIcons != value) SetIcons(value); }
        }

        /// <summary>
        /// Imposta le icone dei rami e delle foglie; un gestore nullo, o che non restituisce
        /// un'icona, lascia quella predefinita (cartella per i rami, nessuna per le foglie).
        /// </summary>
        public void SetCustomIcons(ItemCustomIconHandler handler = null)
        {
            m_customIcons = handler;
            FillIcons(m_small, false);
            FillIcons(m_large, true);
            // Redraw with the new images; the keys of the nodes do not change.
            Invalidate();
        }

        private void FillIcons(ImageList list, bool large)
        {
            var size = large ? 24 : 16;
            list.Images.Clear();
            list.ColorDepth = ColorDepth.Depth32Bit;
            list.ImageSize = new Size(size, size);
            list.Images.Add(s_branch, CustomIcon(ItemIconType.Branch, large) ?? PNGx24.folder);
            list.Images.Add(s_expanded, CustomIcon(ItemIconType.ExpandedBranch, large) ?? CustomIcon(ItemIconType.Branch, large) ?? PNGx24.folder);
            list.Images.Add(s_leaf, CustomIcon(ItemIconType.Leaf, large) ?? new Bitmap(size, size));
        }

        private Image CustomIcon(ItemIconType type, bool large)
        {
            return m_customIcons?.Invoke(type, large);
        }

        public void ClearContent()
        {
            Nodes.Clear();
        }

        /// <summary>
        /// Mostra l'albero: con <paramref name="rootElement"/> la radice è un nodo (aperto),
        /// altrimenti i suoi figli diretti sono i nodi di primo livello.
        /// </summary>
        public void SetContent(IItemData elements, bool rootElement = false)
        {
            BeginUpdate();
            try
            {
                ClearContent();
                if (elements == null)
                    return;
                if (rootElement)
                    AddNode(Nodes, elements).Expand();
                else
                    AddNodes(Nodes, elements);
            }
            finally
            {
                EndUpdate();
            }
        }

        private static void AddNodes(TreeNodeCollection nodes, IItemData parent)
        {
            foreach (var item in parent)
            {
                if (item != null)
                    AddNode(nodes, item);
            }
        }

        private static TreeNode AddNode(TreeNodeCollection nodes, IItemData item)
        {
            var key = item.IsBranch ? s_branch : s_leaf;
            var node = new TreeNode(item.Text ?? "") { Tag = item, ImageKey = key, SelectedImageKey = key };
            nodes.Add(node);
            if (item.IsBranch)
                AddNodes(node.Nodes, item);
            return node;
        }

        /// <summary>
        /// Elemento del nodo specificato, o del nodo selezionato.
        /// </summary>
        public IItemData GetNodeData(TreeNode node = null)
        {
            return (node ?? SelectedNode)?.Tag as IItemData;
        }

        /// <summary>
        /// Seleziona il primo nodo con il valore specificato: solo tra le foglie, o anche tra i rami
        /// con <paramref name="branches"/>.
        /// </summary>
        /// <returns>Vero se il nodo è stato trovato; altrimenti la selezione non cambia.</returns>
        public bool SelectNode(Any value, bool branches = false)
        {
            // The nodes are listed in tree order and searched with the ItemData rules.
            var nodes = new List<TreeNode>();
            var items = new List<IItemData>();
            CollectNodes(Nodes, branches, nodes, items);

            TreeNode found = null;
            if (!ItemData.SearchIn(items, value, _index => found = nodes[_index]))
                return false;

            SelectedNode = found;
            found.EnsureVisible();
            return true;
        }

        private static void CollectNodes(TreeNodeCollection nodes, bool branches, List<TreeNode> found, List<IItemData> items)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Tag is IItemData item && (branches || !item.IsBranch))
                {
                    found.Add(node);
                    items.Add(item);
                }
                CollectNodes(node.Nodes, branches, found, items);
            }
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            if (e.Node.Tag is IItemData)
                e.Node.ImageKey = e.Node.SelectedImageKey = s_expanded;
            base.OnAfterExpand(e);
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            if (e.Node.Tag is IItemData)
                e.Node.ImageKey = e.Node.SelectedImageKey = s_branch;
            base.OnAfterCollapse(e);
        }
    }
}
