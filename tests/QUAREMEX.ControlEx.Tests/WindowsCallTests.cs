/*
 * Covers behaviour that depends on window messages, the real pointer position and form moves. The
 * tests cover how CollapsibleToolForm closes, ContextContainer in ToolTip mode, FloatableToolStrip
 * floating and docking, and the edge band of ToolStripPanelEx. Several tests move the actual
 * screen pointer with Cursor.Position and pump messages through Ui.Wait.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace QUAREMEX.ControlEx.Tests
{
    /// <summary>
    /// The jobs that run through the stand-in for user32.dll and kernel32.dll.
    /// </summary>
    public class CollapsibleToolFormTests
    {
        [Fact]
        public void UserCloseHidesWhileHideOnUserCloseIsTrue()
        {
            using (CollapsibleToolForm form = new CollapsibleToolForm())
            {
                form.Show();
                // While HideOnUserClose keeps its default of true, Close only hides the form. Once
                // it is false, Close disposes the form, and the later Dispose from the using block
                // has no further effect.
                form.Close();
                Assert.False(form.Visible);
                Assert.False(form.IsDisposed);

                form.Show();
                form.HideOnUserClose = false;
                form.Close();
                Assert.True(form.IsDisposed);
            }
        }
    }

    public class ContextContainerToolTipTests
    {
        [Fact]
        public void HidesWhenThePointerLeavesTheRectangle()
        {
            Rectangle rect = new Rectangle(200, 200, 100, 50);
            using (ContextContainer tip = new ContextContainer(new ListBox()))
            {
                tip.ContextMode = ContextMode.ToolTip;
                Cursor.Position = new Point(250, 220);
                tip.Show(rect);
                Cursor.Position = new Point(260, 230);
                // The pointer stays inside the rectangle, so the wait runs its full two seconds
                // and the tip must still be shown afterwards.
                Assert.False(Ui.Wait(() => !tip.Visible));

                Cursor.Position = new Point(600, 600);
                // Leaving the rectangle must hide the tip within the two seconds during which Wait
                // pumps messages.
                Assert.True(Ui.Wait(() => !tip.Visible));
                // Under Mono only Close, not Hide, raises Closed, which removes the hook before the
                // test host unloads the test domain.
                Cursor.Position = new Point(250, 220);
                tip.Show(rect);
                tip.Close();
            }
        }
    }

    public class FloatableToolStripTests
    {
        const int WM_NCLBUTTONDBLCLK = 0x00A3;

        [Fact]
        public void FloatsDocksIntoAListedPanelAndReturnsOnCaptionDoubleClick()
        {
            ToolStripPanelEx left = new ToolStripPanelEx { Dock = DockStyle.Left };
            ToolStripPanelEx right = new ToolStripPanelEx { Dock = DockStyle.Right };
            FloatableToolStrip strip = new FloatableToolStrip();
            strip.Items.Add("One");
            strip.ToolStripPanelExList.AddRange(new[] { left, right });
            using (Form form = Ui.Show(strip, left, right))
            {
                Rectangle grip = strip.GripRectangle;
                // Pressing inside the grip and releasing 50 pixels past the form's width, outside
                // the parent, makes the strip float in a ToolStripContainerForm.
                Ui.Mouse(strip, "OnMouseDown", grip.X + 1, grip.Y + 2);
                Ui.Mouse(strip, "OnMouseUp", form.Width + 50, 10);
                Assert.True(strip.IsFloating);
                ToolStripContainerForm floating = Assert.IsType<ToolStripContainerForm>(strip.Parent);
                Assert.True(floating.Visible);

                Message dblclk = Message.Create(floating.Handle, WM_NCLBUTTONDBLCLK, IntPtr.Zero, IntPtr.Zero);
                // WndProc is looked up on Form, but invoking it still dispatches to the override,
                // so the event fires as it would for a real caption double-click. The strip then
                // goes back to the form it floated from.
                typeof(Form).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(floating, new object[] { dblclk });
                Assert.False(strip.IsFloating);
                Assert.Same(form, strip.Parent);
                Assert.False(floating.Visible);

                Ui.Mouse(strip, "OnMouseDown", grip.X + 1, grip.Y + 2);
                Ui.Mouse(strip, "OnMouseUp", form.Width + 50, 10);
                Cursor.Position = left.PointToScreen(new Point(5, 40));
                // Moving the floating window while the pointer is over a listed panel docks the
                // strip into that panel.
                floating.Location = new Point(floating.Left + 10, floating.Top);
                Assert.False(strip.IsFloating);
                Assert.Same(left, strip.Parent);

                // Released outside its parent with the pointer on a listed panel: docked there.
                Cursor.Position = right.PointToScreen(new Point(-5, 40));
                // Ui.Mouse takes the strip's client coordinates, and the strip now sits in the
                // left panel. The screen point is therefore converted, and the grip rectangle is
                // read afresh.
                Point release = strip.PointToClient(Cursor.Position);
                Ui.Mouse(strip, "OnMouseDown", strip.GripRectangle.X + 1, strip.GripRectangle.Y + 2);
                Ui.Mouse(strip, "OnMouseUp", release.X, release.Y);
                Assert.False(strip.IsFloating);
                Assert.Same(right, strip.Parent);
                Assert.False(floating.Visible);
            }
        }

        [Fact]
        public void UserCloseAndVisibleHideTheFloatingFormAndKeepTheStrip()
        {
            FloatableToolStrip strip = new FloatableToolStrip();
            using (Form form = Ui.Show(strip))
            {
                Ui.Mouse(strip, "OnMouseDown", strip.GripRectangle.X + 1, 2);
                Ui.Mouse(strip, "OnMouseUp", form.Width + 50, 10);
                Form floating = strip.FindForm();

                // Closing the floating window hides it but keeps both the window and the strip
                // inside it, so setting the strip's Visible can show the window again.
                floating.Close();
                Assert.False(floating.Visible);
                Assert.False(floating.IsDisposed);
                Assert.Same(floating, strip.Parent);

                strip.Visible = true;
                Assert.True(floating.Visible);
                strip.Visible = false;
                Assert.False(floating.Visible);
            }
        }
    }

    public class ToolStripPanelExTests
    {
        [Theory]
        [InlineData(DockStyle.Top, 0, 0)]
        [InlineData(DockStyle.Bottom, 0, -23)]
        [InlineData(DockStyle.Left, 0, 0)]
        [InlineData(DockStyle.Right, -23, 0)]
        public void ThinPanelKeepsABandAlongItsEdge(DockStyle dock, int x, int y)
        {
            ToolStripPanelEx panel = new ToolStripPanelEx { Dock = dock };
            using (Form form = Ui.Show(panel))
            {
                // For Top and Left the band starts at the panel's corner. For Bottom and Right it
                // starts 23 pixels above or to the left of the panel, on the side facing the rest
                // of the form.
                Rectangle band = panel.ActiveRect;
                Assert.Equal(new Point(x, y), band.Location);
                Assert.Equal(23, panel.Orientation == Orientation.Horizontal ? band.Height : band.Width);

                // An empty strip in a vertical panel overflows the stack in Mono's layout.
                ToolStrip strip = new ToolStrip();
                strip.Items.Add("One");
                panel.Controls.Add(strip);
                Assert.Equal(panel.Orientation == Orientation.Horizontal ? ToolStripLayoutStyle.HorizontalStackWithOverflow
                    : ToolStripLayoutStyle.VerticalStackWithOverflow, strip.LayoutStyle);
            }
        }
    }
}
