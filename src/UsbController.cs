using System;
using System.IO;
using System.Windows.Forms;
using DorsaTro.Common.Utils;
using DorsaTro.FileHeaders;
using Flash_Tool.Properties;

/// <summary>
/// Holds a configuration (.pcf) opened from disk or read from the USB module, and saves it.
/// </summary>
internal partial class UsbController
{
    private readonly IMainView mainView;
    private readonly ModuleContext moduleContext;

    // The configuration in the latest file layout; null when none is loaded.
    private MemoryStream configuration;
    // Set when the configuration came from the module and has not been saved since.
    private bool unsavedRead;
    private bool transferInProgress;

    public UsbController(IMainView view, ModuleContext context)
    {
        mainView = view;
        moduleContext = context;
    }

    public bool ConfigurationLoaded
    {
        get { return configuration != null; }
    }

    public bool ModuleIsConnected
    {
        get { return moduleContext.ModuleIsConnected; }
    }

    public bool FileTransferInProgress
    {
        get { return transferInProgress; }
    }

    /// <summary>
    /// Called after the device list changed; a module lost during a transfer ends it.
    /// </summary>
    public void UpdateHardwareIDs()
    {
        if (transferInProgress && !moduleContext.ModuleIsConnected)
        {
            AbortFileTransfer();
            mainView.ShowMessage(Resources.MainForm_CommsManagerDeviceListChange_Module_disconnected_while_transferring__Module_might_be_in_an_unstable_state__Please_write_a_new_configuration_to_the_module,
                Resources.MainForm_CommsManagerDeviceListChange_Module_disconnected_while_transferring, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    public void ClearConfiguration()
    {
        if (configuration != null)
        {
            configuration.Dispose();
        }
        configuration = null;
        unsavedRead = false;
    }

    /// <summary>
    /// Loads a configuration file, bringing an older layout up to the latest. A file that is not
    /// a configuration, or whose CRC is wrong, is refused and nothing stays loaded.
    /// </summary>
    public void OpenPCFFile(string filename)
    {
        ClearConfiguration();
        try
        {
            MemoryStream file = new MemoryStream(File.ReadAllBytes(filename));
            GenericFileHeader header = new GenericFileHeader(new BinaryReader(file));
            MemoryStream latest = null;
            if (header.FileTypeCode == BrareLiaFile.FILE_TYPE_CODE && header.MajorVersion == BrareLiaFile.FILE_MAJOR_VERSION && HasValidCRC(file))
            {
                latest = BrareLiaFile.UpdateToLatestVersion(file, header.MinorVersion);
            }

            if (latest == null)
            {
                mainView.ShowMessage(Resources.MainForm_DoLoadFromFile_Loaded_configuration_is_corrupted_or_is_from_a_module_not_supported_by_this_tool_,
                    Resources.MainForm_DoLoadFromFile_Loaded_configuration_corrupted_or_not_compatible, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            latest.Position = 0;
            configuration = latest;
        }
        catch (Exception ex)
        {
            mainView.ShowMessage(Resources.MainForm_DoLoadFromFile_Exception_during_loading_operation__ + Environment.NewLine + ex.Message,
                Resources.MainForm_DoLoadFromFile__Exception_during_loading, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Writes the loaded configuration to a file.
    /// </summary>
    public void SaveToPCFFile(string filename)
    {
        try
        {
            File.WriteAllBytes(filename, configuration.ToArray());
            unsavedRead = false;
        }
        catch (Exception ex)
        {
            mainView.ShowMessage(Resources.MainForm_DoSaveToFile_Exception_during_saving_operation__ + Environment.NewLine + ex.Message,
                Resources.MainForm_DoSaveToFile__Exception_saving_loading, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// True when the program may close: a transfer is asked about, and an unsaved configuration
    /// read from the module is offered for saving.
    /// </summary>
    public bool DoExitCheck()
    {
        if (transferInProgress)
        {
            if (MessageBox.Show(Resources.MainForm_MainForm_FormClosing_Are_you_sure_you_want_to_close_the_application_while_transferring__Module_might_get_to_an_unstable_state_,
                    Resources.MainForm_MainForm_FormClosing_Closing_while_transferring, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
            {
                return false;
            }
            AbortFileTransfer();
        }
        else if (unsavedRead && configuration != null)
        {
            DialogResult answer = MessageBox.Show(Resources.MainForm_MainForm_FormClosing_Are_you_sure_you_want_to_close_the_application_without_saving_the_read_configuration_,
                Resources.MainForm_MainForm_FormClosing_Save_before_closing, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (answer == DialogResult.Cancel)
            {
                return false;
            }
            if (answer == DialogResult.No)
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "*.pcf|*.pcf";
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                SaveToPCFFile(dialog.FileName);
            }
        }
        return true;
    }

    private static bool HasValidCRC(MemoryStream file)
    {
        if (file.Length < GenericFileHeader.HEADER_LENGTH + 2)
        {
            return false;
        }
        file.Seek(-2, SeekOrigin.End);
        ushort crc = CRCMaker.CalculateCRC(file);
        ushort expected = (ushort)(file.ReadByte() | (file.ReadByte() << 8));
        file.Position = 0;
        return crc == expected;
    }
}
