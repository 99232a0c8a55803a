using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ValroVex.Forms;
using ValroVex.OS;
using ValroVex.Security;
using ValroVex.Threading;
using Xunit;

namespace ValroVex.Tests
{
    /// <summary>
    /// WinForms tests, run under Xvfb. Dialogs are answered by a WinForms timer on the test thread,
    /// which ticks inside their modal loop.
    /// </summary>
    public class FormsTests
    {
        /// <summary>
        /// Calls act once on the first visible form of this thread that matches, then stops.
        /// </summary>
        internal static System.Windows.Forms.Timer Respond(Func<Form, bool> match, Action<Form> act)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            var done = false;
            timer.Tick += (_s, _e) =>
            {
                // Mono may tick again after Stop when the tick opened a nested dialog.
                var form = done ? null : Application.OpenForms.Cast<Form>().LastOrDefault(f => !f.InvokeRequired && f.Visible && match(f));
                if (form == null)
                    return;
                done = true;
                timer.Stop();
                act(form);
            };
            timer.Start();
            return timer;
        }

        internal static bool IsMessageBox(Form f) => f.GetType().Name == "MessageBoxForm";

        /// <summary>
        /// Presses the accept or the cancel button (No or Cancel in a box). The click is posted:
        /// Mono's modal loop checks whether its dialog has closed only after a posted message.
        /// </summary>
        private static void Press(Form f, bool accept) => Press((Button) (accept ? f.AcceptButton : f.CancelButton));

        private static void Press(Button button) =>
            button.FindForm().BeginInvoke(new Action(button.PerformClick));

        //--------------------------------------------------------------------------------
        // Msg

        [Fact]
        public void FaultMessagePolicy_ShowsBoxWithAppTitle()
        {
            string caption = null;
            using (Respond(IsMessageBox, f => { caption = f.Text; Press(f, true); }))
            using (Fault.ActionMessage(SeverityLevel.Warning))
                Fault.Catch(new InvalidOperationException("Errore di prova"));

            Assert.Equal(AppCore.Title, caption);
        }

        [Fact]
        public void Question_ReturnsPressedButton_AndHonoursDefault()
        {
            using (Respond(IsMessageBox, f => Press(f, false)))
                Assert.Equal(DialogResult.No, Msg.Question("Continuare?"));

            // The default button has the focus: Btn2 of YesNo is No.
            using (Respond(IsMessageBox, f => Press((Button) f.ActiveControl)))
                Assert.Equal(DialogResult.No, Msg.Question("Eliminare?", MsgButton.YesNo, MsgDefault.Btn2));
        }

        //--------------------------------------------------------------------------------
        // ControlFlag, WaitCursor

        [Fact]
        public void ControlFlag_IsSetUntilEveryScopeIsReleased()
        {
            var flag = new ControlFlag();
            var released = 0;
            var seenSet = true;
            Assert.False(flag);
            using (flag.Set())
            {
                var inner = flag.Set(() => { released++; seenSet = flag; });
                Assert.True(flag);
                inner.Dispose();
                inner.Dispose();
                // The outer scope still holds the flag; the action ran once.
                Assert.True(flag);
                Assert.Equal(1, released);
                Assert.True(seenSet);
            }
            Assert.False(flag);
        }

        [Fact]
        public void ControlFlag_ActionRunsAfterRelease()
        {
            var flag = new ControlFlag();
            bool? seen = null;
            using (flag.Set(() => seen = flag)) { }
            Assert.False(seen);
        }

        [Fact]
        public void WaitCursor_RestoresNestedStates()
        {
            using (var control = new Control())
            {
                using (new WaitCursor(control))
                {
                    using (new WaitCursor(control))
                        Assert.True(control.UseWaitCursor);
                    Assert.True(control.UseWaitCursor);
                }
                Assert.False(control.UseWaitCursor);
            }
        }

        //--------------------------------------------------------------------------------
        // JobForm

