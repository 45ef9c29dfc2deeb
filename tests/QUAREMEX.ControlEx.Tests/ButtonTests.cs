/*
 * Checks the two split-input controls. SplitButton routes each click by its x position to one of
 * two events. TextBoxButton forwards its button's click as its own and keeps its Text and height
 * tied to its inner TextBox.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace QUAREMEX.ControlEx.Tests
{
    public class SplitButtonTests
    {
        /// <summary>
        /// Each call subscribes fresh handlers. Handlers left from earlier calls still fire, but
        /// they write to their own captured locals, so only this click's part is returned.
        /// </summary>
        static string ClickAt(SplitButton button, int x)
        {
            string part = null;
            button.SplitMouseClick += (s, e) => part = "split";
            button.ButtonMouseClick += (s, e) => part = "button";
            Ui.Mouse(button, "OnMouseClick", x, 10);
            return part;
        }

        [Fact]
        public void EachPartRaisesItsOwnClick()
        {
            SplitButton button = new SplitButton();
            Assert.Equal("split", ClickAt(button, 120));
            Assert.Equal("button", ClickAt(button, 100));
        }

        [Fact]
        public void SplitWidthMovesTheBoundaryAndIgnoresZero()
        {
            SplitButton button = new SplitButton();
            button.SplitWidth = 40;
            Assert.Equal("split", ClickAt(button, 100));
            // Zero is refused and the width stays 40, so x=100 still lands in the split part while
            // x=80 falls on the button part.
            button.SplitWidth = 0;
            Assert.Equal(40, button.SplitWidth);
            Assert.Equal("split", ClickAt(button, 100));
            Assert.Equal("button", ClickAt(button, 80));
        }
    }

    public class TextBoxButtonTests
    {
        [Fact]
        public void ButtonClickComesFromTheTextBoxButton()
        {
            TextBoxButton box = new TextBoxButton();
            List<object> senders = new List<object>();
            box.ButtonClick += (s, e) => senders.Add(s);
            using (Ui.Show(box))
            {
                box.Button.PerformClick();
                Assert.Equal(new object[] { box }, senders);

                box.Text = "typed";
                Assert.Equal("typed", box.TextBox.Text);
                box.TextBox.Text = "edited";
                Assert.Equal("edited", box.Text);
                Assert.Equal(box.TextBox.Height, box.Height);
            }
        }
    }
}
