/*
 * Drives ExistingComponentChooser as a user would: it presses the chooser's buttons and reads its
 * list of available names and its SelectedComponents.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace QUAREMEX.ControlEx.Tests
{
    public class ExistingComponentChooserTests
    {
        /// <summary>
        /// The indexer on Controls searches only direct children, so the buttons must sit directly
        /// on the chooser form.
        /// </summary>
        static void Click(Form chooser, string name)
        {
            ((Button)chooser.Controls[name]).PerformClick();
        }

        [Fact]
        public void ButtonsMoveNamesAndSelectedComponentsGivesThePanels()
        {
            ToolStripPanelEx top = new ToolStripPanelEx { Name = "top", Dock = DockStyle.Top };
            ToolStripPanelEx left = new ToolStripPanelEx { Name = "left", Dock = DockStyle.Left };
            ToolStripPanelEx right = new ToolStripPanelEx { Name = "right", Dock = DockStyle.Right };
            using (Form form = Ui.Show(top, left, right, new Button()))
            using (ExistingComponentChooser chooser = new ExistingComponentChooser(new List<ToolStripPanelEx> { left }))
            {
                chooser.SrcComponentContainer = form;
                chooser.Show();
                ListBox available = (ListBox)chooser.Controls.Find("lbAvaiable", true)[0];
                // The Button is not offered, and left is already selected, so only the other two
                // panels are listed, in the same order the form holds them.
                Assert.Equal(new[] { "top", "right" }, available.Items.Cast<string>());
                Assert.Equal(new[] { left }, chooser.SelectedComponents);

                Click(chooser, "btnAddAll");
                Assert.Empty(available.Items);
                // After adding all, SelectedComponents follows the form's order top, left, right
                // rather than the order in which the panels were chosen.
                Assert.Equal(new[] { top, left, right }, chooser.SelectedComponents);

                Click(chooser, "btnRemoveAll");
                Assert.Empty(chooser.SelectedComponents);

                available.SelectedItem = "right";
                Click(chooser, "btnAddSelected");
                Assert.Equal(new[] { right }, chooser.SelectedComponents);
                Assert.Equal(new[] { "left", "top" }, available.Items.Cast<string>());
            }
        }
    }
}
