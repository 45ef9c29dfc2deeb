using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREMEX.ControlEx
{
    /// <summary>
    /// The tool window a FloatableToolStrip floats in. It holds the strip, fits itself to it, and
    /// raises NCLBUTTONDBLCLK when its caption is double-clicked.
    /// </summary>
    public class ToolStripContainerForm : Form
    {
        private const int WM_NCLBUTTONDBLCLK = 0x00A3;

        private ToolStrip _toolStrip = null;

        /// <summary>
        /// Occurs when the caption of the form is double-clicked.
        /// </summary>
        public event EventHandler NCLBUTTONDBLCLK;

        public ToolStripContainerForm()
            : base()
        {
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
        }

        /// <summary>
        /// Setting it sizes the client area to the strip and puts the strip inside the form.
        /// </summary>
        public ToolStrip ToolStrip
        {
            get
            {
                return _toolStrip;
            }
            set
            {
                _toolStrip = value;
                if (_toolStrip != null)
                {
                    _toolStrip.Location = Point.Empty;
                    this.ClientSize = _toolStrip.PreferredSize;
                    this.Controls.Add(_toolStrip);
                }
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_NCLBUTTONDBLCLK && NCLBUTTONDBLCLK != null)
                NCLBUTTONDBLCLK(this, new EventArgs());
        }
    }
}
