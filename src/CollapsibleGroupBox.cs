/*
 * Turns a group box into one that folds down to a caption-high strip when its header toggle is
 * clicked, and unfolds back to its last full height. A flag set around each collapse-driven resize
 * lets the size and location handlers tell user resizes apart from the control's own. User resizes
 * update the stored full height and position; the control's own resizes must not. The font sets
 * the toggle size and the collapsed height. Painting prefixes the caption with spaces so the drawn
 * toggle sits before the text. With CollapseParent on, a handler wired at creation grows or
 * shrinks the parent by the same amount.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;

namespace QUAREMEX.ControlEx
{
    /// <summary>
    /// define a GroupBox that can be collapsed.
    /// </summary>
    [ToolboxBitmap(typeof(CollapsibleGroupBox), "CollapsibleGroupBox.bmp")]
    public class CollapsibleGroupBox : GroupBox
    {
        /// <summary>
        /// store the height of control in full style.
        /// </summary>
        private int _fullHeight;

        /// <summary>
        /// the height decrement when collapsed.
        /// </summary>
        private int _collapsedHeight;

        /// <summary>
        /// indicates whether need collapse it's parent.
        /// </summary>
        private bool _collapseParent;

        /// <summary>
        /// store the location of control in full style.
        /// </summary>
        private Point _location;

        /// <summary>
        /// indicate if it is collapsed.
        /// </summary>
        private bool _collapsed = false;

        /// <summary>
        /// define the min height when collapsed.
        /// </summary>
        private int _minHeight = 17;

        /// <summary>
        /// the area of toggle (icon)
        /// </summary>
        private Rectangle _toggleRect = new Rectangle(9, 0, 10, 10);

        /// <summary>
        /// indicate if the height are modified because of collapsing.
        /// </summary>
        private bool _resizingFromCollapse = false;


        /// <summary>
        /// the check icon drawing line width.
        /// </summary>
        private int _toggleLineWidth = 1;


        /// <summary>
        /// indicates whether the bottom anchor is removed while collapsing.
        /// </summary>
        private bool _removeAnchor = false;


        /// <summary>
        /// the text drawn after the toggle.
        /// </summary>
        private string _paddedText;

        /// <summary>
        /// a bool indicate if the text should be recalculated
        /// </summary>
        private bool _calc = true;


        /// <summary>
        /// the control which include the colllapsibleGroupBox
        /// </summary>
        private Control _parent = null;


        /// <summary>
        /// Raised by the Collapsed setter after the new height is applied but while the
        /// collapse-resize flag is still set, so location changes caused by its handlers, including
        /// the parent resize, are reverted to the saved position.
        /// </summary>
        public event EventHandler CollapsedChanged;



        /// <summary>
        /// get the height decrement when collapsed.
        /// </summary>
        [Description("get the height decrement when collapsed.")]
        public int CollapsedHeight
        {
            get
            {
                // Full height minus the collapsed height, refreshed on each user resize while
                // expanded; a 100 px box with a 17 px minimum gives 83.
                return _collapsedHeight;
            }
        }
        /// <summary>
        /// Indicates whether collapse it's parent when collapsed.
        /// </summary>
        [Description("Indicates whether collapse it's parent when collapsed.")]
        public bool CollapseParent
        {
            get { return _collapseParent; }
            set { _collapseParent = value; }
        }


        /// <summary>
        /// Indicates whether the component is collapsed.
        /// </summary>
        [Description("Indicates whether the component is collapsed.")]
        public bool Collapsed
        {
            get { return _collapsed; }
            set
            {
                if (_collapsed != value)
                {
                    // Set first so that OnSizeChanged does not take the Height change below as a
                    // user resize and overwrite the stored full height, and so that
                    // OnLocationChanged restores the saved position.
                    _resizingFromCollapse = true;
                    _collapsed = value;
                    if (_removeAnchor)
                    {
                        // For a box anchored to both top and bottom, the bottom anchor is off
                        // while the height changes and back on after the event; XOR clears Bottom
                        // here only while Bottom is set, and the OR below puts it back.
                        Anchor ^= AnchorStyles.Bottom;
                    }
                    if (_collapsed)
                    {
                        // Collapsing shrinks to the font-based minimum and repaints the whole box
                        // so the toggle shows a plus.
                        Height = _minHeight;
                        Invalidate();
                    }
                    else
                    {
                        // Expanding restores the height recorded by the last user resize and
                        // repaints the toggle to drop its vertical bar.
                        Height = _fullHeight;
                        Invalidate(_toggleRect);
                    }
                    if (CollapsedChanged != null)
                        CollapsedChanged(this, new EventArgs());
                    _resizingFromCollapse = false;
                    if (_removeAnchor)
                    {
                        Anchor |= AnchorStyles.Bottom;
                    }
                }
            }
        }

        public CollapsibleGroupBox()
        {
            // Records the default size at construction; OnSizeChanged replaces these values once a
            // real size is set.
            _fullHeight = Height;
            _collapsedHeight = _fullHeight - _minHeight;
            _location = Location;
        }


        protected override void  OnCreateControl()
        {
 	        base.OnCreateControl();
            // The anchor check is made once, here at creation, so later anchor changes do not
            // affect _removeAnchor.
            if ((Anchor & (AnchorStyles.Top | AnchorStyles.Bottom)) == (AnchorStyles.Top | AnchorStyles.Bottom))
            {
                _removeAnchor = true;         
            }

            // The parent is cached here, and the parent-resizing handler is attached only when a
            // parent exists, so _parent is non-null whenever that handler runs.
            _parent = Parent;
            if (_parent != null)
            {
                CollapsedChanged += new EventHandler(CollapsibleGroupBox_CollapsedChanged);
                _parent.ControlRemoved += new ControlEventHandler(_parent_ControlRemoved);
            }
        }

        void _parent_ControlRemoved(object sender, ControlEventArgs e)
        {
            // Once this box leaves the parent, both subscriptions are dropped; removing with a new
            // delegate works because delegates compare equal by target and method.
            if (e.Control == this)
            {
                CollapsedChanged -= new EventHandler(CollapsibleGroupBox_CollapsedChanged);
                _parent.ControlRemoved -= new ControlEventHandler(_parent_ControlRemoved);
            }
        }

        void CollapsibleGroupBox_CollapsedChanged(object sender, EventArgs e)
        {
            if (_collapseParent)
            {
                if (_collapsed)
                {
                    _parent.Height -= _collapsedHeight;
                }
                else
                {
                    _parent.Height += _collapsedHeight;
                }
            }
        }
        
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            // Ordinary moves update the saved position; a move during a collapse resize is undone
            // by writing the saved position back.
            if (!_resizingFromCollapse)
            {
                _location = Location;
            }
            else
            {
                Location = _location;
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
            // Subtraction binds tighter than |, so the side is (Font.Height - 5) forced odd: 12
            // gives 7, 13 gives 9. An odd side gives Width / 2 a middle pixel for the vertical
            // bar.
            _toggleRect.Width = _toggleRect.Height= Font.Height - 5 | 1;
            _minHeight = Font.Height + 1;
            // Line width scales with the toggle, one seventh of its side with a floor of 1: a side
            // of 9 gives 1, a side of 15 gives 2.
            _toggleLineWidth = _toggleRect.Width / 7;
            _toggleLineWidth = _toggleLineWidth > 0 ? _toggleLineWidth : 1;
            _calc = true;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Only sizes not set by the Collapsed setter count. While expanded they become the new
            // full height. While collapsed the height is forced back to the minimum; that
            // re-enters this handler, takes the same branch and sets an unchanged value.
            if (!_resizingFromCollapse)
            {
                if (!_collapsed)
                {
                    _fullHeight = Height;
                    _collapsedHeight = _fullHeight - _minHeight;
                }
                else
                {
                    Height = _minHeight;
                }
            }
        }


        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A release inside the toggle flips the state and skips the base call, so MouseUp is
            // not raised for toggle clicks.
            if (_toggleRect.Contains(e.Location))
                Collapsed = !_collapsed;
            else
                base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if ((this.Width > 10) && (this.Height > 10))
            {
                GroupBoxState groupBoxState = (this.Enabled ? GroupBoxState.Normal : GroupBoxState.Disabled);

                // Set up GroupBox state
                TextFormatFlags format = TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;
                if (!this.ShowKeyboardCues) format |= TextFormatFlags.HidePrefix;
                if (this.RightToLeft == RightToLeft.Yes) format |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;

                if (_calc)
                {
                    // modify the text to make is easy for understanding
                    string sample = " 01%^GJWIabdfgjkwi,:\"'`~-_}]?.>\\";
                    int charWidth = (int)e.Graphics.MeasureString(sample, this.Font).Width / sample.Length;
                    // The spaces cover the toggle plus a gap: with a 10 px toggle and 6 px
                    // characters, (10 + 6) / 6 + 1 gives 3 spaces.
                    int spaceCount = (_toggleRect.Width + charWidth) / charWidth + 1;
                    string spaces = new string(' ', spaceCount );
                    if (!string.IsNullOrEmpty(Text))
                    {
                        _paddedText = spaces + Text;
                    }
                    else
                        _paddedText = null;
                    _calc = false;
                }
                GroupBoxRenderer.DrawGroupBox(e.Graphics, new Rectangle(0, 0,Width, Height), _paddedText, Font, format, groupBoxState);
                
                // Draw toggle
                Pen borderPen = new Pen(Color.FromArgb(128,128,128));
                borderPen.Width = _toggleLineWidth;
                borderPen.Alignment = PenAlignment.Inset;
                e.Graphics.DrawRectangle(borderPen, _toggleRect);
                
                Pen signPen = new Pen(Color.Black);
                signPen.Width = _toggleLineWidth;
                signPen.Alignment = PenAlignment.Inset;
                // The horizontal bar across the middle is always drawn, giving a minus; the
                // vertical bar below is added only when collapsed, making a plus. Both stop one
                // pixel plus a line width short of the frame.
                e.Graphics.DrawLine(signPen, _toggleRect.Left + _toggleLineWidth + 1, _toggleRect.Top + _toggleRect.Height / 2,
                                        _toggleRect.Right - _toggleLineWidth - 1, _toggleRect.Top + _toggleRect.Height / 2);
                if (_collapsed)
                {
                    e.Graphics.DrawLine(signPen, _toggleRect.Left + _toggleRect.Width / 2, _toggleRect.Top + _toggleLineWidth + 1,
                                            _toggleRect.Left + _toggleRect.Width / 2, _toggleRect.Bottom - _toggleLineWidth - 1);

                }
                borderPen.Dispose();
                signPen.Dispose();
            }
            else
            {
                base.OnPaint(e);
                return;
            }
        }
    }
}
