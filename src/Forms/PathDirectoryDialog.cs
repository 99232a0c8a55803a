/*
 * Shows a ShellForm for picking a folder, with its options taken from the properties. Only
 * existing folders pass, plus the optional Validate check, and on OK the chosen folder is written
 * back to Path.
 */
using ValroVex.OS;
using System.Windows.Forms;

namespace ValroVex.Forms
{
    internal sealed class PathDirectoryDialog
    {
        public PathDirectoryDialog(PathItem path = default(PathItem), string title = null, string checkFile = null)
        {
            Path = path;
            Title = title;
            RootItem = null;
            ViewRootItem = true;
            LockPathBox = false;
            Validate = null;

            SetValidationFile(checkFile);
        }

        public PathItem Path { get; set; }

        public string Title { get; set; }

        public ShellItem RootItem { get; set; }

        public bool ViewRootItem { get; set; }

        public bool LockPathBox { get; set; }

        public PathDirectoryDialogValidateHandler Validate { get; set; }

        /// <summary>
        /// Keeps only the file-name part of checkFile. A non-empty name makes a folder valid only
        /// when it contains that file, and an empty name leaves Validate unchanged.
        /// </summary>
        public void SetValidationFile(string checkFile)
        {
            checkFile = new PathItem(checkFile).Name(true);
            if (checkFile.Length > 0)
                Validate = p => p.Append(checkFile).FileExists();
        }

        public DialogResult ShowDialog()
        {
            using (var frm = new ShellForm())
            {
                frm.SelectedItem = Path;
                frm.Text = Title.ValidTrimmedString("Seleziona cartella");
                frm.RootItem = RootItem;
                frm.ViewRootItem = ViewRootItem;
                // Lists folders only and hides the Control Panel and Recycle Bin entries.
                frm.ShellParams.EnumFlags = ShellItemEnums.Folders;
                frm.ShellParams.Hidden.Add(ShellItems.ControlPanelFolder);
                frm.ShellParams.Hidden.Add(ShellItems.RecycleBinFolder);
                frm.LockPathBox = LockPathBox;
                frm.ValidateItem = scd =>
                                   {
                                       var dir = (PathItem) scd.Item;
                                       var ok = dir.DirectoryExists();
                                       // The custom check runs only for folders that exist.
                                       if (ok && Validate != null)
                                           ok = Validate(dir);

                                       return ok;
                                   };
                var res = frm.ShowDialog();
                if (res == DialogResult.OK)
                    Path = (PathItem) frm.SelectedItem;

                return res;
            }
        }
    }
}
