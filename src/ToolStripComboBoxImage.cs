using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace QUAREMEX.ControlEx
{
	/// <summary>
	/// Toolbar combo box that draws its own rows: ComboBoxImageItem entries can show an image,
	/// colour and font, or be a dashed separator line that wheel scrolling and selection step over.
	/// </summary>
	public class ToolStripComboBoxImage : ToolStripComboBox
	{
		#region Field For Add Image

		private Image _defaultImage = null;
		private ImageList _imageList = null;

		/// <summary>
		/// Gets or sets the ImageList
		/// </summary>
		/// <value>The image list.</value>
		[System.ComponentModel.Category("Image"), Description("The associated iamgelist, to provide image show in droplist an Combobox."),
		Browsable(true)]
		public ImageList ImageList
		{
			get { return _imageList; }
			set { _imageList = value; }
		}

		#endregion

		/// <summary>
		/// Gets or sets the default image.
		/// </summary>
		/// <value>The default image.</value>
		[Category("Image"), Description("The default image show in droplist an Combobox."), Browsable(true)]
		public Image DefaultImage
		{
			get { return _defaultImage; }
			set { _defaultImage = value; }
		}

		#region Media for separator

		private DashStyle _separatorStyle;
		private Color _separatorColor;
		private int _separatorWidth;
		private int _separatorMargin;

		/// <summary>
		/// Gets or sets the Separator Style
		/// </summary>
		/// <value>The SeparatorStyle.</value>
		[Description("Gets or sets the Separator Style"), Category("Separator"), Browsable(true)]
		public DashStyle SeparatorStyle
		{
			get { return _separatorStyle; }
			set { _separatorStyle = value; }
		}
		/// <summary>
		/// Gets or sets the Separator Color
		/// </summary>
		/// <value>The color of the separator.</value>
		[Category("Separator"), Description("Gets or sets the Separator Color"), Browsable(true)]
		public Color SeparatorColor
		{
			get { return _separatorColor; }
			set { _separatorColor = value; }
		}
		/// <summary>
		/// Gets or sets the Separator Width
		/// </summary>
		/// <value>The width of the separator.</value>
		[
		Browsable(true),Category("Separator"), Description("Gets or sets the Separator Width")]
		public int SeparatorWidth
		{
			get { return _separatorWidth; }
			set { _separatorWidth = value; }
		}
		/// <summary>
		/// Gets or sets the Separator Margin
		/// </summary>
		/// <value>The margin of the separator.</value>
		[Description("Gets or sets the Separator Margin"), Category("Separator")]
		public int SeparatorMargin
		{
			get { return _separatorMargin; }
			set { _separatorMargin = value; }
		}

		#endregion

		/// <summary>
		/// Last real item selected, or the wheel's next non-separator target; restored when the
		/// selection lands on a separator.
		/// </summary>
		private object nextSelItem = null;
		/// <summary>
		/// Initializes a new instance of the <see cref="ToolStripComboBoxImage"/> class.
		/// </summary>
		public ToolStripComboBoxImage()
		{
			// initialize ourself
			ComboBox.DrawMode = DrawMode.OwnerDrawVariable;

			// OwnerDrawVariable makes MeasureItem fire per item, so separator rows can be shorter
			// than text rows.
			_imageList = new ImageList();
			_separatorStyle = DashStyle.Dash;
			_separatorColor = Color.Black;
			_separatorWidth = 1;
			_separatorMargin = 2;
			// assign events
			ComboBox.MeasureItem += ComboBox_MeasureItem;
			ComboBox.DrawItem += ComboBox_DrawItem;
			ComboBox.MouseWheel += new MouseEventHandler(ComboBox_MouseWheel);
		}

		/// <summary>
		/// Does not change the selection itself. It finds the next non-separator item in the wheel
		/// direction and stores it for OnSelectedIndexChanged. Example: item 2 selected, item 3 a
		/// separator; scrolling down stores item 4.
		/// </summary>
		void ComboBox_MouseWheel(object sender, MouseEventArgs e)
		{
			bool up = e.Delta > 0;

			ComboBoxImageItem item;
			int index; int step;
			if (up)
			{
				index = this.SelectedIndex - 1;
				step = -1;
			}
			else
			{
				index = this.SelectedIndex + 1;
				step = 1;
			}
			// At either end, or when the walk runs past the end, nextSelItem stays unchanged.
			if (index > -1 && index < Items.Count)
			{
				item = Items[index] as ComboBoxImageItem;
				// An item that is not a ComboBoxImageItem ends the walk and becomes the target.
				while (item != null && item.IsSeparator)
				{
					index += step;
					if (index > -1 && index < Items.Count)
					{
						item = Items[index] as ComboBoxImageItem;
					}
					else
					{
						return;
					}
				}//end while      						   
				this.nextSelItem = Items[index];
			}//end
		}

		/// <summary>
		/// Handles the DrawItem event of the ComboBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.DrawItemEventArgs"/> instance containing the event data.</param>
		void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			// Offset that puts text at the bottom of the row: bounds height 20 and font height 13
			// draw text 7 px below the top.
			int marginHeight = e.Bounds.Height - e.Font.Height;
			// initialize variables
			if (e.Index >= 0)
			{
				// make sure we're dealing with the right type of item
				if (Items[e.Index].GetType() == typeof(ComboBoxImageItem))
				{
					// Only an exact type match gets here; subclasses of ComboBoxImageItem are
					// drawn as plain ToString text.
					ComboBoxImageItem item = (ComboBoxImageItem)Items[e.Index];

					if (item.IsSeparator)
					{
						// draw the separator line
						Pen pen = new Pen(_separatorColor, _separatorWidth);
						pen.DashStyle = _separatorStyle;
						// Line sits 2 px below the top, inset by SeparatorMargin on each side; no
						// background or focus rectangle is drawn.
						e.Graphics.DrawLine(pen, e.Bounds.Left + _separatorMargin, e.Bounds.Top + 2, e.Bounds.Right - _separatorMargin, e.Bounds.Top + 2);
						pen.Dispose();
						return;
					}

					// draw the correct background, regardless of selected state
					e.DrawBackground();
					// draw the focus rectangle as necessary
					e.DrawFocusRectangle();
					// figure out what color our text should be.. a color if specified, otherwise default to ForeColor
					Color fontColor = (item.TextColor != Color.FromKnownColor(KnownColor.Transparent) ? item.TextColor : (e.ForeColor));
					// figure out the font we should be using
					Font itemFont = item.TextFont == null ? e.Font : item.TextFont;
					// figure out what image we should use
					Image image;
					// Image order: item.Image, then an in-range ImageIndex, then a non-empty
					// ImageKey, then DefaultImage.
					if (item.Image == null)
					{
						// check if there's an image index
						if (item.ImageIndex >= 0 && item.ImageIndex < ImageList.Images.Count)
						{
							image = ImageList.Images[item.ImageIndex];
						}
						// check if there's an image key
						else if (!string.IsNullOrEmpty(item.ImageKey))
						{
							image = ImageList.Images[item.ImageKey];
						}
						// if all else fails, use the default image if one is set
						else
						{
							image = this._defaultImage;
						}

					}
					else
					{
						image = item.Image;
					}

					Brush brush = new SolidBrush(fontColor);
					// draw the image at the desired location
					if (!item.BaseStyle && image != null)
					{
						// Image is a square of ItemHeight; text starts Font.Height + 2 px from the
						// left edge in every branch.
						e.Graphics.DrawImage(image, e.Bounds.Left, e.Bounds.Top, ComboBox.ItemHeight, ComboBox.ItemHeight);
						e.Graphics.DrawString(item.Text, itemFont, brush, e.Bounds.Left + this.Font.Height + 2, e.Bounds.Top + marginHeight);
					}
					else e.Graphics.DrawString(item.Text, itemFont, brush, e.Bounds.Left + this.Font.Height + 2, e.Bounds.Top + marginHeight);
					brush.Dispose();
				}
				else
				{
					// draw the intem normally
					e.DrawBackground();
					e.DrawFocusRectangle();
					Brush brush = new SolidBrush(e.ForeColor);
					e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, brush, e.Bounds.Left, e.Bounds.Top + marginHeight);
					brush.Dispose();
				}
			}
			else
			{
				// no item, draw the current text
				e.DrawBackground();
				e.DrawFocusRectangle();
				Brush brush = new SolidBrush(e.ForeColor);
				e.Graphics.DrawString(this.Text, e.Font, brush, e.Bounds.Left + this.Font.Height + 2, e.Bounds.Top + marginHeight);
				brush.Dispose();
			}
		}

		/// <summary>
		/// Handles the MeasureItem event of the ComboBoxEx control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Forms.MeasureItemEventArgs"/> instance containing the event data.</param>
		void ComboBox_MeasureItem(object sender, MeasureItemEventArgs e)
		{
			// make sure we're dealing with one of our items
			if (e.Index >= 0)
			{
				if (Items[e.Index].GetType() == typeof(ComboBoxImageItem))
				{
					ComboBoxImageItem item = (ComboBoxImageItem)Items[e.Index];
					if (item.IsSeparator)
					{
						// seperators are always the size of their drawn objects (line + margins)
						e.ItemHeight = 3 + _separatorWidth;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.ComboBox.SelectedIndexChanged"></see> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.EventArgs"></see> that contains the event data.</param>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			// don't go beyond our index count (duh)
			if (SelectedIndex < 0) { return; }
			// get the selected item... check if it's a seperator item
			ComboBoxImageItem cboItem = Items[SelectedIndex] as ComboBoxImageItem;
			// Reassigning SelectedItem runs this method again, and only the real item raises the
			// base event. If nothing is stored, null clears the selection and the early return
			// applies.
			if (cboItem != null && cboItem.IsSeparator)
			{
				this.SelectedItem = this.nextSelItem; return;
			}
			else
			{
				// Each real selection becomes the fallback for a later separator hit.
				this.nextSelItem = Items[SelectedIndex];
				base.OnSelectedIndexChanged(e);
			}

		}
	}
}
