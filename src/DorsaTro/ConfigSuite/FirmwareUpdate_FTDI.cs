/*
 * Runs a three-page firmware update wizard (port, update file, connect) for devices reached
 * through a serial dongle. The port list comes from CommsManager, filtered by ComPortIsValid, and
 * is refilled whenever the device list changes. The chosen port's short name is kept in portDevice
 * unless the constructor fixed it. The connect page enables Next through LinkDetected.
 * TransferPageSelected then opens the device through CreateFirmwareDevice if needed, prepares and
 * validates the file, and hands the device to WizardManager.StartUpdating. The open device in
 * m0Device is shared state; it is closed on returning to the file page or on EndUpdating, and
 * virtual hooks let subclasses change the port filter, device factory and opening behaviour.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using DorsaTro.Comms;
using DorsaTro.Comms.Channels;
using DorsaTro.Comms.Serial;
using DorsaTro.PELRETOInfragisticsControls;
using DorsaTro.CommonGui.Dialogs;
using DorsaTro.Internationalization.Resources;
using Firmware_Update.Properties;
using DorsaTro.Common;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.ConfigSuite
{
    /// <summary>
    /// Firmware update wizard form for FTDI-based devices that expose
    /// the M0 serial port interface.
    /// </summary>
    public class FirmwareUpdate_FTDI : FirmwareUpdateWizardFormBase
    {
        #region Members

        /// <summary>
        /// Short name of the port to update over, used to build the CommsM0 in OpenDevice; it stays
        /// null until a port is chosen unless the constructor supplies one.
        /// </summary>
        private string portDevice;
        /// <summary>
        /// When true, the port passed to the constructor is kept and combo selections no longer
        /// overwrite portDevice.
        /// </summary>
        private bool lockPortDevice;
        /// <summary>
        /// Device opened for the update, or null; each path in this class that clears it calls
        /// Close with a new OpenToken first.
        /// </summary>
        private IFirmwareUpdateDevice m0Device;

        private System.ComponentModel.IContainer components;
        private FirmwareUpdateWizardPanel pnlSelectPort;
        private FirmwareUpdateWizardPanel pnlUpdateFile;
        private PELRETOUltraLabel lblSelectPort;
        private PELRETOUltraComboEditor cbPortSelect;
        private PELRETOUltraLabel lblUpdateFile;
        private PELRETOUltraLabel lblUpdateFileNote;
        private PELRETOUltraButton btnFindFile;
        protected System.Windows.Forms.TextBox fileName;
        protected FirmwareUpdateWizardPanel pnlConnectDevice;
        private PELRETOUltraLabel lblConnectDevice;
        protected PELRETOUltraLabel lblDetected;
        private PELRETOUltraLabel lblPortInfo2;
        private PELRETOUltraLabel lblPortInfo1;
        #endregion

        #region Construction/Deconstruction

        // Default constructor needeed for designer
        public FirmwareUpdate_FTDI() : base(null)
        {
        }

        /// <summary>
        /// InitializeComponent must run first so cbPortSelect exists before InitializeLists fills
        /// it; a null or empty portDevice leaves the port choice to the user.
        /// </summary>
        public FirmwareUpdate_FTDI(IFirmwareUpdateWizardManager manager, string portDevice)
            : base(manager)
        {
            InitializeComponent();


            this.portDevice = portDevice;
            lockPortDevice = !string.IsNullOrEmpty(portDevice);
            InitializeLists();
            // Keeps the combo in step with devices appearing or going; the handler is removed
            // again in Dispose.
            CommsManager.Instance.DeviceListChange += new EventHandler<EventArgs>(Instance_DeviceListChange);

            lblDetected.Text = CS_Resources.ClickNextToStartUpdate;

        }

        void Instance_DeviceListChange(object sender, EventArgs e)
        {
            InitializeLists();
        }

        #endregion


        #region Public Interface

        /// <summary>
        /// The order of the tuples is the page order the wizard shows: port, then file, then
        /// connect.
        /// </summary>
        public override List<Tuple<string, FirmwareUpdateWizardPanel>> GetPanels()
        {
            return new List<Tuple<string, FirmwareUpdateWizardPanel>>()
                    {
                        new Tuple<string, FirmwareUpdateWizardPanel>(CS_Resources.SelectPort, pnlSelectPort),
                        new Tuple<string, FirmwareUpdateWizardPanel>(CS_Resources.SelectUpdateFile, pnlUpdateFile),
                        new Tuple<string, FirmwareUpdateWizardPanel>(CS_Resources.ConnectDevice, pnlConnectDevice)
                    };
        }



        public override string DeviceTypeName
        {
            get
            {
                return CS_Resources.USBDSE813; }
        }

        #endregion
        #region Private & Protected Methods
            #region Methods
        /// <summary>
        /// Adds each device whose channel passes ComPortIsValid, stored as the device object with
        /// its friendly name shown, then selects the first entry. That selection can raise
        /// ValueChanged, which stores the port and enables Next; with no matching device nothing is
        /// selected and Next stays as it was.
        /// </summary>
        private void InitializeLists()
        {
            foreach (IGencomDevice gd in CommsManager.Instance.GencomDevices)
            {
                if (ComPortIsValid(gd))
                {
                    cbPortSelect.Items.Add(gd, gd.FriendlyName);
                }
            }
            if (cbPortSelect.Items.Count > 0)
            {
                cbPortSelect.SelectedItem = cbPortSelect.Items[0];
            }
        }

        /// <summary>
        /// Virtual so subclasses can accept a different dongle type; a device qualifies only if it
        /// has a serial channel and the matching comms type.
        /// </summary>
        protected virtual bool ComPortIsValid(IGencomDevice gd)
        {
            // We can talk to any FTDI serial device
            return (gd.Channel is ISerialChannel && gd.Channel.CommsType == CommsSettings.CommsType.Usb_810_813_Dongle);
        }


        /// <summary>
        /// Next follows file existence only while the file page is active, so text changes made
        /// elsewhere leave the buttons alone; the manager is told of the path on every change
        /// regardless.
        /// </summary>
        private void tbxFilename_TextChanged(object sender, EventArgs e)
        {
            if (WizardManager.ActivePanel == pnlUpdateFile)
            {
                OnEnablingChanged(File.Exists(fileName.Text), true);
            }

            WizardManager.SelectUpdateFile(fileName.Text);
        }

        private void btnFindFile_Click(object sender, EventArgs e)
        {
            // Store the starting folder that we will open the FG in
            string startPath = DorsaTro.Common.Utils.ProjectRoot.FindUnderRoot(new string[] {
                @"TestSoftware\DorsaTro_WorkingCopy\Converted Files\Proteus_Converted\Firmware and Drivers",
                @"Valvonia\Code\Github\Converted Files\Proteus_Converted\Firmware and Drivers" });
            OpenFile.InitialDirectory = startPath;


            if (OpenFile.ShowDialog() == DialogResult.OK)
            {
                // Setting Text raises TextChanged, which re-checks Next and forwards the chosen
                // path to the manager.
                fileName.Text = OpenFile.FileName;
            }
        }

        /// <summary>
        /// With a locked port the stored name is kept; Next is enabled whenever some port name is
        /// known, whether it was locked or picked.
        /// </summary>
        private void cbPortSelect_ValueChanged(object sender, EventArgs e)
        {
            if (!lockPortDevice)
            {
                IGencomDevice selectedDevice = cbPortSelect.Value as IGencomDevice;
                if (selectedDevice != null)
                {
                    portDevice = selectedDevice.ShortName;
                }
            }

            if (portDevice != null)
            {
                OnEnablingChanged(true, true);
            }
        }

        /// <summary>
        /// Returns false without asking if ValidateModule reports any text. Otherwise a version
        /// warning becomes a Yes/No question and only Yes passes; with no warning at all the result
        /// is true.
        /// </summary>
        private bool ValidateModuleAndFile(IFirmwareUpdateDevice updateDevice)
        {
            bool retVal = false;

            string str = updateDevice.ValidateModule(null);
            if (!string.IsNullOrEmpty(str))
            {
                ConfirmDialogue.Show(str, CS_Resources.VersionCheck, MessageBoxButtons.OK, MessageBoxIcon.Error);
                retVal = false;
            }
            else
            {
                string versionErrorString = updateDevice.ValidateVersion();
                DialogResult res = DialogResult.Yes; // Initial value
                if (!string.IsNullOrEmpty(versionErrorString))
                {
                    res = ConfirmDialogue.Show(versionErrorString, CS_Resources.VersionCheck, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                }

                if (res == DialogResult.Yes)
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Factory hook; subclasses return a device for another protocol over the same port
        /// description.
        /// </summary>
        protected virtual IFirmwareUpdateDevice CreateFirmwareDevice(CommsM0 portDesc)
        {
            return CommsManager.Instance.GetM0FirmwareUpdateDevice(portDesc);
        }

        /// <summary>
        /// Works in two stages. Preparing the file fails on returned error text or on an exception,
        /// which is turned into InvalidFile. A failure shows the error, cancels the wizard, then
        /// closes and clears the device, so the second stage is skipped.
        /// </summary>
        private void UpdateFirmware()
        {
            if (m0Device != null)
            {
                string validationError = string.Empty;
                try
                {
                    validationError = m0Device.PrepareUpdateFile(fileName.Text);
                }
                catch (Exception)
                {
                    // Catch the exception so we do not leave the try section:
                    // Ignore it because we handle failure here anyway
                    validationError = CS_Resources.InvalidFile;
                }

                if (!string.IsNullOrEmpty(validationError))
                {
                    ConfirmDialogue.Show(validationError, CS_Resources.InvalidModule, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    WizardManager.Cancel();

                    m0Device.Close(new OpenToken());
                    m0Device = null;
                }
            }

            if (m0Device != null)
            {
                // On failed validation the device is closed here; on success it is passed to
                // StartUpdating and left open. Cancel runs after both branches.
                if (ValidateModuleAndFile(m0Device))
                {
                    WizardManager.StartUpdating(m0Device, null);
                }
                else
                {
                    m0Device.Close(new OpenToken());
                }
                WizardManager.Cancel();
            }
        }
            #endregion
            #region Events
        /// <summary>
        /// Wizard calls this to signal that the page is not going to be displayed any more
        /// </summary>
        public override void EndUpdating()
        {
            CloseCurrentDevice();
        }

        /// <summary>
        /// This page is about to be shown
        /// </summary>
        /// <param name="panel">The panel being shown</param>
        public override void NewPageSelected(FirmwareUpdateWizardPanel panel)
        {
            // Each page sets Next's enabled state from its own input.
            if (panel == pnlSelectPort)
            {
                OnEnablingChanged(portDevice != null, true);
            }
            else if (panel == pnlUpdateFile)
            {
                OnEnablingChanged(File.Exists(fileName.Text), true);

                // Going back to the file page drops any open device, so the connect page later
                // opens it again.
                CloseCurrentDevice();
            }
            else if (panel == pnlConnectDevice)
            {
                // Next stays disabled until LinkDetected enables it.
                lblDetected.Visible = false;
                OnEnablingChanged(false, true);
                StartOpeningDevice();
            }
        }

        /// <summary>
        /// A page is ready for data transfer.
        /// Only called when every page if valid. 
        /// </summary>
        public override void TransferPageSelected()
        {
            // Do not allow Cancel/Next
            OnEnablingChanged(false, false);

            // Opens the device here when the connect page left none open; this class's
            // StartOpeningDevice does not open one itself.
            if (m0Device == null)
            {
                // If opening fails, m0Device stays null and UpdateFirmware does nothing.
                OpenDevice();
            }

            UpdateFirmware();
        }
        #endregion
            #region Properties

        protected IFirmwareUpdateDevice MyDevice
        {
            get
            {
                return m0Device; }
        }
            #endregion
        #endregion

        #region Device control helper methods

        /// <summary>
        /// This opens the current device which is stored in the member "m0Device".
        /// </summary>
        protected void OpenDevice()
        {
            // The guard keeps an already open device, so repeated calls do not open a second one.
            if (m0Device == null)
            {
                // M0 is only communication allowed in this wizard page
                CommsM0 dev = new CommsM0(portDevice);
                try
                {
                    m0Device = CreateFirmwareDevice(dev);
                }
                catch (Exception)
                {
                    // Format gets Environment.NewLine as its only argument, used as the line break
                    // inside the resource text.
                    ConfirmDialogue.Show(string.Format(CS_Resources.AnErrorOccurredWhileConnectingToTheDevice, Environment.NewLine),
                        CS_Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    WizardManager.Cancel();

                    if (m0Device != null)
                    {
                        m0Device.Close(new OpenToken());
                        m0Device = null;
                    }
                }
            }
        }

        /// <summary>
        /// This version opens nothing and reports the link at once; subclasses can open the device
        /// and wait for its link.
        /// </summary>
        protected virtual void StartOpeningDevice()
        {
            LinkDetected();
        }

        /// <summary>
        /// Ignored unless the connect page is active, so a link report after the user has moved on
        /// does not touch the buttons.
        /// </summary>
        protected void LinkDetected()
        {
            if (WizardManager.ActivePanel == pnlConnectDevice)
            {
                // Enable the Next button to start the updating
                OnEnablingChanged(true, true);

                lblDetected.Visible = true;
            }
        }

        /// <summary>
        /// Virtual so subclasses can detach their handlers from the device before the base closes
        /// it.
        /// </summary>
        protected virtual void CloseCurrentDevice()
        {
            if (m0Device != null)
            {
                m0Device.Close(new OpenToken());
                m0Device = null;
            }
        }
        #endregion


        private void lblDetected_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribing from the singleton stops it from keeping this form alive and from
            // calling InitializeLists on disposed controls.
            if (disposing)
            {
                CommsManager.Instance.DeviceListChange -= new EventHandler<EventArgs>(Instance_DeviceListChange);
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);

        }

        #region Designer Auto-generated Code

        /// <summary>
        /// Builds the three panels and their controls, applies the localised resources and wires
        /// the file box, browse button and port combo handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = PELRETOResources.Resources(typeof(FirmwareUpdate_FTDI), StringDecoder.Decode("ᒬᒼᓈᒯᓒᓛᓖᓠᓊᓛᓎᒾᓙᓍᓊᓝᓎᓛᓈᒯᒽᒭᒲ")).Manager;
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            this.pnlUpdateFile = new FirmwareUpdateWizardPanel();
            this.lblUpdateFile = new PELRETOUltraLabel();
            this.lblUpdateFileNote = new PELRETOUltraLabel();
            this.btnFindFile = new PELRETOUltraButton();
            this.fileName = new System.Windows.Forms.TextBox();
            this.pnlSelectPort = new FirmwareUpdateWizardPanel();
            this.lblSelectPort = new PELRETOUltraLabel();
            this.cbPortSelect = new PELRETOUltraComboEditor();
            this.pnlConnectDevice = new FirmwareUpdateWizardPanel();
            this.lblDetected = new PELRETOUltraLabel();
            this.lblConnectDevice = new PELRETOUltraLabel();
            this.lblPortInfo1 = new PELRETOUltraLabel();
            this.lblPortInfo2 = new PELRETOUltraLabel();
            this.pnlUpdateFile.SuspendLayout();
            this.pnlSelectPort.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbPortSelect)).BeginInit();
            this.pnlConnectDevice.SuspendLayout();
            this.SuspendLayout();

            this.pnlUpdateFile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlUpdateFile.Controls.Add(this.lblUpdateFile);
            this.pnlUpdateFile.Controls.Add(this.lblUpdateFileNote);
            this.pnlUpdateFile.Controls.Add(this.btnFindFile);
            this.pnlUpdateFile.Controls.Add(this.fileName);
            resources.ApplyResources(this.pnlUpdateFile, StringDecoder.Decode("ᓙᓗᓕᒼᓎᓕᓎᓌᓝᒯᓒᓕᓎ"));
            this.pnlUpdateFile.Name = StringDecoder.Decode("ᓙᓗᓕᒼᓎᓕᓎᓌᓝᒯᓒᓕᓎ");
            this.pnlUpdateFile.ResourceSetName = StringDecoder.Decode("ᒾᓗᓌᓕᓊᓜᓜᓒᓏᓒᓎᓍᒻᓎᓜᓘᓞᓛᓌᓎᒼᓎᓝᒷᓊᓖᓎ");

            resources.ApplyResources(this.lblUpdateFile, StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚᒛ"));
            this.lblUpdateFile.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚᒛ");

            resources.ApplyResources(appearance1, StringDecoder.Decode("ᓊᓙᓙᓎᓊᓛᓊᓗᓌᓎᒚ"));
            this.lblUpdateFileNote.Appearance = appearance1;
            resources.ApplyResources(this.lblUpdateFileNote, StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚᒠ"));
            this.lblUpdateFileNote.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚᒠ");

            resources.ApplyResources(this.btnFindFile, StringDecoder.Decode("ᓋᓝᓗᒼᓎᓕᓎᓌᓝᒾᓙᓍᓊᓝᓎᒯᓒᓕᓎ"));
            this.btnFindFile.Name = StringDecoder.Decode("ᓋᓝᓗᒼᓎᓕᓎᓌᓝᒾᓙᓍᓊᓝᓎᒯᓒᓕᓎ");
            this.btnFindFile.Click += new System.EventHandler(this.btnFindFile_Click);

            resources.ApplyResources(this.fileName, StringDecoder.Decode("ᓏᓒᓕᓎᒷᓊᓖᓎ"));
            this.fileName.Name = StringDecoder.Decode("ᓏᓒᓕᓎᒷᓊᓖᓎ");
            this.fileName.TextChanged += new System.EventHandler(this.tbxFilename_TextChanged);

            this.pnlSelectPort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSelectPort.Controls.Add(this.lblPortInfo2);
            this.pnlSelectPort.Controls.Add(this.lblPortInfo1);
            this.pnlSelectPort.Controls.Add(this.lblSelectPort);
            this.pnlSelectPort.Controls.Add(this.cbPortSelect);
            resources.ApplyResources(this.pnlSelectPort, StringDecoder.Decode("ᓙᓗᓕᒼᓎᓕᓎᓌᓝᒹᓘᓛᓝ"));
            this.pnlSelectPort.Name = StringDecoder.Decode("ᓙᓗᓕᒼᓎᓕᓎᓌᓝᒹᓘᓛᓝ");
            this.pnlSelectPort.ResourceSetName = StringDecoder.Decode("ᒾᓗᓌᓕᓊᓜᓜᓒᓏᓒᓎᓍᒻᓎᓜᓘᓞᓛᓌᓎᒼᓎᓝᒷᓊᓖᓎ");

            resources.ApplyResources(this.lblSelectPort, StringDecoder.Decode("ᓕᓋᓕᒼᓎᓕᓎᓌᓝᒹᓘᓛᓝ"));
            this.lblSelectPort.Name = StringDecoder.Decode("ᓕᓋᓕᒼᓎᓕᓎᓌᓝᒹᓘᓛᓝ");

            this.cbPortSelect.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            resources.ApplyResources(this.cbPortSelect, StringDecoder.Decode("ᓊᓟᓊᓒᓕᓊᓋᓕᓎᒹᓘᓛᓝᓜ"));
            this.cbPortSelect.Name = StringDecoder.Decode("ᓊᓟᓊᓒᓕᓊᓋᓕᓎᒹᓘᓛᓝᓜ");
            this.cbPortSelect.ValueChanged += new System.EventHandler(this.cbPortSelect_ValueChanged);

            this.pnlConnectDevice.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlConnectDevice.Controls.Add(this.lblDetected);
            this.pnlConnectDevice.Controls.Add(this.lblConnectDevice);
            resources.ApplyResources(this.pnlConnectDevice, StringDecoder.Decode("ᓙᓗᓕᒬᓘᓗᓗᓎᓌᓝᒭᓎᓟᓒᓌᓎ"));
            this.pnlConnectDevice.Name = StringDecoder.Decode("ᓙᓗᓕᒬᓘᓗᓗᓎᓌᓝᒭᓎᓟᓒᓌᓎ");
            this.pnlConnectDevice.ResourceSetName = StringDecoder.Decode("ᒾᓗᓌᓕᓊᓜᓜᓒᓏᓒᓎᓍᒻᓎᓜᓘᓞᓛᓌᓎᒼᓎᓝᒷᓊᓖᓎ");

            resources.ApplyResources(appearance2, StringDecoder.Decode("ᓊᓙᓙᓎᓊᓛᓊᓗᓌᓎᒝ"));
            this.lblDetected.Appearance = appearance2;
            resources.ApplyResources(this.lblDetected, StringDecoder.Decode("ᓕᓋᓕᒭᓎᓝᓎᓌᓝᓎᓍ"));
            this.lblDetected.Name = StringDecoder.Decode("ᓕᓋᓕᒭᓎᓝᓎᓌᓝᓎᓍ");
            this.lblDetected.Click += new System.EventHandler(this.lblDetected_Click);

            resources.ApplyResources(appearance3, StringDecoder.Decode("ᓊᓙᓙᓎᓊᓛᓊᓗᓌᓎᒞ"));
            this.lblConnectDevice.Appearance = appearance3;
            resources.ApplyResources(this.lblConnectDevice, StringDecoder.Decode("ᓍᓜᓎᒾᓕᓝᓛᓊᒵᓊᓋᓎᓕᒚ"));
            this.lblConnectDevice.Name = StringDecoder.Decode("ᓍᓜᓎᒾᓕᓝᓛᓊᒵᓊᓋᓎᓕᒚ");

            resources.ApplyResources(appearance4, StringDecoder.Decode("ᓊᓙᓙᓎᓊᓛᓊᓗᓌᓎᒜ"));
            this.lblPortInfo1.Appearance = appearance4;
            resources.ApplyResources(this.lblPortInfo1, StringDecoder.Decode("ᓍᓜᓎᒾᓕᓝᓛᓊᒵᓊᓋᓎᓕᒛ"));
            this.lblPortInfo1.Name = StringDecoder.Decode("ᓍᓜᓎᒾᓕᓝᓛᓊᒵᓊᓋᓎᓕᒛ");

            resources.ApplyResources(appearance5, StringDecoder.Decode("ᓊᓙᓙᓎᓊᓛᓊᓗᓌᓎᒛ"));
            this.lblPortInfo2.Appearance = appearance5;
            resources.ApplyResources(this.lblPortInfo2, StringDecoder.Decode("ᓍᓜᓎᒾᓕᓝᓛᓊᒵᓊᓋᓎᓕᒜ"));
            this.lblPortInfo2.Name = StringDecoder.Decode("ᓍᓜᓎᒾᓕᓝᓛᓊᒵᓊᓋᓎᓕᒜ");

            resources.ApplyResources(this, StringDecoder.Decode("ᒍᓝᓑᓒᓜ"));
            this.Controls.Add(this.pnlConnectDevice);
            this.Controls.Add(this.pnlUpdateFile);
            this.Controls.Add(this.pnlSelectPort);
            this.Name = StringDecoder.Decode("ᒯᓒᓛᓖᓠᓊᓛᓎᒾᓙᓍᓊᓝᓎᓈᒯᒽᒭᒲ");
            this.ResourceSetName = StringDecoder.Decode("ᒬᒼᓈᒯᓒᓛᓖᓠᓊᓛᓎᒾᓙᓍᓊᓝᓎᓛᓈᒯᒽᒭᒲ");
            this.pnlUpdateFile.ResumeLayout(false);
            this.pnlUpdateFile.PerformLayout();
            this.pnlSelectPort.ResumeLayout(false);
            this.pnlSelectPort.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbPortSelect)).EndInit();
            this.pnlConnectDevice.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
