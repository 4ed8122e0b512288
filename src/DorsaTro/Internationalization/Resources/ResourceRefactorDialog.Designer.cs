namespace DorsaTro.Internationalization.Resources
{
    partial class ResourceRefactorDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.btns = new System.Windows.Forms.Panel();
            this._cancelBtn = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
            this._okBtn = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
            this.upperMiscPanel = new Infragistics.Win.Misc.UltraPanel();
            this.strictMatch = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraCheckEditor();
            this._valueTxt = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraTextEditor();
            this.lblValue = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
            this.lowerMiscPanel = new Infragistics.Win.Misc.UltraPanel();
            this.matchCase = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraCheckEditor();
            this._keyTxt = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraTextEditor();
            this.lblKey = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
            this.valTester = new System.Windows.Forms.ErrorProvider( this.components );
            this.matchView = new DorsaTro.Internationalization.Resources.ResourceGridView();
            this.normalTypingLbl = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
            this.btns.SuspendLayout();
            this.upperMiscPanel.ClientArea.SuspendLayout();
            this.upperMiscPanel.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.strictMatch ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this._valueTxt ) ).BeginInit();
            this.lowerMiscPanel.ClientArea.SuspendLayout();
            this.lowerMiscPanel.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.matchCase ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this._keyTxt ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.valTester ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.matchView ) ).BeginInit();
            this.SuspendLayout();
            // 
            // btns
            // 
            this.btns.Controls.Add( this._cancelBtn );
            this.btns.Controls.Add( this._okBtn );
            this.btns.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btns.Location = new System.Drawing.Point( 0, 474 );
            this.btns.Name = "btns";
            this.btns.Size = new System.Drawing.Size( 591, 50 );
            this.btns.TabIndex = 3;
            // 
            // _cancelBtn
            // 
            this._cancelBtn.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this._cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelBtn.Location = new System.Drawing.Point( 504, 15 );
            this._cancelBtn.Name = "_cancelBtn";
            this._cancelBtn.Size = new System.Drawing.Size( 75, 23 );
            this._cancelBtn.TabIndex = 1;
            this._cancelBtn.Text = "Cancel";
            // 
            // _okBtn
            // 
            this._okBtn.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this._okBtn.Location = new System.Drawing.Point( 422, 15 );
            this._okBtn.Name = "_okBtn";
            this._okBtn.Size = new System.Drawing.Size( 75, 23 );
            this._okBtn.TabIndex = 0;
            this._okBtn.Text = "OK";
            this._okBtn.Click += new System.EventHandler( this.SetValue );
            // 
            // upperMiscPanel
            // 
            this.upperMiscPanel.ClientArea.Controls.Add( this.normalTypingLbl );
            this.upperMiscPanel.ClientArea.Controls.Add( this.strictMatch );
            this.upperMiscPanel.ClientArea.Controls.Add( this._valueTxt );
            this.upperMiscPanel.ClientArea.Controls.Add( this.lblValue );
            this.upperMiscPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.upperMiscPanel.Location = new System.Drawing.Point( 0, 0 );
            this.upperMiscPanel.Name = "upperMiscPanel";
            this.upperMiscPanel.Size = new System.Drawing.Size( 591, 79 );
            this.upperMiscPanel.TabIndex = 0;
            // 
            // strictMatch
            // 
            this.strictMatch.AutoSize = true;
            this.strictMatch.Checked = true;
            this.strictMatch.CheckState = System.Windows.Forms.CheckState.Checked;
            this.strictMatch.Location = new System.Drawing.Point( 13, 57 );
            this.strictMatch.Name = "strictMatch";
            this.strictMatch.Size = new System.Drawing.Size( 82, 17 );
            this.strictMatch.TabIndex = 1;
            this.strictMatch.Text = "Strict Match";
            this.strictMatch.CheckedChanged += new System.EventHandler( this.MatchCheckedChanged );
            // 
            // _valueTxt
            // 
            this._valueTxt.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this._valueTxt.CausesValidation = false;
            this._valueTxt.Location = new System.Drawing.Point( 12, 26 );
            this._valueTxt.Name = "_valueTxt";
            this._valueTxt.Size = new System.Drawing.Size( 543, 21 );
            this._valueTxt.TabIndex = 0;
            this._valueTxt.TextChanged += new System.EventHandler( this.UpdateGridForNewFilter );
            // 
            // lblValue
            // 
            this.lblValue.AutoSize = true;
            this.lblValue.Location = new System.Drawing.Point( 12, 9 );
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size( 33, 14 );
            this.lblValue.TabIndex = 29;
            this.lblValue.Text = "Value";
            // 
            // lowerMiscPanel
            // 
            this.lowerMiscPanel.ClientArea.Controls.Add( this.matchCase );
            this.lowerMiscPanel.ClientArea.Controls.Add( this._keyTxt );
            this.lowerMiscPanel.ClientArea.Controls.Add( this.lblKey );
            this.lowerMiscPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lowerMiscPanel.Location = new System.Drawing.Point( 0, 416 );
            this.lowerMiscPanel.Name = "lowerMiscPanel";
            this.lowerMiscPanel.Size = new System.Drawing.Size( 591, 58 );
            this.lowerMiscPanel.TabIndex = 2;
            // 
            // matchCase
            // 
            this.matchCase.AutoSize = true;
            this.matchCase.Location = new System.Drawing.Point( 13, 11 );
            this.matchCase.Name = "matchCase";
            this.matchCase.Size = new System.Drawing.Size( 154, 17 );
            this.matchCase.TabIndex = 0;
            this.matchCase.Text = "Match Case When Saving";
            this.matchCase.CheckedChanged += new System.EventHandler( this.MatchCheckedChanged );
            // 
            // _keyTxt
            // 
            this._keyTxt.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right ) ) );
            this._keyTxt.Enabled = false;
            this._keyTxt.Location = new System.Drawing.Point( 123, 35 );
            this._keyTxt.Name = "_keyTxt";
            this._keyTxt.Size = new System.Drawing.Size( 432, 21 );
            this._keyTxt.TabIndex = 1;
            this._keyTxt.ValueChanged += new System.EventHandler( this.ChangeGrid );
            // 
            // lblKey
            // 
            this.lblKey.AutoSize = true;
            this.lblKey.Location = new System.Drawing.Point( 31, 39 );
            this.lblKey.Name = "lblKey";
            this.lblKey.Size = new System.Drawing.Size( 84, 14 );
            this.lblKey.TabIndex = 29;
            this.lblKey.Text = "Resource Key";
            // 
            // valTester
            // 
            this.valTester.ContainerControl = this;
            // 
            // matchView
            // 
            this.matchView.AllowUserToAddRows = false;
            this.matchView.AllowUserToDeleteRows = false;
            this.matchView.AllowUserToResizeRows = false;
            this.matchView.AutoGenerateColumns = false;
            this.matchView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.matchView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.matchView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.matchView.Location = new System.Drawing.Point( 0, 79 );
            this.matchView.MultiSelect = false;
            this.matchView.Name = "matchView";
            this.matchView.ReadOnly = true;
            this.matchView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.matchView.Size = new System.Drawing.Size( 591, 337 );
            this.matchView.TabIndex = 1;
            this.matchView.DoubleClick += new System.EventHandler( this.ChosenByUser );
            // 
            // normalTypingLbl
            // 
            this.normalTypingLbl.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            appearance1.TextHAlignAsString = "Right";
            this.normalTypingLbl.Appearance = appearance1;
            this.normalTypingLbl.AutoSize = true;
            this.normalTypingLbl.Location = new System.Drawing.Point( 269, 58 );
            this.normalTypingLbl.Name = "normalTypingLbl";
            this.normalTypingLbl.Size = new System.Drawing.Size( 313, 14 );
            this.normalTypingLbl.TabIndex = 30;
            this.normalTypingLbl.Text = "Matching ignores case unless capitalization is used in the search string.";
            // 
            // ResourceRefactorDialog
            // 
            this.AcceptButton = this._okBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelBtn;
            this.ClientSize = new System.Drawing.Size( 591, 524 );
            this.Controls.Add( this.matchView );
            this.Controls.Add( this.lowerMiscPanel );
            this.Controls.Add( this.upperMiscPanel );
            this.Controls.Add( this.btns );
            this.MinimumSize = new System.Drawing.Size( 400, 300 );
            this.Name = "ResourceRefactorDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Common Resources Creation/Selection";
            this.btns.ResumeLayout( false );
            this.upperMiscPanel.ClientArea.ResumeLayout( false );
            this.upperMiscPanel.ClientArea.PerformLayout();
            this.upperMiscPanel.ResumeLayout( false );
            ( (System.ComponentModel.ISupportInitialize)( this.strictMatch ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this._valueTxt ) ).EndInit();
            this.lowerMiscPanel.ClientArea.ResumeLayout( false );
            this.lowerMiscPanel.ClientArea.PerformLayout();
            this.lowerMiscPanel.ResumeLayout( false );
            ( (System.ComponentModel.ISupportInitialize)( this.matchCase ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this._keyTxt ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.valTester ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.matchView ) ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Panel btns;
        private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton _cancelBtn;
        private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton _okBtn;
        private ResourceGridView matchView;
        private Infragistics.Win.Misc.UltraPanel upperMiscPanel;
        private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraTextEditor _valueTxt;
        private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel lblValue;
        private Infragistics.Win.Misc.UltraPanel lowerMiscPanel;
        private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraCheckEditor matchCase;
        private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraTextEditor _keyTxt;
        private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel lblKey;
        private System.Windows.Forms.ErrorProvider valTester;
        private PELRETOInfragisticsControls.PELRETOUltraCheckEditor strictMatch;
        private PELRETOInfragisticsControls.PELRETOUltraLabel normalTypingLbl;


    }
}
