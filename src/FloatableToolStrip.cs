/*
 * A tool strip that can be dragged off its parent into a floating ToolStripContainerForm and
 * docked back. A mouse-down on the grip arms the float, and a mouse-up outside the original
 * parent's client area moves the strip into the form at the release point. While the form moves,
 * each listed ToolStripPanelEx is tested, and the first whose ActiveRect holds the cursor takes
 * the strip. The form's NCLBUTTONDBLCLK event returns the strip to its original parent.
 * OnParentChanged keeps _originalParent and the drag flags in step with these moves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace QUAREMEX.ControlEx
{
    [ToolboxBitmap(typeof(FloatableToolStrip), "FloatableToolStrip.bmp")]
    public class FloatableToolStrip : ToolStrip
    {
        [DllImport("User32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        extern static void GetCursorPos(out Point pt);

        #region Fields
        /// <summary>
        /// Created on the first float and reused for every later one.
        /// </summary>
        private ToolStripContainerForm _toolStripContainerForm = null;
        /// <summary>
        /// The last parent that was not the floating form. Docking into a panel makes that panel
        /// the new original parent.
        /// </summary>
        private Control _originalParent = null;
        /// <summary>
        /// Set by a mouse-down on the grip and cleared on every mouse-up.
        /// </summary>
        private bool _aboutToFloat = false;
        private bool _isFloating = false;
        /// <summary>
        /// Marks that the strip was reparented during a grip drag, for example moved to another
        /// panel, so the following mouse-up must not float it.
        /// </summary>
        private bool _parentChanged = false;
        private List<ToolStripPanelEx> _toolStripPanelExList = new List<ToolStripPanelEx>();
        #endregion

        #region Properties

        internal Control OriginalParent
        {
            get
            {
                return _originalParent;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(ToolStripPanelCollectionEditor), typeof(UITypeEditor))]
        public List<ToolStripPanelEx> ToolStripPanelExList
        {
            get
            {
                return _toolStripPanelExList;
            }
            set
            {
                _toolStripPanelExList = value;
            }
        }

        public bool IsFloating
        {
            get
            {
                return _isFloating;
            }
        }

        public new bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // While floating, setting Visible shows or hides the container form, while the
                // getter still reports base.Visible.
                if (_isFloating)
                    _toolStripContainerForm.Visible = value;
                else
                    base.Visible = value;
            }
        }
        #endregion

        #region Events & EventHandlers
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            if (this.Parent != null)
            {
                // Parenting by the floating form is ignored, so _originalParent keeps pointing at
                // where the strip can be docked back.
                if (!(this.Parent is ToolStripContainerForm))
                {
                    _originalParent = this.Parent;
                    if (_aboutToFloat)
                        _parentChanged = true;
                }
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.Focus();
        }

        protected override void OnMouseDown(MouseEventArgs mea)
        {
            base.OnMouseDown(mea);

            if (!_isFloating && GripRectangle.Contains(mea.Location))
                _aboutToFloat = true;
        }

        protected override void OnMouseUp(MouseEventArgs mea)
        {
            base.OnMouseUp(mea);
            if (_parentChanged)
            {
                _parentChanged = false;
                _aboutToFloat = false;
                return;
            }
            // The release point is kept in screen coordinates for the form's location and
            // converted to the original parent's coordinates for the containment test.
            Point p = this.PointToScreen(mea.Location);
            Point pt = _originalParent.PointToClient(p);
            if (_aboutToFloat && !_originalParent.ClientRectangle.Contains(pt))
            {
                #region Create Floating ToolStrip Container Form
                // Handlers are wired once, when the form is created.
                if (_toolStripContainerForm == null)
                {
                    _toolStripContainerForm = new ToolStripContainerForm();
                    _toolStripContainerForm.NCLBUTTONDBLCLK += new EventHandler(_toolStripContainerForm_NCLBUTTONDBLCLK);
                    _toolStripContainerForm.LocationChanged += new EventHandler(_toolStripContainerForm_LocationChanged);
                    _toolStripContainerForm.FormClosing += new FormClosingEventHandler(_toolStripContainerForm_FormClosing);
                }
                #endregion

                // The strip leaves the original parent before the form takes it.
                _originalParent.Controls.Remove(this);

                _toolStripContainerForm.ToolStrip = this;
                _toolStripContainerForm.Location = p;
                // Moving the form may already have docked the strip into a listed panel.
                if (this.Parent == _toolStripContainerForm)
                {
                    // Shown owned by the parent's form, so it stays above that form.
                    _toolStripContainerForm.Show(_originalParent.FindForm());
                    _isFloating = true;
                }
            }
            // A release that does not float ends the grip drag too.
            _aboutToFloat = false;
        }

        void _toolStripContainerForm_LocationChanged(object sender, EventArgs e)
        {
            // This runs on every form move, including the one OnMouseUp makes, so a stale reparent
            // mark is dropped first.
            if (_parentChanged)
                _parentChanged = false;

            Point p;
            GetCursorPos(out p); //NOTE: Cursor.Position also refer the cursor's location

            // The cursor is converted into each panel's client coordinates for the ActiveRect
            // test, and the first matching panel wins.
            foreach (ToolStripPanelEx panel in _toolStripPanelExList)
            {
                if (panel.ActiveRect.Contains(panel.PointToClient(p)))
                {
                    _toolStripContainerForm.Controls.Remove(this);
                    panel.SuspendLayout();

                    this.Dock = DockStyle.None;
                    this.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    panel.Controls.Add(this);

                    panel.ResumeLayout();
                    _toolStripContainerForm.Hide();
                    _isFloating = false;
                    // Adding to the panel runs OnParentChanged, which sets _parentChanged if
                    // _aboutToFloat is still set during OnMouseUp. Clearing it here keeps the next
                    // mouse-up from being skipped.
                    _parentChanged = false;
                    // _originalParent is now the panel just docked into, so focus goes to that
                    // panel's parent when there is one.
                    if (_originalParent.Parent != null)
                        _originalParent.Parent.Focus();
                    else
                        _originalParent.Focus();
                    return;
                }
            }
        }

        void _toolStripContainerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user close only hides the form, so the strip stays inside it and Visible can show
            // it again. Closes for any other reason proceed.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                _toolStripContainerForm.Visible = false;
                //resolve the problem which is don't reset the Visible of not Floatable FloatableToolStrip
                OnVisibleChanged(new EventArgs());
            }
        }

        void _toolStripContainerForm_NCLBUTTONDBLCLK(object sender, EventArgs e)
        {
            // Returns the strip to _originalParent with the same Dock and Anchor reset used for
            // panel docking.
            _toolStripContainerForm.Controls.Remove(this);
            _toolStripContainerForm.Visible = false;
            _originalParent.SuspendLayout();

            this.Dock = DockStyle.None;
            this.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            _originalParent.Controls.Add(this);

            _originalParent.ResumeLayout();
            _isFloating = false;
        }

        /// <summary>
        /// A docked strip disposes its hidden floating form; a floating one is disposed with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _toolStripContainerForm != null && !_isFloating)
                _toolStripContainerForm.Dispose();
            base.Dispose(disposing);
        }
        #endregion
    }

}
