using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DorsaTro.Comms;
using DorsaTro.Common.Utils;
using DorsaTro.FileHeaders;
using Infragistics.Win.Misc;
using Stubs.Devices;
using Xunit;

public class ConfigurationTests
{
    private const ushort Model = SimulatedUsbModule.DefaultModelCode;
    private const ushort ConfigurationVersion = 0x0102; // the simulated module's firmware 1.2

    [Fact]
    public void OpenBringsAnOlderConfigurationToTheLatestLayout()
    {
        byte[] engine = Bytes(200, 1), language = Bytes(70, 2), main = Bytes(300, 3);
        string path = Temp(Pcf(1, new ushort[] { Model, ConfigurationVersion, 0x0100, 1, 0x0100 }, engine, new byte[0], language, main));
        SimulatedUsbModule module = SimulatedUsbModule.Plug();
        try
        {
            Open(path);
            Assert.Equal(Pcf(2, new ushort[] { Model, ConfigurationVersion, 0x0100, 0x0100, 0xFFFF, 1 }, engine, new byte[0], language, new byte[0], main), Loaded());
            Assert.True(Ui.WaitFor(() => Button("saveConfigurationUltraButton").Enabled && Button("fetchConfigurationUltraButton").Enabled));

            // A firmware package opened after it takes its place.
            string package = FirmwareTests.Package(1, 0, 0, null, engine);
            Open(package);
            File.Delete(package);
            Assert.Null(Loaded());
        }
        finally
        {
            Clear(module, path);
        }
    }

    [Fact]
    public void FetchReadsTheConfigurationFromTheModuleAndClosingAsksToSaveIt()
    {
        byte[] engine = Bytes(200, 4), language = Bytes(129, 5), main = Bytes(300, 6);
        SimulatedUsbModule module = SimulatedUsbModule.Plug();
        module.Files.PutPart(ModuleFileStore.MainConfiguration, main);
        module.Files.PutPart(ModuleFileStore.EngineFile, engine);
        module.Files.PutPart(ModuleFileStore.Language, language);
        string path = Temp(Pcf(2, new ushort[] { Model, ConfigurationVersion, 0, 0, 0xFFFF, 1 }, new byte[] { 1 }, new byte[0], new byte[] { 1 }, new byte[0], new byte[] { 1 }));
        try
        {
            Open(path);
            Fetch();
            Assert.True(Ui.WaitFor(() => Button("fetchConfigurationUltraButton").Enabled));
            Assert.Equal(Pcf(2, new ushort[] { Model, ConfigurationVersion, 0x0100, 0x0100, 0xFFFF, 1 }, engine, new byte[0], language, new byte[0], main), Loaded());

            Ui.Form.BeginInvoke((Action)(() => Ui.Form.Close()));
            Assert.StartsWith("Save before closing:", Ui.AnswerDialog(DialogResult.Cancel));
            Assert.True(Ui.Run(() => Ui.Form.Visible));
        }
        finally
        {
            Clear(module, path);
        }
    }

    [Fact]
    public void SavedConfigurationOpensAgain()
    {
        byte[] file = Pcf(2, new ushort[] { Model, ConfigurationVersion, 0x0100, 0x0100, 0x0100, 0 }, Bytes(10, 7), Bytes(20, 8), new byte[0], Bytes(30, 9), Bytes(40, 10));
        string path = Temp(file), saved = Ui.Folder("saved.pcf");
        File.Delete(saved);
        try
        {
            Open(path);
            Ui.ChooseFile("SaveToPCFDialog", "saveConfigurationUltraButton", saved);
            Assert.True(Ui.WaitFor(() => File.Exists(saved)));
            Clear(null, path);
            Open(saved);
            Assert.Equal(file, Loaded());
        }
        finally
        {
            Clear(null, saved);
        }
    }

    [Fact]
    public void CorruptFileLeavesNothingLoaded()
    {
        byte[] file = Pcf(2, new ushort[] { Model, ConfigurationVersion, 0, 0, 0xFFFF, 0 }, new byte[0], new byte[0], new byte[0], new byte[0], Bytes(50, 11));
        file[30] ^= 1;
        string path = Temp(file);
        try
        {
            Open(path);
            Assert.StartsWith("Loaded configuration corrupted or not compatible:", Ui.AnswerDialog());
            Assert.Null(Loaded());
            Assert.False(Ui.Run(() => Button("saveConfigurationUltraButton").Enabled));
        }
        finally
        {
            Clear(null, path);
        }
    }

    [Fact]
    public void FetchFromAModuleThatStopsAnsweringTimesOut()
    {
        SimulatedUsbModule module = SimulatedUsbModule.Plug();
        module.Files.PutPart(ModuleFileStore.MainConfiguration, Bytes(10, 12));
        byte[] file = Pcf(2, new ushort[] { Model, ConfigurationVersion, 0, 0, 0xFFFF, 0 }, new byte[0], new byte[0], new byte[0], new byte[0], new byte[] { 1 });
        string path = Temp(file);
        try
        {
            Open(path);
            Ready();
            module.Files.Silent = true;
            Fetch();
            Assert.StartsWith("Timeout during reading operation:", Ui.AnswerDialog(DialogResult.OK, 30000));
            Assert.Equal(file, Loaded());
        }
        finally
        {
            module.Files.Silent = false;
            Clear(module, path);
        }
    }

