/*
 * Drives a firmware-update wizard that sends an update file to a device over USB. The user first
 * picks a product, then a file. IsFileValid loads the file with the loader for that product and
 * keeps it in updateFile. Next the user picks a connected USB device, and VerifyConnectionDevice
 * checks its model and version against that file and wraps both in device. A fourth page fetches
 * the device's active products in the background so one can be chosen, and TransferPageSelected
 * hands device to the wizard manager. Pages depend on each other in order: the connect page reads
 * updateFile, and the product page reads device.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DorsaTro.Comms;
using DorsaTro.FileTransferFirmwareUpdate;
using DorsaTro.PELRETOInfragisticsControls;
using Firmware_Update.Properties;

namespace DorsaTro.ConfigSuite
{
  public class FirmwareUpdate_USBFileTransfer
    : FirmwareUpdateWizardFormBase
  {
    /// <summary>
    /// Set only by IsFileValid, and only when the loaded file's ProductToUpdate matches the
    /// selected product; a later failed check leaves the earlier value in place.
    /// </summary>
    private IFileTransferUpdateFile updateFile;
    /// <summary>
    /// Rebuilt by VerifyConnectionDevice on every successful check while the connect page is
    /// active, so it always pairs the latest chosen device with updateFile.
    /// </summary>
    private FileTransferUpdateDevice device;

    /// <summary>
    /// InitializeComponent must run first, because AddProducts and the filter assignment use
    /// controls it creates.
    /// </summary>
    public FirmwareUpdate_USBFileTransfer(IFirmwareUpdateWizardManager mgr)
      : base(mgr)
    {
      InitializeComponent();

      this.AddProducts();

      this.OpenFile.Filter = CS_Resources.FileFilter_USBFileUpdate
          + CS_Resources.FileFilter_All;

      // The subscription is removed again in EndUpdating; UpdateDeviceList is called straight
      // after so the list is filled before any change event arrives.
      CommsManager.Instance.DeviceListChange
        += DorsaTro.PELRETOThreading.EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(this.OnDeviceListChange));
      this.UpdateDeviceList();
      mgr.AllowAbort = true;
    }

    private void AddProducts()
    {
      // The Elbebex entries are offered only when the feature key is present. The expansion and
      // ECU entries are always added, so the list is never empty and index 0 is valid.
      if (new DorsaTro.Common.Utils.FeatureKeyManager().Contains(DorsaTro.Common.Utils.FeatureKey.FeatureCode.GenCoreAutoTuneConfiguration))
      {
        // Each item's data value is an UpdateFileProduct, which IsFileValid and NewPageSelected
        // cast back from SelectedItem.DataValue.
        this.cbxProductSelect.Items.Add(new Infragistics.Win.ValueListItem(UpdateFileProduct.Elbebex_General_AVRSA, CS_Resources.ElbebexAVR));
        this.cbxProductSelect.Items.Add(new Infragistics.Win.ValueListItem(UpdateFileProduct.Elbebex_General_AVRSA_RAP, CS_Resources.ElbebexRAP));
      }
      this.cbxProductSelect.Items.Add(new Infragistics.Win.ValueListItem(UpdateFileProduct.Expansion_2160_DeviceFirmwareUpdate, CS_Resources.Expansion2160DFUOptionSelectName));
      this.cbxProductSelect.Items.Add(new Infragistics.Win.ValueListItem(UpdateFileProduct.Expansion_2170_DeviceFirmwareUpdate, CS_Resources.Expansion2170DFUOptionSelectName));
      this.cbxProductSelect.Items.Add(new Infragistics.Win.ValueListItem(UpdateFileProduct.ECU_Priridor_DeviceFirmwareUpdate, CS_Resources.ECUDFUOptionSelectName));
      // With the feature key, the default is the Elbebex AVR entry; without it, the 2160 expansion
      // entry becomes item 0.
      this.cbxProductSelect.SelectedIndex = 0;
    }

    /// <summary>
    /// The list order is the page order; the last page is skipped through SkipNextPage when the
    /// update file doesn't support multiple devices.
    /// </summary>
    public override List<Tuple<string, FirmwareUpdateWizardPanel>> GetPanels()
    {
      return new List<Tuple<string, FirmwareUpdateWizardPanel>>()
      {
        new Tuple<string, FirmwareUpdateWizardPanel>(CS_Resources.SelectProduct, this.panelSelectProduct),
        new Tuple<string, FirmwareUpdateWizardPanel>(CS_Resources.SelectUpdateFile, this.panelSelectUpdateFile),
        new Tuple<string, FirmwareUpdateWizardPanel>(CS_Resources.ConnectDevice, this.panelConnectDevice),
        new Tuple<string, FirmwareUpdateWizardPanel>(CS_Resources.SelectProductToUpdate, this.panelMulitpleProducts)
      };
    }

    /// <summary>
    /// Returns the Elbebex product name whatever product is selected in the combo.
    /// </summary>
    public override string DeviceTypeName
    {
      get { return CS_Resources.ElbebexProduct; }
    }

    public override void EndUpdating()
    {
      CommsManager.Instance.DeviceListChange
        -= DorsaTro.PELRETOThreading.EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(this.OnDeviceListChange));
    }

    private void OnDeviceListChange(object sender, EventArgs args)
    {
      this.UpdateDeviceList();
    }

    /// <summary>
    /// Rebuilds the device combo from the USB devices CommsManager reports and keeps the user's
    /// choice by matching display text. For example, if the chosen entry's text still appears after
    /// the rebuild, that entry is selected again; otherwise the first device is selected, or a
    /// placeholder when there are none.
    /// </summary>
    private void UpdateDeviceList()
    {
      string selectedDescription = string.Empty;
      // Only preserve the old description if there are actually devices in the list
      if (this.cbxDeviceSelect.Items.Count > 0 
          && this.cbxDeviceSelect.SelectedItem != null)
      {
        selectedDescription = this.cbxDeviceSelect.SelectedItem.DisplayText;
      }
      
      this.cbxDeviceSelect.Items.Clear();
      bool restoredPreviousSelection = false;
      foreach (IGencomDevice gencomDevice
        in CommsManager.Instance.USBGencomDevices)
      {
        // The cast requires every device in USBGencomDevices to have a channel implementing
        // IUSBChannel, otherwise it throws InvalidCastException.
        DorsaTro.Comms.ModuleDescriptor usbDescriptor =
              ((DorsaTro.Comms.USB.IUSBChannel)gencomDevice.Channel).GetModuleDescriptor;

        string modelCodeDescription = DorsaTro.FileTransfer.
          AssemblyInfoCache.ModelCodeDescription(usbDescriptor.ModelCode,
                                                 usbDescriptor.SoftwareMajorVersionNumber,
                                                 usbDescriptor.SoftwareMinorVersionNumber);

        // This text is also the key for restoring the selection, so if two devices give identical
        // text, the last one added ends up selected.
        string description = string.Format(CS_Resources.USBComboDescription,
          modelCodeDescription, usbDescriptor.SoftwareMajorVersionNumber,
          usbDescriptor.SoftwareMinorVersionNumber, usbDescriptor.USBIdentifier);

        Infragistics.Win.ValueListItem item =
          cbxDeviceSelect.Items.Add(gencomDevice, description);

        if (description == selectedDescription)
        {
          this.cbxDeviceSelect.SelectedItem = item;
          restoredPreviousSelection = true;
        }
      }

      if (restoredPreviousSelection == false)
      {
        // Force the currently selected item to be the first in the list
        // This needs to be done, since the list and selection display
        // will not be reset without a valid item in the list.
        if (this.cbxDeviceSelect.Items.Count > 0)
        {
          this.cbxDeviceSelect.SelectedItem = this.cbxDeviceSelect.Items[0];
        }
        else
        {
          // The placeholder's data value is null, so VerifyConnectionDevice finds no IGencomDevice
          // and treats the device as invalid.
          this.cbxDeviceSelect.SelectedItem = this.cbxDeviceSelect.Items.Insert(0, null, CS_Resources.NoUSBDeviceDetected);
        }        
      }

      // Re-checks the device after every rebuild, because the selected device may have changed or
      // gone away.
      this.VerifyConnectionDevice();
    }

    private void textBoxUSBFilename_TextChanged(object sender, EventArgs e)
    {
      if (this.WizardManager.ActivePanel == this.panelSelectUpdateFile)
      {
        // File.Exists is checked first, and the && skips the loaders for a path that doesn't
        // exist; IsFileValid may also replace updateFile as a side effect.
        bool fileValid = System.IO.File.Exists(this.textBoxUSBFilename.Text) && IsFileValid(this.textBoxUSBFilename.Text);
        OnSelectFilePageUdated(fileValid);
      }
    }

    private void OnSelectFilePageUdated(bool filenameIsValid)
    {
      // On failure the label names the selected product through the item's ToString.
      this.OnEnablingChanged(filenameIsValid, true);
      if (filenameIsValid)
      {
        this.labelError.Visible = false;
      }
      else
      {
        labelError.Text = string.Format(CS_Resources.SelectValidUpdateFile, this.cbxProductSelect.SelectedItem.ToString());
        labelError.Visible = true;
      }
    }

    private void browseFile_OnClick(object sender, EventArgs e)
    {
      // The dialog opens in whatever folder FindUnderRoot returns for the two candidate folder
      // names.
      string rootPath = DorsaTro.Common.Utils.ProjectRoot.FindUnderRoot(new string[] { DorsaTro.ConfigSuite.OEM.Folders.Ext_USBUpdateFiles, 
        DorsaTro.SWBankMgmt.Common.Folders.Ext_ControlHelpFilePath });
      this.OpenFile.InitialDirectory = rootPath;

      if (OpenFile.ShowDialog() == DialogResult.OK)
      {
        // Assigning the text raises TextChanged, which validates the chosen file.
        this.textBoxUSBFilename.Text = OpenFile.FileName;
        this.textBoxUSBFilename.Text = OpenFile.FileName;
      }
    }

    private void comboBoxDevice_ValueChanged(object sender, EventArgs e)
    {
      VerifyConnectionDevice();
    }

    /// <summary>
    /// Decides whether the selected device can take the loaded file. When the connect page is
    /// active, it also sets the wizard's enabling and builds device. On other pages the result is
    /// worked out and then dropped.
    /// </summary>
    private void VerifyConnectionDevice()
    {
      bool deviceValid = false;
      IGencomDevice selectedDevice = null;

      if (this.cbxDeviceSelect.SelectedItem != null)
      {
        Infragistics.Win.ValueListItem item = cbxDeviceSelect.SelectedItem;
        selectedDevice = item.DataValue as IGencomDevice;
        if (selectedDevice != null)
        {
          DorsaTro.Comms.ModuleDescriptor usbDescriptor =
                ((DorsaTro.Comms.USB.IUSBChannel)selectedDevice.Channel).GetModuleDescriptor;
          // The version is built from the model code and the major and minor numbers cast to byte;
          // if those numbers are wider than a byte, values above 255 wrap in an unchecked context.
          DorsaTro.Common.Utils.ModuleVersion softwareVersion = new DorsaTro.Common.Utils.ModuleVersion(usbDescriptor.ModelCode,
          (byte)usbDescriptor.SoftwareMajorVersionNumber,
          (byte)usbDescriptor.SoftwareMinorVersionNumber);

          // Without a loaded file no device is accepted, even one that is connected and
          // recognized.
          if (this.updateFile != null && this.updateFile.CheckModuleAllowed(softwareVersion))
          {
            deviceValid = true;
          }
        }
      }

      if (this.WizardManager.ActivePanel == this.panelConnectDevice)
      {
        OnEnablingChanged(deviceValid, true);
        if (deviceValid && (selectedDevice != null) )
        {
          this.device = new FileTransferUpdateDevice(selectedDevice, this.updateFile);
          // Checking the one-off box means the update does not wait for a reboot;
          // OneOffUpdate_CheckedValueChanged keeps this in step afterwards.
          this.device.WaitForReboot = !this.uxOneOffUpdate.Checked;
        }
      }
    }

    public override void TransferPageSelected()
    {
      // Both enabling flags are cleared before the transfer starts; if no device was ever built,
      // nothing is started.
      OnEnablingChanged(false, false);
      this.StartUpdateProcess();
    }

    private void StartUpdateProcess()
    {
      if (this.device != null)
      {
        this.WizardManager.StartUpdating(this.device, null);
      }
    }

    /// <summary>
    /// Chooses a loader from the selected product; both Elbebex entries share one loader. The file
    /// is accepted only if the loader succeeds and the file's ProductToUpdate equals the selection.
    /// For example, a RAP file loaded while plain AVRSA is selected returns false and leaves the
    /// updateFile field unchanged. The local updateFile hides the field until it is copied across
    /// on success.
    /// </summary>
    private bool IsFileValid(string fileName)
    {
      UpdateFileProduct uiUpdateFileProduct = (UpdateFileProduct)this.cbxProductSelect.SelectedItem.DataValue;
  

      bool updateFileAllowed = false;
      bool updateFileValid = false;
      IFileTransferUpdateFile updateFile = null;

      switch (uiUpdateFileProduct)
      {
        case UpdateFileProduct.Elbebex_General_AVRSA:
        case UpdateFileProduct.Elbebex_General_AVRSA_RAP:
          {
            updateFileValid = ElbebexUpdateFile.TryLoadElbebexUpdateFile(fileName, out updateFile);
            break;
          }
        case UpdateFileProduct.Expansion_2160_DeviceFirmwareUpdate:
          {
            updateFileValid = Expansion2160UpdateFile.TryLoadUpdateFile(fileName, out updateFile);
            break;
          }
        case UpdateFileProduct.Expansion_2170_DeviceFirmwareUpdate:
          {
            updateFileValid = Expansion2170UpdateFile.TryLoadUpdateFile(fileName, out updateFile);
            break;
          }
        case UpdateFileProduct.ECU_Priridor_DeviceFirmwareUpdate:
          {
            updateFileValid = PriridorECUUpdateFile.TryLoadUpdateFile(fileName, out updateFile);
            break;
          }

      }

      bool isSelectedItemValid = false;

      if (updateFileValid)
      {
        if (this.cbxProductSelect.SelectedItem != null && uiUpdateFileProduct == updateFile.ProductToUpdate)
        {
          isSelectedItemValid = true;
        }
      }

      if (updateFile != null && isSelectedItemValid)
      {
        this.updateFile = updateFile;
        updateFileAllowed = true;
      }

      return updateFileAllowed;
    }

    /// <summary>
    /// Sets each page up as it is entered; the wizard manager has already made it the active panel.
    /// </summary>
    public override void NewPageSelected(FirmwareUpdateWizardPanel panel)
    {

      if (this.WizardManager.ActivePanel == this.panelSelectProduct)
      {
        OnEnablingChanged(true, true);
      }
      
      else if (this.WizardManager.ActivePanel == this.panelSelectUpdateFile)
      {
        UpdateFileProduct selectedProduct = (UpdateFileProduct)this.cbxProductSelect.SelectedItem.DataValue;
        // The expansion and ECU products use the DFU filter. The Elbebex products use the USB
        // update filter.
        if (selectedProduct == UpdateFileProduct.Expansion_2160_DeviceFirmwareUpdate
          || selectedProduct == UpdateFileProduct.Expansion_2170_DeviceFirmwareUpdate 
          || selectedProduct == UpdateFileProduct.ECU_Priridor_DeviceFirmwareUpdate)
          
        {
          // The DFU filter is used for the expansion and ECU products and the USB update filter
          // for the Elbebex ones.
          this.OpenFile.Filter = CS_Resources.FileFilter_Dfu
              + "|" + CS_Resources.FileFilter_All;
        }
        else
        {
          this.OpenFile.Filter = CS_Resources.FileFilter_USBFileUpdate
              + CS_Resources.FileFilter_All;
        }
        
        // Next stays disabled until a file is checked; if the box already holds an existing path,
        // it is checked again here, so changing the product after choosing a file is caught.
        OnEnablingChanged(false, true);

        if (this.textBoxUSBFilename.Text != null
          && System.IO.File.Exists(this.textBoxUSBFilename.Text) )
        {
          bool fileValid = this.IsFileValid(this.textBoxUSBFilename.Text);
          OnSelectFilePageUdated(fileValid);
        }
      }
      
      else if (this.WizardManager.ActivePanel == this.panelConnectDevice)
      {
        // updateFile is dereferenced here, so this page is reached only after the file page
        // accepted a file.
        if (!this.updateFile.SupportsMultipleDevices)
        {
          this.WizardManager.SkipNextPage();
        }
        // The checkbox is set before VerifyConnectionDevice so that the new device's WaitForReboot
        // follows the state the update type requires.
        this.UpdateAllowedUpdateUI();
        OnEnablingChanged(false, true);
        VerifyConnectionDevice();
      }
      else if (this.WizardManager.ActivePanel == this.panelMulitpleProducts)
      {
        cbxSelectProduct.Items.Clear();
        // The combo stays disabled until fetched products arrive through
        // UpdateDeviceListUsingMultiUpdateFile.
        cbxSelectProduct.Enabled = false;
        OnEnablingChanged(false, false);
        FetchActiveProducts();
      }
    }

    /// <summary>
    /// Maps the file's allowed update type to the one-off checkbox. OneTimeOnly is checked and
    /// hidden, RepairOnly is unchecked and hidden, and RepairRestorable is checked and left for the
    /// user to change. Any other value leaves the checkbox as it is.
    /// </summary>
    private void UpdateAllowedUpdateUI()
    {
      switch (this.updateFile.AllowedUpdateType)
      {
        case AllowedUpdateTypes.OneTimeOnly:
          {
            this.uxOneOffUpdate.Checked = true;
            this.uxOneOffUpdate.Visible = false;
            break;
          }
        case AllowedUpdateTypes.RepairOnly:
          {
            this.uxOneOffUpdate.Checked = false;
            this.uxOneOffUpdate.Visible = false;
            break;
          }
        case AllowedUpdateTypes.RepairRestorable:
          {
            this.uxOneOffUpdate.Checked = true;
            this.uxOneOffUpdate.Visible = true;
            break;
          }
        default:
          {
            break;
          }
      }
    }

    private void OneOffUpdate_CheckedValueChanged(object sender, EventArgs e)
    {
      if (device != null)
      {
        this.device.WaitForReboot = !this.uxOneOffUpdate.Checked;
      }
    }

    /// <summary>
    /// Can be reached from the fetch-completed handler on another thread, so it re-enters itself on
    /// the UI thread through a synchronous Invoke before touching the combo.
    /// </summary>
    private void UpdateDeviceListUsingMultiUpdateFile(List<MultipleModuleInfo> allTheFiles)
    {
      if (this.cbxSelectProduct.InvokeRequired)
      {
        this.cbxSelectProduct.Invoke((new Action(delegate() { this.UpdateDeviceListUsingMultiUpdateFile(allTheFiles); })));
      }
      else
      {
        this.cbxSelectProduct.Items.Clear();

        foreach (MultipleModuleInfo info in allTheFiles)
        {
          string description = info.Name;
          cbxSelectProduct.Items.Add(info, description);
        }

        // An empty list leaves the combo disabled with nothing selected.
        if (allTheFiles.Count > 0)
        {
          cbxSelectProduct.Enabled = true;
          cbxSelectProduct.SelectedItem = cbxSelectProduct.Items[0];
        }
      }
    }

    private void ShowGettingSupportedDeviceText()
    {
      if (this.labelGettingSupportedDeviceMessage.InvokeRequired)
      {
        this.labelGettingSupportedDeviceMessage.Invoke((new Action(ShowGettingSupportedDeviceText)));
      }
      else
      {
        this.labelGettingSupportedDeviceMessage.Text = CS_Resources.FetchingProducts;
        // Restores the normal text colour, since ShowErrorMessage turns the same label red.
        this.labelGettingSupportedDeviceMessage.Appearance.ForeColor = this.labelSelectProductToUpdate.Appearance.ForeColor;
        this.labelGettingSupportedDeviceMessage.Visible = true;
      }
    }

    private void HideMessage()
    {
      if (this.labelGettingSupportedDeviceMessage.InvokeRequired)
      {
        this.labelGettingSupportedDeviceMessage.Invoke((new Action(HideMessage)));
      }
      else
      {
        this.labelGettingSupportedDeviceMessage.Visible = false;
      }
    }

    private void ShowErrorMessage(string message)
    {
      if (this.labelGettingSupportedDeviceMessage.InvokeRequired)
      {
        this.labelGettingSupportedDeviceMessage.Invoke((new Action(delegate() { ShowErrorMessage(message); })));
      }
      else
      {
        this.labelGettingSupportedDeviceMessage.Text = message;
        this.labelGettingSupportedDeviceMessage.Appearance.ForeColor = System.Drawing.Color.Red;
        this.labelGettingSupportedDeviceMessage.Visible = true;
      }
    }

    /// <summary>
    /// Subscribes before starting the fetch so the completion is not missed if it fires at once;
    /// device must already have been built on the connect page.
    /// </summary>
    private void FetchActiveProducts()
    {
      this.ShowGettingSupportedDeviceText();
      device.FetchActiveProductCompleted += new EventHandler<FileTransferUpdateDevice.FetchActiveProductArgs>(FindActiveProduct);
      device.FetchActiveProducts();
    }

    private void FindActiveProduct(FileTransferUpdateDevice.FetchActiveProductArgs args)
    {
      // Unsubscribing makes the handler fire once per fetch; a new delegate to the same method and
      // target compares equal, so removal works.
      device.FetchActiveProductCompleted -= new EventHandler<FileTransferUpdateDevice.FetchActiveProductArgs>(FindActiveProduct);
      OnEnablingChanged(false, true);

      // A null or empty product list is reported as a fetch error, and the products combo keeps
      // its cleared, disabled state.
      if ((args.ActiveProducts == null) || (args.ActiveProducts.Count == 0))
      {
        ShowErrorMessage(CS_Resources.ErrorFetchingProducts);
      }
      else
      {
        HideMessage();
        UpdateDeviceListUsingMultiUpdateFile(args.ActiveProducts);
      }
    }

    /// <summary>
    /// Matches the EventHandler signature so it can be attached to FetchActiveProductCompleted, and
    /// forwards to the single-argument overload.
    /// </summary>
    private void FindActiveProduct(object sender, FileTransferUpdateDevice.FetchActiveProductArgs args)
    {
      FindActiveProduct(args);
    }

  

    /// <summary>
    /// Passes the chosen product to device before validating it; IsValid returns a reason string,
    /// and null or empty means the product can be updated.
    /// </summary>
    private void cbxSelectProduct_ValueChanged(object sender, EventArgs e)
    {
      if (this.cbxSelectProduct.SelectedItem != null)
      {
        MultipleModuleInfo selectedItem = this.cbxSelectProduct.SelectedItem.DataValue as MultipleModuleInfo;
        this.device.SelectedProduct = selectedItem;
        string invalidReason = selectedItem.IsValid(this.updateFile);
        if (string.IsNullOrEmpty(invalidReason))
        {
          OnEnablingChanged(true, true);
        }
        else
        {
          ShowErrorMessage(invalidReason);
          OnEnablingChanged(false, true);
        }
      }
    }
    #region Windows Form Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (this.components != null)
        {
          this.components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the four wizard panels and their controls, applies localized resources from the Uxs
    /// resource set, and wires the TextChanged, Click, ValueChanged and CheckedValueChanged
    /// handlers used above.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = DorsaTro.Internationalization.Resources.PELRETOResources.Resources(typeof(FirmwareUpdate_USBFileTransfer), "Firmware_Update.Uxs.resources").Manager;
      Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
      this.panelSelectProduct = new DorsaTro.ConfigSuite.FirmwareUpdateWizardPanel();
      this.cbxProductSelect = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraComboEditor();
      this.labelSelectProduct = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
      this.uxOneOffUpdate = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraCheckEditor();
      this.panelSelectUpdateFile = new DorsaTro.ConfigSuite.FirmwareUpdateWizardPanel();
      this.labelError = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
      this.labelSelectUSBFile = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
      this.textBoxUSBFilename = new System.Windows.Forms.TextBox();
      this.browseFile = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
      this.labelStep2 = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
      this.panelConnectDevice = new DorsaTro.ConfigSuite.FirmwareUpdateWizardPanel();
      this.cbxDeviceSelect = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraComboEditor();
      this.labelSelectDevice = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
      this.labelConnectDevice = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
      this.panelMulitpleProducts = new DorsaTro.ConfigSuite.FirmwareUpdateWizardPanel();
      this.labelGettingSupportedDeviceMessage = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
      this.cbxSelectProduct = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraComboEditor();
      this.labelSelectProductToUpdate = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
        this.panelSelectProduct.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.cbxProductSelect)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.uxOneOffUpdate)).BeginInit();
        this.panelSelectUpdateFile.SuspendLayout();
        this.panelConnectDevice.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.cbxDeviceSelect)).BeginInit();
        this.panelMulitpleProducts.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.cbxSelectProduct)).BeginInit();
        this.SuspendLayout();
        // 
        // panelSelectProduct
        // 
        this.panelSelectProduct.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.panelSelectProduct.Controls.Add(this.cbxProductSelect);
        this.panelSelectProduct.Controls.Add(this.labelSelectProduct);
        resources.ApplyResources(this.panelSelectProduct, "panelSelectProduct");
        this.panelSelectProduct.Name = "panelSelectProduct";
        this.panelSelectProduct.ResourceSetName = "Firmware_Update.Uxs.resources";
        // 
        // cbxProductSelect
        // 
        this.cbxProductSelect.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
        resources.ApplyResources(this.cbxProductSelect, "cbxProductSelect");
        this.cbxProductSelect.Name = "cbxProductSelect";
        // 
        // labelSelectProduct
        // 
        resources.ApplyResources(this.labelSelectProduct, "labelSelectProduct");
        this.labelSelectProduct.Name = "labelSelectProduct";
        // 
        // uxOneOffUpdate
        // 
        this.uxOneOffUpdate.Checked = true;
        this.uxOneOffUpdate.CheckState = System.Windows.Forms.CheckState.Checked;
        resources.ApplyResources(this.uxOneOffUpdate, "uxOneOffUpdate");
        this.uxOneOffUpdate.Name = "uxOneOffUpdate";
        this.uxOneOffUpdate.CheckedValueChanged += new System.EventHandler(this.OneOffUpdate_CheckedValueChanged);
        // 
        // panelSelectUpdateFile
        // 
        this.panelSelectUpdateFile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.panelSelectUpdateFile.Controls.Add(this.labelError);
        this.panelSelectUpdateFile.Controls.Add(this.labelSelectUSBFile);
        this.panelSelectUpdateFile.Controls.Add(this.textBoxUSBFilename);
        this.panelSelectUpdateFile.Controls.Add(this.browseFile);
        this.panelSelectUpdateFile.Controls.Add(this.labelStep2);
        resources.ApplyResources(this.panelSelectUpdateFile, "panelSelectUpdateFile");
        this.panelSelectUpdateFile.Name = "panelSelectUpdateFile";
        this.panelSelectUpdateFile.ResourceSetName = "Firmware_Update.Uxs.resources";
        // 
        // labelError
        // 
        resources.ApplyResources(this.labelError, "labelError");
        this.labelError.Name = "labelError";
        // 
        // labelSelectUSBFile
        // 
        resources.ApplyResources(this.labelSelectUSBFile, "labelSelectUSBFile");
        this.labelSelectUSBFile.Name = "labelSelectUSBFile";
        // 
        // textBoxUSBFilename
        // 
        resources.ApplyResources(this.textBoxUSBFilename, "textBoxUSBFilename");
        this.textBoxUSBFilename.Name = "textBoxUSBFilename";
        this.textBoxUSBFilename.TextChanged += new System.EventHandler(this.textBoxUSBFilename_TextChanged);
        // 
        // browseFile
        // 
        resources.ApplyResources(this.browseFile, "browseFile");
        this.browseFile.Name = "browseFile";
        this.browseFile.Click += new System.EventHandler(this.browseFile_OnClick);
        // 
        // labelStep2
        // 
        resources.ApplyResources(this.labelStep2, "labelStep2");
        this.labelStep2.Name = "labelStep2";
        // 
        // panelConnectDevice
        // 
        this.panelConnectDevice.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.panelConnectDevice.Controls.Add(this.uxOneOffUpdate);
        this.panelConnectDevice.Controls.Add(this.cbxDeviceSelect);
        this.panelConnectDevice.Controls.Add(this.labelSelectDevice);
        this.panelConnectDevice.Controls.Add(this.labelConnectDevice);
        resources.ApplyResources(this.panelConnectDevice, "panelConnectDevice");
        this.panelConnectDevice.Name = "panelConnectDevice";
        this.panelConnectDevice.ResourceSetName = "Firmware_Update.Uxs.resources";
        // 
        // cbxDeviceSelect
        // 
        this.cbxDeviceSelect.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
        resources.ApplyResources(this.cbxDeviceSelect, "cbxDeviceSelect");
        this.cbxDeviceSelect.Name = "cbxDeviceSelect";
        this.cbxDeviceSelect.ValueChanged += new System.EventHandler(this.comboBoxDevice_ValueChanged);
        // 
        // labelSelectDevice
        // 
        resources.ApplyResources(this.labelSelectDevice, "labelSelectDevice");
        this.labelSelectDevice.Name = "labelSelectDevice";
        // 
        // labelConnectDevice
        // 
        resources.ApplyResources(this.labelConnectDevice, "labelConnectDevice");
        this.labelConnectDevice.Name = "labelConnectDevice";
        // 
        // panelMulitpleProducts
        // 
        this.panelMulitpleProducts.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.panelMulitpleProducts.Controls.Add(this.labelGettingSupportedDeviceMessage);
        this.panelMulitpleProducts.Controls.Add(this.cbxSelectProduct);
        this.panelMulitpleProducts.Controls.Add(this.labelSelectProductToUpdate);
        resources.ApplyResources(this.panelMulitpleProducts, "panelMulitpleProducts");
        this.panelMulitpleProducts.Name = "panelMulitpleProducts";
        this.panelMulitpleProducts.ResourceSetName = "Firmware_Update.Uxs.resources";
        // 
        // labelGettingSupportedDeviceMessage
        // 
        appearance7.ForeColor = System.Drawing.Color.Black;
        this.labelGettingSupportedDeviceMessage.Appearance = appearance7;
        resources.ApplyResources(this.labelGettingSupportedDeviceMessage, "labelGettingSupportedDeviceMessage");
        this.labelGettingSupportedDeviceMessage.Name = "labelGettingSupportedDeviceMessage";
        // 
        // cbxSelectProduct
        // 
        this.cbxSelectProduct.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
        resources.ApplyResources(this.cbxSelectProduct, "cbxSelectProduct");
        this.cbxSelectProduct.Name = "cbxSelectProduct";
        this.cbxSelectProduct.ValueChanged += new System.EventHandler(this.cbxSelectProduct_ValueChanged);
        // 
        // labelSelectProductToUpdate
        // 
        resources.ApplyResources(this.labelSelectProductToUpdate, "labelSelectProductToUpdate");
        this.labelSelectProductToUpdate.Name = "labelSelectProductToUpdate";
        // 
        // FirmwareUpdate_USBFileTransfer
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.panelMulitpleProducts);
        this.Controls.Add(this.panelConnectDevice);
        this.Controls.Add(this.panelSelectUpdateFile);
        this.Controls.Add(this.panelSelectProduct);
        this.Name = "FirmwareUpdate_USBFileTransfer";
        this.ResourceSetName = "Firmware_Update.Uxs.resources";
        this.panelSelectProduct.ResumeLayout(false);
        this.panelSelectProduct.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.cbxProductSelect)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.uxOneOffUpdate)).EndInit();
        this.panelSelectUpdateFile.ResumeLayout(false);
        this.panelSelectUpdateFile.PerformLayout();
        this.panelConnectDevice.ResumeLayout(false);
        this.panelConnectDevice.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.cbxDeviceSelect)).EndInit();
        this.panelMulitpleProducts.ResumeLayout(false);
        this.panelMulitpleProducts.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.cbxSelectProduct)).EndInit();
        this.ResumeLayout(false);

    }
    #endregion

    private System.ComponentModel.IContainer components;
    private FirmwareUpdateWizardPanel panelSelectProduct;
    private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel labelSelectProduct;
    private FirmwareUpdateWizardPanel panelSelectUpdateFile;
    private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel labelStep2;
    private System.Windows.Forms.TextBox textBoxUSBFilename;
    private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton browseFile;
    private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel labelSelectUSBFile;
    private FirmwareUpdateWizardPanel panelConnectDevice;
    private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel labelConnectDevice;
    private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel labelError;
    private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraCheckEditor uxOneOffUpdate;
    private FirmwareUpdateWizardPanel panelMulitpleProducts;
    private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel labelSelectProductToUpdate;
    /// <summary>
    /// Items carry UpdateFileProduct values, added by AddProducts.
    /// </summary>
    private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraComboEditor cbxProductSelect;
    /// <summary>
    /// Items carry IGencomDevice values, or null for the no-device placeholder.
    /// </summary>
    private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraComboEditor cbxDeviceSelect;
    private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel labelSelectDevice;
    /// <summary>
    /// Items carry MultipleModuleInfo values from the active-product fetch.
    /// </summary>
    private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraComboEditor cbxSelectProduct;
    private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel labelGettingSupportedDeviceMessage;
    }

}
