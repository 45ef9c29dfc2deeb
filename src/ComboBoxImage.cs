/*
 * Supplies an owner-drawn combo box whose items can show an image, a per-item color and font, or
 * act as dashed separator lines that cannot stay selected. ListItem holds the per-item text, image
 * sources and style, and ComboBoxImageItem adds the separator and plain-style flags. The combo box
 * measures separator rows small and paints each item with an image taken from the item, the image
 * list or a default. Any selection that lands on a separator is redirected to the remembered
 * nextSelItem. Mouse-wheel moves record in advance the first non-separator item in the scroll
 * direction, so the redirect has a target.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace QUAREMEX.ControlEx
{
    /// <summary>
    /// define a list item with image
    /// </summary>
    public class ListItem
    {
        /// <summary>
        /// the iamge key of this item in imagelist 
        /// </summary>
        private string _imageKey;

        /// <summary>
        /// the image
        /// </summary>
        private Image _image;


        /// <summary>
        /// the iamge index of this item in imagelist. If this property be correctly set, ImageIndex will cut no ice.
        /// </summary>
        [Description("the iamge index of this item in imagelist. If this property be correctly set, ImageIndex will cut no ice.")]
        [Browsable(true), Category("apparent")]
        public Image Image
        {
            // An image set here takes priority over ImageIndex and ImageKey when the item is
            // drawn.
            get { return _image; }
            set { _image = value; }
        }
        /// <summary>
        ///the iamge index of this item in imagelist 
        /// </summary>
        [Description("the iamge index of this item in imagelist ")]
        [Browsable(true), Category("apparent")]
        public int ImageIndex
        {
            // Used only when Image is null and the index lies inside the combo box's image list;
            // -1 by default, so unset items fall through to ImageKey.
            get { return _imageIndex; }
            set { _imageIndex = value; }
        }
        /// <summary>
        /// the iamge key of this item in imagelist 
        /// </summary>
        [Description("the iamge key of this item in imagelist ")]
        [Browsable(true), Category("apparent")]
        public string ImageKey
        {
            // Looked up in the image list only when Image is null, ImageIndex is out of range and
            // the key is non-empty.
            get { return _imageKey; }
            set { _imageKey = value; }
        }
        public string Text
        {
            // Drawn as the item caption by ComboBoxImage and returned by ToString.
            get { return _text; }
            set { _text = value; }
        }
        /// <summary>
        /// the text color
        /// </summary>
        [Description("the text color")]
        [Browsable(true), Category("apparent")]
        public Color TextColor
        {
            // Transparent marks the color as unset: such items are drawn in the control's fore
            // color, so an item cannot ask for transparent text.
            get { return _textColor; }
            set { _textColor = value; }
        }
        /// <summary>
        /// the text font
        /// </summary>

        [Description("the text font")]
        [Browsable(true), Category("apparent")]
        public Font TextFont
        {
            // Null means the row is drawn with the event's font.
            get { return _textFont; }
            set { _textFont = value; }
        }

        /// <summary>
        /// the associated data
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }
        private int _imageIndex = -1;



        private string _text = null;

        private Color _textColor = Color.FromKnownColor(KnownColor.Transparent);

        private Font _textFont = null;

        private object _tag = null;

        public ListItem()
        {
            _image = null;
        }

        public ListItem(string text)
        {
            _text = text;
            _image = null;
        }

        public ListItem(string text, int imageIndex)
        {
            _text = text;
            _imageIndex = imageIndex;
            _image = null;
        }

        public ListItem(string text, int imageIndex, Color textColor)
        {
            _text = text;
            _imageIndex = imageIndex;
            _image = null;
            _textColor = textColor;
        }

        public ListItem(string text, int imageIndex, Color textColor, Font textFont)
        {
            _text = text;
            _imageIndex = imageIndex;
            _image = null;
            _textColor = textColor;
            _textFont = textFont;
        }

        public override string ToString()
        {
            // Without text, the type name from object.ToString is returned, so a list still shows
            // something for an empty item.
            if (_text == null) return base.ToString();
            else return _text;
        }
    }

    /// <summary>
    /// an image item in a comboboximage
    /// </summary>
    public class ComboBoxImageItem : ListItem
    {
        /// <summary>
        /// is this item used as separator.
        /// </summary>
        private bool _isSeparator = false;

        /// <summary>
        /// do not display image and take an original outlook
        /// </summary>
        private bool _baseStyle = false;

        /// <summary>
        /// is this item shown as separator.
        /// </summary>
        [Browsable(true), Category("apparent")]
        [Description("is this item shown as separator.")]
        public bool IsSeparator
        {
            // Separators are measured 3 + SeparatorWidth tall, drawn as a line, and skipped by
            // selection and wheel moves.
            get { return _isSeparator; }
            set { _isSeparator = value; }
        }
        /// <summary>
        /// do not display image and take an original outlook
        /// </summary>
        [Browsable(true)]
        [Description("do not display image and take an original outlook")]
        [Category("apparent")]
        public bool BaseStyle
        {
            // When true the row is drawn as text only, even if an image is available.
            get { return _baseStyle; }
            set { _baseStyle = value; }
        }

        public ComboBoxImageItem()
            : base()
        {
        }
        public ComboBoxImageItem(string text)
            : base(text)
        {
        }
        public ComboBoxImageItem(string text, int imageIndex)
            : base(text, imageIndex)
        {
        }
        public ComboBoxImageItem(string text, int imageIndex, Color textColor)
            : base(text, imageIndex, textColor)
        {
        }

        public ComboBoxImageItem(string text, int imageIndex, Color textColor, Font textFont)
            : base(text, imageIndex, textColor, textFont)
        {
        }
        /// <summary>
        /// The baseStyle overloads pass the shared arguments to the matching ListItem constructor
        /// and then set the plain-style flag.
        /// </summary>
        public ComboBoxImageItem(string text, bool baseStyle, int imageIndex)
            : base(text, imageIndex)
        {
            _baseStyle = baseStyle;
        }
        public ComboBoxImageItem(string text, bool baseStyle, int imageIndex, Color textColor)
            : base(text, imageIndex, textColor)
        {
            _baseStyle = baseStyle;
        }

        public ComboBoxImageItem(string text, bool baseStyle, int imageIndex, Color textColor, Font textFont)
            : base(text, imageIndex, textColor, textFont)
        {
            _baseStyle = baseStyle;
        }
    }

    /// <summary>
    /// define a ComboBox which can show images
    /// </summary>
    [ToolboxBitmap(typeof(ComboBoxImage), "ComboBoxImage.bmp")]
    public class ComboBoxImage : ComboBox
    {
        /// <summary>
        /// The image used if a unsetted imageinfo.
        /// </summary>
        private Image _defaultImage = null;


        /// <summary>
        /// the image list associated.
        /// </summary>
        private ImageList _imageList = null;

        /// <summary>
        /// the separator style
        /// </summary>
        private DashStyle _separatorStyle;

        /// <summary>
        /// the separator color
        /// </summary>
        private Color _separatorColor;

        /// <summary>
        /// the separator width
        /// </summary>
        private int _separatorWidth;

        /// <summary>
        /// the separator margin
        /// </summary>
        private int _separatorMargin;

        /// <summary>
        /// The associated iamgelist, to provide image show in droplist an Combobox.
        /// </summary>
        [Description("The associated iamgelist, to provide image show in droplist an Combobox.")]
        [Browsable(true), Category("Image")]
        public ImageList ImageList
        {
            set
            {
                // Items keep only indexes and keys, which are resolved against whichever list is
                // assigned at draw time.
                _imageList = value;
            }
            get
            {
                return _imageList;
            }
        }

        /// <summary>
        /// The default image show in droplist an Combobox.
        /// </summary>
        [Category("Image")]
        [Description("The default image show in droplist an Combobox.")]
        [Browsable(true)]
        public Image DefaultImage
        {
            set
            {
                // Used for items with no image, no valid index and no key.
                _defaultImage = value;
            }
            get
            {
                return _defaultImage;
            }
        }

        /// <summary>
        /// Gets or sets the Separator Style
        /// </summary>
        [Category("Separator")]
        [Description("Gets or sets the Separator Style")]
        [Browsable(true)]
        public DashStyle SeparatorStyle
        {
            get
            {
                return _separatorStyle;
            }
            set
            {
                _separatorStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the Separator Color
        /// </summary>
        [Browsable(true), Category("Separator")]
        [Description("Gets or sets the Separator Color")]
        public Color SeparatorColor
        {
            get { return _separatorColor; }
            set { _separatorColor = value; }
        }

        /// <summary>
        /// Gets or sets the Separator Width
        /// </summary>
        [Browsable(true), Category("Separator")]
        [Description("Gets or sets the Separator Width")]
        public int SeparatorWidth
        {
            get { return _separatorWidth; }
            set { _separatorWidth = value; }
        }

        /// <summary>
        /// Gets or sets the Separator Margin
        /// </summary>
        [Category("Separator")]
        [Description("Gets or sets the Separator Margin")]
        public int SeparatorMargin
        {
            get { return _separatorMargin; }
            set { _separatorMargin = value; }
        }

        /// <summary>
        /// Gets or sets the drawing mode for the control.
        /// </summary>
        [Browsable(false)]
        public new DrawMode DrawMode
        {
            get
            {
                // The setter ignores every value, so the owner-draw mode set in the constructor
                // stays fixed; the property is also hidden from the property grid.
                return base.DrawMode;
            }
            set
            {
            }
        }

        public ComboBoxImage() : base()
        {
            // Variable owner-draw makes the control raise MeasureItem per item, which lets
            // separator rows be shorter than the others.
            base.DrawMode = DrawMode.OwnerDrawVariable;
            _imageList = new ImageList();
            _separatorStyle = DashStyle.Dash;
            _separatorColor = Color.Black;
            _separatorWidth = 1;
            _separatorMargin = 2;
        }


        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);
            if (e.Index >= 0)
            {
                // The exact-type test means classes derived from ComboBoxImageItem keep the
                // default height. With SeparatorWidth 1 a separator row is 4 pixels tall.
                if (Items[e.Index].GetType() == typeof(ComboBoxImageItem))
                {
                    ComboBoxImageItem item = (ComboBoxImageItem)Items[e.Index];
                    if (item.IsSeparator)
                    {
                        e.ItemHeight = 3 + _separatorWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Last non-separator item selected, or the target recorded by a wheel move; a separator
        /// selection is redirected to it.
        /// </summary>
        private object nextSelItem = null;

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // No selection (-1) returns without raising the base event.
            if (SelectedIndex < 0) return;
            ComboBoxImageItem item = Items[SelectedIndex] as ComboBoxImageItem;
            // Assigning SelectedItem re-enters this method with the new index, and only that pass
            // raises SelectedIndexChanged, so handlers never see a separator selected. If nothing
            // was remembered yet, null is assigned and the second pass exits at the -1 check.
            if (item != null && item.IsSeparator) this.SelectedItem = nextSelItem;
            else
            {
                nextSelItem = Items[SelectedIndex];
                base.OnSelectedIndexChanged(e);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // The target is recorded before the base call, because under Mono the base call
            // already moves the selection.
            RecordWheelTarget(e);
            base.OnMouseWheel(e);
        }

        private void RecordWheelTarget(MouseEventArgs e)
        {
            int i,step;
            // A positive Delta scrolls up, so the search starts one item above the selection and
            // walks upward; otherwise it walks downward.
            if (e.Delta > 0)
            {
                i = SelectedIndex - 1;
                step = -1;
            }
            else
            {
                i = SelectedIndex + 1;
                step = 1;
            }
            if (i > -1 && i < Items.Count)
            {
                ComboBoxImageItem item = Items[i] as ComboBoxImageItem;
                // Separators are skipped in the scroll direction; if the walk leaves the list,
                // nothing is recorded and the previous target stays. With items A, separator, B
                // and A selected, scrolling down checks index 1, steps to 2 and records B.
                while (item != null && item.IsSeparator)
                {
                    i += step;
                    if (i > -1 && i < Items.Count)
                    {
                        item = Items[i] as ComboBoxImageItem;
                    }
                    else
                    {
                        return;
                    }
                }
                nextSelItem = Items[i];
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Space left in the row beyond one text line, used as the text's top offset: a 16 px
            // row with a 12 px font starts the text 4 px down.
            int marginHeight = e.Bounds.Height - e.Font.Height;
            if (e.Index < 0)
            {
                e.DrawBackground();
                e.DrawFocusRectangle();
                Brush brush = new SolidBrush(e.ForeColor);
                // Index -1 is the edit area with no item, so the control's Text is drawn, indented
                // past the image column.
                e.Graphics.DrawString(this.Text, e.Font, brush, e.Bounds.Left + this.Font.Height + 2, e.Bounds.Top + marginHeight);
                brush.Dispose();
            }
            else
            {
                if (Items[e.Index].GetType() == typeof(ComboBoxImageItem))
                {
                    ComboBoxImageItem item = (ComboBoxImageItem)Items[e.Index];
                    if (item.IsSeparator)
                    {
                        Pen pen = new Pen(_separatorColor, _separatorWidth);
                        pen.DashStyle = _separatorStyle;
                        // Separators skip background and focus drawing; the line sits 2 px below
                        // the row top, inset by SeparatorMargin at each end.
                        e.Graphics.DrawLine(pen, e.Bounds.Left + _separatorMargin, e.Bounds.Top + 2, e.Bounds.Right - _separatorMargin, e.Bounds.Top + 2);
                        pen.Dispose();
                        return;
                    }
                    e.DrawBackground();
                    e.DrawFocusRectangle();
                    // Per-item color and font override the event values only when set.
                    Color textColor = item.TextColor != Color.FromKnownColor(KnownColor.Transparent) ? item.TextColor : e.ForeColor;
                    Font textFont = item.TextFont == null ? e.Font : item.TextFont;
                    
                    Image img;

                    // Image source order: the item's own Image, then an in-range ImageIndex, then
                    // a non-empty ImageKey, then DefaultImage.
                    if (item.Image == null)
                    {
                        if (item.ImageIndex >= 0 && item.ImageIndex < _imageList.Images.Count)
                        {
                            img = _imageList.Images[item.ImageIndex];
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(item.ImageKey))
                            {
                                img = _imageList.Images[item.ImageKey];
                            }
                            else
                            {
                                img = _defaultImage;
                            }
                        }
                    }
                    else
                    {
                        img = item.Image;
                    }

                    // Unless BaseStyle is set, an available image is scaled to a row-high square
                    // at the left edge. The text starts Font.Height + 2 in from the left in both
                    // branches, so plain rows leave that column empty.
                    Brush brush = new SolidBrush(textColor);
                    // Is use base style or not
                    if ((!item.BaseStyle) && (img != null))
                    {
                         // avoid nullreference exception.
                        e.Graphics.DrawImage(img, e.Bounds.Left, e.Bounds.Top, e.Bounds.Height, e.Bounds.Height);
                        e.Graphics.DrawString(item.Text, textFont, brush, e.Bounds.Left + this.Font.Height + 2, e.Bounds.Top + marginHeight);
                    }
                    else
                        e.Graphics.DrawString(item.Text, textFont, brush, e.Bounds.Left + this.Font.Height + 2, e.Bounds.Top + marginHeight);
                    brush.Dispose();
                }
                else
                {
                    e.DrawBackground();
                    e.DrawFocusRectangle();
                    Brush brush = new SolidBrush(e.ForeColor);
                    // Items of any other type are drawn with ToString at the row's left edge, with
                    // no image column.
                    e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, brush, e.Bounds.Left, e.Bounds.Top + marginHeight);
                    brush.Dispose();
                }
            }
        }
    }
}
