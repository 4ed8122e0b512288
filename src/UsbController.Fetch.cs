using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DorsaTro.Common.Utils;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.DesignEngine.ScadaComms.FileTransfer;
using DorsaTro.FileHeaders;
using DorsaTro.PELRETOThreading;
using Flash_Tool.Properties;

/// <summary>
/// Reading the configuration from the USB module.
/// </summary>
/// <remarks>
/// The configuration file in its latest layout (BrareLiaFile 1.2), as UpdateToLatestVersion leaves
/// it:
/// <list type="table">
/// <item><term>0</term><description>file header: "DSEB", type 0xD005, version 1.2</description></item>
/// <item><term>8</term><description>words: the module's model number, configuration version,
/// engine interface, expansion configuration version, display definition version (0xFFFF when the
/// file holds none, as every older layout), then language on (1) or off (0). Older layouts lacked
/// the display definition word and had the language word fourth.</description></item>
/// <item><term>20</term><description>one segment a part, each an Int32 length and the part's
/// bytes: engine file, expansion configuration, language, display definition, main configuration.
/// The display definition came with 1.2: the empty segment that UpdateToLatestVersion puts before
/// the last one.</description></item>
/// <item><term>then</term><description>zero filler up to two bytes short of a multiple of 128,
/// then the CRC of all before it (low byte first).</description></item>
/// </list>
/// A fetch reads the main configuration and each other part the loaded configuration holds, from a
/// module of the loaded configuration's model and configuration version.
/// </remarks>
internal partial class UsbController
{
    private const int HeaderWords = 6;
    private const int ModelWord = 0;
    private const int ConfigurationWord = 1;
    private const int EngineInterfaceWord = 2;
    private const int ExpansionWord = 3;
    private const int DisplayDefinitionWord = 4;
    private const int LanguageWord = 5;
    private const ushort NoDisplayDefinition = 0xFFFF;

    private const int EngineSegment = 0;
    private const int ExpansionSegment = 1;
    private const int LanguageSegment = 2;
    private const int DisplayDefinitionSegment = 3;
    private const int MainSegment = 4;

    // The parts in segment order.
    private static readonly FileReader.FileType[] segmentParts =
    {
        FileReader.FileType.ENGINE_FILE,
        FileReader.FileType.EXPANSION_MODULE_CONFIG,
        FileReader.FileType.LANGUAGE_FILE,
        FileReader.FileType.DISPLAY_DEFINITION_FILE,
        FileReader.FileType.MODULE_CONFIG
    };

    // The order of reading, by segment: the main configuration first.
    private static readonly int[] readOrder = { MainSegment, EngineSegment, ExpansionSegment, LanguageSegment, DisplayDefinitionSegment };

    private WorkerThread readWorker;
    private FileReader fileReader;
    private Queue<int> pendingSegments;
    private int readingSegment;
    private MemoryStream readBuffer;
    private byte[][] readSegments;
    private ModuleVersionInfo readVersionInfo;

    public void AbortFileTransfer()
    {
        transferInProgress = false;
        FileReader reader = fileReader;
        if (reader != null)
        {
            reader.UserAbort(AbortStatus.UserCancelled);
        }
    }

