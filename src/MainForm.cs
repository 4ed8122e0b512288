/*
 * Main window for picking a communication device, opening a configuration or flash file, fetching
 * or sending it, and saving configurations. Each action goes to one of two controllers that share
 * one ModuleContext. The constructor sets up the dialogs, then creates the context, then the
 * controllers, then subscribes to device-list changes. Device-list changes, button clicks and
 * combo changes all end in UpdateButtons, which enables controls from the controllers' state. The
 * public view members re-enter themselves through Invoke, so the controllers may call them from
 * worker threads.
 */
using System;
using System.Windows.Forms;
using Flash_Tool.Properties;

public class MainForm : Form, IMainView
{
    /// <summary>
    /// These keys must equal the Key values given to the two status panels in InitializeComponent,
    /// because every panel lookup below goes through them.
    /// </summary>
    private const string progressPanelKey = "progress";
    private const string statusPanelKey = "status";

    private ModuleContext moduleContext;
    private UsbController usbController;
    private FirmwareUpdateController firmwareUpdateController;
    /// <summary>
    /// Sentinel data value for the combo's "no external device" entry. It is a plain object, so
    /// SelectedCommsDevice casts it to null and USBIsSelected reports true.
    /// </summary>
    private object _nullComboKey;

    public MainForm()
    {            
        _nullComboKey = new object();
        InitializeComponent();
        // Pinning both limits to the designed size keeps the window from being resized.
        MinimumSize = Size;
        MaximumSize = Size;
        statusBar.Panels[progressPanelKey].ProgressBarInfo.Style = Infragistics.Win.UltraWinProgressBar.ProgressBarStyle.Default;

        string allConfigFileTypesFilter = Resources.MainForm_MainForm_All_supported_filter_text;
        string pcfConfigFilterString = Resources.MainForm_MainForm_PCF_Filter;
        string fpcConfigFilterString = Resources.MainForm_MainForm_FPC_Filter;
        string defaultFilterString = Resources.MainForm_MainForm_All_file_filter_text;
        string pcfExtension = "*.pcf";
        string fpcExtension = "*.fpc";
        string allFilesExtension = "*.*";
        // Each pair is a label and its pattern, so the filter has four choices. The first choice
        // joins both extensions with ';' so one entry shows both file kinds.
        OpenPCFDialog.Filter = string.Format("{0}|{1};{2}|{3}|{4}|{5}|{6}|{7}|{8}", new object[] { allConfigFileTypesFilter, pcfExtension, fpcExtension, pcfConfigFilterString, pcfExtension, fpcConfigFilterString, fpcExtension, defaultFilterString, allFilesExtension });
        OpenPCFDialog.Multiselect = false;
        SaveToPCFDialog.Filter = string.Format("{0}|{1}|{2}|{3}", new object[] { pcfConfigFilterString, pcfExtension, defaultFilterString, allFilesExtension });
        
        // The context is built first because both controllers are handed it, and all three are
        // handed this form as their view.
        moduleContext = new ModuleContext(this);
        usbController = new UsbController(this, moduleContext);
        firmwareUpdateController = new FirmwareUpdateController(this, moduleContext);

        // Runs after the controllers exist, because the device-list handler it calls uses them.
        CommonInitialisation();
    }

    private void CommonInitialisation()
    {
        DorsaTro.Comms.CommsManager.Instance.DeviceListChange += DorsaTro.PELRETOThreading.EventSurrogate<EventArgs>.For(CommsManager_DeviceListChange);
        // Called once directly so the form reflects devices already present before any change
        // event arrives.
        CommsManager_DeviceListChange(this, new System.EventArgs());
        CommsDeviceTypes();
    }

    #region Hanlders

    /// <summary>
    /// Wired to the connect button's Click. Aborting, resetting and clearing leave neither
    /// controller holding a file or transfer after a device change.
    /// </summary>
    private void CommsManager_CommunicationDeviceChange(object sender, System.EventArgs e)
    {
        // Abort any file transfers, and clear any loaded config
        usbController.AbortFileTransfer();
        firmwareUpdateController.Reset();
        usbController.ClearConfiguration();

        UpdateButtons();
    }