        private static bool RunCounting(Job job, JobForm form, int steps, Action<TaskControl, int> step = null)
        {
            job.Title = "Lavoro di prova";
            job.Manager = form;
            return job.Start(() =>
            {
                using (var tc = new TaskControl())
                {
                    tc.Begin(steps, "Elaborazione");
                    for (var i = 1; i <= steps && !tc.Canceled; i++)
                    {
                        step?.Invoke(tc, i);
                        tc.Update(i);
                        Thread.Sleep(20);
                    }
                }
            });
        }

        [Fact]
        public void JobForm_RunsJobAndIsCancelledFromTheForm()
        {
            using (Fault.ActionNone())
            using (var job = new Job("Prova"))
            using (var form = new JobForm(JobFormCanceling.DoNotSuspend))
            {
                var percent = 0;
                // The form's cancel button is pressed once progress is under way.
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (_s, _e) =>
                {
                    percent = job.RootTaskState?.Percent ?? 0;
                    if (!form.Visible || percent < 10)
                        return;
                    timer.Stop();
                    Press(form, false);
                };
                timer.Start();

                var result = RunCounting(job, form, 500, (tc, i) => { if (i == 1) Job.Log("Primo passo"); });

                timer.Dispose();
                Assert.False(result);
                Assert.True(job.Canceled || !job.Success);
                Assert.InRange(percent, 10, 99);
                Assert.False(form.Visible);
                Assert.Equal("Lavoro di prova", form.Text);
                Assert.Contains(form.Controls.OfType<LogControl>().Single().Items.Cast<ListViewItem>(), i => i.Text == "Primo passo");
            }
        }

        [Fact]
        public void JobForm_CompletedJobReturnsTrue()
        {
            using (Fault.ActionNone())
            using (var job = new Job("Prova"))
            using (var form = new JobForm(JobFormCanceling.DoNotSuspend))
                Assert.True(RunCounting(job, form, 5));
        }

        [Fact]
        public void JobForm_ConfirmedCancelMessageCancelsTheSuspendedJob()
        {
            var asked = false;
            using (Fault.ActionNone())
            using (var job = new Job("Prova"))
            using (var form = new JobForm(JobFormCanceling.Suspend) { CancelMessage = "Annullare l'operazione?" })
            using (Respond(f => f is JobForm, f => ((Button) f.CancelButton).PerformClick()))
            using (Respond(IsMessageBox, f => { asked = true; Press(f, true); }))
            {
                Assert.False(RunCounting(job, form, 100));
                Assert.True(asked);
                Assert.True(job.Canceled);
            }
        }

        [Fact]
        public void JobForm_FailingJobReturnsFalseAndLogsTheError()
        {
            using (Fault.ActionNone())
            using (var job = new Job("Prova"))
            using (var form = new JobForm(JobFormCanceling.DoNotSuspend))
            {
                var result = RunCounting(job, form, 5, (tc, i) => { if (i == 3) throw new InvalidOperationException("Guasto"); });
                Assert.False(result);
                Assert.Contains(form.Controls.OfType<LogControl>().Single().Items.Cast<ListViewItem>(), i => i.Text == "Guasto");
            }
        }

        //--------------------------------------------------------------------------------
        // ShellForm via PathDirectoryDialog

