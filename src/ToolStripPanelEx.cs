using System;
using System.Drawing;
using System.Windows.Forms;

//Just making a light weight extended version of .net toolstrip panel

namespace QUAREMEX.ControlEx
{
    /// <summary>
    /// Toolbar panel that keeps a usable ActiveRect even when thin, and gives added toolbars a
    /// layout matching its orientation.
    /// </summary>
    [Serializable]
    public class ToolStripPanelEx : ToolStripPanel
    {
        private Rectangle _activeRect;
        public Rectangle ActiveRect { get { return _activeRect; } }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
        }

        /// <summary>
        /// Recomputed on every resize from the client area.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            _activeRect = this.ClientRectangle;
            // Either dimension under 23 triggers this, but only the one across the orientation is
            // set. Example: a horizontal panel 0 px high gets height 23.
            if (_activeRect.Width < 23 || _activeRect.Height < 23)
            {
                if (this.Orientation == Orientation.Horizontal)
                    _activeRect.Height = 23;
                else
                    _activeRect.Width = 23;
                // Bottom shifts the band up by 23 and Right left by 23, so the band lies inside
                // the form. Top and Left keep their origin.
                switch (this.Dock)
                {
                    case DockStyle.Bottom:
                        _activeRect.Y -= 23;
                        break;
                    case DockStyle.Right:
                        _activeRect.X -= 23;
                        break;
                }
            }
        }
        /// <summary>
        /// Toolbars stack along the panel's orientation and overflow instead of wrapping.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            ToolStrip childCtrl = e.Control as ToolStrip;
            if (childCtrl != null)
            {
                if (this.Orientation == Orientation.Horizontal)
                    childCtrl.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
                else
                    childCtrl.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            }
        }
    }
}
