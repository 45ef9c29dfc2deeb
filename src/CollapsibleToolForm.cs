/*
 * Provides a borderless tool form with no taskbar entry whose user close hides it instead of
 * closing it, and whose system menu has restore, minimize and maximize removed.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QUAREMEX.ControlEx
{
    /// <summary>
    /// define a form that has a new property named HideOnUserClose.
    /// </summary>
    public class CollapsibleToolForm: Form
    {
        private bool _hideOnUserClose = true;


        [DllImport("user32.dll")]
        static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        static extern int GetMenuItemCount(IntPtr hMenu);

        [DllImport("user32.dll")]
        static extern bool RemoveMenu(IntPtr hMenu, uint uPosition, uint uFlags);


        private const int SC_MINIMIZE = 0xF020;
        private const int SC_MAXIMIZE = 0xF030;
        private const int SC_RESTORE = 0xF120;  //还原窗口大小  
        private const int MF_BYCOMMAND = 0x0000;


    
        /// <summary>
        /// When this property is true, it will not close but hide when user click the ControlBox
        /// </summary>
        [Category("Behavior")]
        [Description("When this property is true, it will not close but hide when user click the ControlBox")]
        public bool HideOnUserClose
        {
            get { return _hideOnUserClose; }
            set { _hideOnUserClose = value; }
        }
        
        public CollapsibleToolForm()
	        : base()
	    {
            InitializeComponent();
            // Reading Handle creates the window; GetSystemMenu with false returns its system menu,
            // from which the three size commands are removed by command ID.
            IntPtr hMenu = GetSystemMenu(this.Handle, false);
            RemoveMenu(hMenu, SC_RESTORE, MF_BYCOMMAND);
            RemoveMenu(hMenu, SC_MINIMIZE, MF_BYCOMMAND);
            RemoveMenu(hMenu, SC_MAXIMIZE, MF_BYCOMMAND);
	    }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Only user-initiated closes become a hide; closes for other reasons, such as
            // application exit, go through. The instance can therefore be shown again after the
            // user dismisses it.
            if (_hideOnUserClose && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(346, 202);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CollapsibleToolForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "CollapsiableToolForm";
            this.ResumeLayout(false);
        }

        

    }
}
