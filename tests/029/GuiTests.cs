using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Melvato.Common;
using Melvato.Gui.Dialog;
using Xunit;

namespace Melvato.Gui.Tests
{
    /// <summary>Windows of 029 driven under Xvfb; one at a time, since the dialogs are modal.</summary>
    [Collection("gui")]
    public class GuiTests
    {
        static GuiTests()
        {
            // What the framework's culture start-up gives the message catalogue (no catalogue file here).
            NcMessage.SetCurrentCulture(System.Globalization.CultureInfo.CurrentUICulture);
        }

        /// <summary>Runs action once the first open form of the given type shows, from a timer on the UI thread.</summary>
        static void WhenShown(string formTypeName, Action<Form> action)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            int ticks = 0;
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == formTypeName && f.Visible);
                if (form == null && ++ticks < 100) return;
                timer.Stop();
                timer.Dispose();
                if (form != null) action(form);
            };
            timer.Start();
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        [Fact]
        public void MessageBoxAnswersTheButtonPressed()
        {
            WhenShown("NgMessageDialog", f => Find<Button>(f, "buttonNo").PerformClick());
            Assert.Equal(DialogResult.No, NgMessageBox.Show("Delete?", "t", MessageBoxButtons.YesNo, MessageBoxIcon.Question));

            // Escape is the Cancel button for OKCancel; with OK only, Escape answers OK.
            WhenShown("NgMessageDialog", f => SendKeysTo(f, Keys.Escape));
            Assert.Equal(DialogResult.Cancel, NgMessageBox.Show("Go?", "t", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning));
            WhenShown("NgMessageDialog", f => SendKeysTo(f, Keys.Escape));
            Assert.Equal(DialogResult.OK, NgMessageBox.ShowErrorMessage("Failed", "t"));
        }

        static void SendKeysTo(Form f, Keys key)
        {
            // ProcessDialogKey is what a key press reaches: Escape goes to CancelButton.
            MethodInfo m = typeof(Form).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic);
            m.Invoke(f, new object[] { key });
        }

        [Fact]
        public void DuringProcessingStartsAndStops()
        {
            NgDuringProcessing.Start("title", "working");
            try
            {
                Assert.True(SpinUntil(NgDuringProcessing.IsDisplaying));
            }
            finally
            {
                NgDuringProcessing.Stop();
            }
            Assert.False(NgDuringProcessing.IsDisplaying());

            // A second Start after Stop shows a new dialog.
            NgDuringProcessing.Start("title", "again");
            Assert.True(SpinUntil(NgDuringProcessing.IsDisplaying));
            NgDuringProcessing.Stop();
        }

        static bool SpinUntil(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(50);
            return condition();
        }

        [Fact]
        public void ModalSpinnerDisablesTheOwnerUntilStopped()
        {
            using (var owner = new Form())
            {
                owner.Show();
                GuiUtil.StartProcessing(owner, ProgressTickStyle.Modal | ProgressTickStyle.Spinner);
                Assert.False(owner.Enabled);
                GuiUtil.StopProcessed(ProgressTickStyle.Spinner);
                Assert.True(owner.Enabled);

                // Modeless leaves the owner usable.
                GuiUtil.StartProcessing(owner, ProgressTickStyle.Modeless | ProgressTickStyle.Spinner);
                Assert.True(owner.Enabled);
                GuiUtil.StopProcessed(ProgressTickStyle.Spinner);
            }
        }

        static NgSelectUserDialog UserDialog()
        {
            var dialog = new NgSelectUserDialog();
            dialog.Initialize(
                new List<NgAffiliationData> { new NgAffiliationData(1, "Sales"), new NgAffiliationData(2, "Dev") },
                new List<NgUserData> { new NgUserData(10, "Ann", 1), new NgUserData(20, "Bob", 2), new NgUserData(21, "Cid", 2) });
            dialog.SetFirstSelectedAffiliation(2);
            return dialog;
        }

        [Fact]
        public void SelectUserDialogReturnsTheChosenUser()
        {
            int listed = -1;
            using (var dialog = UserDialog())
            {
                WhenShown("NgSelectUserDialog", f =>
                {
                    var users = Find<ListBox>(f, "listBoxUserName");
                    listed = users.Items.Count;
                    users.SelectedIndex = 1;
                    Find<Button>(f, "btnOk").PerformClick();
                });
                dialog.ShowDialog();
                Assert.Equal(2, listed);            // only the users of the first selected affiliation
                Assert.Equal(21, dialog.GetSelectedUserId());
            }

            using (var dialog = UserDialog())
            {
                // OK with nothing selected keeps the dialog open; Cancel then leaves no selection.
                WhenShown("NgSelectUserDialog", f =>
                {
                    Find<Button>(f, "btnOk").PerformClick();
                    Assert.True(f.Visible);
                    Find<Button>(f, "btnCancel").PerformClick();
                });
                dialog.ShowDialog();
                Assert.Equal(-1, dialog.GetSelectedUserId());
            }
        }

        [Fact]
        public void AutoFilterStarValueMatchesTheEndOrTheStart()
        {
            // Equal "*abc" means ends with abc; NotEqual "abc*" means does not start with abc.
            var bean = new Melvato.Gui.CompoundPart.DataGridViewAutoFilterOptionForm.DataGridViewAutoFilterOptionFormBean { ColumnName = "Name", ValueType = typeof(string) };
            bean.Values = new[] { "*abc", "abc*" };
            bean.Verbs[0] = bean.Verbs[1] = Melvato.Gui.CompoundPart.DataGridViewAutoFilterOptionForm.DataGridViewAutoFilterOptionFormBean.QueryVerbs.Equal;
            using (var dialog = new Melvato.Gui.CompoundPart.DataGridViewAutoFilterOptionForm(bean))
            {
                WhenShown("DataGridViewAutoFilterOptionForm", f =>
                {
                    Find<ComboBox>(f, "FormulaExpression2").SelectedIndex = 2;     // NotEqual
                    Find<Button>(f, "OkButton").PerformClick();
                });
                dialog.ShowDialog();
            }
            var table = new System.Data.DataTable();
            table.Columns.Add("Name", typeof(string));
            foreach (string name in new[] { "abc", "xabc", "abcx", "xabcx" }) table.Rows.Add(name);
            var view = new System.Data.DataView(table) { RowFilter = bean.ToFilter() };
            Assert.Equal(new[] { "xabc" }, view.Cast<System.Data.DataRowView>().Select(r => (string)r["Name"]));
        }

        [Fact]
        public void TreeViewCountsANodeSelectedLikeAClickInSingleSelectMode()
        {
            using (var tree = new Melvato.Gui.Part.NgTreeView())
            {
                tree.Nodes.Add("a");
                tree.Nodes.Add("b");
                tree.CreateControl();
                // a click selects through the native TreeView, not through NgTreeView.SelectedNode
                ((TreeView)tree).SelectedNode = tree.Nodes[1];
                Assert.True(tree.HasSelected);
                Assert.Equal(1, tree.SelectedCount);
            }
        }

        [Fact]
        public void RichTextLabelAcceptsNullText()
        {
            using (var label = new Melvato.Gui.Part.NgRichTextLabel())
            {
                label.Text = "<b>bold</b> plain";
                label.Text = null;
                Assert.Null(label.Text);
            }
        }

        [Fact]
        public void ProgressBarElapsedTimeStaysPausedWhileTheOverlayIsRead()
        {
            using (var bar = new Melvato.Gui.Part.NgProgressBar())
            {
                bar.Overlay = Melvato.Gui.Part.NgProgressBar.Overlays.ElapsedTime;
                bar.Start();
                bar.Stop();
                TimeSpan paused = bar.Elapsed;
                string text = bar.ProgressText;
                Thread.Sleep(300);
                Assert.Equal(paused, bar.Elapsed);
            }
        }

        [Fact]
        public void CollapsiblePanelRaisesPaintOncePerRepaint()
        {
            using (var panel = new Melvato.Gui.CompoundPart.CollapsiblePanel())
            using (var bmp = new System.Drawing.Bitmap(100, 100))
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                int painted = 0;
                panel.Paint += (s, e) => painted++;
                MethodInfo onPaint = typeof(Control).GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic);
                onPaint.Invoke(panel, new object[] { new PaintEventArgs(g, new System.Drawing.Rectangle(0, 0, 100, 100)) });
                Assert.Equal(1, painted);
            }
        }

        class KeyedGrid : Melvato.Gui.Part.NgDataGridView
        {
            public void Send(Message m) { WndProc(ref m); }
        }

        [Fact]
        public void GridReportsAnExceptionOfAKeyHandler()
        {
            Exception reported = null;
            ThreadExceptionEventHandler report = (s, e) => reported = e.Exception;
            Application.ThreadException += report;
            try
            {
                using (var grid = new KeyedGrid())
                {
                    grid.KeyDown += (s, e) => { throw new InvalidOperationException("key handler"); };
                    grid.Send(Message.Create(grid.Handle, 0x100, (IntPtr)Keys.A, IntPtr.Zero));     // WM_KEYDOWN
                }
            }
            finally
            {
                Application.ThreadException -= report;
            }
            Assert.Equal("key handler", reported?.Message);
        }

        class DescribedPanel : Panel
        {
            [Melvato.Util.ExtensionAttributes.Description("old")]
            public TextBox box = new TextBox { Name = "box" };
            public DescribedPanel() { Controls.Add(box); }
        }

        [Fact]
        public void SetDescriptionIsReadBack()
        {
            using (var panel = new DescribedPanel())
            {
                Assert.Equal("old", panel.box.GetDescription());
                panel.box.SetDescription("new");
                Assert.Equal("new", panel.box.GetDescription());
            }
        }
    }
}
