/*
 * Fixed-border dialog that opens centred on the screen, with OK and Cancel buttons in a panel
 * docked to the bottom; derived forms add their content above that panel. Each button sets
 * DialogResult and is the form's Accept or Cancel button, so Enter and Escape both close the
 * dialog with the matching result.
 */
#region includes
using System.Drawing;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win;
using System.Windows.Forms;
using DorsaTro.Internationalization;
#endregion

namespace DorsaTro.CommonGui
{
    /// <summary>
    ///  Base form that allows simple things like OK Cancel
    /// </summary>
    public class DialogBase : System.Windows.Forms.Form
    {
        #region Windows Form Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel2;
		private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton btnCancel;
		/// <summary>
		/// Protected so derived dialogs can relabel, disable or hook the OK button.
		/// </summary>
		protected DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton btnOK;

        public DialogBase()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
            this.btnOK = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
            this.panel2 = new System.Windows.Forms.Panel();
			this.btnCancel = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
            this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(263, 9);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Controls.Add(this.btnOK);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 222);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(452, 44);
            this.panel2.TabIndex = 1;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(365, 9);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 0;
			this.btnCancel.Text = "Cancel";
			// 
			// DialogBase
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(452, 266);
			this.ControlBox = false;
			this.Controls.Add(this.panel2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "DialogBase";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "DialogBase";
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
        #endregion
    }
}
