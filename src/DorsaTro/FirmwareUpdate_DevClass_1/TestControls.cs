/*
 * Hosts a panel of manual bootloader controls that turn clicks into calls on the device object
 * held in device. Click handlers parse address text with addressStringToUInt32 and open a file
 * stream where one is needed. They then call public wrappers, which outside callers can also use
 * directly; Processor.Main or CoProcessor picks which device method runs. An Application.Idle hook
 * enables each button only while its text boxes are filled. Erase and buffered write run as a
 * small state machine in command, moved on by the StepCompleted, StepFailed and StepProgress
 * callbacks and a polling timer while a modal status dialog is shown.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DorsaTro.Comms;
using DorsaTro.Common.FileHandling;
using DorsaTro.CommonGui.Dialogs;

namespace DorsaTro.FirmwareUpdate_DevClass_1
{
    public partial class TestControls : UserControl, IFirmwareUpdateDeviceGUIProperties, IFirmwareUpdateDeviceGUIMethods
    {
        /// <summary>
        /// Set only by the constructor that takes a device; every wrapper below dereferences it, so
        /// they need that constructor.
        /// </summary>
        protected FirmwareUpdate_DevClass_1 device;
        /// <summary>
        /// Backing stores for CoprocessorAnalogue and CoprocessorAuxiliary, which raise
        /// updateCoProcessorAddressCombo on each set.
        /// </summary>
        protected uint coprocessorAnalogueAddress;
        protected uint coprocessorAuxiliaryAddress;

        /// <summary>
        /// Raised with a null sender and empty args whenever either coprocessor address is set,
        /// even to the same value; it is protected, so subscribers come from derived classes.
        /// </summary>
        protected event EventHandler updateCoProcessorAddressCombo;

        /// <summary>
        /// The dialog and message text are set first, then the designer controls are built, and
        /// only then InitialiseControl runs, since it needs those controls to exist.
        /// </summary>
        public TestControls()
        {
            progressDialog = new StatusDialogue();
            // Shown by StepCompleted when an erase moves on to polling (command 2);
            // softwareDownloading is shown when a buffered write does (command 4).
            eraseFlashStart = "Erasing Flash memory...\nPlease wait for the font LCD to return to the main application page, this may take several seconds.";
            softwareDownloading = "Downloading software...\nPlease wait for the front LCD to return to the main application page, this may take several seconds.";
            // Prefix for the counter text in StepProgress, e.g. Current 3 and Max 10 give Package
            // 3 / 10.
            statusResetString = "Package";
            InitializeComponent();
            InitialiseControl();
        }

        private void InitialiseControl()
        {
            // Moving from -1 to 0 fires the SelectedIndexChanged handlers, so the Main address box
            // is shown and the SPI target combos are re-evaluated; both are still empty, so no SPI
            // address is set.
            selectProcessorCombo.SelectedIndex = 0;
            processorInSPITarget.SelectedIndex = 0;
            // updateControlState then runs each time the message loop goes idle, so button states
            // follow the text boxes after every burst of input.
            Application.Idle += new EventHandler(TestControls_Idle);
        }

        void TestControls_Idle(object sender, EventArgs e)
        {
            updateControlState();
        }

        /// <summary>
        /// Chains to the parameterless constructor for all UI setup, then stores the device.
        /// </summary>
        public TestControls(FirmwareUpdate_DevClass_1 device) : this()
        {
            this.device = device;
        }

        private void eraseFlashFunction(object sender, EventArgs e)
        {
            uint lockAddress = addressStringToUInt32(LockAddressTB.Text);
            // The length box is not read here; a fixed length 0x3D000 is always passed to
            // LockFlash.
            LockFlash(lockAddress, 0x3D000);
        }

        private void unLockFlash(object sender, EventArgs e)
        {
            uint lockAddress = addressStringToUInt32(LockAddressTB.Text);
            uint lockLength = addressStringToUInt32(LockLenghtTB.Text);
            UnlockFlash(lockAddress, lockLength);
        }

        private void downloadSoftware(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // A cancelled dialog does nothing. The opened stream is handed to the device call;
                // this method does not close it.
                System.IO.FileStream stream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read);

                // Index 0 is Main and uses MainApplicationAddressTB; any other index takes the
                // control-processor path with its own address box.
                if (selectProcessorCombo.SelectedIndex == 0)
                {
                    uint mainApplicationAddress = addressStringToUInt32(MainApplicationAddressTB.Text);
                    SoftwareDownload(Processor.Main, mainApplicationAddress, stream);
                }
                else
                {
                    uint cpAppAdd = addressStringToUInt32(ControlProcessorApplicationAddressTB.Text);
                    SoftwareDownload(Processor.CoProcessor, cpAppAdd, stream);
                }
            }
        }

        private void verifyFlash(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                System.IO.FileStream stream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read);

                // Same selection as downloadSoftware, but the device verifies the file instead of
                // writing it.
                if (selectProcessorCombo.SelectedIndex == 0)
                {
                    uint mainApplicationAddress = addressStringToUInt32(MainApplicationAddressTB.Text);
                    VerifyFlash(Processor.Main, mainApplicationAddress, stream);
                }
                else
                {
                    uint cpAppAdd = addressStringToUInt32(ControlProcessorApplicationAddressTB.Text);
                    VerifyFlash(Processor.CoProcessor, cpAppAdd, stream);
                }
            }
        }

        private void quit(object sender, EventArgs e)
        {
            QuitBootLoaderToApplication();
        }

        private void resetMicro(object sender, EventArgs e)
        {
            ResetMicro();
        }

        private void jumpToLocation(object sender, EventArgs e)
        {
            uint jumpLocation = addressStringToUInt32(jumpLocationTB.Text);
            JumpToLocation(jumpLocation);
        }

        private void beginCoprocTransferButton2_Click(object sender, EventArgs e)
        {
            BeginCoprocessorTransfer();
        }

        private void downloadCPBinaryButton_Click(object sender, EventArgs e)
        {
            // The address is parsed before the dialog opens, so bad text throws without a file
            // prompt; CPBinLocationTB is parsed only after a file is chosen and is passed as the
            // length.
            uint cpBinAddress = addressStringToUInt32(coprocessorBinAddress.Text);

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                System.IO.FileStream stream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read);

                DownloadCoprocessorBinaryImage(cpBinAddress, stream, addressStringToUInt32(CPBinLocationTB.Text));
            }
        }

        private void endCoprocTransferButton2_Click(object sender, EventArgs e)
        {
            EndCoprocessorTransfer();
        }

        private void verifyCPBinaryButton_Click(object sender, EventArgs e)
        {
            // Parsing order as in downloadCPBinaryButton_Click: address first, length from
            // CPBinLocationTB after a file is chosen.
            uint cpBinAddress = addressStringToUInt32(coprocessorBinAddress.Text);

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                System.IO.FileStream stream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read);

                VerifyCoprocessorBinaryImage(cpBinAddress, stream, addressStringToUInt32(CPBinLocationTB.Text));
            }
        }

        private void downloadTargetSPIButton_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                System.IO.FileStream stream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read);

                uint address = addressStringToUInt32(SPIAddressTB.Text);
                // Index 0 of processorInSPITarget is Main, any other is the control processor; the
                // address comes from SPIAddressTB, which the target combos can fill.
                Processor target = (processorInSPITarget.SelectedIndex == 0) ? Processor.Main : Processor.CoProcessor;
                WriteSPIFlash(target, address, stream);
            }
        }

        private void verifyTargetSPIButton_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                System.IO.FileStream stream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read);

                uint address = addressStringToUInt32(SPIAddressTB.Text);
                Processor target = (processorInSPITarget.SelectedIndex == 0) ? Processor.Main : Processor.CoProcessor;
                VerifySPIFlash(target, address, stream);
            }
        }

        private void simpleDownload(object sender, EventArgs e)
        {
            // Reuses the file last chosen in openFileDialog without showing the dialog; before any
            // file has been chosen FileName is empty and nothing happens.
            if (string.IsNullOrEmpty(openFileDialog.FileName))
            {
                return;
            }

            System.IO.FileStream stream = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read);

            if (selectProcessorCombo.SelectedIndex == 0)
            {
                uint mainApplicationAddress = addressStringToUInt32(MainApplicationAddressTB.Text);
                SoftwareDownload(Processor.Main, mainApplicationAddress, stream);
            }
            else
            {
                uint cpAppAdd = addressStringToUInt32(ControlProcessorApplicationAddressTB.Text);
                SoftwareDownload(Processor.CoProcessor, cpAppAdd, stream);
            }
        }

        private void beginControlProcessorTransfer(object sender, EventArgs e)
        {
            BeginControlProcessorTransfer();
        }

        private void EndControlProcessorTransfer(object sender, EventArgs e)
        {
            // Resolves to the public parameterless overload of the same name, not to this handler,
            // so the device call is made once.
            EndControlProcessorTransfer();
        }

        /// <summary>
        /// Each button is enabled only while the text boxes it reads are non-empty, so an empty box
        /// is never parsed into address 0 by a click. Text that is present but unparseable throws
        /// when clicked.
        /// </summary>
        private void updateControlState()
        {
            // Lock and Unlock share one condition, both boxes non-empty, although the Lock click
            // reads only the address.
            unlockPESButton.Enabled = LockAddressTB.Text != "" && LockLenghtTB.Text != "";
            unlockButton.Enabled = unlockPESButton.Enabled;

            // Enabled only if the address box for the processor chosen in selectProcessorCombo has
            // text; the Main box starts filled by the designer, so these are enabled from the
            // first idle pass.
            downloadPESButton.Enabled = (selectProcessorCombo.SelectedIndex == 0 && MainApplicationAddressTB.Text != "") || (selectProcessorCombo.SelectedIndex == 1 && ControlProcessorApplicationAddressTB.Text != "");
            downloadButton.Enabled = downloadPESButton.Enabled;
            verifyButton.Enabled = downloadPESButton.Enabled;

            jumpPESButton.Enabled = jumpLocationTB.Text != "";

            uploadTargetSPI.Enabled = SPIAddressTB.Text != "";
            downloadPESSPIButton.Enabled = uploadTargetSPI.Enabled;

            downloadCoprocessorBinary.Enabled = coprocessorBinAddress.Text != "" && CPBinLocationTB.Text != "";
            verifyCPBinaryButton.Enabled = downloadCoprocessorBinary.Enabled;
            // The begin and end coprocessor transfer buttons follow the download condition,
            // although their calls take no address.
            beginCTButton.Enabled = downloadCoprocessorBinary.Enabled;
            endCTButton.Enabled = downloadCoprocessorBinary.Enabled;

        }

        protected void setCoProcAddress(uint address)
        {
            // Hex with a 0x prefix, e.g. 4096 gives 0x1000, which addressStringToUInt32 reads back
            // through its hex branch; unlike the CoprocessorAddress setter this also writes 0.
            coprocessorBinAddress.Text = string.Format("0x{0:X}", address);
        }

        protected void AddToPanel(Control control, string panelName)
        {
            // foreach casts each direct child to Panel, and the designer makes all four children
            // panels; every panel whose Name matches gets the control, so panelName must match a
            // designer Name such as spiPanel.
            foreach(Panel p in Controls)
            {
                if (p.Name == panelName)
                {
                    p.Controls.Add(control);
                }
            }
        }

        /// <summary>
        /// The box is parsed on each read, so text that does not parse throws here; setting 0
        /// clears the box, which reads back as 0 and disables Lock and Unlock.
        /// </summary>
        public uint LockLength
        {
            get
            {
                return addressStringToUInt32(LockLenghtTB.Text);
            }
            set
            {
                LockLenghtTB.Text = (value == 0) ? "" : string.Format("0x{0:X}", value);
            }
        }

        public uint LockAddress
        {
            get
            {
                return addressStringToUInt32(LockAddressTB.Text);
            }
            set
            {
                LockAddressTB.Text = (value == 0) ? "" : string.Format("0x{0:X}", value);
            }
        }

        /// <summary>
        /// Same rule as LockLength: 0 clears the box, which disables the main download buttons
        /// while Main is selected.
        /// </summary>
        public uint MainApplicationAddress
        {
            get
            {
                return addressStringToUInt32(MainApplicationAddressTB.Text);
            }
            set
            {
                MainApplicationAddressTB.Text = (value == 0) ? "" : string.Format("0x{0:X}", value);
            }
        }

        /// <summary>
        /// Convert a string into a UInt32
        /// Recognises hexadecimal, page,offset and decimal strings
        /// </summary>
        /// <param name="temp">String representation of a UInt32</param>
        /// <returns>Address</returns>
        private uint addressStringToUInt32(string temp)
        {
            try
            {
                // Lower-casing lets 0X match too. Examples: $1F and 0x1F give 31 through base 16;
                // 2,16 gives 2 * 256 + 16 = 528, and only the first two comma parts are used; 100
                // gives 100. A null argument throws here and the catch returns 0.
                temp = temp.ToLower();
                if (temp.StartsWith("$") || temp.StartsWith("0x"))
                    return Convert.ToUInt32(temp.StartsWith("$") ? temp.Substring(1) : temp, 16);
                else if (temp.Contains(","))
                {
                    uint page = uint.Parse(temp.Split(new char[] {','})[0]);
                    uint offset = uint.Parse(temp.Split(new char[] { ',' })[1]);

                    return page * 256 + offset;
                }
                return Convert.ToUInt32(temp);
            }
            catch
            {
                // Only an empty box (the setters clear it for 0) reads as 0; mistyped or
                // out-of-range text throws, so no operation starts at address 0.
                if (string.IsNullOrEmpty(temp))
                    return 0;
                // Rethrows the original FormatException or OverflowException, e.g. for 4294967296,
                // with its stack intact.
                throw;
            }
        }

        /// <summary>
        /// Unlike the three properties above, setting 0 is ignored and the box keeps its previous
        /// text; SPIAddress, CoprocessorAddress and CoprocessorLength follow the same rule.
        /// </summary>
        public uint ControlProcessorApplicationAddress
        {
            get
            {
                return addressStringToUInt32(ControlProcessorApplicationAddressTB.Text);
            }
            set
            {
                if (value != 0)
                {
                    ControlProcessorApplicationAddressTB.Text = string.Format("0x{0:X}", value);
                }
            }
        }

        /// <summary>
        /// Also set by SPITargetModified when an entry in the visible target combo is selected.
        /// </summary>
        public uint SPIAddress
        {
            get
            {
                return addressStringToUInt32(SPIAddressTB.Text);
            }
            set
            {
                if (value != 0)
                {
                    SPIAddressTB.Text = string.Format("0x{0:X}", value);
                }
            }
        }

        public uint CoprocessorAddress
        {
            get
            {
                return addressStringToUInt32(coprocessorBinAddress.Text);
            }
            set
            {
                if (value != 0)
                {
                    coprocessorBinAddress.Text = string.Format("0x{0:X}", value);
                }
            }
        }

        /// <summary>
        /// Backed by CPBinLocationTB, the value the coprocessor binary handlers pass as the length.
        /// </summary>
        public uint CoprocessorLength
        {
            get
            {
                return addressStringToUInt32(CPBinLocationTB.Text);
            }
            set
            {
                if (value != 0)
                {
                    CPBinLocationTB.Text = string.Format("0x{0:X}", value);
                }
            }
        }

        public uint CoprocessorAnalogue
        {
            get
            {
                return coprocessorAnalogueAddress;
            }
            set
            {
                coprocessorAnalogueAddress = value;
                if (updateCoProcessorAddressCombo != null)
                    updateCoProcessorAddressCombo(null, EventArgs.Empty);
            }
        }

        public uint CoprocessorAuxiliary
        {
            get
            {
                return coprocessorAuxiliaryAddress;
            }
            set
            {
                coprocessorAuxiliaryAddress = value;
                if (updateCoProcessorAddressCombo != null)
                    updateCoProcessorAddressCombo(null, EventArgs.Empty);
            }
        }

        public void AddSPIFile(string FileName, uint Location, FirmwareFileType Type)
        {
            // SPIFlash files go to the main combo; any other type goes to the control-processor
            // combo.
            ComboBox SPITarget = (Type == FirmwareFileType.SPIFlash) ? SPITargetMainCombo : SPITargetCPCombo;

            // Both combos are Sorted, so Add returns the entry's sorted position, which is the
            // index used below.
            int added = SPITarget.Items.Add(new ComboItem(FileName, Location));

            // A name starting with default (case-sensitive) and not containing bootloader becomes
            // the selection, so a later such file replaces an earlier one.
            if (FileName.StartsWith("default") && !FileName.Contains("bootloader"))
            {
                SPITarget.SelectedIndex = added;
            }

            // Otherwise the first sorted entry is picked if nothing was selected. Setting
            // SelectedIndex fires the change handler, which copies the entry's address into
            // SPIAddress only when this combo matches the chosen processor.
            if (SPITarget.SelectedIndex == -1)
            {
                SPITarget.SelectedIndex = 0;
            }

            // Shown whichever processor processorInSPITarget has selected; only that combo's
            // change handler hides the other one.
            SPITarget.Visible = true;
        }

        //functions with UInt32 inputs so they can be called from outside (device driver)
        public void LockFlash(uint address, uint length)
        {
            device.LockFlash(address, length);
        }

        public void UnlockFlash(uint address, uint length)
        {
            device.UnlockFlash(address, length);
        }

        /// <summary>
        /// Main goes to the normal download and CoProcessor to the control-processor image
        /// download; any other value does nothing. VerifyFlash, WriteSPIFlash and VerifySPIFlash
        /// below split the same way.
        /// </summary>
        public void SoftwareDownload(Processor target, uint address, System.IO.Stream stream)
        {
            switch (target)
            {
                case Processor.Main: device.SoftwareDownload(address, stream); break;
                case Processor.CoProcessor: device.DownloadControlProcessorBinaryImage(address, stream); break;
            }
        }

        public void VerifyFlash(Processor target, uint address, System.IO.Stream stream)
        {
            switch (target)
            {
                case Processor.Main: device.VerifyFlash(address, stream); break;
                case Processor.CoProcessor: device.VerifyControlProcessorBinaryImage(address, stream); break;
            }
        }

        public void QuitBootLoaderToApplication()
        {
            device.QuitBootLoaderToApplication();
        }

        public void ResetMicro()
        {
            device.ResetMicro();
        }

        public void WriteSPIFlash(Processor target, uint address, System.IO.Stream stream)
        {
            switch (target)
            {
                case Processor.Main: device.WriteSPIFlash(address, stream); break;
                case Processor.CoProcessor: device.WriteControlProcessorSPIFlash(address, stream); break;
            }
        }

        public void VerifySPIFlash(Processor target, uint address, System.IO.Stream stream)
        {
            switch (target)
            {
                case Processor.Main: device.VerifySPIFlash(address, stream); break;
                case Processor.CoProcessor: device.VerifyControlProcessorSPIFlash(address, stream); break;
            }
        }

        /// <summary>
        /// Virtual so a derived control can pass a specific CoProcessorType; this one sends
        /// Unknown.
        /// </summary>
        public virtual void BeginCoprocessorTransfer()
        {
            device.BeginCoprocessorTransfer(CoProcessorType.Unknown);
        }

        public void DownloadCoprocessorBinaryImage(uint address, System.IO.Stream stream, uint length)
        {
            device.DownloadCoprocessorBinaryImage(address, stream, length);
        }

        public void EndCoprocessorTransfer()
        {
            device.EndCoprocessorTransfer();
        }

        public void VerifyCoprocessorBinaryImage(uint address, System.IO.Stream stream, uint length)
        {
            device.VerifyCoprocessorBinaryImage(address, stream, length);
        }

        public void JumpToLocation(uint address)
        {
            device.JumpToLocation(address);
        }

        public void BeginControlProcessorTransfer()
        {
            device.BeginControlProcessorTransfer();
        }

        public void EndControlProcessorTransfer()
        {
            device.EndControlProcessorTransfer();
        }

        public void EraseFlash()
        {
            // Set before the device call so that a StepCompleted arriving for it finds 1 and moves
            // on to polling.
            command = 1;
            device.EraseFlash();
            // ShowDialog is modal, so EraseFlash returns only after closeDialog runs; timer ticks
            // keep firing inside that dialog's message loop in the meantime.
            progressUpdate("Erasing Flash memory...\nPlease wait, this may take several seconds.");
        }

        public void WriteBufferedData()
        {
            // Same flow as EraseFlash, starting at 3 and moving to 4 while WriteBufferedFile is
            // polled.
            command = 3;
            device.WriteBufferedFile();
            progressUpdate("Downloading software...\nPlease wait, this may take several seconds.");
        }

        private void selectProcessorCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            MainApplicationAddressTB.Visible = selectProcessorCombo.SelectedIndex == 0;
            ControlProcessorApplicationAddressTB.Visible = selectProcessorCombo.SelectedIndex == 1;
        }

        private void processorInSPITarget_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A target combo is shown only for the chosen processor and only once AddSPIFile has
            // put entries in it.
            SPITargetMainCombo.Visible = processorInSPITarget.SelectedIndex == 0 && SPITargetMainCombo.Items.Count > 0;
            SPITargetCPCombo.Visible = processorInSPITarget.SelectedIndex == 1 && SPITargetCPCombo.Items.Count > 0;
            ComboBox SPITarget = (processorInSPITarget.SelectedIndex == 0) ? SPITargetMainCombo : SPITargetCPCombo;

            // Re-applies the now-relevant combo's selection, so switching processor also switches
            // SPIAddress to that combo's entry.
            SPITargetModified(SPITarget);
        }

        private void SPITargetMainCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores selection changes in the hidden combo, such as those made by AddSPIFile, so
            // SPIAddress follows only the chosen processor's list.
            if (processorInSPITarget.SelectedIndex == 0)
            {
                SPITargetModified(sender as ComboBox);
            }
        }
        private void SPITargetCPCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (processorInSPITarget.SelectedIndex == 1)
            {
                SPITargetModified(sender as ComboBox);
            }
        }

        private void SPITargetModified(ComboBox Target)
        {
            ComboItem item = Target.SelectedItem as ComboItem;
            // No selection, or an item that is not a ComboItem, leaves SPIAddress unchanged; a
            // Value of 0 does too, because the setter ignores 0.
            if (item != null)
            {
                SPIAddress = item.Value;
            }
        }

        private void eraseControlProcessorFlash_Click(object sender, EventArgs e)
        {
            // Only a Yes answer starts the erase sequence.
            if (MessageBox.Show("Erasing Flash\r\nWARNING - This action will erase the main flash and brick your microprocessor. Would you like to proceed?", "Erasing flash", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                EraseFlash();
            }
        }

        StatusDialogue progressDialog;
        string eraseFlashStart;
        string softwareDownloading;
        int progressCounter;
        int progressIndex;
        int progressStep;
        string statusResetString;

        private void progressUpdate(string status)
        {
            progressDialog.SetText(status);
            // The text is updated every time, but ShowDialog is called only while the dialog is
            // hidden, because StepCompleted calls this again while it is already shown and modal.
            if (!progressDialog.Visible)
            {
                progressDialog.ShowDialog();
            }
        }

        private void closeDialog()
        {
            progressDialog.Close();
        }

        /// <summary>
        /// The command the progress dialog waits on: 1 erase flash and 3 write buffered file while
        /// the device takes them, 2 and 4 while the timer polls their status, 0 for none.
        /// </summary>
        int command;

        public void StepCompleted()
        {
            // An accepted erase or write goes on to have its status polled; anything else, the
            // status poll included, ends the wait.
            switch (command)
            {
                case 1:
                case 3:
                    command++;
                    // After the increment, 2 means erase polling and 4 means write polling, e.g. 3
                    // becomes 4 and shows softwareDownloading.
                    progressUpdate((command == 2) ? eraseFlashStart : softwareDownloading);
                    timer.Enabled = true;
                    break;
                default:
                    command = 0;
                    timer.Enabled = false;
                    closeDialog();
                    break;
            }
        }

        public void StepFailed()
        {
            // Any failure resets to 0, stops polling and closes the dialog, whichever step was
            // running.
            command = 0;
            timer.Enabled = false;
            closeDialog();
        }

        public void StepProgress(StepProgressArgs e)
        {
            progressDialog.SetText(string.Format("{0} {1} / {2}", statusResetString, e.Current, e.Max));
            // A progress reply answers one status poll, so the next is timed from here.
            if (command == 2 || command == 4)
            {
                timer.Enabled = true;
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // One poll per tick; the reply re-arms the timer or ends the wait.
            timer.Enabled = false;
            if (command == 2)
            {
                device.PollEraseFlash();
            }
            else if (command == 4)
            {
                device.PollWriteBufferedFile();
            }
        }

        private void writeBufferData(object sender, EventArgs e)
        {
            WriteBufferedData();
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the timer created in InitializeComponent, so disposing it releases
            // the timer too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


    }
}