        [Fact]
        public void PathDirectoryDialog_ReturnsFolderThatPassesItsValidator_AndRefusesOthers()
        {
            using (var root = new TempFolder())
            {
                var good = Directory.CreateDirectory(root.Path.Append("buona")).FullName;
                var bad = Directory.CreateDirectory(root.Path.Append("cattiva")).FullName;
                File.WriteAllText(Path.Combine(good, "segno.txt"), "");
                using (Fault.ActionNone())
                {
                    var dlg = new PathDirectoryDialog(new PathItem(good), "Prova", "segno.txt");
                    using (Respond(f => f is ShellForm, f => Press(f, true)))
                        Assert.Equal(DialogResult.OK, dlg.ShowDialog());
                    Assert.Equal(new PathItem(good), dlg.Path);

                    var okEnabled = true;
                    dlg = new PathDirectoryDialog(new PathItem(bad), "Prova", "segno.txt");
                    using (Respond(f => f is ShellForm, f =>
                    {
                        okEnabled = ((Button) f.AcceptButton).Enabled;
                        Press(f, true);
                        Press(f, false);
                    }))
                        Assert.Equal(DialogResult.Cancel, dlg.ShowDialog());
                    Assert.False(okEnabled);
                    Assert.Equal(new PathItem(bad), dlg.Path);

                    // A path typed in the box is confirmed with OK.
                    dlg = new PathDirectoryDialog(new PathItem(bad), "Prova", "segno.txt");
                    using (Respond(f => f is ShellForm, f =>
                    {
                        var box = (TextBox) f.Controls["txtPath"];
                        box.Text = good;
                        box.Modified = true;
                        Press(f, ((Button) f.AcceptButton).Enabled);
                    }))
                        Assert.Equal(DialogResult.OK, dlg.ShowDialog());
                    Assert.Equal(new PathItem(good), dlg.Path);
                }
            }
        }

        //--------------------------------------------------------------------------------
        // AboutForm, LicenseForm

        [Fact]
        public void AboutForm_ShowsHolderOnlyWhenTheLicenceHasOne()
        {
            using (var f = new AboutForm(License.Empty))
            {
                f.Show();
                Application.DoEvents();
                Assert.False(f.Controls["lblLicense"].Visible);
                Assert.Equal(AppCore.Title, f.Controls["lblTitle"].Text);
            }
            var license = new License { Customer = new LicenseRegistry { Name = "Rossi Srl", VatCode = "01234567890" } };
            using (var f = new AboutForm(license))
            {
                f.Show();
                Application.DoEvents();
                Assert.True(f.Controls["lblLicense"].Visible);
                Assert.Contains("Rossi Srl", f.Controls["lblLicense"].Text);
            }
        }

        [Fact]
        public void LicenseForm_OpensWithEmptyLicence_AndLoadsItsIcon()
        {
            using (var f = new LicenseForm(License.Empty))
            {
                f.Show();
                Application.DoEvents();
                Assert.NotNull(f.Icon);
                Assert.Equal(1, f.Controls.OfType<ListView>().Single(l => l.Name == "lstModules").Items.Count);
            }
        }

        [Theory]
        [InlineData(typeof(AuthLogForm))]
        [InlineData(typeof(AuthUsersForm))]
        [InlineData(typeof(EDMConfigForm))]
        [InlineData(typeof(LicenseForm))]
        public void FormResources_HoldTheIconTheFormsRead(Type form)
        {
            var resources = new System.ComponentModel.ComponentResourceManager(form);
            Assert.IsType<Icon>(resources.GetObject("$this.Icon"));
        }

        //--------------------------------------------------------------------------------
        // ItemDataControl

        private static ItemData Tree()
        {
            var root = ItemData.NewBranch("R", "Radice");
            var area = root.AddBranch(10, "Area");
            area.Add(1, "Uno");
            area.Add(2, "Due");
            root.Add(3, "Tre");
            root.Add(10, "Foglia dieci");
            return root;
        }

        [Fact]
        public void AnyControl_TreeSelectsTheNodeOfItsValue()
        {
            using (var any = new AnyControl { ControlType = InputControlType.TreeView, DataType = typeof(int) })
            {
                any.SetContent(Tree());
                any.Value = 2;
                var tree = any.Controls.OfType<ItemDataControl>().Single();
                Assert.Equal("Due", tree.GetNodeData().Text);
            }
        }

