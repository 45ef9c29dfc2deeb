/*
 * Hosts a control in a borderless drop-down and opens it under a screen rectangle, which is either
 * a control's client area or a rectangle the caller passes. Show stores that rectangle in
 * _activeRect, and ShowContent keeps the popup inside the screen's working area before opening it.
 * ContextMode decides what closes it. In SingleSelect, a left click on one of the content's child
 * controls hides it. In ToolTip, a mouse hook installed on open hides it once the cursor leaves
 * the anchor rectangle. Disposing the hosted content disposes the drop-down too.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace QUAREMEX.ControlEx
{
    [ToolboxItem(false)]
    public class ContextContainer : ToolStripDropDown
    {
        /// <summary>
        /// The hosted control. It is set to null when that control is disposed, so OnOpening
        /// cancels any later open.
        /// </summary>
        private Control _dropDownContent = null;
        private ToolStripControlHost _dropDownAssistant = null;
        private ContextMode _contextMode = ContextMode.MultiSelect;
        /// <summary>
        /// Screen rectangle the popup opens against, and the area the ToolTip hook tests the cursor
        /// against. Empty means no anchor, and ShowContent then opens nothing.
        /// </summary>
        private Rectangle _activeRect = Rectangle.Empty;
        private bool _focusOnOpen = false;

        #region DllImport

        //declare the hook handle.
        int hHook = 0;

        //For other hook types, you can obtain these values from Winuser.h in the Microsoft SDK.
        private const int WH_MOUSE = 14;		//mouse hook constant

        /// <summary>
        /// The delegate instance is kept in MouseHookProcedure so it stays reachable while the
        /// native hook holds a pointer to it.
        /// </summary>
        private delegate int HookProc(int nCode, Int32 wParam, IntPtr lParam);
        //Declare the hook procedure.
        HookProc MouseHookProcedure;

        //This is the Import for the SetWindowsHookEx function.
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        //This is the Import for the UnhookWindowsHookEx function.
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        static extern bool UnhookWindowsHookEx(int idHook);

        //This is the Import for the CallNextHookEx function.
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        static extern int CallNextHookEx(int idHook, int nCode, Int32 wParam, IntPtr lParam);

        //This is the Import for the GetCurrentThreadId function.
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        static extern int GetCurrentThreadId();

        //This is the Import for the GetModuleHandle function.
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr GetModuleHandle(string name);

        #endregion

        #region Properties
        public Control DropDownContent
        {
            get
            {
                return _dropDownContent;
            }
        }

        public bool FocusOnOpen
        {
            get
            {
                return _focusOnOpen;
            }
            set
            {
                _focusOnOpen = value;
            }
        }

        public ContextMode ContextMode
        {
            get
            {
                return _contextMode;
            }
            set
            {
                _contextMode = value;
            }
        }

        #endregion

        public ContextContainer(Control dropDownContent)
        {
            if (dropDownContent == null)
            {
                throw new ArgumentNullException("dropdowncontent shoul not be null!");
            }

            _dropDownContent = dropDownContent;
            _activeRect = Rectangle.Empty;

            _dropDownAssistant = new ToolStripControlHost(dropDownContent);
            _contextMode = ContextMode.MultiSelect;


            _dropDownAssistant.Margin = Padding.Empty;
            // Zero margins and padding on the host and the drop-down let the popup take exactly
            // the content's size, which is set below.
            _dropDownAssistant.Padding = this.Margin = this.Padding = Padding.Empty;

            this.Items.Add(_dropDownAssistant);

            AutoClose = true;
            this.ResizeRedraw = true;
            // The popup takes the content's size as it is at this point.
            _dropDownAssistant.Size = _dropDownContent.Size;
            this.Size = _dropDownAssistant.Size;


            // When the content is disposed, the drop-down disposes itself. Clearing the field
            // first lets OnOpening refuse any later open.
            _dropDownContent.Disposed += new EventHandler(delegate(object sender, EventArgs e)
            {
                _dropDownContent = null;
                this.Dispose(true);
            }
            );



            // Only the content's direct children get the click handler. Clicks on the content
            // itself or on deeper descendants do not close a SingleSelect popup.
            foreach (Control ctrl in _dropDownContent.Controls)
            {
                ctrl.MouseClick += new MouseEventHandler(ctrl_MouseClick);
            }
        }

        /// <summary>
        /// Attached in every mode but acts only in SingleSelect, so a ContextMode change after
        /// construction takes effect on the next click.
        /// </summary>
        void ctrl_MouseClick(object sender, MouseEventArgs e)
        {
            if (_contextMode == ContextMode.SingleSelect)
            {
                if (e.Button == MouseButtons.Left)
                    this.Hide();
            }
        }


        private void ShowContent()
        {
            // An empty rectangle opens nothing, so Show(Rectangle.Empty) has no effect.
            if (_activeRect != Rectangle.Empty)
            {
                Point dropDownLocation = new Point(_activeRect.Left, _activeRect.Bottom);
                Rectangle workingArea = Screen.FromRectangle(_activeRect).WorkingArea;

                // Shifts left so the popup's right edge meets the working area's right edge. For
                // example, with a work area of 0 to 1920, an anchor left of 1850 and a width of
                // 200, 2050 > 1920, so X becomes 1720.
                if ((dropDownLocation.X + this.Size.Width) > (workingArea.Left + workingArea.Width))
                {
                    dropDownLocation.X = workingArea.Left + workingArea.Width - this.Size.Width;
                }

                // Flips above the anchor: Bottom minus (popup height + anchor height) equals
                // anchor Top minus popup height. For example, with an anchor top of 700, height
                // 20, popup height 100 and work area bottom 760, 720 + 100 > 760, so Y becomes
                // 600.
                if ((dropDownLocation.Y + this.Size.Height) > (workingArea.Top + workingArea.Height))
                {
                    dropDownLocation.Y = dropDownLocation.Y - (this.Size.Height + _activeRect.Height);
                }

                base.Show(dropDownLocation, ToolStripDropDownDirection.BelowRight);
            }
        }

        public void Show(Control control)
        {
            if (control == null)
                throw new ArgumentNullException("control shoul not be null!");

            // The client area in screen coordinates, so the popup lines up with the control
            // wherever it sits.
            _activeRect = control.RectangleToScreen(control.ClientRectangle);
            ShowContent();
        }

        public void Show(Rectangle rect)
        {

            _activeRect = rect;
            ShowContent();
        }

        protected override void OnOpening(CancelEventArgs e)
        {
            // Cancels the open when the content is gone or being disposed, so the host is never
            // shown around a disposed control.
            if (_dropDownContent == null || _dropDownContent.IsDisposed || _dropDownContent.Disposing)
            {
                e.Cancel = true;
            }
            else
                base.OnOpening(e);
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            // Runs after base.OnOpened, once the drop-down is shown.
            if (_focusOnOpen)
            {
                _dropDownContent.Focus();
            }

            if (_contextMode == ContextMode.ToolTip)
            {
                // A zero handle means no hook is installed. The check keeps repeated opens from
                // stacking hooks.
                if (hHook == 0)
                {
                    MouseHookProcedure = new HookProc(MouseHookProc);
                    // A thread id of 0 together with a module handle asks for the hook on all
                    // threads of the desktop, not only the current one.
                    hHook = SetWindowsHookEx(WH_MOUSE, MouseHookProcedure, GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName), 0);
                }
            }
        }


        protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
        {
            // Removed on every close, so the hook lives only while the popup is open. Resetting to
            // zero lets the next open install a fresh one.
            if (hHook != 0)
            {
                UnhookWindowsHookEx(hHook);
                hHook = 0;
            }
            base.OnClosed(e);
        }

        /// <summary>
        /// A drop-down disposed while open is not closed, so the hook is removed here as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (hHook != 0)
            {
                UnhookWindowsHookEx(hHook);
                hHook = 0;
            }
            base.Dispose(disposing);
        }

        [DllImport("User32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        extern static void GetCursorPos(out Point pt);

        /// <summary>
        /// Runs for mouse events while the hook is installed. It reads the cursor position itself
        /// instead of reading lParam, and it re-checks the mode because ContextMode can change
        /// while the popup is open.
        /// </summary>
        private int MouseHookProc(int nCode, Int32 wParam, IntPtr lParam)
        {
            Point pt;
            GetCursorPos(out pt);

            if (_contextMode == ContextMode.ToolTip)
            {
                // The test uses the anchor rectangle, not the popup's own bounds.
                if (!_activeRect.Contains(pt))
                {
                    this.Hide();
                }
            }

            // Every event is passed on to the next hook, whether or not the popup was hidden.
            return CallNextHookEx(hHook, nCode, wParam, lParam);
        }
    }



}
