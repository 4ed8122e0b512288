/*
 * Asks the user to pick one string from a list in a modal dialog. Select fills the combo with the
 * items, shows the dialog and returns the combo's text only when the result is OK; otherwise it
 * returns null. The OK and Cancel buttons set the dialog result, and Enter and Escape trigger
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DorsaTro.PELRETOInfragisticsControls;

namespace DorsaTro.GuiComponents
{
    public class ControlSelector : Form
    {
        private System.ComponentModel.IContainer components;
        private PELRETOUltraButton uxOK;
        private PELRETOUltraButton uxCancel;
        private PELRETOUltraComboEditor uxComboBox;
        private PELRETOUltraLabel uxRequestText;

        public ControlSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Request the user to select from a list
        /// </summary>
        /// <param name="items">The items to show</param>
        /// <returns>The selected item, or null if cancelled</returns>
        public static string Select(List<string> items)
        {
            ControlSelector dlg = new ControlSelector();

            dlg.uxComboBox.Clear();
            foreach (string s in items)
            {
                dlg.uxComboBox.Items.Add(s);
            }

            DialogResult res = dlg.ShowDialog();

            // Stays null on Cancel or any other way of closing the dialog.
            string ret = null;

            if (res == System.Windows.Forms.DialogResult.OK)
            {
                // The combo's shown text is the result, not its selected item object.
                ret = dlg.uxComboBox.Text;
            }

            // Text is read before this, because the controls can't be used after disposal.
            dlg.Dispose();

            return ret;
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

        private void InitializeComponent()
        {
            this.uxOK = new PELRETOUltraButton();
            this.uxCancel = new PELRETOUltraButton();
            this.uxComboBox = new PELRETOUltraComboEditor();
            this.uxRequestText = new PELRETOUltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.uxComboBox)).BeginInit();
            this.SuspendLayout();
            // 
            // uxOK
            // 
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Location = new System.Drawing.Point(44, 94);
            this.uxOK.Name = "uxOK";
            this.uxOK.Size = new System.Drawing.Size(75, 23);
            this.uxOK.TabIndex = 0;
            this.uxOK.Text = "OK";
            // 
            // uxCancel
            // 
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Location = new System.Drawing.Point(152, 94);
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.Size = new System.Drawing.Size(75, 23);
            this.uxCancel.TabIndex = 1;
            this.uxCancel.Text = "Cancel";
            // 
            // uxComboBox
            // 
            this.uxComboBox.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.uxComboBox.LimitToList = true;
            this.uxComboBox.Location = new System.Drawing.Point(21, 45);
            this.uxComboBox.Name = "uxComboBox";
            this.uxComboBox.Size = new System.Drawing.Size(206, 21);
            this.uxComboBox.TabIndex = 2;
            // 
            // uxRequestText
            // 
            this.uxRequestText.Location = new System.Drawing.Point(12, 16);
            this.uxRequestText.Name = "uxRequestText";
            this.uxRequestText.Size = new System.Drawing.Size(215, 23);
            this.uxRequestText.TabIndex = 3;
            this.uxRequestText.Text = "Please Select The Item";
            // 
            // ControlSelector
            // 
            this.AcceptButton = this.uxOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.ClientSize = new System.Drawing.Size(267, 129);
            this.Controls.Add(this.uxRequestText);
            this.Controls.Add(this.uxComboBox);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Name = "ControlSelector";
            this.Text = "Control Selector";
            ((System.ComponentModel.ISupportInitialize)(this.uxComboBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
