/*
 * Draws a Button as two push buttons side by side: a main part with text and image, and a narrower
 * split part on the right. It raises separate click and double-click events depending on which
 * part the mouse hit. Mouse, focus and enable overrides set a PushButtonState for each part, and
 * OnPaint renders each part with ButtonRenderer. It then paints over their joining edges with a
 * thin strip cut from a rendered button, so the two parts look fused. Part rectangles are
 * recomputed from Width, Height and SplitWidth on resize, and cached bitmaps are cleared on size
 * or background changes and rebuilt lazily while painting.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ContentAlignment = System.Drawing.ContentAlignment;

namespace QUAREMEX.ControlEx
{
    [ToolboxBitmap(typeof(SplitButton), "SplitButton.bmp")]
    public class SplitButton : Button
    {
        /// <summary>
        /// When false, OnPaint gives both parts the same state, so the control looks and presses
        /// like one button.
        /// </summary>
        private bool _enableSplitEffect = true;
        /// <summary>
        /// Width in pixels of the split part; the main part gets the rest of Width.
        /// </summary>
        private int _splitWidth = 23;
        private Image _splitImage = null;
        private PushButtonState _splitPartState = PushButtonState.Normal;
        private PushButtonState _buttonPartState = PushButtonState.Normal;
        /// <summary>
        /// The part rectangles start out matching the default 129x23 size: 106 pixels for the main
        /// part and 23 for the split part at X 106. OnSizeChanged and SplitWidth keep main width
        /// plus split width equal to Width.
        /// </summary>
        private Rectangle _buttonRect = new Rectangle(0, 0, 106, 23);
        private Rectangle _splitRect = new Rectangle(106, 0, 23, 23);
        /// <summary>
        /// Cached edge strips, 4 pixels wide and Height tall, one per button state. PrepareImage
        /// builds each on first use, and OnSizeChanged disposes them.
        /// </summary>
        private Image _hotPart = null;
        private Image _normalPart = null;
        private Image _pressedPart = null;
        private Image _disabledPart = null;
        private Image _defaultPart = null;
        /// <summary>
        /// Cached fill for the main part's inner area (BackColor plus BackgroundImage); PaintPart
        /// rebuilds it whenever it is null.
        /// </summary>
        private Image _backgroundImage = null;

        /// <summary>
        /// Width of the seam strip drawn where the two parts meet.
        /// </summary>
        private const int _partWidth = 4;

        public SplitButton()
            : base()
        {
            // Setting the size raises SizeChanged, which lays out both part rectangles.
            this.Size = new Size(129, 23);
        }

        [Description("The image that will be displayed on split part of this control."), Category("Appearance")]
        public Image SplitImage
        {
            get { return _splitImage; }
            set { _splitImage = value; }
        }

        [Category("Appearance"), Description("The width of the split part of this control in pixel.")]
        public int SplitWidth
        {
            get { return _splitWidth; }
            // Zero or negative values are ignored. A valid value re-splits the current width; for
            // example, width 129 with split 30 gives a 99-pixel main part and a split part at X
            // 99. Nothing is invalidated here, so the new layout appears on the next repaint.
            set
            {
                if (value > 0)
                {
                    _splitWidth = value;
                    _buttonRect.Height = this.Height;
                    _buttonRect.Width = this.Width - _splitWidth;
                    _splitRect.Height = this.Height;
                    _splitRect.Width = _splitWidth;
                    _splitRect.X = this.Width - _splitWidth;
                }
            }
        }

        [DefaultValue(true), Category("Behavior"),
            Description("Indicates whether it behave like a SplitButton or DropDownButton. When this property is false, it behave just like a ToolStripDropDownButton")]
        public bool EnableSplitEffect
        {
            get { return _enableSplitEffect; }
            set { _enableSplitEffect = value; }
        }

        [Category("Action"), Browsable(true),
            Description("Occurs when the button part of the SplitButton is clicked by the mouse.")]
        public event MouseEventHandler ButtonMouseClick;

        [Browsable(true), Category("Action"),
            Description("Occurs when the button part of the SplitButton is double clicked by the mouse.")]
        public event MouseEventHandler ButtonMouseDoubleClick;

        [Category("Action"), Browsable(true),
            Description("Occurs when the split part of the SplitButton is clicked by the mouse.")]
        public event MouseEventHandler SplitMouseClick;

        [Category("Action"), Browsable(true),
            Description("Occurs when the split part of the SplitButton is double clicked by the mouse.")]
        public event MouseEventHandler SplitMouseDoubleClick;

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            base.OnMouseDown(mevent);
            // Only the part under the cursor becomes Pressed; the other part keeps its current
            // state.
            if (_splitRect.Contains(mevent.Location))
                _splitPartState = PushButtonState.Pressed;
            else
                _buttonPartState = PushButtonState.Pressed;
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            // Both parts return to Hot because the cursor is still over the control after release;
            // Invalidate repaints with the new states.
            _splitPartState = _buttonPartState = PushButtonState.Hot;
            this.Invalidate();
        } 

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _splitPartState = _buttonPartState = PushButtonState.Hot;
        }


        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // A focused control keeps the Default look after the mouse leaves; an unfocused one
            // goes back to Normal.
            _splitPartState = _buttonPartState = this.Focused ? PushButtonState.Default : PushButtonState.Normal;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            _splitPartState = _buttonPartState = PushButtonState.Normal;
        }


        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Only disabling is handled. After re-enabling, both parts stay Disabled until a mouse
            // or focus event sets another state.
            if (!this.Enabled)
                _splitPartState = _buttonPartState = PushButtonState.Disabled;
        }


        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Keeps the split part flush with the right edge; for example, 200x30 with split 23
            // gives a 177-wide main part and a split part at X 177.
            _buttonRect.Height = this.Height;
            _buttonRect.Width = this.Width - _splitWidth;
            _splitRect.Height = this.Height;
            _splitRect.Width = _splitWidth;
            _splitRect.X = this.Width - _splitWidth;

            // Every cached bitmap is sized from Height or from the old paint area, so all are
            // disposed and cleared. PrepareImage and PaintPart recreate them on the next paint.
            foreach (Image part in new Image[] { _hotPart, _normalPart, _pressedPart, _disabledPart, _defaultPart, _backgroundImage })
                if (part != null)
                    part.Dispose();
            _hotPart = null;
            _normalPart = null;
            _pressedPart = null;
            _disabledPart = null;
            _defaultPart = null;
            _backgroundImage = null;
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            // Clearing the cached background makes the next paint rebuild it with the new back
            // color.
            _backgroundImage = null;
        }

        protected override void OnBackgroundImageLayoutChanged(EventArgs e)
        {
            base.OnBackgroundImageLayoutChanged(e);
            // A layout change moves the background image inside the cached fill, so the cache is
            // dropped.
            _backgroundImage = null;
        }

        protected override void OnBackgroundImageChanged(EventArgs e)
        {
            base.OnBackgroundImageChanged(e);
            // Dropped so the next paint draws the new background image.
            _backgroundImage = null;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // The click is routed by the split rectangle: any point outside it counts as a
            // main-part click. The base MouseClick event is raised before either specific event.
            if (_splitRect.Contains(e.Location))
            {
                if (SplitMouseClick != null)
                    SplitMouseClick(this, e);
            }
            else
            {
                if (ButtonMouseClick != null)
                    ButtonMouseClick(this, e);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // Same routing as OnMouseClick, applied to double-clicks.
            if (_splitRect.Contains(e.Location))
            {
                if (SplitMouseDoubleClick != null)
                    SplitMouseDoubleClick(this, e);
            }
            else
            {
                if (ButtonMouseDoubleClick != null)
                    ButtonMouseDoubleClick(this, e);
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            // The parent's background is drawn first, so the pixels outside the rounded button
            // edges show the parent.
            ButtonRenderer.DrawParentBackground(pevent.Graphics, this.ClientRectangle, this);

            // With the split effect off, both parts take Pressed if the main part is pressed, and
            // the split part's state otherwise. If either part is pressed, the whole control
            // therefore shows Pressed. The merged value is written back to both fields and
            // persists.
            if (!_enableSplitEffect)
                _splitPartState = _buttonPartState = _buttonPartState == PushButtonState.Pressed ? _buttonPartState : _splitPartState;
            // The split part is drawn first, so the main part's seam strip and darker divider are
            // painted over it.
            PaintPart(pevent.Graphics, _splitRect, _splitPartState, 0);
            PaintPart(pevent.Graphics, _buttonRect, _buttonPartState, 1);
        }

        /// <summary>
        /// Here partIndex is 1 for the main part and 0 for the split part.
        /// </summary>
        private void PaintPart(Graphics graphics, Rectangle partRect, PushButtonState partState, int partIndex)
        {
            // Each part gets a ButtonRenderer face, a seam strip and a one-pixel divider. The main
            // part also draws the cached background, Image, Text and a dotted focus rectangle. x
            // starts at the part's left edge, which is where the split part's strip goes.
            int x = partRect.X, y = partRect.Y;
            Image image = PrepareImage(partState, partIndex);
            Pen pen;
            // Inner content area inset from the part's edges; for example, the default 106x23 main
            // part gives (4, 4, 97, 14).
            Rectangle paintRect = new Rectangle(partRect.X + 4, partRect.Y + 4, partRect.Width - 9, partRect.Height - 9);

            if (partIndex == 1)
            {
                // Disabled text is drawn in a darker shade of the back color.
                Color foreColor = Enabled ? ForeColor : ControlPaint.Dark(BackColor);

                TextFormatFlags formatFlags = TextFormatFlags.TextBoxControl |
                                                TextFormatFlags.WordBreak | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;

                if (!this.ShowKeyboardCues)
                {
                    formatFlags |= TextFormatFlags.HidePrefix;
                }
                if (this.RightToLeft == RightToLeft.Yes)
                {
                    formatFlags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                }

                // The background bitmap is built once at the paint area's size and reused until a
                // size or background change clears it.
                if (_backgroundImage == null)
                    _backgroundImage = BuildBackgroundImage(paintRect);

                ButtonRenderer.DrawButton(graphics, partRect, partState);
                graphics.DrawImage(_backgroundImage, paintRect);

                if (Image != null)
                    graphics.DrawImage(Image, CreatePaintRect(paintRect, Image.Width, Image.Height, ImageAlign));

                // The text is measured, then placed by TextAlign inside the paint area and clamped
                // to it. For example, a 40x12 string with MiddleCenter in (4,4,97,14) lands at
                // (32,5).
                SizeF size = graphics.MeasureString(Text, Font);
                int width = (int)size.Width;
                int height = (int)size.Height;
                Rectangle textRect = CreatePaintRect(paintRect, width, height, TextAlign);

                RectangleF rect = new RectangleF(textRect.X, textRect.Y, textRect.Width, textRect.Height);

                Brush brush = new SolidBrush(foreColor);
                graphics.DrawString(this.Text, this.Font, brush, rect);
                brush.Dispose();

                // The main part's seam strip sits against its own right edge, at X 102 for a
                // 106-wide part.
                x = partRect.Right - _partWidth;
                pen = new Pen(Color.DarkGray);
            }
            else
            {
                pen = new Pen(Color.LightGray);
                // If a split image is set, it is centered in the split part's paint area and
                // clipped to that area by CreatePaintRect.
                if (_splitImage == null)
                    ButtonRenderer.DrawButton(graphics, partRect, false, partState);
                else
                    ButtonRenderer.DrawButton(graphics, partRect, _splitImage, CreatePaintRect(paintRect, _splitImage.Width, _splitImage.Height, ContentAlignment.MiddleCenter), false, partState);
            }

            // Paints over the border where the parts meet with this state's 4-pixel strip. The top
            // and bottom rows are skipped so the outer border stays intact.
            graphics.DrawImage(image, new Rectangle(x, y + 1, _partWidth, Height - 2), new Rectangle(0, 1, _partWidth, Height - 2), GraphicsUnit.Pixel);
            // The divider sits at Width - SplitWidth for the split part (light gray) and one pixel
            // to its left for the main part (dark gray), running from y 4 to Height - 5. With the
            // default size these are x 106 and x 105.
            graphics.DrawLine(pen, Width - _splitWidth - partIndex, 4, Width - _splitWidth - partIndex, Height - 5);
            // Only the main part draws the focus rectangle, around its paint area.
            if (Focused && partIndex == 1)
            {
                Pen focusPen = new Pen(Color.Black, 1);
                focusPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                focusPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                graphics.DrawRectangle(focusPen, paintRect);
                focusPen.Dispose();
            }
            pen.Dispose();
        }

        private Image BuildBackgroundImage(Rectangle rect)
        {
            // Fills a bitmap of the paint area's size with BackColor, then draws BackgroundImage
            // over it, placed by BackgroundImageLayout. With Tile, a texture brush fills the whole
            // area starting from the image origin.
            Bitmap bitmap = new Bitmap(rect.Width, rect.Height);
            Graphics graphics = Graphics.FromImage(bitmap);
            Brush brush = new SolidBrush(base.BackColor);
            Rectangle back = new Rectangle(0, 0, rect.Width, rect.Height);
            graphics.FillRectangle(brush, back);
            brush.Dispose();
            if (base.BackgroundImage != null)
            {
                Rectangle bkRect = CreatePaintRect(back, base.BackgroundImage.Width, base.BackgroundImage.Height, base.BackgroundImageLayout);
                if (base.BackgroundImageLayout == ImageLayout.Tile)
                {
                    brush = new TextureBrush(base.BackgroundImage);
                    graphics.FillRectangle(brush, bkRect);
                    brush.Dispose();
                }
                else
                    graphics.DrawImage(base.BackgroundImage, bkRect);
            }
            graphics.Dispose();
            return bitmap;
        }

        /// <summary>
        /// Places an image of the given size inside rect by ImageLayout. None keeps it at the
        /// top-left at natural size; Center centers it at natural size; Stretch and Tile take the
        /// whole rect. Zoom makes a square as tall as rect, centered horizontally, whatever the
        /// image's aspect. Sizes are not clamped, so Center gives negative offsets for an image
        /// larger than rect.
        /// </summary>
        private Rectangle CreatePaintRect(Rectangle rect, int width, int height, ImageLayout imageLayout)
        {
            Rectangle theRect = new Rectangle();
            theRect.X = rect.X;
            theRect.Y = rect.Y;
            theRect.Width = width;
            theRect.Height = height;

            switch (imageLayout)
            {
                case ImageLayout.None:
                    //do nothing.
                    break;
                case ImageLayout.Center:
                    theRect.X = rect.X + (rect.Width - theRect.Width) / 2;
                    theRect.Y = rect.Y + (rect.Height - theRect.Height) / 2;
                    break;
                case ImageLayout.Stretch:
                    theRect.Width = rect.Width;
                    theRect.Height = rect.Height;
                    break;
                case ImageLayout.Tile:
                    theRect.Width = rect.Width;
                    theRect.Height = rect.Height;
                    break;
                case ImageLayout.Zoom:
                    theRect.Height = rect.Height;
                    theRect.Width = rect.Height;
                    theRect.X = rect.X + (rect.Width - theRect.Width) / 2;
                    theRect.Y = rect.Y + (rect.Height - theRect.Height) / 2;
                    break;
            }
            return theRect;
        }

        /// <summary>
        /// Clamps the size to rect, then aligns it by ContentAlignment. For example, rect
        /// (4,4,97,14) with a 120x10 item and BottomRight gives width 97 at (4,8).
        /// </summary>
        private Rectangle CreatePaintRect(Rectangle rect, int width, int height, ContentAlignment contentAlignment)
        {
            Rectangle theRect = new Rectangle();
            theRect.X = rect.X;
            theRect.Y = rect.Y;
            theRect.Width = width > rect.Width ? rect.Width : width;
            theRect.Height = height > rect.Height ? rect.Height : height;

            switch (contentAlignment)
            {
                case ContentAlignment.BottomCenter:
                    theRect.Y = rect.Y + rect.Height - theRect.Height;
                    theRect.X = rect.X + (rect.Width - theRect.Width) / 2;
                    break;
                case ContentAlignment.BottomLeft:
                    theRect.X = rect.X;
                    theRect.Y = rect.Y + rect.Height - theRect.Height;
                    break;
                case ContentAlignment.BottomRight:
                    theRect.Y = rect.Y + rect.Height - theRect.Height;
                    theRect.X = rect.X + rect.Width - theRect.Width;
                    break;
                case ContentAlignment.MiddleCenter:
                    theRect.X = rect.X + (rect.Width - theRect.Width) / 2;
                    theRect.Y = rect.Y + (rect.Height - theRect.Height) / 2;
                    break;
                case ContentAlignment.MiddleLeft:
                    theRect.X = rect.X;
                    theRect.Y = rect.Y + (rect.Height - theRect.Height) / 2;
                    break;
                case ContentAlignment.MiddleRight:
                    theRect.Y = rect.Y + (rect.Height - theRect.Height) / 2;
                    theRect.X = rect.X + rect.Width - theRect.Width;
                    break;
                case ContentAlignment.TopCenter:
                    theRect.X = rect.X + (rect.Width - theRect.Width) / 2;
                    theRect.Y = rect.Y;
                    break;
                case ContentAlignment.TopLeft:
                    //do nothing.
                    break;
                case ContentAlignment.TopRight:
                    theRect.Y = rect.Y;
                    theRect.X = rect.X + rect.Width - theRect.Width;
                    break;
            }
            return theRect;
        }

        /// <summary>
        /// Returns the seam strip for a state, creating it on first request. The strip depends only
        /// on state and Height, so both parts share it. Default and any state not listed use the
        /// _defaultPart slot.
        /// </summary>
        private Image PrepareImage(PushButtonState partState, int partIndex)
        {
            Bitmap bitmap;
            switch (partState)
            {
                case PushButtonState.Normal:
                    if (_normalPart == null)
                    {
                        bitmap = BuildSourceBitmap(partState);
                        _normalPart = new Bitmap(_partWidth, Height);
                        BuildDestBitmap(_normalPart, bitmap);
                    }
                    return _normalPart;
                case PushButtonState.Hot:
                    if (_hotPart == null)
                    {
                        bitmap = BuildSourceBitmap(partState);
                        _hotPart = new Bitmap(_partWidth, Height);
                        BuildDestBitmap(_hotPart, bitmap);
                    }
                    return _hotPart;
                case PushButtonState.Pressed:
                    if (_pressedPart == null)
                    {
                        bitmap = BuildSourceBitmap(partState);
                        _pressedPart = new Bitmap(_partWidth, Height);
                        BuildDestBitmap(_pressedPart, bitmap);
                    }
                    return _pressedPart;
                case PushButtonState.Disabled:
                    if (_disabledPart == null)
                    {
                        bitmap = BuildSourceBitmap(partState);
                        _disabledPart = new Bitmap(_partWidth, Height);
                        BuildDestBitmap(_disabledPart, bitmap);
                    }
                    return _disabledPart;
                default:
                    if (_defaultPart == null)
                    {
                        bitmap = BuildSourceBitmap(partState);
                        _defaultPart = new Bitmap(_partWidth, Height);
                        BuildDestBitmap(_defaultPart, bitmap);
                    }
                    return _defaultPart;
            }
        }

        /// <summary>
        /// Copies the middle 4-pixel column of the rendered button, a slice without its left and
        /// right borders, into the strip, then disposes the source bitmap.
        /// </summary>
        private void BuildDestBitmap(Image destination, Bitmap bitmap)
        {
            Graphics graphics = Graphics.FromImage(destination);
            graphics.DrawImage(bitmap, new Rectangle(0, 0, _partWidth, Height), new Rectangle(_partWidth, 0, _partWidth, Height), GraphicsUnit.Pixel);
            graphics.Dispose();
            bitmap.Dispose();
        }

        private Bitmap BuildSourceBitmap(PushButtonState partState)
        {
            // Renders a whole button only three strips wide (12 pixels) at the control's height,
            // so its middle third holds just this state's face plus the top and bottom border.
            Bitmap bitmap = new Bitmap(_partWidth * 3, Height);
            Graphics graphics = Graphics.FromImage(bitmap);
            Rectangle rect = new Rectangle(0, 0, bitmap.Width, Height);
            ButtonRenderer.DrawButton(graphics, rect, false, partState);
            graphics.Dispose();
            return bitmap;
        }
    }
}
