/*
 * Builds the TestControls layout: creates its buttons, text boxes and combos, sets their captions
 * and positions, and wires each Click or SelectedIndexChanged to a handler in the main class. Four
 * panels stack top to bottom as general, SPI, coprocessor and control processor, the last filling
 * the remaining space; their Name values are what AddToPanel matches. The timer belongs to
 * components and ticks every 700 ms, and MainApplicationAddressTB starts with 0x91400.
 */
namespace DorsaTro.FirmwareUpdate_DevClass_1
{
    partial class TestControls
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.coprocessorBinAddress = new System.Windows.Forms.TextBox();
            this.verifyCPBinaryButton = new System.Windows.Forms.Button();
            this.downloadCoprocessorBinary = new System.Windows.Forms.Button();
            this.endCTButton = new System.Windows.Forms.Button();
            this.beginCTButton = new System.Windows.Forms.Button();
            this.downloadButton = new System.Windows.Forms.Button();
            this.LockLenghtTB = new System.Windows.Forms.TextBox();
            this.jumpLocationTB = new System.Windows.Forms.TextBox();
            this.jumpPESButton = new System.Windows.Forms.Button();
            this.resetButton = new System.Windows.Forms.Button();
            this.quitButton = new System.Windows.Forms.Button();
            this.MainApplicationAddressTB = new System.Windows.Forms.TextBox();
            this.LockAddressTB = new System.Windows.Forms.TextBox();
            this.unlockButton = new System.Windows.Forms.Button();
            this.unlockPESButton = new System.Windows.Forms.Button();
            this.downloadPESButton = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.CPBinLocationTB = new System.Windows.Forms.TextBox();
            this.verifyButton = new System.Windows.Forms.Button();
            this.coprocessorAddressLabel = new System.Windows.Forms.Label();
            this.CPBinaryLocationLbl = new System.Windows.Forms.Label();
            this.selectProcessorCombo = new System.Windows.Forms.ComboBox();
            this.beginControlProcessorSPIButton = new System.Windows.Forms.Button();
            this.endControlProcessorSPIButton = new System.Windows.Forms.Button();
            this.addrLabel = new System.Windows.Forms.Label();
            this.ControlProcessorApplicationAddressTB = new System.Windows.Forms.TextBox();
            this.generalPanel = new System.Windows.Forms.Panel();
            this.eraseButton = new System.Windows.Forms.Button();
            this.coprocessorPanel = new System.Windows.Forms.Panel();
            this.controlProcessorPanel = new System.Windows.Forms.Panel();
            this.spiPanel = new System.Windows.Forms.Panel();
            this.downloadPESSPIButton = new System.Windows.Forms.Button();
            this.uploadTargetSPI = new System.Windows.Forms.Button();
            this.SPITargetCPCombo = new System.Windows.Forms.ComboBox();
            this.SPITargetMainCombo = new System.Windows.Forms.ComboBox();
            this.processorInSPITarget = new System.Windows.Forms.ComboBox();
            this.SPIAddressTB = new System.Windows.Forms.TextBox();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.writeBufferedDataButton = new System.Windows.Forms.Button();
            this.generalPanel.SuspendLayout();
            this.coprocessorPanel.SuspendLayout();
            this.controlProcessorPanel.SuspendLayout();
            this.spiPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // coprocessorBinAddress
            // 
            this.coprocessorBinAddress.Location = new System.Drawing.Point(327, 36);
            this.coprocessorBinAddress.Name = "coprocessorBinAddress";
            this.coprocessorBinAddress.Size = new System.Drawing.Size(100, 20);
            this.coprocessorBinAddress.TabIndex = 3;
            // 
            // verifyCPBinaryButton
            // 
            this.verifyCPBinaryButton.Location = new System.Drawing.Point(165, 34);
            this.verifyCPBinaryButton.Name = "verifyCPBinaryButton";
            this.verifyCPBinaryButton.Size = new System.Drawing.Size(156, 23);
            this.verifyCPBinaryButton.TabIndex = 2;
            this.verifyCPBinaryButton.Text = "Verify Coprocessor Bin";
            this.verifyCPBinaryButton.UseVisualStyleBackColor = true;
            this.verifyCPBinaryButton.Click += new System.EventHandler(this.verifyCPBinaryButton_Click);
            // 
            // downloadCoprocessorBinary
            // 
            this.downloadCoprocessorBinary.Location = new System.Drawing.Point(3, 34);
            this.downloadCoprocessorBinary.Name = "downloadCoprocessorBinary";
            this.downloadCoprocessorBinary.Size = new System.Drawing.Size(156, 23);
            this.downloadCoprocessorBinary.TabIndex = 1;
            this.downloadCoprocessorBinary.Text = "Download Coprocessor Bin";
            this.downloadCoprocessorBinary.UseVisualStyleBackColor = true;
            this.downloadCoprocessorBinary.Click += new System.EventHandler(this.downloadCPBinaryButton_Click);
            // 
            // endCTButton
            // 
            this.endCTButton.Location = new System.Drawing.Point(3, 62);
            this.endCTButton.Name = "endCTButton";
            this.endCTButton.Size = new System.Drawing.Size(156, 23);
            this.endCTButton.TabIndex = 5;
            this.endCTButton.Text = "End Coprocessor Transfer";
            this.endCTButton.UseVisualStyleBackColor = true;
            this.endCTButton.Click += new System.EventHandler(this.endCoprocTransferButton2_Click);
            // 
            // beginCTButton
            // 
            this.beginCTButton.Location = new System.Drawing.Point(3, 6);
            this.beginCTButton.Name = "beginCTButton";
            this.beginCTButton.Size = new System.Drawing.Size(156, 23);
            this.beginCTButton.TabIndex = 0;
            this.beginCTButton.Text = "Begin Coprocessor Transfer";
            this.beginCTButton.UseVisualStyleBackColor = true;
            this.beginCTButton.Click += new System.EventHandler(this.beginCoprocTransferButton2_Click);
            // 
            // downloadButton
            // 
            this.downloadButton.Location = new System.Drawing.Point(84, 32);
            this.downloadButton.Name = "downloadButton";
            this.downloadButton.Size = new System.Drawing.Size(75, 23);
            this.downloadButton.TabIndex = 5;
            this.downloadButton.Text = "Verify";
            this.downloadButton.UseVisualStyleBackColor = true;
            this.downloadButton.Click += new System.EventHandler(this.verifyFlash);
            // 
            // LockLenghtTB
            // 
            this.LockLenghtTB.Location = new System.Drawing.Point(271, 6);
            this.LockLenghtTB.Name = "LockLenghtTB";
            this.LockLenghtTB.Size = new System.Drawing.Size(109, 20);
            this.LockLenghtTB.TabIndex = 3;
            // 
            // jumpLocationTB
            // 
            this.jumpLocationTB.Location = new System.Drawing.Point(271, 61);
            this.jumpLocationTB.Name = "jumpLocationTB";
            this.jumpLocationTB.Size = new System.Drawing.Size(109, 20);
            this.jumpLocationTB.TabIndex = 12;
            // 
            // jumpPESButton
            // 
            this.jumpPESButton.Location = new System.Drawing.Point(190, 60);
            this.jumpPESButton.Name = "jumpPESButton";
            this.jumpPESButton.Size = new System.Drawing.Size(75, 23);
            this.jumpPESButton.TabIndex = 11;
            this.jumpPESButton.Text = "Jump PES";
            this.jumpPESButton.UseVisualStyleBackColor = true;
            this.jumpPESButton.Click += new System.EventHandler(this.jumpToLocation);
            // 
            // resetButton
            // 
            this.resetButton.Location = new System.Drawing.Point(84, 60);
            this.resetButton.Name = "resetButton";
            this.resetButton.Size = new System.Drawing.Size(75, 23);
            this.resetButton.TabIndex = 10;
            this.resetButton.Text = "Reset";
            this.resetButton.UseVisualStyleBackColor = true;
            this.resetButton.Click += new System.EventHandler(this.resetMicro);
            // 
            // quitButton
            // 
            this.quitButton.Location = new System.Drawing.Point(3, 60);
            this.quitButton.Name = "quitButton";
            this.quitButton.Size = new System.Drawing.Size(75, 23);
            this.quitButton.TabIndex = 9;
            this.quitButton.Text = "Quit";
            this.quitButton.UseVisualStyleBackColor = true;
            this.quitButton.Click += new System.EventHandler(this.quit);
            // 
            // MainApplicationAddressTB
            // 
            this.MainApplicationAddressTB.Location = new System.Drawing.Point(165, 34);
            this.MainApplicationAddressTB.Name = "MainApplicationAddressTB";
            this.MainApplicationAddressTB.Size = new System.Drawing.Size(100, 20);
            this.MainApplicationAddressTB.TabIndex = 6;
            this.MainApplicationAddressTB.Text = "0x91400";
            // 
            // LockAddressTB
            // 
            this.LockAddressTB.Location = new System.Drawing.Point(165, 6);
            this.LockAddressTB.Name = "LockAddressTB";
            this.LockAddressTB.Size = new System.Drawing.Size(100, 20);
            this.LockAddressTB.TabIndex = 2;
            // 
            // unlockButton
            // 
            this.unlockButton.Location = new System.Drawing.Point(84, 4);
            this.unlockButton.Name = "unlockButton";
            this.unlockButton.Size = new System.Drawing.Size(75, 23);
            this.unlockButton.TabIndex = 1;
            this.unlockButton.Text = "Unlock";
            this.unlockButton.UseVisualStyleBackColor = true;
            this.unlockButton.Click += new System.EventHandler(this.unLockFlash);
            // 
            // unlockPESButton
            // 
            this.unlockPESButton.Location = new System.Drawing.Point(3, 4);
            this.unlockPESButton.Name = "unlockPESButton";
            this.unlockPESButton.Size = new System.Drawing.Size(75, 23);
            this.unlockPESButton.TabIndex = 0;
            this.unlockPESButton.Text = "Lock";
            this.unlockPESButton.UseVisualStyleBackColor = true;
            this.unlockPESButton.Click += new System.EventHandler(this.eraseFlashFunction);
            // 
            // downloadPESButton
            // 
            this.downloadPESButton.Location = new System.Drawing.Point(3, 32);
            this.downloadPESButton.Name = "downloadPESButton";
            this.downloadPESButton.Size = new System.Drawing.Size(75, 23);
            this.downloadPESButton.TabIndex = 4;
            this.downloadPESButton.Text = "Download PES";
            this.downloadPESButton.UseVisualStyleBackColor = true;
            this.downloadPESButton.Click += new System.EventHandler(this.downloadSoftware);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Chip files (*.PES, *ELF)|*.PES;*ELF|Bin files (*.bin)|*.bin|Hex files (*.hex)|*.he" +
    "x|Intel files (*.INT)|*.int|All Files (*.*)|*.*";
            this.openFileDialog.InitialDirectory = "\\\\\\\\..\\\\..\\\\Main Code Releases";
            // 
            // CPBinLocationTB
            // 
            this.CPBinLocationTB.Location = new System.Drawing.Point(433, 36);
            this.CPBinLocationTB.Name = "CPBinLocationTB";
            this.CPBinLocationTB.Size = new System.Drawing.Size(59, 20);
            this.CPBinLocationTB.TabIndex = 4;
            // 
            // verifyButton
            // 
            this.verifyButton.Location = new System.Drawing.Point(386, 32);
            this.verifyButton.Name = "verifyButton";
            this.verifyButton.Size = new System.Drawing.Size(98, 23);
            this.verifyButton.TabIndex = 8;
            this.verifyButton.Text = "Download Again";
            this.verifyButton.UseVisualStyleBackColor = true;
            this.verifyButton.Click += new System.EventHandler(this.simpleDownload);
            // 
            // coprocessorAddressLabel
            // 
            this.coprocessorAddressLabel.AutoSize = true;
            this.coprocessorAddressLabel.Location = new System.Drawing.Point(324, 21);
            this.coprocessorAddressLabel.Name = "coprocessorAddressLabel";
            this.coprocessorAddressLabel.Size = new System.Drawing.Size(45, 13);
            this.coprocessorAddressLabel.TabIndex = 47;
            this.coprocessorAddressLabel.Text = "Address";
            // 
            // CPBinaryLocationLbl
            // 
            this.CPBinaryLocationLbl.AutoSize = true;
            this.CPBinaryLocationLbl.Location = new System.Drawing.Point(430, 21);
            this.CPBinaryLocationLbl.Name = "CPBinaryLocationLbl";
            this.CPBinaryLocationLbl.Size = new System.Drawing.Size(62, 13);
            this.CPBinaryLocationLbl.TabIndex = 47;
            this.CPBinaryLocationLbl.Text = "Bin Location";
            // 
            // selectProcessorCombo
            // 
            this.selectProcessorCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.selectProcessorCombo.FormattingEnabled = true;
            this.selectProcessorCombo.Items.AddRange(new object[] {
            "Main",
            "Control"});
            this.selectProcessorCombo.Location = new System.Drawing.Point(271, 33);
            this.selectProcessorCombo.Name = "selectProcessorCombo";
            this.selectProcessorCombo.Size = new System.Drawing.Size(109, 21);
            this.selectProcessorCombo.TabIndex = 7;
            this.selectProcessorCombo.SelectedIndexChanged += new System.EventHandler(this.selectProcessorCombo_SelectedIndexChanged);
            // 
            // beginControlProcessorSPIButton
            // 
            this.beginControlProcessorSPIButton.Location = new System.Drawing.Point(3, 6);
            this.beginControlProcessorSPIButton.Name = "beginControlProcessorSPIButton";
            this.beginControlProcessorSPIButton.Size = new System.Drawing.Size(156, 23);
            this.beginControlProcessorSPIButton.TabIndex = 0;
            this.beginControlProcessorSPIButton.Text = "Begin Control Processor Transfer";
            this.beginControlProcessorSPIButton.UseVisualStyleBackColor = true;
            this.beginControlProcessorSPIButton.Click += new System.EventHandler(this.beginControlProcessorTransfer);
            // 
            // endControlProcessorSPIButton
            // 
            this.endControlProcessorSPIButton.Location = new System.Drawing.Point(3, 34);
            this.endControlProcessorSPIButton.Name = "endControlProcessorSPIButton";
            this.endControlProcessorSPIButton.Size = new System.Drawing.Size(156, 23);
            this.endControlProcessorSPIButton.TabIndex = 1;
            this.endControlProcessorSPIButton.Text = "End Control Processor Transfer";
            this.endControlProcessorSPIButton.UseVisualStyleBackColor = true;
            this.endControlProcessorSPIButton.Click += new System.EventHandler(this.EndControlProcessorTransfer);
            // 
            // addrLabel
            // 
            this.addrLabel.AutoSize = true;
            this.addrLabel.Location = new System.Drawing.Point(181, 20);
            this.addrLabel.Name = "addrLabel";
            this.addrLabel.Size = new System.Drawing.Size(292, 13);
            this.addrLabel.TabIndex = 47;
            this.addrLabel.Text = "Main Flash Address    QuitPES/ResetPES/Jump/Main Download    Manual";
            // 
            // ControlProcessorApplicationAddressTB
            // 
            this.ControlProcessorApplicationAddressTB.Location = new System.Drawing.Point(165, 34);
            this.ControlProcessorApplicationAddressTB.Name = "ControlProcessorApplicationAddressTB";
            this.ControlProcessorApplicationAddressTB.Size = new System.Drawing.Size(100, 20);
            this.ControlProcessorApplicationAddressTB.TabIndex = 6;
            this.ControlProcessorApplicationAddressTB.Visible = false;
            // 
            // generalPanel
            // 
            this.generalPanel.Controls.Add(this.writeBufferedDataButton);
            this.generalPanel.Controls.Add(this.eraseButton);
            this.generalPanel.Controls.Add(this.unlockPESButton);
            this.generalPanel.Controls.Add(this.selectProcessorCombo);
            this.generalPanel.Controls.Add(this.downloadPESButton);
            this.generalPanel.Controls.Add(this.unlockButton);
            this.generalPanel.Controls.Add(this.LockAddressTB);
            this.generalPanel.Controls.Add(this.verifyButton);
            this.generalPanel.Controls.Add(this.quitButton);
            this.generalPanel.Controls.Add(this.resetButton);
            this.generalPanel.Controls.Add(this.jumpPESButton);
            this.generalPanel.Controls.Add(this.jumpLocationTB);
            this.generalPanel.Controls.Add(this.LockLenghtTB);
            this.generalPanel.Controls.Add(this.downloadButton);
            this.generalPanel.Controls.Add(this.ControlProcessorApplicationAddressTB);
            this.generalPanel.Controls.Add(this.MainApplicationAddressTB);
            this.generalPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.generalPanel.Location = new System.Drawing.Point(0, 0);
            this.generalPanel.Name = "generalPanel";
            this.generalPanel.Size = new System.Drawing.Size(629, 89);
            this.generalPanel.TabIndex = 0;
            // 
            // eraseButton
            // 
            this.eraseButton.ForeColor = System.Drawing.Color.Red;
            this.eraseButton.Location = new System.Drawing.Point(538, 58);
            this.eraseButton.Name = "eraseButton";
            this.eraseButton.Size = new System.Drawing.Size(75, 23);
            this.eraseButton.TabIndex = 13;
            this.eraseButton.Text = "Erase";
            this.eraseButton.UseVisualStyleBackColor = true;
            this.eraseButton.Click += new System.EventHandler(this.eraseControlProcessorFlash_Click);
            // 
            // coprocessorPanel
            // 
            this.coprocessorPanel.Controls.Add(this.beginCTButton);
            this.coprocessorPanel.Controls.Add(this.endCTButton);
            this.coprocessorPanel.Controls.Add(this.downloadCoprocessorBinary);
            this.coprocessorPanel.Controls.Add(this.CPBinaryLocationLbl);
            this.coprocessorPanel.Controls.Add(this.verifyCPBinaryButton);
            this.coprocessorPanel.Controls.Add(this.coprocessorBinAddress);
            this.coprocessorPanel.Controls.Add(this.coprocessorAddressLabel);
            this.coprocessorPanel.Controls.Add(this.CPBinLocationTB);
            this.coprocessorPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.coprocessorPanel.Location = new System.Drawing.Point(0, 125);
            this.coprocessorPanel.Name = "coprocessorPanel";
            this.coprocessorPanel.Size = new System.Drawing.Size(629, 91);
            this.coprocessorPanel.TabIndex = 2;
            // 
            // controlProcessorPanel
            // 
            this.controlProcessorPanel.Controls.Add(this.beginControlProcessorSPIButton);
            this.controlProcessorPanel.Controls.Add(this.endControlProcessorSPIButton);
            this.controlProcessorPanel.Controls.Add(this.addrLabel);
            this.controlProcessorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controlProcessorPanel.Location = new System.Drawing.Point(0, 216);
            this.controlProcessorPanel.Name = "controlProcessorPanel";
            this.controlProcessorPanel.Size = new System.Drawing.Size(629, 69);
            this.controlProcessorPanel.TabIndex = 3;
            // 
            // spiPanel
            // 
            this.spiPanel.Controls.Add(this.downloadPESSPIButton);
            this.spiPanel.Controls.Add(this.uploadTargetSPI);
            this.spiPanel.Controls.Add(this.SPITargetCPCombo);
            this.spiPanel.Controls.Add(this.SPITargetMainCombo);
            this.spiPanel.Controls.Add(this.processorInSPITarget);
            this.spiPanel.Controls.Add(this.SPIAddressTB);
            this.spiPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.spiPanel.Location = new System.Drawing.Point(0, 89);
            this.spiPanel.Name = "spiPanel";
            this.spiPanel.Size = new System.Drawing.Size(629, 36);
            this.spiPanel.TabIndex = 1;
            // 
            // downloadPESSPIButton
            // 
            this.downloadPESSPIButton.Location = new System.Drawing.Point(84, 6);
            this.downloadPESSPIButton.Name = "downloadPESSPIButton";
            this.downloadPESSPIButton.Size = new System.Drawing.Size(75, 23);
            this.downloadPESSPIButton.TabIndex = 1;
            this.downloadPESSPIButton.Text = "Verify SPI";
            this.downloadPESSPIButton.UseVisualStyleBackColor = true;
            this.downloadPESSPIButton.Click += new System.EventHandler(this.verifyTargetSPIButton_Click);
            // 
            // uploadTargetSPI
            // 
            this.uploadTargetSPI.Location = new System.Drawing.Point(3, 6);
            this.uploadTargetSPI.Name = "uploadTargetSPI";
            this.uploadTargetSPI.Size = new System.Drawing.Size(75, 23);
            this.uploadTargetSPI.TabIndex = 0;
            this.uploadTargetSPI.Text = "Write SPI";
            this.uploadTargetSPI.UseVisualStyleBackColor = true;
            this.uploadTargetSPI.Click += new System.EventHandler(this.downloadTargetSPIButton_Click);
            // 
            // SPITargetCPCombo
            // 
            this.SPITargetCPCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SPITargetCPCombo.FormattingEnabled = true;
            this.SPITargetCPCombo.Location = new System.Drawing.Point(386, 8);
            this.SPITargetCPCombo.Name = "SPITargetCPCombo";
            this.SPITargetCPCombo.Size = new System.Drawing.Size(236, 21);
            this.SPITargetCPCombo.Sorted = true;
            this.SPITargetCPCombo.TabIndex = 4;
            this.SPITargetCPCombo.Visible = false;
            this.SPITargetCPCombo.SelectedIndexChanged += new System.EventHandler(this.SPITargetCPCombo_SelectedIndexChanged);
            // 
            // SPITargetMainCombo
            // 
            this.SPITargetMainCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SPITargetMainCombo.FormattingEnabled = true;
            this.SPITargetMainCombo.Location = new System.Drawing.Point(386, 8);
            this.SPITargetMainCombo.Name = "SPITargetMainCombo";
            this.SPITargetMainCombo.Size = new System.Drawing.Size(236, 21);
            this.SPITargetMainCombo.Sorted = true;
            this.SPITargetMainCombo.TabIndex = 17;
            this.SPITargetMainCombo.Visible = false;
            this.SPITargetMainCombo.SelectedIndexChanged += new System.EventHandler(this.SPITargetMainCombo_SelectedIndexChanged);
            // 
            // processorInSPITarget
            // 
            this.processorInSPITarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.processorInSPITarget.FormattingEnabled = true;
            this.processorInSPITarget.Items.AddRange(new object[] {
            "Main",
            "Control"});
            this.processorInSPITarget.Location = new System.Drawing.Point(271, 8);
            this.processorInSPITarget.Name = "processorInSPITarget";
            this.processorInSPITarget.Size = new System.Drawing.Size(109, 21);
            this.processorInSPITarget.TabIndex = 3;
            this.processorInSPITarget.SelectedIndexChanged += new System.EventHandler(this.processorInSPITarget_SelectedIndexChanged);
            // 
            // SPIAddressTB
            // 
            this.SPIAddressTB.Location = new System.Drawing.Point(165, 8);
            this.SPIAddressTB.Name = "SPIAddressTB";
            this.SPIAddressTB.Size = new System.Drawing.Size(100, 20);
            this.SPIAddressTB.TabIndex = 2;
            // 
            // timer
            // 
            this.timer.Interval = 700;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // writeBufferedDataButton
            // 
            this.writeBufferedDataButton.Location = new System.Drawing.Point(538, 33);
            this.writeBufferedDataButton.Name = "writeBufferedDataButton";
            this.writeBufferedDataButton.Size = new System.Drawing.Size(75, 23);
            this.writeBufferedDataButton.TabIndex = 14;
            this.writeBufferedDataButton.Text = "Write Buffer";
            this.writeBufferedDataButton.UseVisualStyleBackColor = true;
            this.writeBufferedDataButton.Click += new System.EventHandler(this.writeBufferData);
            // 
            // TestControls
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.controlProcessorPanel);
            this.Controls.Add(this.coprocessorPanel);
            this.Controls.Add(this.spiPanel);
            this.Controls.Add(this.generalPanel);
            this.Name = "TestControls";
            this.Size = new System.Drawing.Size(629, 285);
            this.generalPanel.ResumeLayout(false);
            this.generalPanel.PerformLayout();
            this.coprocessorPanel.ResumeLayout(false);
            this.coprocessorPanel.PerformLayout();
            this.controlProcessorPanel.ResumeLayout(false);
            this.controlProcessorPanel.PerformLayout();
            this.spiPanel.ResumeLayout(false);
            this.spiPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.TextBox coprocessorBinAddress;
        private System.Windows.Forms.Button verifyCPBinaryButton;
        private System.Windows.Forms.Button downloadCoprocessorBinary;
        private System.Windows.Forms.Button endCTButton;
        private System.Windows.Forms.Button beginCTButton;
        /// <summary>
        /// Captioned Verify; its Click runs verifyFlash.
        /// </summary>
        private System.Windows.Forms.Button downloadButton;
        private System.Windows.Forms.TextBox LockLenghtTB;
        private System.Windows.Forms.TextBox jumpLocationTB;
        private System.Windows.Forms.Button jumpPESButton;
        private System.Windows.Forms.Button resetButton;
        private System.Windows.Forms.Button quitButton;
        private System.Windows.Forms.TextBox MainApplicationAddressTB;
        private System.Windows.Forms.TextBox LockAddressTB;
        private System.Windows.Forms.Button unlockButton;
        /// <summary>
        /// Captioned Lock; its Click runs eraseFlashFunction, which locks with the fixed length.
        /// </summary>
        private System.Windows.Forms.Button unlockPESButton;
        private System.Windows.Forms.Button downloadPESButton;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.TextBox CPBinLocationTB;
        /// <summary>
        /// Captioned Download Again; its Click runs simpleDownload with the last chosen file.
        /// </summary>
        private System.Windows.Forms.Button verifyButton;
        private System.Windows.Forms.Label coprocessorAddressLabel;
        private System.Windows.Forms.Label CPBinaryLocationLbl;
        private System.Windows.Forms.ComboBox selectProcessorCombo;
        private System.Windows.Forms.Button beginControlProcessorSPIButton;
        private System.Windows.Forms.Button endControlProcessorSPIButton;
        private System.Windows.Forms.Label addrLabel;
        private System.Windows.Forms.TextBox ControlProcessorApplicationAddressTB;
        private System.Windows.Forms.Panel generalPanel;
        private System.Windows.Forms.Panel coprocessorPanel;
        private System.Windows.Forms.Panel controlProcessorPanel;
        private System.Windows.Forms.Panel spiPanel;
        private System.Windows.Forms.ComboBox processorInSPITarget;
        private System.Windows.Forms.TextBox SPIAddressTB;
        private System.Windows.Forms.ComboBox SPITargetMainCombo;
        private System.Windows.Forms.ComboBox SPITargetCPCombo;
        /// <summary>
        /// Captioned Verify SPI; its Click runs verifyTargetSPIButton_Click.
        /// </summary>
        private System.Windows.Forms.Button downloadPESSPIButton;
        /// <summary>
        /// Captioned Write SPI; its Click runs downloadTargetSPIButton_Click.
        /// </summary>
        private System.Windows.Forms.Button uploadTargetSPI;
        private System.Windows.Forms.Button eraseButton;
        /// <summary>
        /// Fires every 700 ms while enabled, but timer_Tick disables it on each tick, so one poll
        /// is sent per reply.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.Button writeBufferedDataButton;
    }
}