        [Fact]
        public void ItemDataControl_ShowsTheTreeAndSelectsByValue()
        {
            using (var tree = new ItemDataControl())
            {
                tree.SetContent(Tree(), true);
                Assert.Single(tree.Nodes);
                Assert.Equal(3, tree.Nodes[0].Nodes.Count);

                // Leaves come first; branches only when asked.
                Assert.True(tree.SelectNode(10));
                Assert.Equal("Foglia dieci", tree.GetNodeData().Text);
                Assert.False(tree.SelectNode("R"));
                Assert.True(tree.SelectNode("r", true));
                Assert.Equal("Radice", tree.GetNodeData().Text);

                // A missing value leaves the selection alone.
                Assert.False(tree.SelectNode(99, true));
                Assert.Equal("Radice", tree.GetNodeData().Text);

                tree.SetContent(Tree());
                Assert.Equal(3, tree.Nodes.Count);
                tree.ClearContent();
                Assert.Empty(tree.Nodes);
                Assert.Null(tree.GetNodeData());
            }
        }

        [Fact]
        public void ItemDataControl_CustomIconsAndSize()
        {
            using (var tree = new ItemDataControl())
            {
                Assert.Equal(new Size(16, 16), tree.ImageList.ImageSize);
                tree.LargeIcons = true;
                Assert.Equal(new Size(24, 24), tree.ImageList.ImageSize);

                var asked = 0;
                tree.SetCustomIcons((type, large) => { asked++; return type == ItemIconType.Leaf ? new Bitmap(large ? 24 : 16, large ? 24 : 16) : null; });
                Assert.True(asked >= 2);
                Assert.True(tree.ImageList.Images.ContainsKey("Leaf"));
                Assert.True(tree.ImageList.Images.ContainsKey("Branch"));
            }
        }

        //--------------------------------------------------------------------------------
        // RowsetControl

        [Fact]
        public void RowsetControl_MarksRowsAsItsMarkingAllows()
        {
            var table = new DataTable();
            table.Columns.Add("Nome", typeof(string));
            foreach (var n in new[] { "c", "a", "b" })
                table.Rows.Add(n);

            using (var form = new Form())
            {
                var grid = new RowsetControl { Dock = DockStyle.Fill, AllowUserToAddRows = false };
                form.Controls.Add(grid);
                grid.DataSource = table;
                form.Show();
                Application.DoEvents();

                grid.Rows[0].Mark();
                grid.Rows[2].Mark();
                Assert.True(grid.Rows[0].IsMarked());
                Assert.False(grid.Rows[1].IsMarked());
                Assert.True(grid.IsRowMarked(2));

                // The mark follows its data row through a sort.
                grid.Sort(grid.Columns[0], System.ComponentModel.ListSortDirection.Ascending);
                Assert.Equal("c", grid.Rows[2].GetValue("Nome", ""));
                Assert.True(grid.Rows[2].IsMarked());

                grid.Rows[2].Mark(false);
                Assert.False(grid.IsRowMarked(2));

                grid.Marking = RowsetMarking.Single;
                grid.Mark(0);
                grid.Mark(1);
                Assert.False(grid.IsRowMarked(0));
                Assert.True(grid.IsRowMarked(1));

                grid.Marking = RowsetMarking.Disabled;
                grid.Mark(2);
                Assert.False(grid.IsRowMarked(1));
                Assert.False(grid.IsRowMarked(2));
                Assert.False(grid.IsRowMarked(7));
            }
        }

        //--------------------------------------------------------------------------------
        // PictureControl

        [Fact]
        public void PictureControl_FitKeepsStretchedHeightInside()
        {
            using (var image = new Bitmap(100, 100))
            using (var picture = new PictureControl { BorderStyle = BorderStyle.None, ClientSize = new Size(200, 200) })
            using (var target = new Bitmap(200, 200))
            {
                // Horizontal resolution twice the vertical: the height is shown doubled.
                image.SetResolution(192, 96);
                // Without an image the actual-dpi zoom keeps the factor.
                picture.Zoom(PictureZoom.ActualDPI);
                Assert.Equal(1f, picture.ZoomFactor, 3);
                picture.Image = image;
                picture.Zoom(PictureZoom.Fit);
                picture.DrawToBitmap(target, new Rectangle(0, 0, 200, 200));
                Assert.Equal(1f, picture.ZoomFactor, 3);
            }
        }
    }
}
