/*
 * A dialog with two list boxes that moves ToolStripPanelEx panels, identified by Name, between an
 * Available list and a Selected list. The constructor fills Selected with the panels already
 * chosen. Setting SrcComponentContainer then gathers the container's panels and lists the
 * remaining names as Available, so it must be set after construction. SelectedComponents maps the
 * names left in Selected back to panel objects from that container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREMEX.ControlEx
{
    public class ExistingComponentChooser : Form
    {
        /// <summary>
        /// Panels found in the container passed to SrcComponentContainer. SelectedComponents
        /// returns objects only from this list.
        /// </summary>
        private List<ToolStripPanelEx> _srcComponentList = new List<ToolStripPanelEx>();

        #region Fields

        private Button btnAddSelected;
        private Button btnAddAll;
        private Button btnRemoveSelected;
        private Button btnRemoveAll;
        private Button btnOK;
        private Button btnCancel;
        private GroupBox grpAvaiable;
        private GroupBox grpSelected;
        private ListBox lbAvaiable;
        private ListBox lbSelected;
        private System.ComponentModel.IContainer components = null;
        #endregion

        public Control SrcComponentContainer
        {
            set
            {
                if (value != null)
                {
                    // Only direct children of the container are scanned.
                    foreach (Control ctrl in value.Controls)
                    {
                        if (ctrl is ToolStripPanelEx)
                            _srcComponentList.Add(ctrl as ToolStripPanelEx);
                    }

                    InitialSettings();
                }
            }
        }

        public List<ToolStripPanelEx> SelectedComponents
        {
            get
            {
                List<ToolStripPanelEx> results = new List<ToolStripPanelEx>();

                // Matching is by Name. A panel passed to the constructor but absent from the
                // container is not returned, and results follow the container's child order.
                if (lbSelected.Items.Count > 0)
                {
                    foreach (ToolStripPanelEx panel in _srcComponentList)
                    {
                        if (lbSelected.Items.Contains(panel.Name))
                        {
                            results.Add(panel);
                        }
                    }
                }

                return results;
            }
        }

        private void InitialSettings()
        {
            foreach (ToolStripPanelEx panel in _srcComponentList)
            {
                // Names already in Selected are skipped, so each panel name starts in only one
                // list.
                if (!lbSelected.Items.Contains(panel.Name))
                    lbAvaiable.Items.Add(panel.Name);
            }
        }

        #region Constructors
        public ExistingComponentChooser(List<ToolStripPanelEx> toolStripPanels)
        {
            InitializeComponent();

            if (toolStripPanels != null)
            {
                foreach (ToolStripPanelEx panel in toolStripPanels)
                {
                    lbSelected.Items.Add(panel.Name);
                }
            }
        }
        #endregion

        private void lbAvaiable_SelectedValueChanged(object sender, EventArgs e)
        {
            // Add is enabled only while something in Available is selected.
            btnAddSelected.Enabled = (lbAvaiable.SelectedItems.Count > 0);
        }

        private void lbSelected_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Remove is enabled only while something in Selected is selected.
            btnRemoveSelected.Enabled = (lbSelected.SelectedItems.Count > 0);
        }

        private void btnAddSelected_Click(object sender, EventArgs e)
        {
            // SelectedItem is the first selected entry, so each click moves one name even when
            // several are selected.
            lbSelected.Items.Add(lbAvaiable.SelectedItem);
            lbAvaiable.Items.Remove(lbAvaiable.SelectedItem);
        }

        private void btnAddAll_Click(object sender, EventArgs e)
        {
            // Items are copied out before Clear so they can be added to the other list. The array
            // is string[] because both lists hold only panel names.
            object[] objs = new string[lbAvaiable.Items.Count];
            lbAvaiable.Items.CopyTo(objs, 0);
            lbAvaiable.Items.Clear();
            lbSelected.Items.AddRange(objs);
        }

        private void btnRemoveSelected_Click(object sender, EventArgs e)
        {
            lbAvaiable.Items.Add(lbSelected.SelectedItem);
            lbSelected.Items.Remove(lbSelected.SelectedItem);
        }

        private void btnRemoveAll_Click(object sender, EventArgs e)
        {
            // Same copy, clear and add as Add All, in the other direction.
            object[] objs = new string[lbSelected.Items.Count];
            lbSelected.Items.CopyTo(objs, 0);
            lbSelected.Items.Clear();
            lbAvaiable.Items.AddRange(objs);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpAvaiable = new System.Windows.Forms.GroupBox();
            this.lbAvaiable = new System.Windows.Forms.ListBox();
            this.btnAddSelected = new System.Windows.Forms.Button();
            this.btnAddAll = new System.Windows.Forms.Button();
            this.btnRemoveSelected = new System.Windows.Forms.Button();
            this.btnRemoveAll = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.grpSelected = new System.Windows.Forms.GroupBox();
            this.lbSelected = new System.Windows.Forms.ListBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpAvaiable.SuspendLayout();
            this.grpSelected.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpAvaiable
            // 
            this.grpAvaiable.Controls.Add(this.lbAvaiable);
            this.grpAvaiable.Location = new System.Drawing.Point(12, 12);
            this.grpAvaiable.Name = "grpAvaiable";
            this.grpAvaiable.Size = new System.Drawing.Size(141, 205);
            this.grpAvaiable.TabIndex = 0;
            this.grpAvaiable.TabStop = false;
            this.grpAvaiable.Text = "Available";
            // 
            // lbAvaiable
            // 
            this.lbAvaiable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbAvaiable.FormattingEnabled = true;
            this.lbAvaiable.ItemHeight = 12;
            this.lbAvaiable.Location = new System.Drawing.Point(3, 17);
            this.lbAvaiable.Name = "lbAvaiable";
            this.lbAvaiable.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbAvaiable.Size = new System.Drawing.Size(135, 184);
            this.lbAvaiable.TabIndex = 1;
            this.lbAvaiable.SelectedValueChanged += new System.EventHandler(this.lbAvaiable_SelectedValueChanged);
            // 
            // btnAddSelected
            // 
            this.btnAddSelected.Enabled = false;
            this.btnAddSelected.Location = new System.Drawing.Point(159, 49);
            this.btnAddSelected.Name = "btnAddSelected";
            this.btnAddSelected.Size = new System.Drawing.Size(30, 23);
            this.btnAddSelected.TabIndex = 2;
            this.btnAddSelected.Text = ">";
            this.btnAddSelected.UseVisualStyleBackColor = true;
            this.btnAddSelected.Click += new System.EventHandler(this.btnAddSelected_Click);
            // 
            // btnAddAll
            // 
            this.btnAddAll.Location = new System.Drawing.Point(159, 78);
            this.btnAddAll.Name = "btnAddAll";
            this.btnAddAll.Size = new System.Drawing.Size(30, 23);
            this.btnAddAll.TabIndex = 3;
            this.btnAddAll.Text = ">>";
            this.btnAddAll.UseVisualStyleBackColor = true;
            this.btnAddAll.Click += new System.EventHandler(this.btnAddAll_Click);
            // 
            // btnRemoveSelected
            // 
            this.btnRemoveSelected.Enabled = false;
            this.btnRemoveSelected.Location = new System.Drawing.Point(159, 107);
            this.btnRemoveSelected.Name = "btnRemoveSelected";
            this.btnRemoveSelected.Size = new System.Drawing.Size(30, 23);
            this.btnRemoveSelected.TabIndex = 4;
            this.btnRemoveSelected.Text = "<";
            this.btnRemoveSelected.UseVisualStyleBackColor = true;
            this.btnRemoveSelected.Click += new System.EventHandler(this.btnRemoveSelected_Click);
            // 
            // btnRemoveAll
            // 
            this.btnRemoveAll.Location = new System.Drawing.Point(159, 136);
            this.btnRemoveAll.Name = "btnRemoveAll";
            this.btnRemoveAll.Size = new System.Drawing.Size(30, 23);
            this.btnRemoveAll.TabIndex = 5;
            this.btnRemoveAll.Text = "<<";
            this.btnRemoveAll.UseVisualStyleBackColor = true;
            this.btnRemoveAll.Click += new System.EventHandler(this.btnRemoveAll_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(348, 29);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(72, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // grpSelected
            // 
            this.grpSelected.Controls.Add(this.lbSelected);
            this.grpSelected.Location = new System.Drawing.Point(195, 12);
            this.grpSelected.Name = "grpSelected";
            this.grpSelected.Size = new System.Drawing.Size(141, 205);
            this.grpSelected.TabIndex = 7;
            this.grpSelected.TabStop = false;
            this.grpSelected.Text = "Selected";
            // 
            // lbSelected
            // 
            this.lbSelected.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbSelected.FormattingEnabled = true;
            this.lbSelected.ItemHeight = 12;
            this.lbSelected.Location = new System.Drawing.Point(3, 17);
            this.lbSelected.Name = "lbSelected";
            this.lbSelected.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbSelected.Size = new System.Drawing.Size(135, 184);
            this.lbSelected.TabIndex = 1;
            this.lbSelected.SelectedIndexChanged += new System.EventHandler(this.lbSelected_SelectedIndexChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(348, 68);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // ExistingComponentChooser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(432, 228);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpSelected);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnRemoveAll);
            this.Controls.Add(this.btnRemoveSelected);
            this.Controls.Add(this.btnAddAll);
            this.Controls.Add(this.btnAddSelected);
            this.Controls.Add(this.grpAvaiable);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "ExistingComponentChooser";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ExistingComponentChooser";
            this.grpAvaiable.ResumeLayout(false);
            this.grpSelected.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