    /// <summary>
    /// One button serves both paths. A loaded USB configuration wins and is fetched; otherwise a
    /// loaded flash file is sent to the selected device. UpdateButtons sets the matching button
    /// text.
    /// </summary>
    private void FetchPCFButton_Click(object sender, System.EventArgs e)
    {
        if (usbController.ConfigurationLoaded)
        {
            usbController.FetchConfiguration();
        }
        else if (firmwareUpdateController.ConfigurationLoaded)
        {
            firmwareUpdateController.StartUpdate(SelectedCommsDevice);
        }

        UpdateButtons();
    }

    private void OpenPCFButton_Click(object sender, System.EventArgs e)
    {
        // On cancel nothing is cleared and the current load stays, though the buttons are still
        // refreshed below.
        if (OpenPCFDialog.ShowDialog() == DialogResult.OK)
        {
            string filename = OpenPCFDialog.FileName;

            // Clear anything we have loaded
            usbController.AbortFileTransfer();
            firmwareUpdateController.Reset();
            usbController.ClearConfiguration();

            // The header check decides the route. Any file that fails it, including an unreadable
            // one, goes to the configuration path.
            if(IsFPCFile(filename))
            {
                firmwareUpdateController.LoadFirmwareFile(filename);
            }
            else
            {
                usbController.OpenPCFFile(filename);
            }
        }

        UpdateButtons();
    }

    private void SaveToPCFButton_Click(object sender, System.EventArgs e)
    {
        // The dialog opens even with nothing loaded, but a save only happens when a configuration
        // is loaded.
        if (SaveToPCFDialog.ShowDialog() == DialogResult.OK && usbController.ConfigurationLoaded)
        {
            usbController.SaveToPCFFile(SaveToPCFDialog.FileName);
        }

        UpdateButtons();
    }

