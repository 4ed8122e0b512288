/*
 * Runs a tabbed firmware-update wizard. The constructor lays out the tab control and builds one
 * device wizard per radio option, and SetupTabs inserts the chosen wizard's panels as tabs between
 * the two fixed selection tabs and the progress tab. Next and Back move the selected index, and
 * Tasks_SelectedIndexChanged passes each page change on to the chosen wizard. When a wizard calls
 * StartUpdating, the device's queued steps run one at a time, each StepCompleted starting the next
 * until the queue is empty. updateState is shared with FormClosing, which refuses to close while
 * it is Running.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

using DorsaTro.Common.Utils;
using DorsaTro.Internationalization.Resources;
using DorsaTro.Comms;
using DorsaTro.CommonGui.Dialogs;
using DorsaTro.PELRETOThreading;

using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinProgressBar;

namespace DorsaTro.ConfigSuite
{
    /// <summary>
    /// Form that allows a user to update the firmware of a controller.
    /// </summary>
    public partial class FirmwareUpdater : PELRETOFormBase, IFirmwareUpdateWizardManager
    {
        /// <summary>
        /// Taken from the checked option's DataValue in SetupTabs; it receives page changes, the
        /// completion call and EndUpdating.
        /// </summary>
        private IFirmwareUpdateWizard DeviceWizard;
        /// <summary>
        /// Holds one wizard per radio option: four in normal mode, only one in either forced mode.
        /// </summary>
        private List<IFirmwareUpdateWizard> wizards = new List<IFirmwareUpdateWizard>();
        private IFirmwareUpdateDevice updateDevice;
        /// <summary>
        /// Zero means no filter; any other value makes StartUpdating cancel for a module whose
        /// USBIdentifier differs.
        /// </summary>
        private ulong forcedUSBIdentifier;

        /// <summary>
        /// Read by FormClosing, so it must leave Running before any programmatic close.
        /// </summary>
        private FirmwareUpdateState updateState;

        /// <summary>
        /// Filled by StartUpdating and drained one step per StepCompleted event.
        /// </summary>
        private Queue<FirmwareUpdateStep> updateSteps;

        private FirmwareUpdateTaskManager TaskManager;

        /// <summary>
        /// Index of the first tab shown: 0 normally, 2 in forced modes. It also offsets the "x of
        /// y" title and suppresses the completion dialog.
        /// </summary>
        private int FirstPage;

        /// <summary>
        /// Set by SkipNextPage and cleared on every page change, so one Next press advances by two.
        /// </summary>
        private bool skipNextPage;

        /// <summary>
        /// Constructor.
        /// </summary>
        public FirmwareUpdater()
            : this(null, false, false, 0, null, true)
        {
        }

        /// <summary>
        /// Constructor for the wizard, optionally forced to a USB or P815 update.
        /// </summary>
        private FirmwareUpdater(string filename, bool ForceUSB, bool ForceP815, ulong USBIdentifier, IGencomDevice device, bool FlashExternal)
        {
            // Must run first, because every line below uses the controls it creates.
            InitializeComponent();

            BackColor = Office2007ColorTable.Colors.ApplicationMenuFooterToolGradientLight;
            forcedUSBIdentifier = USBIdentifier;
            // The tab control is widened and moved up under the header so its tab strip is hidden.
            // With a header 60 high and tabs 20 high, Top is 60 - 20 - 4 = 36, putting the strip
            // at 36 to 56, behind the header.
            Tasks.Width = ClientRectangle.Width + 4;
            Tasks.Left = -2;
            Tasks.Top = TasksHeader.Height - Tasks.GetTabRect(0).Height - 4;
            Tasks.Height = ClientRectangle.Height - TasksHeader.Height - PageControls.Height + 8 + Tasks.GetTabRect(0).Height;

            // Drawn over Tasks so the header and button panels cover its tab strip and edges.
            TasksHeader.BringToFront();
            PageControls.BringToFront();
            
            ImageWarning.Image = new Bitmap(System.Drawing.SystemIcons.Warning.ToBitmap());

            TaskManager = new FirmwareUpdateTaskManager();

            // Each tab's Tag links it to its panel; ActivePanel and Tasks_SelectedIndexChanged
            // read the panel back from the Tag.
            tabUpdateSummary.Tag = TaskSelectFile;
            tabSelectDevice.Tag = TaskRunUpdate;
            tabUpdateProgress.Tag = pageConfirmUpdateFile;
            TaskSelectFile.BorderStyle = BorderStyle.None;
            TaskRunUpdate.BorderStyle = BorderStyle.None;
            pageConfirmUpdateFile.BorderStyle = BorderStyle.None;

            // Runs last because it needs TaskManager and the controls set up above.
            SetupFirmwareWizards(filename, ForceUSB, ForceP815, device, FlashExternal);
        }

        /// <summary>
        /// Opens straight on tab 2 with both buttons hidden; a non-zero USBIdentifier limits the
        /// update to that module.
        /// </summary>
        public static FirmwareUpdater ForceUSBUpdate(string Filename, ulong USBIdentifier, bool FlashExternal)
        {
            return new FirmwareUpdater(Filename, true, false, USBIdentifier, null, FlashExternal);
        }

        /// <summary>
        /// Identifier 0 means no USB filter; Back is hidden and Next starts disabled.
        /// </summary>
        public static FirmwareUpdater ForceP815Update(string Filename, IGencomDevice device)
        {
            return new FirmwareUpdater(Filename, false, true, 0, device, true);
        }

        /// <summary>
        /// Returns false when a pre-update task fails, and StartUpdating then cancels.
        /// </summary>
        public bool RunPreUpdateHooks()
        {
            return TaskManager.RunTasksForHook(FirmwareTaskHook.PreUpdate);
        }

        #region Properties

        /// <summary>
        /// Gets or sets the state of the firmware update.
        /// </summary>
        public FirmwareUpdateState UpdateState
        {
            get
            {
                return updateState;
            }

            set
            {
                updateState = value;
            }
        }

        /// <summary>
        /// When set, closing is allowed while the update runs.
        /// </summary>
        public bool AllowAbort { get; set; }

        #endregion

        private void SetupFirmwareWizards(string filename, bool ForceUSB, bool ForceP815, IGencomDevice device, bool FlashExternal)
        {
            if (ForceUSB)
            {
                wizards.Add(new FirmwareUpdate_USB(this, filename, FlashExternal));
                // Parses the file and runs the Immediate hook; if that hook fails, Next is
                // disabled.
                SelectUpdateFile(filename);

                // Skips the two device-selection tabs.
                FirstPage = 2;
                btnBack.Visible = false;
                btnNext.Visible = false;
            }
            else if (ForceP815)
            {
                wizards.Add(new FirmwareUpdate_RS485(this, filename, device));
                SelectUpdateFile(filename);

                FirstPage = 2;
                btnBack.Visible = false;
                btnNext.Enabled = false;
            }
            else
            {
                wizards.Add(new FirmwareUpdate_USB(this));
                wizards.Add(new FirmwareUpdate_FTDI(this, null));
                wizards.Add(new FirmwareUpdate_RS485(this, null, null));
                wizards.Add(new FirmwareUpdate_STM32(this));
            }

            // Each wizard is its own DataValue, which SetupTabs casts back; DeviceTypeName is the
            // text shown.
            radiobtnFirmwareOption.Items.Clear();
            foreach (IFirmwareUpdateWizard wizard in wizards)
            {
                radiobtnFirmwareOption.Items.Add(wizard, wizard.DeviceTypeName);
                // Lets the active wizard enable or disable both buttons through
                // WizardEnablingChanged.
                wizard.EnablingChanged += EventSurrogate<ButtonEnableEvents>.For(WizardEnablingChanged);
            }

            // Selecting an option raises ValueChanged, which builds the tabs for that wizard.
            radiobtnFirmwareOption.CheckedIndex = 0;
        }

        /// <summary>
        /// Overrides the button states that Tasks_SelectedIndexChanged set for the current page.
        /// </summary>
        private void WizardEnablingChanged(object sender, ButtonEnableEvents e)
        {
            btnNext.Enabled = e.NextEnabled;
            btnBack.Enabled = e.BackEnabled;
        }

        /// <summary>
        /// Runs the form.
        /// </summary>
        public DialogResult UpdateFirmware()
        {
            Text = Firmware_Update.Properties.CS_Resources.FirmwareUpdate;
            // State and sub-progress are reset before the modal dialog opens. The result is OK
            // from UpdateSucceeded, or Cancel from Cancel or a failed step.
            updateState = FirmwareUpdateState.Idle;
            pbReadSteps.Value = 0;
            return ShowDialog();
        }

        private void UpdateSucceeded()
        {
            updateState = FirmwareUpdateState.Complete;

            lblDeviceProgress.Visible = false;
            pbReadSteps.Visible = false;

            // Post-update tasks run once all steps have finished, before the completion text is
            // shown.
            TaskManager.RunTasksForHook(FirmwareTaskHook.PostUpdate);

            lblUpdateState.Text = Firmware_Update.Properties.CS_Resources.UpdateComplete;
            // Only the normal wizard, with FirstPage 0, shows the confirmation and tells the
            // wizard the update completed.
            if (FirstPage == 0)
            {
                ConfirmDialogue.Show(Firmware_Update.Properties.CS_Resources.UpdateComplete, Firmware_Update.Properties.CS_Resources.Complete, MessageBoxButtons.OK, MessageBoxIcon.Information);

                DeviceWizard.UpdateCompleted();
            }
            // Setting DialogResult closes the modal form; FormClosing allows it because the state
            // is now Complete.
            DialogResult = DialogResult.OK;
        }

        public IFirmwareUpdateDevice UpdateDevice
        {
            get
            {
                return this.updateDevice;
            }
        }

        private void UnSubEvents()
        {
            // Detaches the three step handlers added in StartUpdating; runs when the form has
            // closed.
            if (UpdateDevice != null)
            {
                UpdateDevice.StepCompleted -= EventSurrogate<EventArgs>.For(UpdateDevice_Completed);
                UpdateDevice.StepFailed -= EventSurrogate<EventArgs>.For(UpdateDevice_Interrupted);
                UpdateDevice.StepProgress -= EventSurrogate<StepProgressArgs>.For(UpdateDevice_Progress);
            }

            // Tells the current wizard that updating has ended.
            DeviceWizard.EndUpdating();
        }

        private void RunUpdateSteps()
        {
            // An empty queue means every step has completed. With 3 steps, the fourth call lands
            // here and reports success.
            if (updateSteps.Count == 0)
            {
                UpdateSucceeded();
            }
            else
            {
                FirmwareUpdateStep step = updateSteps.Dequeue();
                // The per-step bar restarts for each step, while the overall bar counts steps
                // started: 1, 2, 3 out of Maximum 3.
                pbReadSteps.Value = 0;
                pbFirmwareUpdating.Value++;
                lblUpdateState.Text = step.Description;
                lblDeviceProgress.Text = step.TransferDescription;

                // The next step starts only when the device raises StepCompleted, which calls back
                // into this method.
                step.Start();
            }
        }

        public void Cancel()
        {
            // Closes the modal form, unless FormClosing refuses because the state is still
            // Running.
            DialogResult = DialogResult.Cancel;
        }

        public void StartUpdating(IFirmwareUpdateDevice updateDevice, ModuleDescriptor module)
        {
            // When a forced identifier is set, a different module cancels the update before any
            // step is fetched.
            if(forcedUSBIdentifier != 0 && module.USBIdentifier != forcedUSBIdentifier)
            {
                this.UpdateState = FirmwareUpdateState.Idle;
                Cancel();
                return;
            }
   
            updateState = FirmwareUpdateState.Running;
            this.updateDevice = updateDevice;
            // The step queue comes from the device; its count becomes the overall bar's Maximum
            // below.
            updateSteps = updateDevice.FetchUpdateSteps();

            // Module version and variants are recorded before the pre-update hooks run.
            StoreCurrentModuleInformation(module);
            if(!RunPreUpdateHooks())
            {
                // Idle is set before Cancel, so FormClosing does not refuse the close.
                this.UpdateState = FirmwareUpdateState.Idle;
                Cancel();
                return;
            }

            // Switching tabs raises SelectedIndexChanged, which calls the wizard's
            // TransferPageSelected.
            Tasks.SelectedTab = tabUpdateProgress;
            pbFirmwareUpdating.Maximum = updateSteps.Count;
            pbFirmwareUpdating.Value = 0;

            // Handlers are attached before the first Start, so a completion raised during Start is
            // still handled.
            UpdateDevice.StepCompleted += EventSurrogate<EventArgs>.For(UpdateDevice_Completed);
            UpdateDevice.StepFailed += EventSurrogate<EventArgs>.For(UpdateDevice_Interrupted);
            UpdateDevice.StepProgress += EventSurrogate<StepProgressArgs>.For(UpdateDevice_Progress);
            RunUpdateSteps();
        }

        private void UpdateDevice_Completed(object sender, EventArgs e)
        {
            RunUpdateSteps();
        }

        private void UpdateDevice_Interrupted(object sender, EventArgs e)
        {
            // The device is force-closed, an error is shown, and the state is set to Idle so Close
            // is not refused.
            if(UpdateDevice != null)
            {
                UpdateDevice.ForceClose();
            }

            ConfirmDialogue.Show(Firmware_Update.Properties.CS_Resources.ErrorDuringFirmwareUpdate, Firmware_Update.Properties.CS_Resources.Error, MessageBoxButtons.OK,
                MessageBoxIcon.Error);
            updateState = FirmwareUpdateState.Idle;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void UpdateDevice_Progress(object sender, StepProgressArgs e)
        {
            // Maximum is set before Value so the new value falls inside the bar's range.
            pbReadSteps.Maximum = e.Max;
            pbReadSteps.Value = e.Current;
        }

        /// <summary>
        /// Records the absolute minimum amount of details about a module in case we need to roll back
        /// the firmware.
        /// </summary>
        public void StoreCurrentModuleInformation(ModuleDescriptor module)
        {
            // A null module records a null version and zero variants.
            Version moduleVersion = null;
            byte moduleVariant = 0, hardwareVariant = 0;

            if(module != null)
            { 
                // The version is built from the software major, minor and build numbers.
                moduleVersion = new Version(module.SoftwareMajorVersionNumber, module.SoftwareMinorVersionNumber, module.SoftwareBuildNumber);
                moduleVariant = module.Modelvarient;
                hardwareVariant = module.HardwareVarient;
            }

            TaskManager.CurrentModuleVersion = moduleVersion;
            TaskManager.CurrentModuleVariant = moduleVariant;
            TaskManager.CurrentHardwareVariant = hardwareVariant;
        }

        #region Form events

        private void FirmwareUpdater_FormClosed(object sender, FormClosedEventArgs e)
        {
            UnSubEvents();
            // Releases the device after its handlers have been detached.
            updateDevice = null;
        }

        private void FirmwareUpdater_Shown(object sender, EventArgs e)
        {
            // Setting an unchanged index does not raise SelectedIndexChanged, so the handler is
            // also called directly.
            Tasks.SelectedIndex = FirstPage;
            Tasks_SelectedIndexChanged(this, EventArgs.Empty);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnFinish_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void previousButton_Click(object sender, EventArgs e)
        {
            // Moves back one tab; Tasks_SelectedIndexChanged then resets the buttons.
            --Tasks.SelectedIndex;
        }

        private void nextButton_Click(object sender, EventArgs e)
        {
            // Moves forward two tabs when the current page asked to skip, otherwise one.
            Tasks.SelectedIndex += skipNextPage ? 2 : 1;
        }
        #endregion

        /// <summary>
        /// Holds only until the page changes, so the wizard asks again each time it shows the page.
        /// </summary>
        public void SkipNextPage()
        {
            skipNextPage = true;
        }

        public FirmwareUpdateWizardPanel ActivePanel
        {
            get { return Tasks.SelectedTab.Tag as FirmwareUpdateWizardPanel; }
        }
        #region File Selection Button Handler

        /// <summary>
        /// A parse failure is logged and swallowed, and the Immediate hook still decides whether
        /// Next stays enabled.
        /// </summary>
        public void SelectUpdateFile(string filename)
        {
            try
            {
                TaskManager.ParseUpdateFile(filename);
            }
            catch (Exception)
            {
                Diagnostics.Log(DiagnosticsLevel.External, "Invalid file given when attempting to update firmware");
            }

            if (!TaskManager.RunTasksForHook(FirmwareTaskHook.Immediate))
                btnNext.Enabled = false;
        }

        #endregion

        private void Tasks_SelectedIndexChanged(object sender, EventArgs e)
        {
            FirmwareUpdateWizardPanel panel = Tasks.SelectedTab.Tag as FirmwareUpdateWizardPanel;
            
            // Both buttons start disabled on each page change; only the fixed selection pages
            // enable them here, and wizard pages set them through EnablingChanged.
            skipNextPage = false;
            btnNext.Enabled = false;
            btnBack.Enabled = false;

            if (panel == TaskSelectFile)
            {
                btnNext.Enabled = true;
            }
            else if (panel == TaskRunUpdate)
            {
                btnNext.Enabled = true;
                btnBack.Enabled = true;
            }
            else if (panel == pageConfirmUpdateFile)
            {
                // The progress tab tells the wizard the transfer page is showing; any other tab is
                // a wizard panel and is passed to NewPageSelected.
                DeviceWizard.TransferPageSelected();
            }
            else
                DeviceWizard.NewPageSelected(Tasks.SelectedTab.Tag as FirmwareUpdateWizardPanel);

            // The title counts from FirstPage. With FirstPage 2, index 2 and 5 tabs, it reads "1
            // of 3".
            Text = String.Format(Firmware_Update.Properties.CS_Resources.FirmwareUpdateWizardxOfy, (Tasks.SelectedIndex + 1) - FirstPage, Tasks.TabCount - FirstPage);
            lblState.Text = Tasks.SelectedTab.Text;


        }

        private void SetupTabs()
        {
            // Keeps the two selection tabs and the progress tab by removing the previous wizard's
            // panels at index 2. Five tabs need two removals.
            while (Tasks.TabPages.Count > 3)
            {
                Tasks.TabPages.RemoveAt(2);
            }

            // If the DataValue is not a wizard, DeviceWizard becomes null and no panels are
            // inserted.
            var dw = radiobtnFirmwareOption.CheckedItem.DataValue as IFirmwareUpdateWizard;
            DeviceWizard = dw;

            if (dw != null)
            {
                int index = 2;
                // Panels go in from index 2 onward, so the progress tab stays last.
                foreach (Tuple<string, FirmwareUpdateWizardPanel> tuple in dw.GetPanels())
                {
                    Tasks.TabPages.Insert(index, tuple.Item1);
                    TabPage tab = Tasks.TabPages[index];
                    tab.Tag = tuple.Item2;
                    tuple.Item2.BorderStyle = BorderStyle.None;
                    tuple.Item2.Parent = tab;
                    tuple.Item2.Dock = DockStyle.Fill;
                    index++;   
                }
            }

            // Every tab, including the newly inserted ones, takes the form's background colour and
            // loses its border.
            foreach (TabPage page in Tasks.TabPages)
            {
                page.BackColor = this.BackColor;
                page.BorderStyle = BorderStyle.None;
            }
        }

        /// <summary>
        /// Closing is refused while an update is running, including Cancel and the window close
        /// button, unless the wizard allows the update to be abandoned.
        /// </summary>
        private void FirmwareUpdater_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (updateState == FirmwareUpdateState.Running && !AllowAbort)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Each change of device type rebuilds the wizard tabs for the newly selected option.
        /// </summary>
        private void radiobtnFirmwareOption_ValueChanged(object sender, EventArgs e)
        {
            SetupTabs();
        }
    }
}
