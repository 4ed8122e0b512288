using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using System.Threading;
using DorsaTro.FileHeaders;
using DorsaTro.Comms;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.DesignEngine.ScadaComms.FileTransfer;
using DorsaTro.PELRETOThreading;
using DorsaTro.Common.Utils;
using DorsaTro.FileTransfer;
using DorsaTro.Fixups;
using DorsaTro.CommonGui;


/// <summary>
/// Writes a loaded flash configuration to a module
/// </summary>
/// 
internal class FirmwareUpdateController : IGenCommWriteFeedback
{
    private IMainView           mainView;       // view to report status and messages to
    private ModuleContext       moduleContext;  // the connected module

    // loaded flash configuration
    // new file format allows for download of configurations with missing parts
    // the index is the particular module file type
    private Dictionary<DSEFlashFileType, MemoryStream> configFiles;
    private Dictionary<ushort, string> additionalDescriptions;           // any additional module descriptions

    // the version read from the configuration file
    private Version fileVersion;
    // the temp filename for p815
    private string tempFirmwarePath;

    private ulong usbId;

    private bool transferInProgress;
    private bool updatingFirmware;
    private FileWriter fileWriter;
    private IGencomDevice device;
    // Means we keep the module open for the duration of the communications
    private OpenToken openToken;

    // Workspace for the transmission thread:
    private PasswordChecker passwordChecker;

    private bool writeStarted;
    private WorkerThread worker;
    // The window's thread, on which the serial module is made (see GetModule).
    private readonly ThreadBinder thread = new ThreadBinder();

    private ModuleVersionInfo versionInfo;

    // list containing file types, description and sizes that were actually loaded.
    private List<Tuple<DSEFlashFileType, FileWriter.FileType, string>> pendingFiles;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="view"></param>
    /// <param name="context"></param>
    public FirmwareUpdateController(IMainView view, ModuleContext context)
    {
        //form to pass messages to and log data with, etc
        mainView = view;
        ModuleContextAssign(context);
        pendingFiles = new List<Tuple<DSEFlashFileType, FileWriter.FileType, string>>();
    }

    private void ModuleContextAssign(ModuleContext context)
    {
        moduleContext = context;
    }

    /// <summary>
    /// Whether configurations loaded
    /// </summary>
    public bool ConfigurationLoaded
    {
        get { return configFiles != null; }
    }

    /// <summary>
    /// Release the configs we have loaded
    /// </summary>
    private void ReleaseConfigurations()
    {
        if (configFiles != null)
        {
            foreach (MemoryStream file in configFiles.Values)
            {
                file.Dispose();
            }
        }
        // Clearing configFiles makes ConfigurationLoaded false. Release also stops the worker and
        // removes the temporary firmware file.
        configFiles = null;
        fileVersion = new Version();
        DeleteTempFile();
        StopWorking();
        AssemblyInfoCache.AdditionalModelDescriptions = null;
    }

    /// <summary>
    /// Stops the worker and tidies things
    /// </summary>
    private void StopWorking()
    {
        if (worker != null)
        {
            worker.Quit();
            worker.Dispose();
            worker = null;
        }
    }

