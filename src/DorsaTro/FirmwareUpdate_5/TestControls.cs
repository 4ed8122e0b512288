/*
 * A WinForms control that lets an operator download, verify, read back or erase device flash
 * through a FirmwareUpdate_DevClass_5 object. Each button handler picks a file and the target
 * block chosen in comboBlock, opens a device session through Open, and starts the operation. When
 * StepCompleted or StepFailed is later called, it closes any read-back file, re-reads the
 * descriptor info, refreshes the block list and version labels, and releases the session. The
 * state shared across that gap is the open token and the read stream, so they must stay untouched
 * between an operation's start and its completion call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using DorsaTro.Common.FileHandling;
using System.Threading;

namespace DorsaTro.FirmwareUpdate_5
{
    /// <summary>
    /// Serves as both the operator's test panel and the property and method surface of the two
    /// firmware-update GUI interfaces.
    /// </summary>
    public class TestControls : UserControl, DorsaTro.Comms.IFirmwareUpdateDeviceGUIProperties, DorsaTro.Comms.IFirmwareUpdateDeviceGUIMethods
    {
        #region Variables

        private FirmwareUpdate_DevClass_5 _FirmwareUpdateObject;

        /// <summary>
        /// Output file for FlashRead, opened in OnRead and closed only by StepCompleted or
        /// StepFailed, so it has to outlive the handler that created it.
        /// </summary>
        private Stream _ReadStream;
        /// <summary>
        /// Null means no session is held, which lets Open skip a second open and Close release the
        /// token exactly once.
        /// </summary>
        private DorsaTro.Comms.OpenToken _OpenToken;


        /// <summary>
        /// These address fields are only stored and returned by the interface properties; nothing
        /// else in the control reads them.
        /// </summary>
        private uint _ctlProcAppAddress;
        private uint _coprocessorAddress;
        private uint _coprocessorAnalogue;
        private uint _coprocessorAuxiliaries;
        private uint _coprocessorLength;

        private uint _lockAddress;
        private uint _lockLength;
        private uint _SPIAddress;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox comboProcessor;
        private System.Windows.Forms.Button btnDownload;
        private System.Windows.Forms.Button btnVerify;
        private System.Windows.Forms.OpenFileDialog fileDialog;
        private System.Windows.Forms.ComboBox comboBlock;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblVersionConfig;
        private System.Windows.Forms.Label lblVersionApp;
        private System.Windows.Forms.CheckBox checkIncludeLength;
        private System.Windows.Forms.Button btnRead;
        private System.Windows.Forms.SaveFileDialog saveDialog;
        private System.Windows.Forms.Button btnErase;

        #endregion

        #region Constructors
        public TestControls()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The device object is assigned before the refresh because
        /// UpdateFirmwareVersionInformation and the OnChanged it triggers both read it; the
        /// parameterless constructor leaves it null.
        /// </summary>
        public TestControls(FirmwareUpdate_DevClass_5 fwUpdate)
            : this()
        {

            _FirmwareUpdateObject = fwUpdate;
            UpdateFirmwareVersionInformation();

        }


        private void UpdateFirmwareVersionInformation()
        {
            // The selection is remembered before the list is cleared so a refresh keeps the
            // operator's block; on the first fill it is -1 and falls back to 0, the main
            // application. For example, if Configuration (index 1) was chosen, it is chosen again
            // after the refresh.
            int idx = comboBlock.SelectedIndex;

            comboBlock.Items.Clear();

            comboBlock.Items.Add(new FirmwareAddressItem() { 
                Address = _FirmwareUpdateObject.AppAddress,
                DisplayText = string.Format("Main Application 0x{0:X4}", _FirmwareUpdateObject.AppAddress)});

            comboBlock.Items.Add(new FirmwareAddressItem() { 
                Address = _FirmwareUpdateObject.ConfigAddress,
                DisplayText = string.Format("Configuration 0x{0:X4}", _FirmwareUpdateObject.ConfigAddress)});
            
            // Setting the index raises OnChanged, which re-syncs the length-prefix checkbox with
            // the selected block.
            comboBlock.SelectedIndex = (idx == -1) ? 0 : idx;

            // The configuration version is shown to two components and the application version to
            // three.
            lblVersionConfig.Text = _FirmwareUpdateObject.ConfigVersion.ToString(2);
            lblVersionApp.Text = _FirmwareUpdateObject.AppVersion.ToString(3);
        }
        #endregion

        private void Open()
        {
            if (_OpenToken == null)
                _OpenToken = _FirmwareUpdateObject.Open();
        }

        private void Close()
        {
            if (_OpenToken != null)
            {
                _FirmwareUpdateObject.Close(_OpenToken);
                _OpenToken = null;
            }
        }

        #region IFirmwareUpdateDeviceGUIMethods Members

        /// <summary>
        /// The processor type is ignored; every download goes to the same device object.
        /// </summary>
        public void SoftwareDownload(DorsaTro.Comms.Processor ProcessorType, uint ulLoadAddress, Stream ctFirmwareStream)
        {
            SoftwareDownload(ulLoadAddress, ctFirmwareStream);
        }

        public void SoftwareDownload(uint address, Stream istreamFirmware)
        {
            Open();
            _FirmwareUpdateObject.FlashWrite(address, istreamFirmware, true);
           
        }


 
        public void SoftwareVerify(uint address, Stream reference)
        {
            Open();
            _FirmwareUpdateObject.FlashVerify(address, reference);
        }

        /// <summary>
        /// The setter discards its value, so the address always comes from the device object.
        /// </summary>
        public uint MainApplicationAddress
        {
            get
            {
                return _FirmwareUpdateObject.AppAddress;
            }
            set
            {
            }
        }

        /// <summary>
        /// The read file is closed first so its data is complete, the descriptor is re-read so the
        /// labels show what is now in flash, and the session is released last.
        /// </summary>
        public void StepCompleted()
        {
            MessageBox.Show("Completed");
            if (_ReadStream != null)
            {
                _ReadStream.Close();
                _ReadStream = null;
            }

            _FirmwareUpdateObject.Direct_ReadDescriptorInfo();

            UpdateFirmwareVersionInformation();

           Close();
        }

        /// <summary>
        /// The failure path releases the same resources as StepCompleted, so a failed step leaves
        /// no open file or session behind.
        /// </summary>
        public void StepFailed()
        {
            MessageBox.Show("Failed");
            if (_ReadStream != null)
            {
                _ReadStream.Close();
                _ReadStream = null;
            }

            _FirmwareUpdateObject.Direct_ReadDescriptorInfo();
            UpdateFirmwareVersionInformation();
            Close();
        }

        public void StepProgress(DorsaTro.Comms.StepProgressArgs eventDetails)
        {
        }

        #endregion

        #region IFirmwareUpdateDeviceGUIProperties Members

        public uint ControlProcessorApplicationAddress
        {
            get
            {
                return _ctlProcAppAddress;
            }
            set
            {
                _ctlProcAppAddress = value;
            }
        }

        public uint CoprocessorAddress
        {
            get
            {
                return _coprocessorAddress;
            }
            set
            {
                _coprocessorAddress = value;
            }
        }

        public uint CoprocessorAnalogue
        {
            get
            {
                return _coprocessorAnalogue;
            }
            set
            {
                _coprocessorAnalogue = value;
            }
        }

        public uint CoprocessorAuxiliary
        {
            get
            {
                return _coprocessorAuxiliaries;
            }
            set
            {
                _coprocessorAuxiliaries = value;
            }
        }

        public uint CoprocessorLength
        {
            get
            {
                return _coprocessorLength;
            }
            set
            {
                _coprocessorLength = value;
            }
        }

        public uint LockAddress
        {
            get
            {
                return _lockAddress;
            }
            set
            {
                _lockAddress = value;
            }
        }

        public uint LockLength
        {
            get
            {
                return _lockLength;
            }
            set
            {
                _lockLength = value;
            }
        }

        public uint SPIAddress
        {
            get
            {
                return _SPIAddress;
            }
            set
            {
                _SPIAddress = value;
            }
        }

        public void AddSPIFile(string filename, uint address, FirmwareFileType fileType)
        {
        }

        /// <summary>
        /// Only shows a message; no SPI data is sent.
        /// </summary>
        public void WriteSPIFlash(DorsaTro.Comms.Processor Processor, uint SPIAddress, Stream istreamSPIBinary)
        {
            MessageBox.Show("Demo - this will be done by the Bootloader Manager as they need to know about the meta-data & header");
        }
        #endregion

        private void OnDownload(object sender, EventArgs e)
        {
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                // The whole file is buffered in memory so an optional length prefix can be placed
                // in front of it.
                FileStream fs = new FileStream(fileDialog.FileName, FileMode.Open, FileAccess.Read);

                MemoryStream mcsBox = new MemoryStream();

                if (checkIncludeLength.Checked)
                {
                    // The prefix is the file length as four little-endian bytes; a 0x00012345-byte
                    // file gives 45 23 01 00, and only the low 32 bits are kept.
                    mcsBox.WriteByte((byte)(fs.Length & 0xFF));
                    mcsBox.WriteByte((byte)((fs.Length >> 8) & 0xFF));
                    mcsBox.WriteByte((byte)((fs.Length >> 16) & 0xFF));
                    mcsBox.WriteByte((byte)((fs.Length >> 24) & 0xFF));
                }
               
                fs.CopyTo(mcsBox);

                fs.Close();

                // The item's Address is the start of the chosen block, either the application or
                // the configuration address.
                FirmwareAddressItem combo = (FirmwareAddressItem)comboBlock.SelectedItem;

                uint ulAddress = combo.Address;

                // The buffer holds the prefix, if any, followed by the file contents.
                SoftwareDownload(ulAddress, mcsBox);
            }
        }



        /// <summary>
        /// The chosen file is compared with flash as it is, without a prefix.
        /// </summary>
        private void OnVerify(object sender, EventArgs e)
        {
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                FileStream fs = new FileStream(fileDialog.FileName, FileMode.Open, FileAccess.Read);
                FirmwareAddressItem combo = (FirmwareAddressItem)comboBlock.SelectedItem;

                // With a prefix in use, the device copy starts four bytes later; a configuration
                // block at 0x1000 is verified from 0x1004.
                uint ulAddress = combo.Address;

                // If the length is included at the start of the file - it is ignored for verify
                if (checkIncludeLength.Checked)
                    ulAddress = ulAddress + 4;

                SoftwareVerify(ulAddress, fs);
            }
        }

        private void OnChanged(object sender, EventArgs e)
        {
            if (_FirmwareUpdateObject != null)
            {
                FirmwareAddressItem combo = (FirmwareAddressItem)comboBlock.SelectedItem;
                uint ulAddress = combo.Address;

              
                // The checkbox is set for the configuration block and cleared for the main
                // application, but the operator can still change it before acting.
                checkIncludeLength.Checked = (ulAddress == _FirmwareUpdateObject.ConfigAddress);
            }
        }

        private void OnRead(object sender, EventArgs e)
        {
            // If the read is not including the length - then can't detect the end and can't read it
            if (checkIncludeLength.Checked == false)
            {
                MessageBox.Show("Unfortunately there is no Upload feature in the Bootloader that will allow the build date version 1.5 to be read back - so the length can't be read, so the read can't continue to the end");
                return;
            }

            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                FirmwareAddressItem combo = (FirmwareAddressItem)comboBlock.SelectedItem;
                uint ulAddress = combo.Address;

                // The stream is kept in a field and not closed here, because FlashRead fills it
                // until StepCompleted or StepFailed closes it.
                _ReadStream = new FileStream(saveDialog.FileName, FileMode.Create);
                Open();
                _FirmwareUpdateObject.FlashRead(ulAddress, _ReadStream);
            }
        }

        private void OnErase(object sender, EventArgs e)
        {
            DialogResult dr = MessageBox.Show("Are you sure you wish to erase all of the Flash?", "Confirmation", MessageBoxButtons.YesNo);

            if (dr == DialogResult.Yes)
            {
                Open();
                // The range 0 to 0xFFFFFFFF spans the whole 32-bit address space.
                _FirmwareUpdateObject.EraseFlash(0, 0xFFFFFFFF);

                // Polls every 100 ms and blocks the calling thread until the device object no
                // longer reports itself open.
                while (_FirmwareUpdateObject.IsOpen)
                    Thread.Sleep(100);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the Download, Verify, Read and Erase buttons to their handlers, and comboBlock's
        /// selection change to OnChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.comboProcessor = new System.Windows.Forms.ComboBox();
            this.btnDownload = new System.Windows.Forms.Button();
            this.btnVerify = new System.Windows.Forms.Button();
            this.fileDialog = new System.Windows.Forms.OpenFileDialog();
            this.comboBlock = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblVersionConfig = new System.Windows.Forms.Label();
            this.lblVersionApp = new System.Windows.Forms.Label();
            this.checkIncludeLength = new System.Windows.Forms.CheckBox();
            this.btnRead = new System.Windows.Forms.Button();
            this.saveDialog = new System.Windows.Forms.SaveFileDialog();
            this.btnErase = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // comboProcessor
            // 
            this.comboProcessor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboProcessor.FormattingEnabled = true;
            this.comboProcessor.Location = new System.Drawing.Point(166, 8);
            this.comboProcessor.Name = "comboProcessor";
            this.comboProcessor.Size = new System.Drawing.Size(153, 21);
            this.comboProcessor.TabIndex = 48;
            // 
            // btnDownload
            // 
            this.btnDownload.Location = new System.Drawing.Point(3, 3);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(75, 23);
            this.btnDownload.TabIndex = 7;
            this.btnDownload.Text = "Download";
            this.btnDownload.UseVisualStyleBackColor = true;
            this.btnDownload.Click += new System.EventHandler(this.OnDownload);
            // 
            // btnVerify
            // 
            this.btnVerify.Location = new System.Drawing.Point(84, 3);
            this.btnVerify.Name = "btnVerify";
            this.btnVerify.Size = new System.Drawing.Size(75, 23);
            this.btnVerify.TabIndex = 8;
            this.btnVerify.Text = "Verify";
            this.btnVerify.UseVisualStyleBackColor = true;
            this.btnVerify.Click += new System.EventHandler(this.OnVerify);
            // 
            // fileDialog
            // 
            this.fileDialog.DefaultExt = "bin";
            this.fileDialog.Filter = "Binary Files (*.bin)|*.bin|All files (*.*)|*.*";
            this.fileDialog.InitialDirectory = "..\\..\\..\\..\\Binaries";
            this.fileDialog.Title = "Select file to write";
            // 
            // comboBlock
            // 
            this.comboBlock.FormattingEnabled = true;
            this.comboBlock.Location = new System.Drawing.Point(260, 3);
            this.comboBlock.Name = "comboBlock";
            this.comboBlock.Size = new System.Drawing.Size(195, 21);
            this.comboBlock.TabIndex = 11;
            this.comboBlock.SelectedIndexChanged += new System.EventHandler(this.OnChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(83, 77);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(110, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "Configuration Version:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(83, 100);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Application Version:";
            // 
            // lblVersionConfig
            // 
            this.lblVersionConfig.AutoSize = true;
            this.lblVersionConfig.Location = new System.Drawing.Point(217, 77);
            this.lblVersionConfig.Name = "lblVersionConfig";
            this.lblVersionConfig.Size = new System.Drawing.Size(35, 13);
            this.lblVersionConfig.TabIndex = 14;
            this.lblVersionConfig.Text = "label3";
            // 
            // lblVersionApp
            // 
            this.lblVersionApp.AutoSize = true;
            this.lblVersionApp.Location = new System.Drawing.Point(220, 100);
            this.lblVersionApp.Name = "lblVersionApp";
            this.lblVersionApp.Size = new System.Drawing.Size(35, 13);
            this.lblVersionApp.TabIndex = 15;
            this.lblVersionApp.Text = "label3";
            // 
            // checkIncludeLength
            // 
            this.checkIncludeLength.AutoSize = true;
            this.checkIncludeLength.Location = new System.Drawing.Point(487, 5);
            this.checkIncludeLength.Name = "checkIncludeLength";
            this.checkIncludeLength.Size = new System.Drawing.Size(148, 17);
            this.checkIncludeLength.TabIndex = 16;
            this.checkIncludeLength.Text = "Include Length Prefix";
            this.checkIncludeLength.UseVisualStyleBackColor = true;
            // 
            // btnRead
            // 
            this.btnRead.Location = new System.Drawing.Point(165, 3);
            this.btnRead.Name = "btnRead";
            this.btnRead.Size = new System.Drawing.Size(75, 23);
            this.btnRead.TabIndex = 17;
            this.btnRead.Text = "Read";
            this.btnRead.UseVisualStyleBackColor = true;
            this.btnRead.Click += new System.EventHandler(this.OnRead);
            // 
            // saveDialog
            // 
            this.saveDialog.DefaultExt = "bin";
            this.saveDialog.Filter = "Binary Files (*.bin)|*.bin|All files (*.*)|*.*";
            this.saveDialog.InitialDirectory = "..\\..\\..\\..\\Binaries";
            this.saveDialog.Title = "Select save file";
            // 
            // btnErase
            // 
            this.btnErase.Location = new System.Drawing.Point(3, 32);
            this.btnErase.Name = "btnErase";
            this.btnErase.Size = new System.Drawing.Size(75, 23);
            this.btnErase.TabIndex = 18;
            this.btnErase.Text = "Erase";
            this.btnErase.UseVisualStyleBackColor = true;
            this.btnErase.Click += new System.EventHandler(this.OnErase);
            // 
            // TestControls
            // 
            this.Controls.Add(this.btnErase);
            this.Controls.Add(this.btnRead);
            this.Controls.Add(this.checkIncludeLength);
            this.Controls.Add(this.lblVersionApp);
            this.Controls.Add(this.lblVersionConfig);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBlock);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.btnVerify);
            this.Name = "TestControls";
            this.Size = new System.Drawing.Size(643, 140);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// A combo entry pairing a flash address with its label; the ComboBox shows each item's
        /// ToString, which is DisplayText.
        /// </summary>
        private class FirmwareAddressItem
        {
            public uint Address;
            public string DisplayText;

            public override string ToString()
            {
                return DisplayText;
            }
        }
    }
}
