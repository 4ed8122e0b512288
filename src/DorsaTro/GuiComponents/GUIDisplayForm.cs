/*
 * A Windows Forms window whose client area is filled by one split container; the first panel keeps
 * its width on resize and each panel keeps at least 100 pixels.
 */
namespace DorsaTro.GuiComponents
{
    public class GUIDisplayForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer _splitContainer;

        public GUIDisplayForm() {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this._splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // _splitContainer
            // 
            this._splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this._splitContainer.Location = new System.Drawing.Point(0, 0);
            this._splitContainer.Name = "_splitContainer";
            this._splitContainer.Panel1MinSize = 100;
            this._splitContainer.Panel2MinSize = 100;
            this._splitContainer.Size = new System.Drawing.Size(503, 266);
            this._splitContainer.SplitterDistance = 172;
            this._splitContainer.TabIndex = 0;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(503, 266);
            this.Controls.Add(this._splitContainer);
            this.Name = "Form1";
            this.Text = "UserControl View";
            this._splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