    /// <summary>
    /// Load a configuration from a file, parsing the headers out
    /// </summary>
    /// <param name="filepath"></param>
    public void LoadFirmwareFile(string filepath)
    {
        FileStream fStream = new FileStream(filepath, FileMode.Open, FileAccess.Read);
        BinaryReader reader = new BinaryReader(fStream);

        try
        {
            // skip the file identifier
            reader.ReadBytes(8);

            // read the file version
            byte maj = reader.ReadByte(); 
            byte min = reader.ReadByte(); 
            byte sub = reader.ReadByte();
            fileVersion = new Version(maj, min, sub);

            // check that the flash tool knows about the correct number of file types
            // and all of its headers present
            if (reader.ReadByte() == Enum.GetValues(typeof(DSEFlashFileType)).Length)
            {
                Dictionary<DSEFlashFileType, int> types = new Dictionary<DSEFlashFileType, int>();
                foreach (DSEFlashFileType fileType in Enum.GetValues(typeof(DSEFlashFileType)))
                {
                    // Each header entry carries its own type code, so the table order need not
                    // match the enum order. A size of zero marks a part missing from the package.
                    DSEFlashFileType ft = (DSEFlashFileType)reader.ReadByte();
                    int sz = reader.ReadInt32();
                    if (sz != 0)
                        types[ft] = sz;
                }

                configFiles = new Dictionary<DSEFlashFileType, MemoryStream>();
                // Part data is laid out in enum order, not header order, and only parts with a
                // non-zero size take up bytes.
                foreach (DSEFlashFileType fileType in Enum.GetValues(typeof(DSEFlashFileType)))
                {
                    if (types.ContainsKey(fileType))
                    {
                        MemoryStream st = new MemoryStream(reader.ReadBytes(types[fileType]));
                        configFiles[fileType] = st;
                    }
                }

                // get the number of additional descriptions, and store them
                byte numlabels = reader.ReadByte();
                additionalDescriptions = new Dictionary<ushort, string>();
                for (int i = 0; i < numlabels; ++i)
                {
                    ushort num = reader.ReadUInt16();
                    string desc = reader.ReadString();
                    additionalDescriptions[num] = desc;
                }
                AssemblyInfoCache.AdditionalModelDescriptions = additionalDescriptions;

                // if there's enough filler then it could be a V2 file.
                // Check CRC and filler bytes.
                bool checkCRC = true;
                // The file ends in a 2-byte CRC aligned so the CRC finishes on a 128-byte
                // boundary; this is the zero filler still needed before it. Example: at position
                // 300, (300+2)%128 = 46, so 82 filler bytes follow. A result of 128 means no
                // filler is needed.
                long fillerRemaining = 128 - (fStream.Position + 2) % 128;
                if (fillerRemaining != 128)
                {
                    for (int i = 0; i < fillerRemaining; ++i)
                    {
                        // Any non-zero filler byte means the layout is not the padded CRC form, so
                        // the whole file is rejected as bad rather than read further.
                        if (reader.ReadByte() != 0)
                        {
                            checkCRC = false;
                            break;
                        }
                    }
                }

                if (checkCRC)
                {
                    // The CRC is computed over the stream from its current position, which is
                    // expected to be just before the CRC word; the order of these two reads
                    // matters.
                    ushort calccrc = CRCMaker.CalculateCRC(fStream);
                    ushort readcrc = reader.ReadUInt16();
                    if (calccrc != readcrc)
                        checkCRC = false;
                }

                if (!checkCRC)
                {
                    mainView.ShowMessage(FixupFile.isBadFile, Main.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ReleaseConfigurations();
                }
            }
            else
            {
                mainView.ShowMessage(Flash_Tool.Properties.Resources.MainForm_OpenConfigurationFile_Flash_Tool_does_not_support_reading_of_this_file_version__,
                               Flash_Tool.Properties.Resources.MainForm_DoWriteFile_Flash_Tool_requires_updating,
                               MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        finally
        {
            fStream.Close();
        }
    }

    /// <summary>
    /// If currently transferring then show some sort of warning. For use when closing the parent form.
    /// </summary>
    /// <returns>True if it's ok to close the application</returns>
    public bool ConfirmClose()
    {
        bool closeApp = true;
        // Closing is always refused while firmware is being flashed. During a file transfer the
        // user may confirm, which aborts the writer.
        if (updatingFirmware)
        {
            closeApp = false;
        }
        else if (FileTransferInProgress)
        {
            if (MessageBox.Show(Flash_Tool.Properties.Resources.MainForm_MainForm_FormClosing_Are_you_sure_you_want_to_close_the_application_while_transferring__Module_might_get_to_an_unstable_state_,
                                        Flash_Tool.Properties.Resources.MainForm_MainForm_FormClosing_Closing_while_transferring,
                                        MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
            {
                closeApp = false;
            }
            else if (fileWriter != null)
            {
                fileWriter.UserAbort(AbortStatus.Closing);
            }
        }
        return closeApp;
    }

    // Whether a download to the module is currently running.
    public bool FileTransferInProgress
    {
        get { return transferInProgress; }
    }

    /// <summary>
    /// Checks whether the Gencom device has changed or became disconnected
    /// </summary>
    /// <param name="device"></param>
    /// <returns></returns>
    public bool IsDeviceConnected(IGencomDevice device)
    {
        // A null device means USB, so the connection state comes from the module context.
        if (device == null)
        {
            return moduleContext.ModuleIsConnected;
        }
        else
        {
            return CommsManager.Instance.GencomDevices.Contains(device);
        }
    }

    /// <summary>
    /// Resets the file writer
    /// </summary>
    public void Reset()
    {
        ReleaseConfigurations();
    }

    /// <summary>
    /// Start the download procedure
    /// </summary>
    public void StartUpdate(IGencomDevice dev)
    {
        // The USB ID is captured before any reset, because the module drops off the bus during the
        // firmware update and is looked up again by this ID.
        usbId = moduleContext.USBID;
        device = dev;
        writeStarted = false;
        transferInProgress = true;
        mainView.UpdateButtons(); // call to allow enabling of the check modules button.
        // When no firmware update is needed, configuration files are sent on the calling thread,
        // and writeStarted stays false unless a file is actually sent.
        if (IsFirmwareUpdateRequired())
        {
            StopWorking();
            // Start check/write thread:
            worker = new WorkerThread("Write thread", true);
            worker.Start(delegate
            {
                DoWriteFile();
            });
        }
        else
        {
            SendConfigurationFiles();
        }
    }

    /// <summary>
    /// On a worker thread, send the files to the module
    /// </summary>
    private void DoWriteFile()
    {
        writeStarted = true;
        if (device == null)
        {
            DoUSBWriteFile();
        }
        else
        {
            DoSerialWriteFile();
        }
    }

    /// <summary>
    /// Do a serial write. Force a firmware update first
    /// </summary>
    private void DoSerialWriteFile()
    {
        mainView.ShowMessage(string.Format("Force update to P815 firmware before updating configuration files.\n\nPlease ensure no other ComAp applications are running.\n\nIf your system appears to hang momentarily while doing this, please wait until complete. Flash Tool will not be responsive during this operation.", Environment.NewLine), "Serial Configuration Update Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        mainView.SetStatusText("Updating firmware");
        updatingFirmware = true;
        UnpackFirmware();
        if (tempFirmwarePath == null)
            return;
        DorsaTro.ConfigSuite.FirmwareUpdater fw = DorsaTro.ConfigSuite.FirmwareUpdater.ForceP815Update(tempFirmwarePath, device);
        DialogResult firmwareResult = fw.UpdateFirmware();
        fw.Dispose();
        updatingFirmware = false;

        if (firmwareResult == DialogResult.OK)
        {
            mainView.SetStatusText("Waiting for module");
            // Serial has no module-presence polling, so a fixed delay stands in for it before
            // IsModulePresent checks the device again.
            Thread.Sleep(2000);     // wait two seconds for the module to power down
            transferInProgress = true;
            mainView.UpdateButtons();
            SendConfigurationFiles();
        }
        else
        {
            Fail("Firmware update failed.\nDownload aborted.");
        }
    }

    /// <summary>
    /// Do a USB write
    /// </summary>
    private void DoUSBWriteFile()
    {
        bool canReset = false;
        transferInProgress = true;
        mainView.UpdateButtons();
        // The reset write is only attempted when controlFunctionFlags4 bit 0x8000 is clear and controlFunctionFlags2 bit
        // 0x200 is set. Otherwise the module must already be in bootloader mode, which is passed
        // on to the updater as !canReset.
        if (moduleContext.ModuleVersionInfo.IsValid && (moduleContext.ModuleVersionInfo.Version(VersionType.controlFunctionFlags4) & 0x8000) == 0)
        {
            canReset = (moduleContext.ModuleVersionInfo.Version(VersionType.controlFunctionFlags2) & 0x200) != 0;
        }

        if (canReset)
        {
            List<ushort> values = new List<ushort>();
            values.Add(35786);
            values.Add(29749);
            // The reset is sent as an immediate write. Its completion is reported through
            // RequestCompleted, and a failure is silenced by the empty RequestFailed.
            GenCommWriteRequest request = new GenCommWriteRequest(4104, values);
            moduleContext.Module.WriteRegistersImmediate(request, this);
            moduleContext.ReleaseModule();
        }
        else
        {
            mainView.ShowMessage("Not able to reset device as it needs to be in bootloader mode.", "Firmware Update Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            moduleContext.ReleaseModule();
        }

        mainView.SetStatusText("Updating firmware");
        updatingFirmware = true;
        UnpackFirmware();
        if (tempFirmwarePath == null)
            return;
        DorsaTro.ConfigSuite.FirmwareUpdater fw = DorsaTro.ConfigSuite.FirmwareUpdater.ForceUSBUpdate(tempFirmwarePath, usbId, !canReset);
        DialogResult firmwareResult = fw.UpdateFirmware();
        fw.Dispose();
        updatingFirmware = false;

        if (firmwareResult == DialogResult.OK)
        {
            mainView.SetStatusText("Waiting for module");
            if (WaitForUsbModule())
            {
                SendConfigurationFiles();
            }
            else
            {
                Fail("P815 module not found. Erase failed.");
            }
        }
        else
        {
            Fail("Firmware update failed.\nDownload aborted.");
        }
    }

    /// <summary>
    /// Returns true if a new firmware is required
    /// </summary>
    private bool IsFirmwareUpdateRequired()
    {
        if (device == null)
        {
            Version embeddedVer = moduleContext.GetFWVersion();
            // Over USB the firmware is only forced when the embedded version differs from the file
            // version, unless the user overrides with Control held. Serial always forces the
            // update.
            bool result = fileVersion != embeddedVer;
            result = ConfirmWrite(result, "firmware");
            return result;
        }
        return true;
    }

    /// <summary>
    /// Writes the firmware part of the configuration to a temporary file for sending
    /// </summary>
    private void UnpackFirmware()
    {
        // Any earlier temporary firmware file is removed before a new one is created, so only one
        // exists at a time.
        DeleteTempFile();
        if (configFiles.ContainsKey(DSEFlashFileType.Firmware))
        {
            tempFirmwarePath = Path.GetTempFileName();

            FileInfo temp = new FileInfo(tempFirmwarePath);
            temp.Attributes = FileAttributes.Temporary;
            FileStream dstFile = new FileStream(tempFirmwarePath, FileMode.Create, FileAccess.Write);
            // The part stream is rewound because it may have been read before; CopyTo starts from
            // the current position.
            configFiles[DSEFlashFileType.Firmware].Position = 0;
            configFiles[DSEFlashFileType.Firmware].CopyTo(dstFile);
            dstFile.Close();
        }
        else
        {
            // Fail runs and the path stays null, so the caller stops before building the updater.
            Fail("Cannot send this configuration file without the firmware included");
        }
    }

    /// <summary>
    /// Delete the temporary file sent as the module firmware
    /// </summary>
    private void DeleteTempFile()
    {
        if (!string.IsNullOrEmpty(tempFirmwarePath))
        {
            try
            {
                File.Delete(tempFirmwarePath);
            }
            catch
            {
                // ignore failure to delete the temporary file
            }
            tempFirmwarePath = null;
        }
    }

    /// <summary>
    /// Wait until the USB module comes back online
    /// </summary>
    /// <returns></returns>
    private bool WaitForUsbModule()
    {
        // Polls every 500 ms for up to 10 s until exactly one USB module carries the saved ID. It
        // then waits a further second before the final presence check.
        DateTime timeout = DateTime.Now + TimeSpan.FromSeconds(10);
        while (DateTime.Now < timeout && !FoundUsbIdOnce(usbId))
        {
            Thread.Sleep(500);
        }
        // wait a little longer to allow initial communication to start
        Thread.Sleep(1000);
        return IsModulePresent();
    }

    private bool IsModulePresent()
    {
        // serial or usb - different method
        if (device == null)
            return FoundUsbIdOnce(usbId) && usbId == moduleContext.USBID; // need just one USB device with same id
        else
            return IsDeviceConnected(device);
    }

    /// <summary>
    /// Finished because of an error or abort
    /// </summary>
    /// <param name="reason">reason to tell the user</param>
    private void Fail(string reason)
    {
        mainView.SetProgressVisible(false);
        mainView.SetStatusText("Failed");
        // Only serial paths hold an open token; USB never opens one here.
        if (openToken != null && device != null)
        {
            device.Close(openToken);
            openToken = null;
        }
        mainView.ShowMessage(reason, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        transferInProgress = false;
        updatingFirmware = false;
        mainView.ResetStatusText();
        mainView.UpdateButtons();
        StopWorking();
    }

    /// <summary>
    /// On worker thread, sends the files to the module once the firmware is there
    /// </summary>
    private void SendConfigurationFiles()
    {
        if (IsModulePresent())   // either USB or serial, we have the device...!
        {
            pendingFiles.Clear();
            // create a list of files to send
            QueueFile(DSEFlashFileType.Discrete, FileWriter.FileType.DSEDiscreteList, "discrete file");
            QueueFile(DSEFlashFileType.Modular, FileWriter.FileType.DSEModularList, "modular file");
            QueueFile(DSEFlashFileType.Application, FileWriter.FileType.DSEApplication, "application file");
            QueueFile(DSEFlashFileType.Language, FileWriter.FileType.DSELanguage, "language file");
            QueueFile(DSEFlashFileType.ProtectionTable, FileWriter.FileType.DSEProtections, "protections file");
            QueueFile(DSEFlashFileType.Resources, FileWriter.FileType.DSEResources, "resource file");
            if (pendingFiles.Count > 0)
            {
                CheckPassword();
            }
            else
            {
                Finish();
            }
        }
        else
        {
            // there is no device... !!!
            Fail("No module was detected for download.");
        }
    }

    /// <summary>
    /// Unlocks the module for writing, asking for a PIN if needed
    /// </summary>
    private void CheckPassword()
    {
        GenCommModule module = GetModule();
        // The module is unlocked at LEVEL2 before any part is written; the value 3 is passed on to
        // PasswordChecker unchanged.
        passwordChecker = new PasswordChecker(module, PasswordChecker.PasswordStatus.LEVEL2, 3);
        passwordChecker.Completed += new EventHandler<PasswordCheckerCompletedEventArgs>(OnPasswordCompleted);
        passwordChecker.TimedOut += new EventHandler<PasswordCheckerCompletedEventArgs>(OnPasswordTimedOut);
        passwordChecker.PasswordRequired += new EventHandler<PasswordCheckerEventArgs>(passwordChecker_PasswordRequired);
        passwordChecker.Start();
    }

    /// <summary>
    /// A password timeout still goes on to collect module information rather than failing.
    /// </summary>
    void OnPasswordTimedOut(object sender, PasswordCheckerCompletedEventArgs e)
    {
        CollectModuleInformation();
    }

    void passwordChecker_PasswordRequired(object sender, PasswordCheckerEventArgs e)
    {
        PinForm pin = PinForm.Instance;
        if (pin.PromptForPin() == DialogResult.OK)
        {
            passwordChecker.SendPassword(pin.Pin);
        }
        else
        {
            Fail("Download aborted.\nPassword not entered.");
        }
    }

    void OnPasswordCompleted(object sender, PasswordCheckerCompletedEventArgs e)
    {
        PasswordChecker.State state = e.FinalState;
        if (state == PasswordChecker.State.Unlocked)
        {
            CollectModuleInformation();
        }
        else if (state == PasswordChecker.State.Timeout)
        {
            Fail("Download aborted.\nModule communications timed out (for control setpoints protection). Please try again.");
        }
        else
        {
            Fail("Download aborted.\nCould not send password to module to enable write (for control setpoints protection). Please try again.");
        }
    }

    private void CollectModuleInformation()
    {
        mainView.SetStatusText("Collecting information");
        GenCommModule module = GetModule();
        if (device != null)
        {
            // A serial device is held open from here until Finish or Fail closes the token.
            openToken = device.Open();
        }

        ModuleInfoFetcher fetch = new ModuleInfoFetcher(module);
        fetch.Completed += EventSurrogate<ModuleInfoCompletedEventArgs>.For(new EventHandler<ModuleInfoCompletedEventArgs>(fetch_Completed));
        fetch.Start();
    }

    void fetch_Completed(object sender, ModuleInfoCompletedEventArgs e)
    {
        if (e.FinalState == ModuleInfoFetcher.State.Completed)
        {
            versionInfo = e.VersionInfo;
            SendNextFile();
        }
        else
        {
            Fail("Cannot proceed with download as module information\nwas not collected. Please try again.");
        }
    }

    private void QueueFile(DSEFlashFileType  type, FileWriter.FileType wtype, string desc)
    {
        if (configFiles.ContainsKey(type))
        {
            // add a new tuple to the list
            pendingFiles.Add(new Tuple<DSEFlashFileType,FileWriter.FileType,string>(type, wtype, desc));
        }
    }

    /// <summary>
    /// On worker thread, create file writer then start the operation
    /// </summary>
    /// <param name="type"></param>
    /// <param name="writeType"></param>
    /// <param name="description"></param>
    private bool SendFile(DSEFlashFileType type, FileWriter.FileType writeType, string description)
    {
        MemoryStream stream = null;
        bool readyToReceive = false;
        configFiles.TryGetValue(type, out stream);

        if (stream != null)
        {
            stream.Position = 0;
            // CheckFileHeader leaves the stream at position 0 after reading the header, so the
            // writer sends the whole part.
            if (CheckFileHeader(writeType, stream))
            {
                readyToReceive = true;
                mainView.SetProgressVisible(true);
                mainView.ResetProgressBarValue();
                mainView.SetStatusText("Sending " + description);
            
                GenCommModule module = GetModule();

                writeStarted = true;

                // Protections files are written with a memory offset of 1; all other types use 0.
                ushort mOffset = (writeType == FileWriter.FileType.DSEProtections) ? (ushort)1 : (ushort)0;

                fileWriter = new FileWriter(module, stream, writeType,
                        stream.Length, mOffset, versionInfo);
                fileWriter.Completed += EventSurrogate<FileStatusArgs>.For(new EventHandler<FileStatusArgs>(OnFileCompleted));
                fileWriter.Progress += EventSurrogate<FileProgressArgs>.For(new EventHandler<FileProgressArgs>(OnFileProgress));
                fileWriter.Start();
            }
        }

        return readyToReceive;
    }

    /// <summary>
    /// Gets the GenComm module, either serial or USB
    /// </summary>
    /// <returns></returns>
    private GenCommModule GetModule()
    {
        GenCommModule module;
        if (device == null)
        {
            module = moduleContext.Module;
        }
        else
        {
            // Made on the window's thread, as its device event handlers are bound to the thread
            // that makes it and the write thread ends; a later send reuses the module.
            module = thread.Return<GenCommModule>(delegate() { return GenCommModule.FindOrCreateModule(device, 10); }, true);
        }
        return module;
    }

    /// <summary>
    /// Check the preconditions for each file type that can be checked
    /// </summary>
    /// <param name="type">Type</param>
    /// <param name="stream">File</param>
    /// <returns>True if the file is good to use</returns>
    private bool CheckFileHeader(FileWriter.FileType type, Stream stream)
    {
        bool ok = true;
        if (type == FileWriter.FileType.DSEProtections)
        {
            ok = CheckGenericLanguageHeader(stream);
        }
        else if (type == FileWriter.FileType.DSEApplication)
        {
            ok = CheckMainModulesHeader(stream);
        }
        else if (type == FileWriter.FileType.DSELanguage)
        {
            ok = CheckDiscreteModulesHeader(stream);
        }
        else if (type == FileWriter.FileType.DSEResources)
        {
            ok = CheckEngineHeader(stream);
        }

        return ok;
    }

    /// <summary>
    /// Ensures that the Language file has the correct type, version etc
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    private bool CheckGenericLanguageHeader(Stream stream)
    {
        bool ok = true;
        if (device != null)
        {
            ok = false;
        }
        else
        {
            LanguageFileHeader header = new LanguageFileHeader(new BinaryReader(stream));
            stream.Position = 0;
            // Over serial, the protections part is always refused, because module version data is
            // not compared on that path.
            if (!versionInfo.IsValid)
            {
                ok = false;
            }
            else if (versionInfo.Version(VersionType.requiredLanguageModuleClass) != header.ModuleClass)
            {
                ok = false;
            }
            else if (versionInfo.Version(VersionType.requiredLanguageFileType) != header.FileTypeCode)
            {
                ok = false;
            }
            else if ((versionInfo[VersionType.requiredLanguage] & 0xFF00) >> 8 != header.MajorVersion)
            {
                ok = false;
            }
        }
        if (!ok)
        {
            mainView.ShowMessage("The language file doesn't seem to be congruent with the module's language.\nFile download has been aborted.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        return ok;
    }

    /// <summary>
    /// Ensures the main modules file is compatible
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    private bool CheckMainModulesHeader(Stream stream)
    {
        bool ok = CheckGenericVersionsCompatibility(VersionType.currentConfiguration, stream);
        ok = ConfirmWrite(ok, "Modular file");
        return ok;
    }

    /// <summary>
    /// Ensures the discrete modules file is compatible
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    private bool CheckDiscreteModulesHeader(Stream stream)
    {
        bool ok = CheckGenericVersionsCompatibility(VersionType.currentExpansionConfiguration, stream);
        ok = ConfirmWrite(ok, "Discrete modules file");
        return ok;
    }

    /// <summary>
    /// Ensures the engine file is compatible
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    private bool CheckEngineHeader(Stream stream)
    {
        bool ok = true;
        if (device == null)
        {
            EngineFileHeader header = new EngineFileHeader(new BinaryReader(stream));
            stream.Position = 0;
            if (versionInfo.IsValid)
            {
                // Over USB, the engine part is only written when the module's engine data differs
                // from the file in version, in build (for model major 7 and above), in type or in
                // variant. A variant of ushort.MaxValue is not compared. Example: major 3, minor 2
                // gives 0x0302.
                ok = false;
                ushort moduleEngVersion = versionInfo[VersionType.currentEngineModule];
                ushort fileEngVersion = (ushort)((header.EngineMajorVersion << 8) + header.EngineMinorVersion);
                if (moduleEngVersion != fileEngVersion)
                {
                    ok = true;
                }
                // 7 << 8 is 0x0700, so this compares major 7 and above in the high byte.
                if (!ok && versionInfo[VersionType.currentEngineInterface] >= 7 << 8 && versionInfo[VersionType.currentEngineModuleBuild] != header.EngineBuildVersion)
                {
                    ok = true;
                }
                if (!ok)
                {
                    if (versionInfo[VersionType.currentEngineType] != header.EngineTypeCode)
                    {
                        ok = true;
                    }
                    ushort moduleEngTypeFlags = versionInfo[VersionType.currentEngineTypeFlags];
                    if (moduleEngTypeFlags != ushort.MaxValue && moduleEngTypeFlags != header.EngineTypeFlags)
                    {
                        ok = true;
                    }
                }
            }
        }
        ok = ConfirmWrite(ok, "Engine");
        return ok;
    }

    /// <summary>
    /// Compares the specified version in the module's memory with the file header.
    /// </summary>
    /// <param name="versType"></param>
    /// <param name="stream"></param>
    /// <returns>False if both versions are the same</returns>
    private bool CheckGenericVersionsCompatibility(VersionType versType, Stream stream)
    {
        bool ok = true;
        if (device == null)
        {
            GenericFileHeader header = new GenericFileHeader(new BinaryReader(stream));
            stream.Position = 0;

            if (versionInfo.IsValid)
            {
                ushort mod = versionInfo[versType];
                // Packs the file version as major in the high byte and minor in the low byte to
                // match the module register. Example: 2.5 becomes 0x0205. Equal versions mean the
                // write is skipped.
                ushort file = (ushort)((header.MajorVersion << 8) + header.MinorVersion);
                if (mod == file)
                {
                    ok = false;
                }
            }
        }
        return ok;
    }

    /// <summary>
    /// If the write is not needed and Control is held, asks the user whether to write anyway
    /// </summary>
    /// <param name="ok"></param>
    /// <param name="filetype"></param>
    /// <returns>True if the write operation to the module goes ahead</returns>
    private bool ConfirmWrite(bool ok, string filetype)
    {
        // A write the checks would skip can go ahead only when Control is held. Control+Shift
        // skips the question, and without Control the part is skipped silently.
        if (!ok && (Control.ModifierKeys & Keys.Control) == Keys.Control)
        {
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {    // they know what they're doing - stop warning!
                ok = true;
            }
            else
            {
                ok = MessageBox.Show("Modular file doesn't seem to be congruent with the module's configuration.\n\nContinue anyway with the download of the " + filetype + "?\nFile download may be aborted after" + filetype + " check.",
                                   "Clear", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            }
        }
        return ok;
    }

    private void OnFileProgress(object sender, FileProgressArgs e)
    {
        // Current is multiplied by 100 before dividing, so integer percent values are not
        // truncated to 0. Example: 30 of 120 gives 25.
        mainView.Progress = 100 * e.Current / e.Max;
    }

    private void OnFileCompleted(object sender, FileStatusArgs e)
    {
        // The writer is cleared before the next part starts, so ConfirmClose only aborts a live
        // writer.
        fileWriter = null;
        if (e.Status == Status.Completed)
        {
            SendNextFile();
        }
        else if (e.Status == Status.Aborted)
        {
            // A user abort ends quietly without Fail. transferInProgress is not cleared here.
            mainView.SetProgressVisible(false);
            mainView.ResetStatusText();
            mainView.UpdateButtons();
        }
        else
        {
            Fail("Download aborted. Module might be in an unstable state.");
        }
    }

    /// <summary>
    /// On worker thread, goes to the next file or notifies that we've finished
    /// </summary>
    private void SendNextFile()
    {
        // An abort clears transferInProgress, which stops the chain of parts being sent.
        if (transferInProgress)   // continue upload when there is no abort flag set
        {
            bool done = false;
            while (!done)
            {
                // A part whose header check is declined is dropped and the loop moves on to the
                // next part. The loop only exits once a writer has been started, or it finishes
                // when the queue empties.
                if (pendingFiles.Count > 0)
                {
                    Tuple<DSEFlashFileType, FileWriter.FileType, string> item = pendingFiles[0];
                    pendingFiles.RemoveAt(0);
                    done = SendFile(item.Item1, item.Item2, item.Item3);
                }
                else
                {
                    Finish();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// On working thread, all operations are done. Report to the user that things went OK.
    /// </summary>
    private void Finish()
    {
        mainView.SetProgressVisible(false);
        mainView.SetStatusText("Complete");
        // Only a USB write that actually started takes the module back after completion.
        if (device == null && writeStarted)
        {
            moduleContext.ReacquireModule();
        }
        if (openToken != null && device != null)
        {
            device.Close(openToken);
            openToken = null;
        }
        if (writeStarted)
        {
            mainView.ShowMessage("Module has been configured successfully.", "Finished", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        else
        {
            mainView.ShowMessage("Existing module firmware was not configured.", "Finished", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        transferInProgress = false;
        mainView.ResetStatusText();
        mainView.UpdateButtons();
        StopWorking();
    }

    /// <summary>
    /// Find out whether exactly one detected USB module has the given USB ID.
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    private bool FoundUsbIdOnce(ulong target)
    {
        bool found = false;
        foreach (IGencomDevice dev in CommsManager.Instance.USBGencomDevices)
        {
            if (((DorsaTro.Comms.USB.IUSBChannel)dev.Channel).GetModuleDescriptor.USBIdentifier == target)
            {
                // A second match clears the result and stops the scan, so duplicates report false.
                if (found)
                {
                    found = false;
                    break;
                }
                found = true;
            }
        }
        return found;
    }

    #region State stuff

    /// <summary>
    /// Called when the reset write request completes
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="request"></param>
    public void RequestCompleted(object sender, GenCommWriteRequest request)
    {
        // This handler fails on completion, not on error, so a completed reset write ends the
        // transfer with "Write operation failed."
        Fail("Write operation failed.");
    }

    /// <summary>
    /// Deliberately empty so that no error window is shown if the write fails.
    /// </summary>
    public void RequestFailed(object sender, GenCommWriteRequest request, GenCommError error)
    {
    }

    /// <summary>
    /// Always operate because we want to do stuff regardless of state
    /// </summary>
    public bool Active
    {
        // Always true, so write feedback is processed whatever state the controller is in.
        get { return true; }
    }
    #endregion
}