    /// <summary>
    /// Reads the configuration from the USB module, on a worker thread; the configuration read
    /// replaces the loaded one.
    /// </summary>
    public void FetchConfiguration()
    {
        try
        {
            ModuleVersionInfo info = moduleContext.ModuleVersionInfo;
            if (!info.IsValid)
            {
                mainView.ShowMessage(Resources.MainForm_DoReadFile_Module_information_didn_t_load_correctly__Please_connect_and_reconnect_the_module,
                    Resources.MainForm_DoReadFile_Module_information_error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            ushort[] words;
            byte[][] segments;
            ReadLatestLayout(configuration, out words, out segments);
            if (!IsMasterMemoryInfoValid(info, words))
            {
                return;
            }

            pendingSegments = new Queue<int>();
            foreach (int segment in readOrder)
            {
                if (segment == MainSegment || segments[segment].Length > 0)
                {
                    pendingSegments.Enqueue(segment);
                }
            }
            readSegments = new byte[segmentParts.Length][];
            for (int segment = 0; segment < readSegments.Length; segment++)
            {
                readSegments[segment] = new byte[0];
            }
            readVersionInfo = info;

            StopReading();
            transferInProgress = true;
            mainView.UpdateButtons();
            mainView.SetProgressVisible(true);
            readWorker = new WorkerThread("Read thread", true);
            readWorker.Start(ReadNextPart);
        }
        catch (Exception ex)
        {
            transferInProgress = false;
            mainView.ShowMessage(Resources.MainForm_DoReadFile_An_exception_occured_before_reading_the_module__ + Environment.NewLine + ex.Message + Environment.NewLine + Resources.MainForm_DoReadFile__Restart_the_application_and_reconnect_the_module,
                Resources.MainForm_DoReadFile_Exception_before_reading_operation, MessageBoxButtons.OK, MessageBoxIcon.Error);
            mainView.UpdateButtons();
        }
    }

    /// <summary>
    /// True when the connected module is of the loaded configuration's model and configuration
    /// version; otherwise the user is told.
    /// </summary>
    private bool IsMasterMemoryInfoValid(ModuleVersionInfo info, ushort[] words)
    {
        bool valid = false;
        try
        {
            valid = info[VersionType.modelNumber] == words[ModelWord] && info[VersionType.currentConfiguration] == words[ConfigurationWord];
            if (!valid)
            {
                mainView.ShowMessage(Resources.MainForm_DoWriteFile_Connected_module_type_or_version_does_not_match_with_the_loaded___read_configuration_,
                    Resources.MainForm_DoWriteFile_Loaded___read_information_mismatch_with_connected_module, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        catch (Exception ex)
        {
            mainView.ShowMessage(Resources.MainForm_IsMasterMemoryInfoValid_An_exception_occured_during_validation__ + Environment.NewLine + ex.Message + Environment.NewLine + Resources.MainForm_IsMasterMemoryInfoValid__Module_might_be_in_an_unstable_state,
                Resources.MainForm_IsMasterMemoryInfoValid_Exception_during_validation, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        return valid;
    }

    /// <summary>
    /// On the worker thread, starts reading the next part, or ends the fetch when none is left.
    /// </summary>
    private void ReadNextPart()
    {
        if (!transferInProgress)
        {
            EndReading();
            return;
        }
        if (pendingSegments.Count == 0)
        {
            FinishReading();
            return;
        }

        try
        {
            GenCommModule module = moduleContext.Module;
            if (module == null)
            {
                // The module was pulled out between parts; the device-list change that follows
                // aborts the fetch and gives the one warning.
                mainView.SetProgressVisible(false);
                StopReading();
                return;
            }
            readingSegment = pendingSegments.Dequeue();
            mainView.SetStatusText(ReadingText(segmentParts[readingSegment]));
            mainView.ResetProgressBarValue();
            readBuffer = new MemoryStream();
            FileReader reader = new FileReader(module, readBuffer, segmentParts[readingSegment], readVersionInfo);
            reader.Completed += EventSurrogate<FileStatusArgs>.For(new EventHandler<FileStatusArgs>(ReaderTransferCompleted));
            reader.Progress += EventSurrogate<FileProgressArgs>.For(new EventHandler<FileProgressArgs>(OnReadProgress));
            reader.Start();
            fileReader = reader;
        }
        catch (Exception ex)
        {
            EndReading();
            mainView.ShowMessage(Resources.MainForm_Read_An_exception_occured_during_reading_operation__ + Environment.NewLine + ex.Message,
                Resources.MainForm_Read_Exception_during_reading_operation, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private static string ReadingText(FileReader.FileType part)
    {
        switch (part)
        {
            case FileReader.FileType.ENGINE_FILE:
                return Resources.MainForm_ReaderTransferCompleted_Reading_Engine___;
            case FileReader.FileType.EXPANSION_MODULE_CONFIG:
                return Resources.MainForm_ReaderTransferCompleted_Reading_Expansion___;
            case FileReader.FileType.LANGUAGE_FILE:
                return Resources.MainForm_ReaderTransferCompleted_Reading_Language___;
            case FileReader.FileType.DISPLAY_DEFINITION_FILE:
                return Resources.MainForm_ReaderTransferCompleted_Reading_DisplayDefinition___;
            default:
                return Resources.MainForm_DoReadFile_Reading_Configuration___;
        }
    }

    private void OnReadProgress(object sender, FileProgressArgs e)
    {
        mainView.Progress = 100 * e.Current / e.Max;
    }

    private void ReaderTransferCompleted(object sender, FileStatusArgs e)
    {
        if (sender != fileReader)
        {
            return;
        }
        fileReader.Dispose();
        fileReader = null;

        if (e.Status == Status.Completed)
        {
            readSegments[readingSegment] = readBuffer.ToArray();
            ReadNextPart();
        }
        else if (e.Status == Status.Aborted || !transferInProgress)
        {
            // A part that ends after the fetch was aborted, as by the module being pulled out,
            // ends it quietly.
            EndReading();
        }
        else if (e.AbortStatus == AbortStatus.Timeout)
        {
            EndReading();
            mainView.ShowMessage(Resources.MainForm_ReaderTransferCompleted_Timeout_when_trying_to_read____Please_retry,
                Resources.MainForm_ReaderTransferCompleted_Timeout_during_reading_operation, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        else
        {
            EndReading();
            mainView.ShowMessage(Resources.MainForm_Read_An_exception_occured_during_reading_operation__,
                Resources.MainForm_Read_Exception_during_reading_operation, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// On the worker thread, all parts are read: they become the loaded configuration, not yet
    /// saved.
    /// </summary>
    private void FinishReading()
    {
        ushort[] words = new ushort[HeaderWords];
        words[ModelWord] = readVersionInfo[VersionType.modelNumber];
        words[ConfigurationWord] = readVersionInfo[VersionType.currentConfiguration];
        words[EngineInterfaceWord] = readVersionInfo[VersionType.currentEngineInterface];
        words[ExpansionWord] = readVersionInfo[VersionType.currentExpansionConfiguration];
        words[DisplayDefinitionWord] = readSegments[DisplayDefinitionSegment].Length > 0 ? readVersionInfo[VersionType.currentDisplayDefinitionVersion] : NoDisplayDefinition;
        words[LanguageWord] = (ushort)(readSegments[LanguageSegment].Length > 0 ? 1 : 0);

        MemoryStream read = WriteLatestLayout(words, readSegments);
        ClearConfiguration();
        configuration = read;
        unsavedRead = true;
        EndReading();
    }

    /// <summary>
    /// Ends the fetch, done or not.
    /// </summary>
    private void EndReading()
    {
        transferInProgress = false;
        mainView.SetProgressVisible(false);
        mainView.ResetStatusText();
        mainView.UpdateButtons();
        StopReading();
    }

    private void StopReading()
    {
        if (readWorker != null)
        {
            readWorker.Quit();
            readWorker.Dispose();
            readWorker = null;
        }
    }

    private static void ReadLatestLayout(MemoryStream file, out ushort[] words, out byte[][] segments)
    {
        BinaryReader reader = new BinaryReader(file);
        file.Position = GenericFileHeader.HEADER_LENGTH;
        words = new ushort[HeaderWords];
        for (int word = 0; word < HeaderWords; word++)
        {
            words[word] = reader.ReadUInt16();
        }
        segments = new byte[segmentParts.Length][];
        for (int segment = 0; segment < segments.Length; segment++)
        {
            segments[segment] = reader.ReadBytes(reader.ReadInt32());
        }
        file.Position = 0;
    }

    private static MemoryStream WriteLatestLayout(ushort[] words, byte[][] segments)
    {
        MemoryStream file = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(file);
        new GenericFileHeader((ushort)BrareLiaFile.FILE_TYPE_CODE, (byte)BrareLiaFile.FILE_MAJOR_VERSION, (byte)BrareLiaFile.FILE_MINOR_VERSION).Save(writer);
        foreach (ushort word in words)
        {
            writer.Write(word);
        }
        foreach (byte[] segment in segments)
        {
            writer.Write(segment.Length);
            writer.Write(segment);
        }
        while ((file.Length + 2) % 128 != 0)
        {
            writer.Write((byte)0);
        }
        writer.Write(CRCMaker.CalculateCRC(file));
        file.Position = 0;
        return file;
    }
}