    private void CommsManager_DeviceListChange(object sender, System.EventArgs e)
    {
        // Hardware IDs are refreshed in the shared context before the USB controller reads them.
        // Then the combo is rebuilt, and only after that are the status and buttons refreshed.
        moduleContext.DeterminHardwareIDs();
        usbController.UpdateHardwareIDs();
        CommsDeviceTypes();
        ResetStatusText();
        UpdateButtons();
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// Rebuilds the device list while keeping the current choice. If device A was selected and is
    /// still listed, A stays selected. If A was unplugged, setting Value to A leaves nothing
    /// selected, and the sentinel is chosen instead.
    /// </summary>
    private void CommsDeviceTypes()
    {
        object oldSelected = commsDeviceSelectUltraComboEditor.SelectedItem?.DataValue;
        if (oldSelected == null)
        {
            oldSelected = _nullComboKey;
        }

        commsDeviceSelectUltraComboEditor.Items.Clear();

        foreach (DorsaTro.Comms.IGencomDevice device in DorsaTro.Comms.CommsManager.Instance.GencomDevices)
        {
            // Only devices whose channel is a serial channel of the Standard comms type are
            // offered as external devices.
            if ((device.Channel is DorsaTro.Comms.Serial.ISerialChannel)
                && device.Channel.CommsType == DorsaTro.Comms.CommsSettings.CommsType.Standard)
            {
                commsDeviceSelectUltraComboEditor.Items.Add(device, device.FriendlyName);
            }
        }

        // Inserted after the loop so the no-device entry is always at index 0.
        commsDeviceSelectUltraComboEditor.Items.Insert(0, _nullComboKey, Resources.MainForm_NullCommsDevice);
        commsDeviceSelectUltraComboEditor.Value = oldSelected;

        // Revert to USB device
        if (commsDeviceSelectUltraComboEditor.SelectedItem == null)
        {
            commsDeviceSelectUltraComboEditor.Value = _nullComboKey;
        }
    }

    #endregion

    #region Cross thread member access

    /// <summary>
    /// Each cross-thread member below re-calls itself through the synchronous Invoke when off the
    /// window's thread. The calling worker waits until the update is done.
    /// </summary>
    public void ResetProgressBarValue()
    {
        if(statusBar.InvokeRequired)
        {
            Invoke(new System.Windows.Forms.MethodInvoker(ResetProgressBarValue));
        }
        else
        {
            statusBar.Panels[progressPanelKey].ProgressBarInfo.Value = 0;
        }
    }

    public void SetProgressVisible(bool state)
    {
        if (statusBar.InvokeRequired)
        {
            Invoke(new DorsaTro.PELRETOThreading.ThreadBinderBase.OneParamDel<bool>(SetProgressVisible), new object[] { state });
        }
        else
        {
            statusBar.Panels[progressPanelKey].Visible = state;
        }
    }

    public void SetStatusText(string msg)
    {
        if (statusBar.InvokeRequired)
        {
            Invoke(new DorsaTro.PELRETOThreading.ThreadBinderBase.OneParamDel<string>(SetStatusText), new object[] { msg });
        }
        else
        {
            statusBar.Panels[statusPanelKey].Text = msg;
        }
    }

    public void ResetStatusText()
    {
        // The connection state is read on the window's thread, after any device-list change
        // already queued there, so a worker's call cannot put back the text of a module since
        // pulled out.
        if (statusBar.InvokeRequired)
        {
            Invoke(new System.Windows.Forms.MethodInvoker(ResetStatusText));
            return;
        }
        // The status is left alone while either controller is transferring, so transfer messages
        // are not overwritten.
        if (!firmwareUpdateController.FileTransferInProgress && !usbController.FileTransferInProgress)
        {
            if (moduleContext.ModuleIsConnected)
            {
                // Get firmware extended identity
                String txtString = Resources.MainForm_USBCommDeviceDeviceOpened_USB_Module_Connected;
                Version fwVersion = moduleContext.GetFWVersion();
                // A default Version (0.0) is taken as no version known, and the plain connected
                // text is kept. For 2.5.1 the text is formatted with 2, 5 and 1.
                if (fwVersion != new Version())
                {
                    txtString = string.Format(Resources.USB_Module_Connected_with_fw_string, Resources.MainForm_USBCommDeviceDeviceOpened_USB_Module_Connected, fwVersion.Major, fwVersion.Minor, fwVersion.Build);
                    SetStatusText(txtString);
                }
                SetStatusText(txtString);
            }
            else
            {
                SetStatusText(Resources.MainForm_CommsManagerDeviceListChange_USB_Module_Not_Connected);
            }
        }
    }

    /// <summary>
    /// The getter reads the panel directly without marshalling; only the setter goes through
    /// SetProgressValue.
    /// </summary>
    public int Progress
    {
        get
        {
            return statusBar.Panels[progressPanelKey].ProgressBarInfo.Value;
        }
        set
        {
            SetProgressValue(value);
        }
    }

    public void SetProgressValue(int value)
    {
        if (statusBar.InvokeRequired)
        {
            Invoke(new DorsaTro.PELRETOThreading.ThreadBinderBase.OneParamDel<int>(SetProgressValue), value);
        }
        else
        {
            statusBar.Panels[progressPanelKey].ProgressBarInfo.Value = value;
        }
    }

    public void ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
        if (this.InvokeRequired)
        {
            Invoke(new DorsaTro.PELRETOThreading.ThreadBinderBase.FourParamDel<string, string, MessageBoxButtons, MessageBoxIcon>(ShowMessage), new object[] { text, caption, buttons, icon });
        }
        else
        {
            // Ensure that we have the focus after the messagebox so that the progress bar is correctly updated
            MessageBox.Show(text, caption, buttons, icon, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            // Briefly making the form topmost brings it above other windows; clearing TopMost
            // afterward stops it from staying above them.
            this.TopMost = true;
            this.Focus();
            this.BringToFront();
            this.TopMost = false;
        }
    }

    #endregion

    #region Form Handling

    private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Closing is cancelled if either controller declines. Because of short-circuiting,
        // ConfirmClose is not asked when DoExitCheck already refused.
        if (!usbController.DoExitCheck() || !firmwareUpdateController.ConfirmClose())
        {
            e.Cancel = true;
        }
    }

