/*
 * Checks the two group boxes. CheckGroupBox ties the Enabled state of its children to a check
 * glyph in its caption, which a mouse-up on the glyph toggles, and it raises CheckedChanged before
 * CheckStateChanged. CollapsibleGroupBox shrinks to its caption on a mouse-up there, can shrink
 * its parent by the same amount, and remembers its full height while collapsed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Xunit;

namespace QUAREMEX.ControlEx.Tests
{
    public class CheckGroupBoxTests
    {
        [Fact]
        public void TickingSwitchesChildrenAndRaisesCheckedChangedFirst()
        {
            CheckGroupBox box = new CheckGroupBox();
            TextBox child = new TextBox();
            box.Controls.Add(child);
            List<string> raised = new List<string>();
            box.CheckedChanged += (s, e) => raised.Add("CheckedChanged " + box.Checked);
            box.CheckStateChanged += (s, e) => raised.Add("CheckStateChanged " + box.CheckState);

            // The box starts unchecked, so each of the three assignments below is a change and
            // raises both events.
            box.Checked = true;
            Assert.True(child.Enabled);
            box.Checked = false;
            Assert.False(child.Enabled);
            box.CheckState = CheckState.Checked;
            Assert.True(child.Enabled);

            Assert.Equal(new[] { "CheckedChanged True", "CheckStateChanged Checked",
                "CheckedChanged False", "CheckStateChanged Unchecked",
                "CheckedChanged True", "CheckStateChanged Checked" }, raised);
        }

        [Fact]
        public void MouseUpOnGlyphTogglesAndElsewhereDoesNot()
        {
            CheckGroupBox box = new CheckGroupBox();
            box.Size = new System.Drawing.Size(200, 100);
            using (Ui.Show(box))
            {
                // The point (12, 5) is on the glyph near the left of the caption. The point (100,
                // 60) is inside the body and leaves the state as it was.
                Ui.Mouse(box, "OnMouseUp", 12, 5);
                Assert.True(box.Checked);
                Ui.Mouse(box, "OnMouseUp", 100, 60);
                Assert.True(box.Checked);
                Ui.Mouse(box, "OnMouseUp", 12, 5);
                Assert.False(box.Checked);
            }
        }

        [Fact]
        public void IndeterminateReadsAsCheckedWithoutCheckedChanged()
        {
            CheckGroupBox box = new CheckGroupBox();
            // Unchecked is the default, so a box that has not been touched has no CheckState to
            // serialize.
            Assert.False(TypeDescriptor.GetProperties(box)["CheckState"].ShouldSerializeValue(box));
            box.Checked = true;
            int checkedChanged = 0, stateChanged = 0;
            box.CheckedChanged += (s, e) => checkedChanged++;
            box.CheckStateChanged += (s, e) => stateChanged++;

            // Indeterminate still reads as checked, so Checked stays true and only
            // CheckStateChanged fires. The second, equal assignment raises nothing.
            box.CheckState = CheckState.Indeterminate;
            box.CheckState = CheckState.Indeterminate;

            Assert.True(box.Checked);
            Assert.Equal(0, checkedChanged);
            Assert.Equal(1, stateChanged);
        }

        [Fact]
        public void ControlsAddedLaterFollowTheTickUnlessAutoEnabledStateIsOff()
        {
            CheckGroupBox box = new CheckGroupBox();
            Button later = new Button();
            box.Controls.Add(later);
            // A control added to an unchecked box is disabled at once.
            Assert.False(later.Enabled);

            box.AutoEnabledState = false;
            Button free = new Button();
            box.Controls.Add(free);
            box.Checked = true;
            box.Checked = false;
            Assert.True(free.Enabled);
            Assert.False(later.Enabled);
        }
    }

    public class CollapsibleGroupBoxTests
    {
        [Fact]
        public void ToggleCollapsesToCaptionAndParentFollows()
        {
            Panel parent = new Panel();
            parent.Height = 300;
            CollapsibleGroupBox box = new CollapsibleGroupBox();
            box.Height = 150;
            box.CollapseParent = true;
            parent.Controls.Add(box);
            int raised = 0;
            box.CollapsedChanged += (s, e) => raised++;
            using (Ui.Show(parent))
            {
                int full = box.Height;
                int parentFull = parent.Height;

                // CollapsedHeight is the height removed, not the height left: a box of full height
                // H collapses to H - CollapsedHeight. With CollapseParent set, the parent loses
                // that same amount.
                Ui.Mouse(box, "OnMouseUp", 12, 4);
                Assert.True(box.Collapsed);
                Assert.True(box.Height < full);
                Assert.Equal(full - box.CollapsedHeight, box.Height);
                Assert.Equal(parentFull - (full - box.Height), parent.Height);

                Ui.Mouse(box, "OnMouseUp", 12, 4);
                Assert.False(box.Collapsed);
                Assert.Equal(full, box.Height);
                Assert.Equal(parentFull, parent.Height);
                Assert.Equal(2, raised);
            }
        }

        [Fact]
        public void OutsideResizeSetsFullHeightOnlyWhileExpanded()
        {
            CollapsibleGroupBox box = new CollapsibleGroupBox();
            using (Ui.Show(box))
            {
                box.Height = 120;
                box.Collapsed = true;
                int caption = box.Height;
                // Resizing while collapsed leaves the box at caption height and keeps the
                // remembered 120, so expanding restores 120. For a caption of 20 pixels,
                // CollapsedHeight would read 100.
                box.Height = 200;
                Assert.Equal(caption, box.Height);

                box.Collapsed = false;
                Assert.Equal(120, box.Height);
                Assert.Equal(120 - caption, box.CollapsedHeight);
            }
        }
    }
}
