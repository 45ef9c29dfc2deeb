using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace QUAREMEX.ControlEx
{
    /// <summary>
    ///define a GroupBox with a checkbox.
    /// </summary>
    [ToolboxBitmap(typeof(CheckGroupBox), "CheckGroupBox.bmp")]
    public class CheckGroupBox : GroupBox
    {
        /// <summary>
        /// is the child controls disable when unchecked
        /// </summary>
        private bool _autoEnabledState = true;

        /// <summary>
        /// the area of check box
        /// </summary>
        private const int _checkPaneWidth = 13;

        /// <summary>
        /// a bool to show the if it is clicked.
        /// </summary>
        private bool _checked;


        /// <summary>
        /// a state to show the check box.
        /// </summary>
        private CheckState _checkState;

        /// <summary>
        /// the drawing bound of check box.
        /// </summary>
        private Rectangle _checkBoxRect = new Rectangle(9, 0, CheckGroupBox._checkPaneWidth, CheckGroupBox._checkPaneWidth);

        /// <summary>
        /// the checkbox state
        /// </summary>
        private System.Windows.Forms.VisualStyles.CheckBoxState _checkBoxState = CheckBoxState.UncheckedNormal;

        /// <summary>
        /// the caption, padded with spaces to leave room for the check box.
        /// </summary>
        private string _paddedText;

        /// <summary>
        /// a bool indicate if the text should be recalculated
        /// </summary>
        private bool _calc = true;


        /// <summary>
        /// Occurs whenever the Checked property of the CheckBox is changed.
        /// </summary>
        [Description("Occurs whenever the Checked property of the CheckBox is changed.")]
        public event EventHandler CheckedChanged;

        /// <summary>
        /// Occurs whenever the CheckState property of the CheckBox is changed.
        /// </summary>
        [Description("Occurs whenever the CheckState property of the CheckBox is changed.")]
        public event EventHandler CheckStateChanged;

        /// <summary>
        /// Indicates whether the component is checked or not.
        /// </summary>
        [Description("Indicates whether the component is checked or not.")]
        [Category("Appearance")]
        public bool Checked
        {
            // Checked is derived from the tri-state value, so an Indeterminate state also reads as
            // checked.
            get { return (_checkState != System.Windows.Forms.CheckState.Unchecked); }
            set
            {
                // The comparison uses _checked rather than the getter; the CheckState setter
                // refreshes _checked, the glyph and the child controls.
                if (value != _checked)
                {
                    CheckState = (value ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked);
                }
            }
        }

        /// <summary>
        /// Indicates the state of the component.
        /// </summary>
        [Description("Indicates the state of the component.")]
        [Category("Appearance"), DefaultValue(CheckState.Unchecked)]
        public CheckState CheckState
        {
            get
            {
                return _checkState;
            }
            set
            {
                // Setting the same state again raises no events.
                if (value != _checkState)
                {
                    // The old checked flag is kept so that CheckedChanged fires only when the
                    // state moves between unchecked and a checked or indeterminate state. Going
                    // from Checked to Indeterminate raises CheckStateChanged alone.
                    bool check = _checked;
                    _checkState = value;
                    _checked = (_checkState != CheckState.Unchecked);
                    if (check != _checked)
                    {
                        // The normal glyph is set to match the new value.
                        _checkBoxState = (_checked ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
                        if (_autoEnabledState)
                        {
                            // Only direct children are switched; enabling a container is left to carry
                            // over to its own contents.
                            foreach (Control ctrl in Controls)
                            {
                                ctrl.Enabled = _checked;
                            }
                        }
                        // Only the glyph area is repainted because the caption text does not change
                        // when the box is ticked.
                        Invalidate(_checkBoxRect);
                        // CheckedChanged is raised before CheckStateChanged, so a handler of the
                        // second event already sees both values updated.
                        if (CheckedChanged != null)
                            CheckedChanged(this, new EventArgs());

                    }

                    if (CheckStateChanged != null)
                        CheckStateChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// if the child controls should be auto disabled when unchecked.
        /// </summary>
        [Description("Determines if child controls of the GroupBox are disabled when unchecked,and child controls of the GroupBox are enabled when checked")]
        [Category("Appearance"), DefaultValue(true)]
        public bool AutoEnabledState
        {
            get { return _autoEnabledState; }
            set { _autoEnabledState = value; }
        }


        protected override void  OnControlAdded(ControlEventArgs e)
        {
 	        base.OnControlAdded(e);

            // A control added while the box is unticked starts disabled, matching the controls
            // already inside.
            if (_autoEnabledState)
            {
                e.Control.Enabled = _checked;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            _calc = true;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // The "| 1" binds after the subtraction and forces an odd height. For example, a 17 px
            // font gives 12 | 1 = 13.
            _checkBoxRect.Height = Font.Height - 5 | 1;
            _calc = true;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A click inside the glyph and caption area toggles the box and skips the base
            // handler; clicks elsewhere behave as on a normal GroupBox.
            if (_checkBoxRect.Contains(e.Location))
                Checked = !_checked;
            else
                base.OnMouseUp(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _checkBoxState = (_checked ? CheckBoxState.CheckedHot : CheckBoxState.UncheckedHot);
            Invalidate(_checkBoxRect);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _checkBoxState = (_checked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal);
            Invalidate(_checkBoxRect);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if(_checkBoxRect.Contains (e.Location))
            {
                _checkBoxState = (_checked ? CheckBoxState.CheckedPressed : CheckBoxState.UncheckedPressed);
                Invalidate(_checkBoxRect);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Very small sizes fall back to the plain GroupBox painting.
            if ((this.Width > 10) && (this.Height > 10))
            {
                GroupBoxState groupBoxState = (this.Enabled ? GroupBoxState.Normal : GroupBoxState.Disabled);

                // Set up GroupBox state
                TextFormatFlags format = TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
                if (!this.ShowKeyboardCues) format |= TextFormatFlags.HidePrefix;
                if (this.RightToLeft == RightToLeft.Yes) format |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;

                // The caption padding is measured only after a text or font change, because _calc
                // is set there.
                if (_calc)
                {
                    // modify the text to make is easy for understanding
                    string sample = " 01%^GJWIabdfgjkwi,:\"'`~-_}]?.>\\";
                    // charWidth is the average character width in whole pixels, taken over a mixed
                    // sample of narrow and wide characters.
                    int charWidth = (int)e.Graphics.MeasureString(sample, this.Font).Width / sample.Length;
                    // spaceCount is the number of spaces that cover the glyph width plus one more.
                    // With charWidth = 6 this gives (13 + 6) / 6 = 3 spaces.
                    int spaceCount = (_checkPaneWidth + charWidth) / charWidth;
                    string spaces = new string(' ', spaceCount);
                    // With empty text, _paddedText is null and the hit area is the glyph alone.
                    if (!string.IsNullOrEmpty(Text))
                    {
                        _paddedText =  spaces +Text;
                        // The hit area is widened over the caption so that a click on the text
                        // also toggles the box. The width is estimated from the average character
                        // width, so it is not exact.
                        _checkBoxRect.Width = _checkPaneWidth + Text.Length * charWidth;
                    }
                    else
                    {
                        _paddedText = null;
                        _checkBoxRect.Width = _checkPaneWidth;
                    }
                    _calc = false;
                }
                GroupBoxRenderer.DrawGroupBox(e.Graphics, new Rectangle(0, 0,Width, Height), _paddedText, Font, format, groupBoxState);

                // This centres the 13 px glyph vertically inside the font-derived height, clamped
                // at 0 for small fonts.
                int y = (_checkBoxRect.Height - _checkPaneWidth) / 2;
                y = y < 0 ? 0 : y;
                CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(_checkBoxRect.X,y), _checkBoxState);
            }
            else
            {
                base.OnPaint(e);
                return;
            }
        }
    }
}