    public void UpdateButtons()
    {
        if (statusBar.InvokeRequired)
        {
            Invoke(new System.Windows.Forms.MethodInvoker(UpdateButtons));
        }
        else
        {
            // A transfer on either controller disables every control below. For example, while a
            // flash file is being sent, even Open is off.
            bool fileTransfer = usbController.FileTransferInProgress || firmwareUpdateController.FileTransferInProgress;

            commsDeviceConnectUltraButton.Enabled = usbController.ModuleIsConnected && USBIsSelected && (!fileTransfer);
            openConfigurationUltraButton.Enabled = (!fileTransfer); ;
            saveConfigurationUltraButton.Enabled = usbController.ConfigurationLoaded && (!fileTransfer);
            // Fetch/send needs either a loaded USB configuration with the module connected and USB
            // selected, or a loaded flash file whose target device is connected.
            fetchConfigurationUltraButton.Enabled = ((usbController.ConfigurationLoaded && usbController.ModuleIsConnected && USBIsSelected) 
                || (firmwareUpdateController.ConfigurationLoaded && firmwareUpdateController.IsDeviceConnected(SelectedCommsDevice)))
                && (!fileTransfer);
            commsDeviceSelectUltraComboEditor.Enabled = (!fileTransfer);
            fetchConfigurationUltraButton.Text = firmwareUpdateController.ConfigurationLoaded ? Resources.send_configuration_button_text : Resources.fetch_configuration_button_text;
        }
    }

    /// <summary>
    /// Returns true only when the file type code and both version numbers in the generic header
    /// equal the flash-file constants. Any exception, such as a missing or too-short file, yields
    /// false.
    /// </summary>
    private bool IsFPCFile(string filename)
    {
        bool isCorrectFileType = false;

        try
        {
            System.IO.FileStream fileStream = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.BinaryReader br = new System.IO.BinaryReader(fileStream);

            try
            {
                DorsaTro.FileHeaders.GenericFileHeader fileHeader = new DorsaTro.FileHeaders.GenericFileHeader(br);

                if ((fileHeader.FileTypeCode == DorsaTro.FileHeaders.BrareLiaFile.FLASH_FILE_TYPE_CODE) && (fileHeader.MajorVersion == DorsaTro.FileHeaders.BrareLiaFile.FLASH_FILE_MAJOR_VERSION) && (fileHeader.MinorVersion == DorsaTro.FileHeaders.BrareLiaFile.FLASH_FILE_MINOR_VERSION))
                {
                    isCorrectFileType = true;
                }
            }
            finally
            {
                // Runs even when the header read throws, so the file handle is released before the
                // outer catch.
                fileStream.Close();
            }
        }
        catch
        {
            isCorrectFileType = false;
        }

        return isCorrectFileType;
    }

    #endregion

    #region Public properties

    public bool USBIsSelected
    {
        get
        {
            // Null covers the sentinel entry, an empty selection and any non-device value, all of
            // which mean the USB module.
            return SelectedCommsDevice == null;
        }
    }

    #endregion

    #region Private properties

    private DorsaTro.Comms.IGencomDevice SelectedCommsDevice
    {
        get
        {
            // The as-cast turns the sentinel object into null.
            return commsDeviceSelectUltraComboEditor.SelectedItem?.DataValue as DorsaTro.Comms.IGencomDevice;
        }
    }

    #endregion

    private void commsDeviceSelectUltraComboEditor_ValueChanged(object sender, EventArgs e)
    {
        // Update the buttons to take into account that we have
        // changed the selected device
        UpdateButtons();

    }

    #region Unused generated handlers

    private void serialPortComboBox_ItemNotInList(object sender, Infragistics.Win.UltraWinEditors.ValidationErrorEventArgs e)
    {
    }