    [Fact]
    public void ModulePulledOutDuringAFetchGivesTheUnplugWarningAlone()
    {
        SimulatedUsbModule module = SimulatedUsbModule.Plug();
        module.Files.PutPart(ModuleFileStore.MainConfiguration, Bytes(4000, 13));
        module.Files.PutPart(ModuleFileStore.EngineFile, Bytes(4000, 14));
        byte[] file = Pcf(2, new ushort[] { Model, ConfigurationVersion, 0, 0, 0xFFFF, 0 }, new byte[] { 1 }, new byte[0], new byte[0], new byte[0], new byte[] { 1 });
        string path = Temp(file);
        try
        {
            Open(path);
            Fetch();
            Assert.True(Ui.WaitFor(() => Ui.Status.StartsWith("Reading")));
            SimulatedUsbModule.Unplug(module);
            Assert.StartsWith("Module disconnected while transferring:", Ui.AnswerDialog());
            Assert.Null(Ui.AnswerDialog(DialogResult.OK, 3000));
            Assert.Equal(file, Loaded());
            Assert.True(Ui.WaitFor(() => !Ui.Field<Infragistics.Win.UltraWinStatusBar.UltraStatusBar>("statusBar").Panels["progress"].Visible));
        }
        finally
        {
            Clear(module, path);
        }
    }

    [Fact]
    public void FetchFromAModuleWhoseDeviceIdReadsZeroIsRefused()
    {
        SimulatedUsbModule module = new SimulatedUsbModule();
        for (ushort address = 0x8D0D; address <= 0x8D10; address++)
            module[address] = 0;
        SimulatedUsbModule.Plug(module);
        string path = Temp(Pcf(2, new ushort[] { Model, ConfigurationVersion, 0, 0, 0xFFFF, 0 }, new byte[0], new byte[0], new byte[0], new byte[0], new byte[] { 1 }));
        try
        {
            Open(path);
            Assert.True(Ui.WaitFor(() => Button("fetchConfigurationUltraButton").Enabled));
            Ui.Form.BeginInvoke((Action)(() => Button("fetchConfigurationUltraButton").PerformClick()));
            Assert.StartsWith("Module information error:", Ui.AnswerDialog());
        }
        finally
        {
            Clear(module, path);
        }
    }

    [Fact]
    public void ACompressedPartKeepsTheBytesAfterItsLastRepeatedPhrase()
    {
        byte[] part = { 0x20, 0x00, 0x20 };
        Stream shrunk, expanded;
        Assert.NotEqual(0, FileCompression.ShrinkFile(new MemoryStream(part), 1, out shrunk));
        Assert.NotEqual(0, FileCompression.ExpandFile(shrunk, 1, out expanded));
        Assert.Equal(part, ((MemoryStream)expanded).ToArray());
    }

    /// <summary>
    /// A configuration file (.pcf): the header (0xD005, 1.minor), the words, the segments (Int32
    /// length, bytes), zero filler and the CRC ending on a 128-byte boundary.
    /// </summary>
    private static byte[] Pcf(byte minor, ushort[] words, params byte[][] segments)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        new GenericFileHeader(0xD005, 1, minor).Save(writer);
        foreach (ushort word in words)
            writer.Write(word);
        foreach (byte[] segment in segments)
        {
            writer.Write(segment.Length);
            writer.Write(segment);
        }
        while ((stream.Position + 2) % 128 != 0)
            writer.Write((byte)0);
        writer.Write(CRCMaker.CalculateCRC(stream));
        return stream.ToArray();
    }

    private static byte[] Bytes(int count, int seed)
    {
        return Enumerable.Range(seed, count).Select(i => (byte)(i * 7)).ToArray();
    }

    private static string Temp(byte[] file)
    {
        // A short name: Mono's file dialog can hang scrolling a long one into view.
        string path = Ui.Folder("config.pcf");
        File.WriteAllBytes(path, file);
        return path;
    }

    private static UltraButton Button(string name)
    {
        return Ui.Field<UltraButton>(name);
    }

    /// <summary>
    /// Opens a file as Open Config File does, the file named and Open clicked in its dialog.
    /// </summary>
    private static void Open(string path)
    {
        Ui.ChooseFile("OpenPCFDialog", "openConfigurationUltraButton", path);
    }

    /// <summary>
    /// Waits until the module's information has been read and Fetch is enabled.
    /// </summary>
    private static void Ready()
    {
        Assert.True(Ui.WaitFor(() => Ui.Field<ModuleContext>("moduleContext").ModuleVersionInfo.IsValid && Button("fetchConfigurationUltraButton").Enabled));
    }

    private static void Fetch()
    {
        Ready();
        Ui.Form.BeginInvoke((Action)(() => Button("fetchConfigurationUltraButton").PerformClick()));
    }

    private static object Controller
    {
        get { return Ui.Field<object>("usbController"); }
    }

    /// <summary>
    /// The configuration loaded, or null.
    /// </summary>
    private static byte[] Loaded()
    {
        return Ui.Run(() => ((MemoryStream)Controller.GetType().GetField("configuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Controller))?.ToArray());
    }

    /// <summary>
    /// Puts things back: no configuration loaded, the module unplugged, the file deleted.
    /// </summary>
    private static void Clear(SimulatedUsbModule module, string path)
    {
        Ui.Run(() =>
        {
            Controller.GetType().GetMethod("ClearConfiguration").Invoke(Controller, null);
            object firmware = Ui.Field<object>("firmwareUpdateController");
            firmware.GetType().GetMethod("Reset").Invoke(firmware, null);
            Ui.Form.UpdateButtons();
            return 0;
        });
        if (module != null)
            SimulatedUsbModule.Unplug(module);
        File.Delete(path);
    }
}
