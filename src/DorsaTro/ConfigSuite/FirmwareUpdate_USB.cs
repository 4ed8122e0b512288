/*
 * Runs the USB firmware-update steps of a wizard. GetPanels picks the pages. Without a preselected
 * file there are three pages: unplug the unit, pick a file, then plug it in. With a preselected
 * file only the plug-in page is shown. When the plug-in page becomes active, NewPageSelected
 * records the update devices already known and subscribes to device-list changes. The change
 * handler treats a device missing from that record as the unit just attached, checks the file
 * against it and asks the wizard manager to start updating, and it cancels a running update if
 * that device drops out. EndUpdating stops device checking and unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DorsaTro.Comms;
using DorsaTro.CommonGui.Dialogs;
using System.Diagnostics;
using DorsaTro.Common.FileHandling;

using System.IO;
using DorsaTro.Attributes;
using DorsaTro.Common.Utils;
using DorsaTro.PELRETOInfragisticsControls;
using DorsaTro.PELRETOThreading;



namespace DorsaTro.ConfigSuite
{
    /// <summary>
    /// The wizard manager passed to the constructor drives page order and update state, and this
    /// class reacts to its page changes and to the comms device list.
    /// </summary>
    public class FirmwareUpdate_USB: FirmwareUpdateWizardFormBase
    {
        #region FIELDS

        
        private FirmwareUpdateWizardPanel selectUpdateFile;
        /// <summary>
        /// Holds the devices seen at the previous device-list change. It is first created when the
        /// plug-in page is selected, before the change handler is subscribed.
        /// </summary>
        private List<IFirmwareUpdateDevice> originalDeviceList;
        private PELRETOUltraLabel pelretoUltraLabel1;
        private System.Windows.Forms.TextBox textBoxUpdateFileName;
        private PELRETOUltraButton pelretoUltraButton1;
        private PELRETOUltraLabel pelretoUltraLabel2;
        /// <summary>
        /// The firmware file to program. A non-empty value before GetPanels drops the unplug and
        /// file-selection pages, and each edit of the file text box overwrites it.
        /// </summary>
        private string selectedFilename;
        /// <summary>
        /// Set from the constructor's reset argument. True shows labels 3, 4 and 5 on the plug-in
        /// page; false shows label 8 instead.
        /// </summary>
        private bool canChangeFile = true;
        private FirmwareUpdateWizardPanel UnplugUsb;
        private PELRETOUltraLabel pelretoUltraLabel3;
        private PELRETOUltraLabel pelretoUltraLabel4;
        private PELRETOUltraLabel pelretoUltraLabel5;
        private FirmwareUpdateWizardPanel PlugInUsb;
        private PELRETOUltraLabel pelretoUltraLabel6;
        private PELRETOUltraLabel pelretoUltraLabel7;
        private PELRETOUltraLabel pelretoUltraLabel8;
        private System.ComponentModel.IContainer components;
        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareUpdate_USB"/> class.
        /// </summary>
        public FirmwareUpdate_USB(IFirmwareUpdateWizardManager manager) : base(manager)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareUpdate_USB"/> class.
        /// </summary>
        public FirmwareUpdate_USB(IFirmwareUpdateWizardManager manager, string selectedfile, bool reset) : this(manager)
        {
            selectedFilename = selectedfile;
            canChangeFile = reset;
            // The manager gets the file here because the selection page, which would otherwise
            // report it, is left out when a file is given.
            manager.SelectUpdateFile(selectedfile);
             
        }

        #endregion





        public override List<System.Tuple<string, FirmwareUpdateWizardPanel>> GetPanels()
        {
            List<System.Tuple<string, FirmwareUpdateWizardPanel>> descriptions = new List<System.Tuple<string, FirmwareUpdateWizardPanel>>();
            // For example, constructing with "a.dfu" yields only the power-up page, while a null
            // or empty name yields power-down, select-file and power-up, in that order.
            if (string.IsNullOrEmpty(selectedFilename))
            {
                descriptions.Add(new Tuple<string, FirmwareUpdateWizardPanel>(Firmware_Update.Properties.CS_Resources.PowerDown, UnplugUsb));
                descriptions.Add(new Tuple<string, FirmwareUpdateWizardPanel>(Firmware_Update.Properties.CS_Resources.SelectUpdateFile, selectUpdateFile));
            }
            descriptions.Add(new Tuple<string, FirmwareUpdateWizardPanel>(Firmware_Update.Properties.CS_Resources.PowerUp, PlugInUsb));
            // The plug-in page content is toggled here rather than in the constructor, so it
            // reflects canChangeFile at the moment the pages are requested.
            pelretoUltraLabel3.Visible = canChangeFile;
            pelretoUltraLabel5.Visible = canChangeFile;
            pelretoUltraLabel4.Visible = canChangeFile;

            pelretoUltraLabel8.Visible = !canChangeFile;
            
            return descriptions;
        }

        public override string DeviceTypeName
        {
            get { return Firmware_Update.Properties.CS_Resources.USBUnit; }
        }

        

        private void textBoxUpdateFileName_TextChanged(object sender, EventArgs e)
        {
            // Enabling is updated only while the selection page is showing, and it depends on
            // whether the typed path names an existing file.
            if (WizardManager.ActivePanel == selectUpdateFile)
            {
                bool fileexists = File.Exists(textBoxUpdateFileName.Text);
                    OnEnablingChanged(fileexists, true);
            }
            // The manager and the field take every edit, including paths that do not exist yet.
            WizardManager.SelectUpdateFile(textBoxUpdateFileName.Text);
            selectedFilename = textBoxUpdateFileName.Text;
           
        }

        private void pelretoUltraButton1_Click(object sender, EventArgs e)
        {

            // Both slash styles are passed so the directory is found whichever separator the
            // search matches.
            string projectRoot = DorsaTro.Common.Utils.ProjectRoot.FindUnderRoot(new string[] { "PELRETO 865E Lite/bin/Debug", @"PELRETO 865E Lite\bin\Debug"});
            OpenFile.InitialDirectory = projectRoot;

            if (OpenFile.ShowDialog() == DialogResult.OK)
            {
                // Setting the text raises TextChanged, which is what passes the chosen file to the
                // manager.
                textBoxUpdateFileName.Text = OpenFile.FileName;
                textBoxUpdateFileName.Text = OpenFile.FileName;
            }
        }

        /// <summary>
        /// Starts the searching for devices that need updating.
        /// </summary>
        private void StartSearchingForDevices()
        {
            CommsManager.Instance.CheckForFirmwareUpdateDevices = true;
            // Removing before adding keeps a repeated call from subscribing twice, as long as For
            // gives back an equal handler for the same method.
            CommsManager.Instance.DeviceListChange -= EventSurrogate<EventArgs>.For(CommsManager_DeviceListChange);
            CommsManager.Instance.DeviceListChange += EventSurrogate<EventArgs>.For(CommsManager_DeviceListChange);
            // Armed is the state the change handler requires before it treats a newly listed
            // device as the unit to update.
            WizardManager.UpdateState = FirmwareUpdateState.Armed;
        }

        /// <summary>
        /// Handles the DeviceListChange event of the CommsManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void CommsManager_DeviceListChange(object sender, EventArgs e)
        {
            
            // Once an update device is set, the handler only watches for that device being lost.
            // Until then it looks for a newly attached one.
            if (WizardManager.UpdateDevice != null)
            {
                
                // A lost device cancels the wizard only while the update is Running. Losing it in
                // any other state is ignored.
                if (!CommsManager.Instance.FirmwareUpdateDevices.Contains(WizardManager.UpdateDevice) && WizardManager.UpdateState == FirmwareUpdateState.Running)
                {
                    WizardManager.UpdateState = FirmwareUpdateState.Idle;
                    ConfirmDialogue.Show(string.Format(Firmware_Update.Properties.CS_Resources.CommunicationsLinkToUnitLost, Environment.NewLine), Firmware_Update.Properties.CS_Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    WizardManager.Cancel();
                   
                }
                
            }
            else if (WizardManager.UpdateState == FirmwareUpdateState.Armed)
            {
               
                // A device is new if it is absent from the previous snapshot. For example, a
                // snapshot {A} and a current list {A, B} picks B. Every outcome below breaks out
                // of the loop, so only the first new device is tried.
                foreach (IFirmwareUpdateDevice device in CommsManager.Instance.FirmwareUpdateDevices)
                {
                    if (!originalDeviceList.Contains(device))
                    {
                        // A non-empty return from PrepareUpdateFile is an error text for the user.
                        string errorMessage = device.PrepareUpdateFile(selectedFilename);

                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            WizardManager.UpdateState = FirmwareUpdateState.Idle;
                            ConfirmDialogue.Show(errorMessage, Firmware_Update.Properties.CS_Resources.InvalidModule, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            WizardManager.Cancel();
                            // The wizard is cancelled, so no other newly attached device in the
                            // same change is tried.
                            break;
                        }

                        // A null descriptor means a check failed or the user declined in one of
                        // the dialogs.
                        ModuleDescriptor moduleDescriptor = BuildModuleDescriptor(device, selectedFilename);
                        if (moduleDescriptor != null)
                        {
                            WizardManager.StartUpdating(device, moduleDescriptor);
                            break;
                        }
                        else
                        {
                            (device as IUSBFirmwareUpdateDevice).ResetDevice();
                            // After a refused descriptor, the device is reset and then the wizard
                            // is cancelled.
                            WizardManager.Cancel();
                            break;
                        }
                        
                    }
                }
            }

            // Store a copy of the current list.
            originalDeviceList.Clear();
            // The snapshot is refreshed after every change, so "new" always means new since the
            // previous event.
            originalDeviceList.AddRange(CommsManager.Instance.FirmwareUpdateDevices);
        }

        /// <summary>
        /// Ends the updating.
        /// </summary>
        public override void EndUpdating()
        {
            // This undoes StartSearchingForDevices, so the handler no longer runs after updating
            // ends.
            CommsManager.Instance.CheckForFirmwareUpdateDevices = false;
            CommsManager.Instance.DeviceListChange -= EventSurrogate<EventArgs>.For(CommsManager_DeviceListChange);
        }

        /// <summary>
        /// Called when a new page is selected.
        /// </summary>
        /// <param name="activePanel">The active panel.</param>
        public override void NewPageSelected(FirmwareUpdateWizardPanel activePanel)
        {
            // The choice uses WizardManager.ActivePanel; the activePanel argument is not read.
            if (WizardManager.ActivePanel == UnplugUsb)
            OnEnablingChanged(true, true);
            else
                if (WizardManager.ActivePanel == selectUpdateFile)
                    OnEnablingChanged(File.Exists(textBoxUpdateFileName.Text), true);
                else
                if (WizardManager.ActivePanel == PlugInUsb)
                {
                    // Navigation is disabled here, because leaving this page is driven by a device
                    // appearing.
                    OnEnablingChanged(false, false);
                    // The devices already present are recorded before subscribing, so they are not
                    // taken for the newly plugged-in unit.
                    originalDeviceList = new List<IFirmwareUpdateDevice>();
                    originalDeviceList.AddRange(CommsManager.Instance.FirmwareUpdateDevices);

                    StartSearchingForDevices();
                }
        }

        /// <summary>
        /// Builds the module descriptor.
        /// </summary>
        /// <returns></returns>
        private ModuleDescriptor BuildModuleDescriptor(IFirmwareUpdateDevice device, string updateFile)
        {

            // Returns a descriptor only if every check and user confirmation passes; otherwise it
            // returns null. A null or empty file name fails at once.
            bool result = !string.IsNullOrEmpty(updateFile);
            ModuleDescriptor moduleDesc = null;
            // Version comments containing "DFU" in any letter case trigger an OK/Cancel prompt,
            // and Cancel aborts. Missing comments count as empty.
            if (result && (FileVersionInfo.GetVersionInfo(updateFile).Comments ?? string.Empty).ToUpperInvariant().Contains("DFU"))
            {
                result = ConfirmDialogue.AskOKCancel(string.Format("This version does not contain version information.{0}Please check that you want to program this device with this file!", Environment.NewLine), "Version Check");
            }

            if (result)
            {
                bool isvalid =ValidUpdateFile(updateFile);
                bool requiresVerify = false;
                string error = device.ValidateModule(out moduleDesc);

                // Verification is required when the device reports the all-MaxValue descriptor and
                // the file holds one application entry. In that case the error and version prompts
                // below are skipped.
                requiresVerify = (!ValidModuleDescriptor( moduleDesc) & isvalid) ;
                (device as IUSBFirmwareUpdateDevice).RequiresVerify = requiresVerify;
                // A validation error stops the update only when verification is not required.
                if (!string.IsNullOrEmpty(error)&& !requiresVerify)
                {
                    ConfirmDialogue.Show(error, Firmware_Update.Properties.CS_Resources.VersionCheck, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    result = false;
                }
                else
                {
                    string warning = device.ValidateVersion();

                    // The default is Yes, so having no version warning counts as approval.
                    DialogResult versionCheck = DialogResult.Yes;

                    if (!string.IsNullOrEmpty(warning) && !requiresVerify)
                    {
                        versionCheck = ConfirmDialogue.Show(warning, Firmware_Update.Properties.CS_Resources.VersionCheck, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    }

                    if (versionCheck != DialogResult.Yes)
                    {
                        result = false;
                    }
                }
            }

            if (!result)
            {
                moduleDesc = null;
            }
            
            return moduleDesc;
        }
        /// <summary>
        /// Loads the file's header and entry list. It is valid only with exactly one Application
        /// entry, so two entries or a load exception give false.
        /// </summary>
        private bool ValidUpdateFile( string filename)
        {
            bool ret = false;
            List<FirmwareFileInfo> fileInfo = new List<FirmwareFileInfo>();
            PELRETOFirmwareUpdateInformationAttribute header = new PELRETOFirmwareUpdateInformationAttribute();
            WrapAssemblyBuilder builder = new WrapAssemblyBuilder();
            try
            {
                builder.LoadFrom(filename, ref header, ref fileInfo);
                  if (fileInfo.Where(a => a.FileType == FirmwareFileType.Application).Count() == 1)
                  {
                       ret = true;
                  }
            }
            catch (Exception )
            {
                ret = false;
            }
              return ret;
        }
        /// <summary>
        /// A null descriptor counts as valid. It is invalid only when model code, minor and major
        /// version are all 65535; one differing field makes it valid.
        /// </summary>
        private bool ValidModuleDescriptor(ModuleDescriptor moduleDescriptor)
        {
            bool ret = true;
            if (moduleDescriptor != null)
            {
                if ((moduleDescriptor.ModelCode == ushort.MaxValue &&
                        moduleDescriptor.SoftwareMinorVersionNumber == ushort.MaxValue &&
                        moduleDescriptor.SoftwareMajorVersionNumber == ushort.MaxValue))
                {
                    ret = false;
                }

            }
            return ret;
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on explicit disposal, never from a finalizer pass.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = DorsaTro.Internationalization.Resources.PELRETOResources.Resources(typeof(FirmwareUpdate_USB), "FirmwareUpdateForm").Manager;
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            this.selectUpdateFile = new DorsaTro.ConfigSuite.FirmwareUpdateWizardPanel();
            this.pelretoUltraLabel1 = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
            this.textBoxUpdateFileName = new System.Windows.Forms.TextBox();
            this.pelretoUltraButton1 = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
            this.pelretoUltraLabel2 = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
            this.UnplugUsb = new DorsaTro.ConfigSuite.FirmwareUpdateWizardPanel();
            this.pelretoUltraLabel3 = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
            this.pelretoUltraLabel4 = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
            this.pelretoUltraLabel5 = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
            this.PlugInUsb = new DorsaTro.ConfigSuite.FirmwareUpdateWizardPanel();
            this.pelretoUltraLabel6 = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
            this.pelretoUltraLabel7 = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
            this.pelretoUltraLabel8 = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
            this.selectUpdateFile.SuspendLayout();
            this.UnplugUsb.SuspendLayout();
            this.PlugInUsb.SuspendLayout();
            this.SuspendLayout();
            // 
            // selectUpdateFile
            // 
            this.selectUpdateFile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.selectUpdateFile.Controls.Add(this.pelretoUltraLabel1);
            this.selectUpdateFile.Controls.Add(this.textBoxUpdateFileName);
            this.selectUpdateFile.Controls.Add(this.pelretoUltraButton1);
            this.selectUpdateFile.Controls.Add(this.pelretoUltraLabel2);
            resources.ApplyResources(this.selectUpdateFile, "selectUpdateFile");
            this.selectUpdateFile.Name = "selectUpdateFile";
            this.selectUpdateFile.ResourceSetName = "ChangeParametersWizard_Controls_ConnectivitySetupWizard_FTDIFirmwareUpdate_USB";
            // 
            // pelretoUltraLabel1
            // 
            resources.ApplyResources(this.pelretoUltraLabel1, "pelretoUltraLabel1");
            this.pelretoUltraLabel1.Name = "pelretoUltraLabel1";
            // 
            // textBoxUpdateFileName
            // 
            resources.ApplyResources(this.textBoxUpdateFileName, "textBoxUpdateFileName");
            this.textBoxUpdateFileName.Name = "textBoxUpdateFileName";
            this.textBoxUpdateFileName.TextChanged += new System.EventHandler(this.textBoxUpdateFileName_TextChanged);
            // 
            // pelretoUltraButton1
            // 
            resources.ApplyResources(this.pelretoUltraButton1, "pelretoUltraButton1");
            this.pelretoUltraButton1.Name = "pelretoUltraButton1";
            this.pelretoUltraButton1.Click += new System.EventHandler(this.pelretoUltraButton1_Click);
            // 
            // pelretoUltraLabel2
            // 
            resources.ApplyResources(appearance4, "appearance4");
            this.pelretoUltraLabel2.Appearance = appearance4;
            resources.ApplyResources(this.pelretoUltraLabel2, "pelretoUltraLabel2");
            this.pelretoUltraLabel2.Name = "pelretoUltraLabel2";
            // 
            // UnplugUsb
            // 
            this.UnplugUsb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.UnplugUsb.Controls.Add(this.pelretoUltraLabel6);
            this.UnplugUsb.Controls.Add(this.pelretoUltraLabel7);
            resources.ApplyResources(this.UnplugUsb, "UnplugUsb");
            this.UnplugUsb.Name = "UnplugUsb";
            this.UnplugUsb.ResourceSetName = "ChangeParametersWizard_Controls_ConnectivitySetupWizard_FTDIFirmwareUpdate_USB";
            // 
            // pelretoUltraLabel3
            // 
            resources.ApplyResources(appearance1, "appearance1");
            this.pelretoUltraLabel3.Appearance = appearance1;
            resources.ApplyResources(this.pelretoUltraLabel3, "pelretoUltraLabel3");
            this.pelretoUltraLabel3.Name = "pelretoUltraLabel3";
            // 
            // pelretoUltraLabel4
            // 
            resources.ApplyResources(appearance2, "appearance2");
            this.pelretoUltraLabel4.Appearance = appearance2;
            resources.ApplyResources(this.pelretoUltraLabel4, "pelretoUltraLabel4");
            this.pelretoUltraLabel4.Name = "pelretoUltraLabel4";
            // 
            // pelretoUltraLabel5
            // 
            resources.ApplyResources(appearance3, "appearance3");
            this.pelretoUltraLabel5.Appearance = appearance3;
            resources.ApplyResources(this.pelretoUltraLabel5, "pelretoUltraLabel5");
            this.pelretoUltraLabel5.Name = "pelretoUltraLabel5";
            // 
            // PlugInUsb
            // 
            this.PlugInUsb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PlugInUsb.Controls.Add(this.pelretoUltraLabel8);
            this.PlugInUsb.Controls.Add(this.pelretoUltraLabel3);
            this.PlugInUsb.Controls.Add(this.pelretoUltraLabel4);
            this.PlugInUsb.Controls.Add(this.pelretoUltraLabel5);
            resources.ApplyResources(this.PlugInUsb, "PlugInUsb");
            this.PlugInUsb.Name = "PlugInUsb";
            this.PlugInUsb.ResourceSetName = "ChangeParametersWizard_Controls_ConnectivitySetupWizard_FTDIFirmwareUpdate_USB";
            // 
            // pelretoUltraLabel6
            // 
            resources.ApplyResources(appearance5, "appearance5");
            this.pelretoUltraLabel6.Appearance = appearance5;
            resources.ApplyResources(this.pelretoUltraLabel6, "pelretoUltraLabel6");
            this.pelretoUltraLabel6.Name = "pelretoUltraLabel6";
            // 
            // pelretoUltraLabel7
            // 
            resources.ApplyResources(appearance6, "appearance6");
            this.pelretoUltraLabel7.Appearance = appearance6;
            resources.ApplyResources(this.pelretoUltraLabel7, "pelretoUltraLabel7");
            this.pelretoUltraLabel7.Name = "pelretoUltraLabel7";
            // 
            // pelretoUltraLabel8
            // 
            resources.ApplyResources(appearance7, "appearance7");
            this.pelretoUltraLabel8.Appearance = appearance7;
            resources.ApplyResources(this.pelretoUltraLabel8, "pelretoUltraLabel8");
            this.pelretoUltraLabel8.Name = "pelretoUltraLabel8";
            // 
            // FirmwareUpdate_USB
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.selectUpdateFile);
            this.Controls.Add(this.PlugInUsb);
            this.Controls.Add(this.UnplugUsb);
            this.Name = "FirmwareUpdate_USB";
            this.ResourceSetName = "FirmwareUpdateForm";
            this.selectUpdateFile.ResumeLayout(false);
            this.selectUpdateFile.PerformLayout();
            this.UnplugUsb.ResumeLayout(false);
            this.PlugInUsb.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion





    }
}
