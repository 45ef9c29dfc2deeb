namespace QUAREMEX.ControlEx
{
    partial class TextBoxButton
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextBoxButton));
            this._textBox = new System.Windows.Forms.TextBox();
            this._button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _textBox
            // 
            this._textBox.Dock = System.Windows.Forms.DockStyle.Left;
            this._textBox.Location = new System.Drawing.Point(0, 0);
            this._textBox.Name = "_textBox";
            this._textBox.Size = new System.Drawing.Size(105, 21);
            this._textBox.TabIndex = 0;
            // 
            // _button
            // 
            this._button.Dock = System.Windows.Forms.DockStyle.Right;
            this._button.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this._button.Location = new System.Drawing.Point(104, 0);
            this._button.Name = "_button";
            this._button.Size = new System.Drawing.Size(21, 21);
            this._button.TabIndex = 1;
            this._button.UseVisualStyleBackColor = true;
            // 
            // TextBoxButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._button);
            this.Controls.Add(this._textBox);
            this.Name = "TextBoxButton";
            this.Size = new System.Drawing.Size(125, 21);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox _textBox;
        private System.Windows.Forms.Button _button;
    }
}