    private void commsDeviceSelectUltraComboEditor_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
    }

    #endregion

    #region Designer stuff
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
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
        Infragistics.Win.UltraWinStatusBar.UltraStatusPanel statusPanel = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
        Infragistics.Win.UltraWinStatusBar.UltraStatusPanel progressPanel = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
        this.OpenPCFDialog = new System.Windows.Forms.OpenFileDialog();
        this.SaveToPCFDialog = new System.Windows.Forms.SaveFileDialog();
        this.statusBar = new Infragistics.Win.UltraWinStatusBar.UltraStatusBar();
        this.connectionButtonTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.commsDeviceConnectUltraButton = new Infragistics.Win.Misc.UltraButton();
        this.fetchConfigurationUltraButton = new Infragistics.Win.Misc.UltraButton();
        this.openConfigurationUltraButton = new Infragistics.Win.Misc.UltraButton();
        this.saveConfigurationUltraButton = new Infragistics.Win.Misc.UltraButton();
        this.commsDeviceSelectUltraComboEditor = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
        this.commsDeviceSelectUltraLabel = new Infragistics.Win.Misc.UltraLabel();
        ((System.ComponentModel.ISupportInitialize)(this.statusBar)).BeginInit();
        this.connectionButtonTableLayoutPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.commsDeviceSelectUltraComboEditor)).BeginInit();
        this.SuspendLayout();
        // 
        // statusBar
        // 
        this.statusBar.Location = new System.Drawing.Point(0, 169);
        this.statusBar.Name = "statusBar";
        statusPanel.Key = "status";
        statusPanel.Width = 200;
        progressPanel.Key = "progress";
        progressPanel.Style = Infragistics.Win.UltraWinStatusBar.PanelStyle.Progress;
        progressPanel.Visible = false;
        progressPanel.Width = 150;
        this.statusBar.Panels.AddRange(new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel[] {
        statusPanel,
        progressPanel});
        this.statusBar.Size = new System.Drawing.Size(416, 23);
        this.statusBar.SizeGripVisible = Infragistics.Win.DefaultableBoolean.False;
        this.statusBar.TabIndex = 1;
        this.statusBar.Text = "statusBar";
        // 
        // connectionButtonTableLayoutPanel
        // 
        this.connectionButtonTableLayoutPanel.ColumnCount = 2;
        this.connectionButtonTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50.16611F));
        this.connectionButtonTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 49.83389F));
        this.connectionButtonTableLayoutPanel.Controls.Add(this.commsDeviceConnectUltraButton, 0, 0);
        this.connectionButtonTableLayoutPanel.Controls.Add(this.fetchConfigurationUltraButton, 1, 0);
        this.connectionButtonTableLayoutPanel.Controls.Add(this.openConfigurationUltraButton, 0, 1);
        this.connectionButtonTableLayoutPanel.Controls.Add(this.saveConfigurationUltraButton, 1, 1);
        this.connectionButtonTableLayoutPanel.Location = new System.Drawing.Point(0, 39);
        this.connectionButtonTableLayoutPanel.Name = "connectionButtonTableLayoutPanel";
        this.connectionButtonTableLayoutPanel.RowCount = 2;
        this.connectionButtonTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 53.22581F));
        this.connectionButtonTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 46.77419F));
        this.connectionButtonTableLayoutPanel.Size = new System.Drawing.Size(369, 92);
        this.connectionButtonTableLayoutPanel.TabIndex = 2;
        // 
        // commsDeviceConnectUltraButton
        // 
        this.commsDeviceConnectUltraButton.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.commsDeviceConnectUltraButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.commsDeviceConnectUltraButton.Location = new System.Drawing.Point(15, 5);
        this.commsDeviceConnectUltraButton.Name = "commsDeviceConnectUltraButton";
        this.commsDeviceConnectUltraButton.Size = new System.Drawing.Size(154, 38);
        this.commsDeviceConnectUltraButton.TabIndex = 4;
        this.commsDeviceConnectUltraButton.Text = "Connect to External Device";
        this.commsDeviceConnectUltraButton.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
        this.commsDeviceConnectUltraButton.Click += new System.EventHandler(this.CommsManager_CommunicationDeviceChange);
        // 
        // fetchConfigurationUltraButton
        // 
        this.fetchConfigurationUltraButton.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.fetchConfigurationUltraButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.fetchConfigurationUltraButton.Location = new System.Drawing.Point(200, 5);
        this.fetchConfigurationUltraButton.Name = "fetchConfigurationUltraButton";
        this.fetchConfigurationUltraButton.Size = new System.Drawing.Size(154, 38);
        this.fetchConfigurationUltraButton.TabIndex = 9;
        this.fetchConfigurationUltraButton.Text = "Fetch Configuration";
        this.fetchConfigurationUltraButton.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
        this.fetchConfigurationUltraButton.Click += new System.EventHandler(this.FetchPCFButton_Click);
        // 
        // openConfigurationUltraButton
        // 
        this.openConfigurationUltraButton.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.openConfigurationUltraButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.openConfigurationUltraButton.Location = new System.Drawing.Point(15, 51);
        this.openConfigurationUltraButton.Name = "openConfigurationUltraButton";
        this.openConfigurationUltraButton.Size = new System.Drawing.Size(154, 38);
        this.openConfigurationUltraButton.TabIndex = 7;
        this.openConfigurationUltraButton.Text = "Open Config File";
        this.openConfigurationUltraButton.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
        this.openConfigurationUltraButton.Click += new System.EventHandler(this.OpenPCFButton_Click);
        // 
        // saveConfigurationUltraButton
        // 
        this.saveConfigurationUltraButton.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.saveConfigurationUltraButton.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.saveConfigurationUltraButton.Location = new System.Drawing.Point(200, 51);
        this.saveConfigurationUltraButton.Name = "saveConfigurationUltraButton";
        this.saveConfigurationUltraButton.Size = new System.Drawing.Size(154, 38);
        this.saveConfigurationUltraButton.TabIndex = 10;
        this.saveConfigurationUltraButton.Text = "Save Config File";
        this.saveConfigurationUltraButton.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDIPlus;
        this.saveConfigurationUltraButton.Click += new System.EventHandler(this.SaveToPCFButton_Click);
        // 
        // commsDeviceSelectUltraComboEditor
        // 
        this.commsDeviceSelectUltraComboEditor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
        this.commsDeviceSelectUltraComboEditor.Location = new System.Drawing.Point(130, 4);
        this.commsDeviceSelectUltraComboEditor.Name = "commsDeviceSelectUltraComboEditor";
        this.commsDeviceSelectUltraComboEditor.Size = new System.Drawing.Size(239, 21);
        this.commsDeviceSelectUltraComboEditor.TabIndex = 3;
        this.commsDeviceSelectUltraComboEditor.ItemNotInList += new Infragistics.Win.UltraWinEditors.UltraComboEditor.ItemNotInListEventHandler(this.serialPortComboBox_ItemNotInList);
        this.commsDeviceSelectUltraComboEditor.ValueChanged += new System.EventHandler(this.commsDeviceSelectUltraComboEditor_ValueChanged);
        this.commsDeviceSelectUltraComboEditor.Validating += new System.ComponentModel.CancelEventHandler(this.commsDeviceSelectUltraComboEditor_Validating);
        // 
        // commsDeviceSelectUltraLabel
        // 
        this.commsDeviceSelectUltraLabel.Location = new System.Drawing.Point(15, 8);
        this.commsDeviceSelectUltraLabel.Name = "commsDeviceSelectUltraLabel";
        this.commsDeviceSelectUltraLabel.Size = new System.Drawing.Size(109, 21);
        this.commsDeviceSelectUltraLabel.TabIndex = 4;
        this.commsDeviceSelectUltraLabel.Text = "Communication Device:";
        // 
        // MainForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(228)))), ((int)(((byte)(248)))));
        this.ClientSize = new System.Drawing.Size(416, 192);
        this.Controls.Add(this.commsDeviceSelectUltraLabel);
        this.Controls.Add(this.commsDeviceSelectUltraComboEditor);
        this.Controls.Add(this.connectionButtonTableLayoutPanel);
        this.Controls.Add(this.statusBar);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.Name = "MainForm";
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        this.Text = "BrareLia - Config";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
        ((System.ComponentModel.ISupportInitialize)(this.statusBar)).EndInit();
        this.connectionButtonTableLayoutPanel.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.commsDeviceSelectUltraComboEditor)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    #region Variables
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.OpenFileDialog OpenPCFDialog;
    private System.Windows.Forms.SaveFileDialog SaveToPCFDialog;

    private Infragistics.Win.UltraWinStatusBar.UltraStatusBar statusBar;
    private System.Windows.Forms.TableLayoutPanel connectionButtonTableLayoutPanel;
    private Infragistics.Win.Misc.UltraButton commsDeviceConnectUltraButton;
    private Infragistics.Win.Misc.UltraButton fetchConfigurationUltraButton;
    private Infragistics.Win.Misc.UltraButton openConfigurationUltraButton;
    private Infragistics.Win.Misc.UltraButton saveConfigurationUltraButton;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor commsDeviceSelectUltraComboEditor;
    private Infragistics.Win.Misc.UltraLabel commsDeviceSelectUltraLabel;
    #endregion

    #endregion
}
