/*
 * Combines a TextBox docked left and a Button docked right into one control, exposing both. Text
 * is forwarded to the TextBox and Image to the Button. Clicks and double-clicks on the inner
 * button are raised again as ButtonClick and ButtonDoubleClick, with this control as sender. On
 * resize or font change, the height is pinned to the TextBox height and the button is kept square.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREMEX.ControlEx
{
    [ToolboxBitmap(typeof(TextBoxButton), "TextBoxButton.bmp")]
    public partial class TextBoxButton : UserControl
    {
        /// <summary>
        /// A single EventArgs instance, created in the constructor, is passed to every ButtonClick
        /// and ButtonDoubleClick handler.
        /// </summary>
        private EventArgs _eventArgs;

        [Description("Occurs when the button part of the TextBoxButton is clicked."), Browsable(true), Category("Action")]
        public event EventHandler ButtonClick;

        [Category("Action"), Description("Occurs when the button part of the TextBoxButton is doubleclicked."), Browsable(true)]
        public event EventHandler ButtonDoubleClick;
        

        public TextBoxButton()
            : base()
        {
            InitializeComponent();
            _eventArgs = new EventArgs();
            // Handlers can only be attached after InitializeComponent has created _button.
            _button.Click += new EventHandler(_button_Click);
            _button.DoubleClick += new EventHandler(_button_DoubleClick);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // The TextBox sets the height, and the button becomes a square of that size. The
            // TextBox takes the rest of the width plus one pixel, overlapping the button. For
            // example, width 125 with a 21-pixel TextBox gives a 21x21 button and a 105-wide
            // TextBox.
            this.Height = _textBox.Height;
            _button.Width = _textBox.Height;
            _button.Height = _textBox.Height;
            _textBox.Width = this.Width - _button.Width + 1;
        }

        private void _button_DoubleClick(object sender, EventArgs e)
        {
            if (ButtonDoubleClick != null)
                ButtonDoubleClick(this, _eventArgs);
        }

        private void _button_Click(object sender, EventArgs e)
        {
            if (ButtonClick != null)
                ButtonClick(this, _eventArgs);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Same layout as OnFontChanged, so resizing cannot move the height away from the
            // TextBox's.
            this.Height = _textBox.Height;
            _button.Width = _textBox.Height;
            _button.Height = _textBox.Height;
            _textBox.Width = this.Width - _button.Width + 1;
        }

        [Browsable(true), Description("get the TextBox part of the TextBoxButton.")]
        public TextBox TextBox
        {
            get { return _textBox; }
        }

        [Browsable(true), Description("get the button part of the TextBoxButton.")]
        public Button Button
        {
            get { return _button; }
        }

        [Browsable(true), Description("get or set the Text of the TextBox.")]
        public override string Text
        {
            // Reads and writes the inner TextBox, not the UserControl's own text.
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        [Browsable(true), Description("get or set the Iamge of the button.")]
        public Image Image
        {
            get { return _button.Image; }
            set { _button.Image = value; }
        }
    }
}
