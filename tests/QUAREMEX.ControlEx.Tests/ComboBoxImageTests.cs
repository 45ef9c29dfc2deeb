/*
 * Checks that a separator item in ComboBoxImage and ToolStripComboBoxImage cannot stay selected.
 * Choosing one reverts to the last real selection without raising SelectedIndexChanged for it, the
 * mouse wheel skips over it, and it is drawn shorter than a real item. Each test fills the box
 * with Red, a separator and Blue.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace QUAREMEX.ControlEx.Tests
{
    public class ComboBoxImageTests
    {
        static void AddItems(ComboBox.ObjectCollection items)
        {
            items.Add(new ComboBoxImageItem("Red"));
            items.Add(new ComboBoxImageItem { IsSeparator = true });
            items.Add(new ComboBoxImageItem("Blue"));
        }

        [Fact]
        public void SelectingASeparatorGoesBackToTheLastRealItem()
        {
            ComboBoxImage combo = new ComboBoxImage();
            AddItems(combo.Items);
            List<int> raised = new List<int>();
            combo.SelectedIndexChanged += (s, e) => raised.Add(combo.SelectedIndex);
            using (Ui.Show(combo))
            {
                combo.SelectedIndex = 2;
                // Index 1 is the separator, so the box returns to 2, the selection it had just
                // before.
                combo.SelectedIndex = 1;
                Assert.Equal(2, combo.SelectedIndex);
                Assert.DoesNotContain(1, raised);
                Assert.True(combo.GetItemHeight(1) < combo.GetItemHeight(0));
            }
        }

        [Fact]
        public void WheelStepsOverASeparatorInOneNotch()
        {
            ComboBoxImage combo = new ComboBoxImage();
            AddItems(combo.Items);
            using (Ui.Show(combo))
            {
                combo.SelectedIndex = 0;
                // A delta of -120 is one notch down: starting from Red at 0, the wheel passes the
                // separator at 1 and stops on Blue at 2. A delta of +120 goes back to Red.
                Ui.Mouse(combo, "OnMouseWheel", 5, 5, -120);
                Assert.Equal(2, combo.SelectedIndex);
                Ui.Mouse(combo, "OnMouseWheel", 5, 5, 120);
                Assert.Equal(0, combo.SelectedIndex);
            }
        }

        [Fact]
        public void ToolStripItemSelectingASeparatorGoesBackToTheLastRealItem()
        {
            ToolStripComboBoxImage combo = new ToolStripComboBoxImage();
            AddItems(combo.Items);
            ToolStrip strip = new ToolStrip();
            strip.Items.Add(combo);
            List<int> raised = new List<int>();
            combo.SelectedIndexChanged += (s, e) => raised.Add(combo.SelectedIndex);
            using (Ui.Show(strip))
            {
                combo.SelectedIndex = 0;
                // Here the previous real item is 0, so the reverted selection is Red, not the
                // neighbouring Blue.
                combo.SelectedIndex = 1;
                Assert.Equal(0, combo.SelectedIndex);
                Assert.DoesNotContain(1, raised);
                Assert.True(combo.ComboBox.GetItemHeight(1) < combo.ComboBox.GetItemHeight(0));
            }
        }
    }
}
