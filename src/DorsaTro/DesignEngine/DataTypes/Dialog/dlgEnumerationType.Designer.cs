using DorsaTro.Internationalization.Resources;
using DorsaTro.CommonGui.Properties;
using DorsaTro.Common.Persistence;

namespace DorsaTro.DesignEngine.DataTypes.Dialog
{
    partial class dlgEnumerationType
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView enumEntries;
        private System.Windows.Forms.Button bOk;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDescriptionShow;
        private System.Windows.Forms.DataGridViewButtonColumn ColumnEditButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDescriptionHidden;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.enumEntries = new System.Windows.Forms.DataGridView();
            this.bOk = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.ColumnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDescriptionShow = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnEditButton = new System.Windows.Forms.DataGridViewButtonColumn();
            this.ColumnDescriptionHidden = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.enumEntries)).BeginInit();
            this.SuspendLayout();
            // 
            // enumEntries
            // 
            this.enumEntries.AllowUserToOrderColumns = true;
            this.enumEntries.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.enumEntries.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.enumEntries.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.enumEntries.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnValue,
            this.ColumnDescriptionShow,
            this.ColumnEditButton,
            this.ColumnDescriptionHidden});
            this.enumEntries.Location = new System.Drawing.Point(0, 0);
            this.enumEntries.Name = "enumEntries";
            this.enumEntries.Size = new System.Drawing.Size(326, 364);
            this.enumEntries.TabIndex = 2;
            this.enumEntries.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.enumEntries_CellContentClick);
            // 
            // bOk
            // 
            this.bOk.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.bOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOk.Location = new System.Drawing.Point(73, 370);
            this.bOk.Name = DataTypeConst.Control_bOk;
            this.bOk.Size = new System.Drawing.Size(75, 23);
            this.bOk.TabIndex = 3;
            this.bOk.Text = "OK";
            this.bOk.UseVisualStyleBackColor = true;
            // 
            // bCancel
            // 
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(177, 370);
            this.bCancel.Name = DataTypeConst.Control_bCancel;
            this.bCancel.Size = new System.Drawing.Size(75, 23);
            this.bCancel.TabIndex = 4;
            this.bCancel.Text = "Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // ColumnValue
            // 
            this.ColumnValue.HeaderText = "Value";
            this.ColumnValue.MinimumWidth = 50;
            this.ColumnValue.Name = DataTypeConst.ColumnValue;
            this.ColumnValue.Width = 50;
            // 
            // ColumnDescriptionShow
            // 
            this.ColumnDescriptionShow.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnDescriptionShow.HeaderText = "Description";
            this.ColumnDescriptionShow.MinimumWidth = 100;
            this.ColumnDescriptionShow.Name = DataTypeConst.ColumnDescriptionShow;
            this.ColumnDescriptionShow.ReadOnly = true;
            // 
            // ColumnEditButton
            // 
            this.ColumnEditButton.HeaderText = "";
            this.ColumnEditButton.Name = DataTypeConst.ColumnEditButton;
            this.ColumnEditButton.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.ColumnEditButton.Width = 30;
            // 
            // ColumnDescriptionHidden
            // 
            this.ColumnDescriptionHidden.HeaderText = "";
            this.ColumnDescriptionHidden.Name = DataTypeConst.ColumnDescriptionHidden;
            this.ColumnDescriptionHidden.Visible = false;
            // 
            // dlgEnumerationType
            // 
            this.AcceptButton = this.bOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.ClientSize = new System.Drawing.Size(323, 399);
            this.ControlBox = false;
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOk);
            this.Controls.Add(this.enumEntries);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = DataTypeConst.Control_dlgEnumerationType;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.enumEntries)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
