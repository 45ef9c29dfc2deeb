/*
 * Checks ContextContainer, a drop-down built around a content control. The tests cover where Show
 * places it, which click inside closes it, how it stays on the working area, that it is disposed
 * together with its content, and that null arguments throw.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace QUAREMEX.ControlEx.Tests
{
    public class ContextContainerTests
    {
        /// <summary>
        /// Putting the ListBox inside a Panel lets the tests click a control nested in the content
        /// rather than the content itself.
        /// </summary>
        static Panel Content(out ListBox child)
        {
            Panel content = new Panel();
            child = new ListBox();
            content.Controls.Add(child);
            return content;
        }

        [Fact]
        public void ShowOpensUnderTheControlAndOnlyASingleSelectClickCloses()
        {
            ListBox child;
            Button anchor = new Button();
            using (Ui.Show(anchor))
            using (ContextContainer drop = new ContextContainer(Content(out child)))
            {
                drop.Show(anchor);
                Rectangle under = anchor.RectangleToScreen(anchor.ClientRectangle);
                Assert.True(drop.Visible);
                Assert.Equal(new Point(under.Left, under.Bottom), drop.Location);

                // In the default mode a click in the content leaves the drop-down open; only in
                // SingleSelect mode does the same click close it.
                Ui.Mouse(child, "OnMouseClick", 2, 2);
                Assert.True(drop.Visible);

                drop.ContextMode = ContextMode.SingleSelect;
                Ui.Mouse(child, "OnMouseClick", 2, 2);
                Assert.False(drop.Visible);
            }
        }

        [Fact]
        public void KeptOnTheScreenAtTheRightAndBottomEdges()
        {
            ListBox child;
            using (ContextContainer drop = new ContextContainer(Content(out child)))
            {
                Rectangle screen = Screen.PrimaryScreen.WorkingArea;
                Rectangle corner = new Rectangle(screen.Right - 10, screen.Bottom - 20, 10, 20);
                // The anchor is a 10 by 20 rectangle in the bottom-right corner of the work area,
                // so there is no room below it or to its right. The drop-down must therefore fit
                // inside the screen and end above the rectangle.
                drop.Show(corner);
                Assert.True(screen.Contains(drop.Bounds));
                Assert.True(drop.Bounds.Bottom <= corner.Top);

                drop.Hide();
                drop.Show(Rectangle.Empty);
                Assert.False(drop.Visible);
            }
        }

        [Fact]
        public void DisposingTheContentDisposesTheDropDown()
        {
            ListBox child;
            Panel content = Content(out child);
            ContextContainer drop = new ContextContainer(content);
            content.Dispose();
            Assert.True(drop.IsDisposed);
        }

        [Fact]
        public void NullContentOrControlIsRefused()
        {
            ListBox child;
            Assert.Throws<ArgumentNullException>(() => new ContextContainer(null));
            using (ContextContainer drop = new ContextContainer(Content(out child)))
                Assert.Throws<ArgumentNullException>(() => drop.Show((Control)null));
        }
    }
}
