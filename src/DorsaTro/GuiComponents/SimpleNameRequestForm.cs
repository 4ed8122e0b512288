using System.Windows.Forms;
using System.ComponentModel;
using System.Linq;
using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.PELRETOInfragisticsControls;

namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// Request a simple name from the user
    /// </summary>
    public class SimpleNameRequestForm : Form
    {
        private System.ComponentModel.IContainer components;
        private PELRETOUltraLabel uxNodeBeingRenamedLabel;
        private PELRETOUltraTextEditor uxName;
        private PELRETOUltraButton uxCancel;
        private PELRETOUltraButton uxOK;

        /// <summary>
        /// Create a form that allows the user to
        /// change the name of a single node
        /// </summary>
        public SimpleNameRequestForm()
        {
            InitializeComponent();

            // Clears the placeholder text set in InitializeComponent, so the box starts empty.
            uxName.Text = "";
        }

        /// <summary>
        /// Show a form that allows the user to 
        /// provide a new name
        /// </summary>
        /// <param name="oldName">The current name</param>
        /// <returns>The new name, or an empty string if the form 
        /// returned cancel</returns>
        public static string RequestNewName(string oldName )
        {
            // Passing an empty current name leaves the text box empty when the dialog opens.
            return EditExistingName( oldName, "" );
        }

        /// <summary>
        /// Show a form that allows the user to 
        /// provide a new name
        /// </summary>
        /// <param name="oldName">The current name</param>
        /// <param name="currNewName">The current new name</param>
        /// <returns>The new name, or an empty string if the form 
        /// returned cancel</returns>
        public static string EditExistingName(string oldName, string currNewName)
        {
            // Stays empty on Cancel, so callers cannot tell a cancel apart from an OK with an
            // empty box.
            string name = string.Empty;
            SimpleNameRequestForm frm = new SimpleNameRequestForm();
            frm.uxNodeBeingRenamedLabel.Text = oldName;
            frm.uxName.Text = currNewName;

            // The form has no control box; it closes only through the OK or Cancel buttons, or the
            // Enter and Escape keys mapped to them.
            if (frm.ShowDialog() == DialogResult.OK)
            {
                // The text is returned exactly as typed, without trimming or any check on the
                // name.
                name = frm.uxName.Text;
            }
            return name;
        }

        // Clean up any resources being used.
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
            this.uxNodeBeingRenamedLabel = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
            this.uxName = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraTextEditor();
            this.uxCancel = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
            this.uxOK = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
            ((System.ComponentModel.ISupportInitialize)(this.uxName)).BeginInit();
            this.SuspendLayout();
            // 
            // uxNodeBeingRenamedLabel
            // 
            this.uxNodeBeingRenamedLabel.Location = new System.Drawing.Point(12, 12);
            this.uxNodeBeingRenamedLabel.Name = "uxNodeBeingRenamedLabel";
            this.uxNodeBeingRenamedLabel.Size = new System.Drawing.Size(258, 23);
            this.uxNodeBeingRenamedLabel.TabIndex = 0;
            this.uxNodeBeingRenamedLabel.Text = "UpdateOutputs";
            // 
            // uxName
            // 
            this.uxName.Location = new System.Drawing.Point(12, 31);
            this.uxName.Name = "uxName";
            this.uxName.Size = new System.Drawing.Size(242, 21);
            this.uxName.TabIndex = 1;
            this.uxName.Text = "pelretoUltraTextEditor1";
            // 
            // uxCancel
            // 
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Location = new System.Drawing.Point(157, 82);
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.Size = new System.Drawing.Size(75, 23);
            this.uxCancel.TabIndex = 3;
            this.uxCancel.Text = "Cancel";
            // 
            // uxOK
            // 
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Location = new System.Drawing.Point(29, 82);
            this.uxOK.Name = "uxOK";
            this.uxOK.Size = new System.Drawing.Size(75, 23);
            this.uxOK.TabIndex = 4;
            this.uxOK.Text = "OK";
            // 
            // SimpleNameRequestForm
            // 
            this.AcceptButton = this.uxOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.ClientSize = new System.Drawing.Size(292, 119);
            this.ControlBox = false;
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxName);
            this.Controls.Add(this.uxNodeBeingRenamedLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "SimpleNameRequestForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Provide A New Name";
            ((System.ComponentModel.ISupportInitialize)(this.uxName)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
