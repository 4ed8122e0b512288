using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using DorsaTro.Attributes;
using DorsaTro.Common.FileHandling;
using DorsaTro.Common.Utils;
using DorsaTro.ConfigSuite;
using DorsaTro.FileHeaders;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinStatusBar;
using Stubs.Devices;
using Xunit;

/// <summary>
/// Firmware packages (.fpc): opened, sent to the simulated USB module, cleared by Connect
/// to External Device and closing while one is sent.
/// </summary>
public class FirmwareTests
{
    private static UltraButton Send
    {
        get { return Ui.Field<UltraButton>("fetchConfigurationUltraButton"); }
    }

    [Fact]
    public void OpensAPackageAndRefusesOneWithABadCrc()
    {
        string good = Package(1, 0, 0, null, Parts());
        byte[] bytes = File.ReadAllBytes(good);
        bytes[bytes.Length - 1] ^= 0xFF;
        string bad = Ui.Folder("bad.fpc");
        File.WriteAllBytes(bad, bytes);
        try
        {
            Open(good);
            Assert.Equal("Send Configuration", Ui.Run(() => Send.Text));
            Open(bad);
            Assert.Contains("CRC", Ui.AnswerDialog());
            Assert.True(Ui.WaitFor(() => Send.Text == "Fetch Configuration"));
        }
        finally
        {
            File.Delete(good);
            File.Delete(bad);
        }
    }

    [Fact]
    public void SendFlashesTheFirmwareAndWritesEachPart()
    {
        SimulatedUsbModule module = Connect(new SimulatedUsbModule(major: 1, minor: 2, build: 3));
        byte[][] parts = Parts();
        string package = Package(2, 0, 7, Firmware(module, 2, 0, 7), parts);
        try
        {
            Open(package);
            Ui.Form.BeginInvoke((Action)(() => Send.PerformClick()));
            // The firmware update wizard is a dialog of its own: answer what comes after it.
            Assert.True(Ui.WaitFor(() => Ui.Status == "Waiting for module", 60000), Ui.Status);
            Assert.Contains("Module has been configured successfully.", Ui.AnswerDialog());
            Assert.True(Ui.WaitFor(() => Ui.Status == "USB module connected (firmware 2.0.7)"), Ui.Status);
            for (int type = 1; type <= 6; type++)
                Assert.Equal(parts[type - 1], module.Files.GetPart((byte)(0x10 + type)));
        }
        finally
        {
            Disconnect(module, package);
        }
    }

    [Fact]
    public void SendWithTheModulesFirmwareVersionWritesOnlyTheParts()
    {
        SimulatedUsbModule module = Connect(new SimulatedUsbModule(major: 1, minor: 2, build: 3));
        byte[][] parts = Parts();
        string package = Package(1, 2, 3, new byte[10], parts[0]);
        try
        {
            Open(package);
            Ui.Form.BeginInvoke((Action)(() => Send.PerformClick()));
            Assert.Contains("Module has been configured successfully.", Ui.AnswerDialog());
            Assert.Null(module.FirmwareImage);
            Assert.Equal(parts[0], module.Files.GetPart(0x11));
        }
        finally
        {
            Disconnect(module, package);
        }
    }

    [Fact]
    public void APackageWithoutFirmwareIsRefusedWhenTheFirmwareMustChange()
    {
        SimulatedUsbModule module = Connect(new SimulatedUsbModule(major: 1, minor: 2, build: 3));
        string package = Package(2, 0, 7, null, Parts()[0]);
        try
        {
            Open(package);
            Ui.Form.BeginInvoke((Action)(() => Send.PerformClick()));
            Assert.Contains("without the firmware included", Ui.AnswerDialog());
            Assert.False(Ui.WaitFor(() => Modal() != null, 3000), "a dialog opened after the refusal");
            Assert.Null(module.Files.GetPart(0x11));
        }
        finally
        {
            // The module was let go for the firmware updater before the refusal, and nothing
            // takes it back after a failed send.
            Ui.Field<ModuleContext>("moduleContext").ReacquireModule();
            Disconnect(module, package);
        }
    }

    [Fact]
    public void WrongPinAbortsTheSend()
    {
        SimulatedUsbModule module = Connect(new SimulatedUsbModule(major: 1, minor: 2, build: 3));
        module.Files.SetPin(1234);
        string package = Package(1, 2, 3, new byte[10], Parts()[0]);
        try
        {
            Open(package);
            Ui.Form.BeginInvoke((Action)(() => Send.PerformClick()));
            for (int attempt = 0; attempt < 3; attempt++)
                EnterPin("4321");
            Assert.Contains("Could not send password", Ui.AnswerDialog());
            Assert.Null(module.Files.GetPart(0x11));
        }
        finally
        {
            Disconnect(module, package);
        }
    }

    [Fact]
    public void ConnectToExternalDeviceClearsThePackage()
    {
        SimulatedUsbModule module = Connect(new SimulatedUsbModule());
        string package = Package(1, 0, 0, null, Parts());
        try
        {
            Open(package);
            Assert.Equal("Send Configuration", Ui.Run(() => Send.Text));
            Ui.Run(() =>
            {
                Ui.Field<UltraButton>("commsDeviceConnectUltraButton").PerformClick();
                return 0;
            });
            Assert.Equal("Fetch Configuration", Ui.Run(() => Send.Text));
            Assert.False(Ui.Run(() => Send.Enabled));
        }
        finally
        {
            Disconnect(module, package);
        }
    }

    [Fact]
    public void ClosingIsRefusedWhileFlashingAndAbortsATransferWhenConfirmed()
    {
        SimulatedUsbModule module = Connect(new SimulatedUsbModule(major: 1, minor: 2, build: 3));
        byte[] large = Parts()[0].Concat(new byte[200000]).ToArray();
        string package = Package(2, 0, 7, Firmware(module, 2, 0, 7), large);
        try
        {
            Open(package);
            Ui.Form.BeginInvoke((Action)(() => Send.PerformClick()));
            Assert.True(Ui.WaitFor(() => Modal() is DorsaTro.ConfigSuite.FirmwareUpdater), Ui.Status);
            Func<bool?> closes = Close();
            Assert.True(Ui.WaitFor(() => closes() == false), "asked or closed while flashing");

            Assert.True(Ui.WaitFor(() => Ui.Status == "Sending discrete file", 60000), Ui.Status);
            closes = Close();
            Assert.Contains("Closing while transferring", Ui.AnswerDialog());
            Assert.True(Ui.WaitFor(() => closes() == true));
            Assert.True(Ui.WaitFor(() => !Ui.Field<UltraStatusBar>("statusBar").Panels["progress"].Visible));
            Assert.Null(module.Files.GetPart(0x11));
        }
        finally
        {
            // The program ends after an abort on closing, leaving its transfer flag set and the
            // module let go; the shared window goes on without them.
            object controller = Ui.Field<object>("firmwareUpdateController");
            controller.GetType().GetField("transferInProgress", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, false);
            Ui.Field<ModuleContext>("moduleContext").ReacquireModule();
            Disconnect(module, package);
        }
    }

    [Fact]
    public void AWrappedFirmwareImageNamedWithACIsSavedOnceAndLoaded()
    {
        byte[] plain = { 1, 2, 3, 4 };
        FirmwareFileInfo image = new FirmwareFileInfo("core.bin", 0x102000, FirmwareFileType.Application, 0);
        image.LoadBytes(plain);
        PELRETOFirmwareUpdateInformationAttribute info = new PELRETOFirmwareUpdateInformationAttribute(
            SimulatedUsbModule.DefaultModelCode, "", "1", 0, 2, 0, 7, 2, 0, 7, "");
        string path = Path.Combine(Path.GetTempPath(), "fw" + Guid.NewGuid().ToString("N") + ".dll");
        try
        {
            new WrapAssemblyBuilder().Save(path, info, new List<FirmwareFileInfo> { image });
            Assert.Equal(plain, image.Binary);

            List<FirmwareFileInfo> loaded = new List<FirmwareFileInfo>();
            new WrapAssemblyBuilder().LoadFrom(path, ref info, ref loaded);
            Assert.Equal(plain, loaded.Single().Binary);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void ATaskWhoseConditionEqualsTheHardwareVariantRunsBeforeTheUpdate()
    {
        XElement task = XElement.Parse("<Task Class=\"DorsaTro.ConfigSuite.ShowMessageTask\" Hook=\"PreUpdate\" Conditions=\"HW=1\">"
            + "<Parameters message_caption=\"c\" message_text=\"t\" ok_to_continue=\"false\" /></Task>");
        PELRETOFirmwareUpdateInformationAttribute info = new PELRETOFirmwareUpdateInformationAttribute(
            SimulatedUsbModule.DefaultModelCode, "", "1", 0, 2, 0, 7, 2, 0, 7, "");
        string path = Path.Combine(Path.GetTempPath(), "fw" + Guid.NewGuid().ToString("N") + ".dll");
        try
        {
            new WrapAssemblyBuilder().Save(path, "", "", info, new List<FirmwareFileInfo>(), new List<XElement> { task });
            FirmwareUpdateTaskManager tasks = new FirmwareUpdateTaskManager { CurrentHardwareVariant = 1 };
            tasks.ParseUpdateFile(path);
            bool? goesOn = null;
            Ui.Form.BeginInvoke((Action)(() => goesOn = tasks.RunTasksForHook(FirmwareTaskHook.PreUpdate)));
            Ui.AnswerDialog();
            Assert.True(Ui.WaitFor(() => goesOn == false));
        }
        finally
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// Asks the window to close as its close button does, and gives whether it would close (null
    /// until known). The window is left open. (Mono ignores a close of any window while a modal
    /// dialog is open, such as the firmware update wizard.)
    /// </summary>
    private static Func<bool?> Close()
    {
        bool? closes = null;
        Ui.Form.BeginInvoke((Action)(() =>
        {
            FormClosingEventArgs e = new FormClosingEventArgs(CloseReason.UserClosing, false);
            typeof(MainForm).GetMethod("MainForm_FormClosing", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Ui.Form, new object[] { Ui.Form, e });
            closes = !e.Cancel;
        }));
        return () => closes;
    }

    /// <summary>
    /// Plugs the module in and waits until the program has read its versions.
    /// </summary>
    private static SimulatedUsbModule Connect(SimulatedUsbModule module)
    {
        SimulatedUsbModule.Plug(module);
        Assert.True(Ui.WaitFor(() => Ui.Field<ModuleContext>("moduleContext").ModuleVersionInfo.IsValid));
        return module;
    }

    /// <summary>
    /// Unplugs the module and clears the package, as Connect to External Device does.
    /// </summary>
    private static void Disconnect(SimulatedUsbModule module, string package)
    {
        SimulatedUsbModule.Unplug(module);
        Ui.WaitFor(() => Ui.Status == "USB module not connected");
        Ui.Run(() =>
        {
            Ui.Form.GetType().GetMethod("CommsManager_CommunicationDeviceChange", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Ui.Form, new object[] { null, EventArgs.Empty });
            return 0;
        });
        File.Delete(package);
    }

    /// <summary>
    /// Opens a file as Open Config File does, the file named and Open clicked in its dialog.
    /// </summary>
    private static void Open(string path)
    {
        Ui.ChooseFile("OpenPCFDialog", "openConfigurationUltraButton", path);
    }

    /// <summary>
    /// Types a PIN into the PIN form and presses OK.
    /// </summary>
    private static void EnterPin(string pin)
    {
        Form dialog = null;
        // Shown: the form has cleared the PIN and has no accept button until four characters are typed.
        Assert.True(Ui.WaitFor(() => (dialog = Modal()) is DorsaTro.CommonGui.PinForm && dialog.AcceptButton == null));
        dialog.Invoke((Action)(() =>
        {
            dialog.Controls.OfType<MaskedTextBox>().Single().Text = pin;
            // Under Mono a text box's caret blinks from another window thread too: it is let go
            // here, on the form's thread, before the form goes.
            ((Control)dialog.AcceptButton).Focus();
            dialog.AcceptButton.PerformClick();
        }));
        Assert.True(Ui.WaitFor(() => !dialog.Visible));
    }

    private static Form Modal()
    {
        return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && f != Ui.Form);
    }

    /// <summary>
    /// A firmware image for the module's model: a wrapped assembly holding one application image,
    /// at the address given, whose first three words (little-endian) are the version the
    /// simulated USB module takes from it.
    /// </summary>
    private static byte[] Firmware(SimulatedUsbModule module, ushort major, ushort minor, ushort build)
    {
        byte[] image = new byte[3000];
        BitConverter.GetBytes(major).CopyTo(image, 0);
        BitConverter.GetBytes(minor).CopyTo(image, 2);
        BitConverter.GetBytes(build).CopyTo(image, 4);
        return Firmware(module.ModelCode, module.HardwareVariant, module.ModelVariant, 0x102000, image, major, minor, build);
    }

    internal static byte[] Firmware(ushort modelCode, byte hardwareVariant, byte modelVariant, uint address, byte[] image, ushort major, ushort minor, ushort build)
    {
        FirmwareFileInfo application = new FirmwareFileInfo("application.bin", address, FirmwareFileType.Application, 0);
        application.LoadBytes(image);
        PELRETOFirmwareUpdateInformationAttribute info = new PELRETOFirmwareUpdateInformationAttribute(
            modelCode, "", hardwareVariant.ToString(), modelVariant, major, minor, build, major, minor, build, "");
        string path = Path.Combine(Path.GetTempPath(), "fw" + Guid.NewGuid().ToString("N") + ".dll");
        new WrapAssemblyBuilder().Save(path, info, new List<FirmwareFileInfo> { application });
        byte[] bytes = File.ReadAllBytes(path);
        File.Delete(path);
        return bytes;
    }

    /// <summary>
    /// The six parts after the firmware, each starting with a generic file header that the
    /// program's checks take against the simulated module's registers: versions that differ from
    /// the module's, a protections part of the module's language file type (1), major version (1)
    /// and module class (1), and a resources part whose engine version (3.2) differs.
    /// </summary>
    private static byte[][] Parts()
    {
        byte[][] parts = new byte[6][];
        for (int i = 0; i < 6; i++)
        {
            parts[i] = Enumerable.Range(0, 150 + 100 * i).Select(b => (byte)(b * 7 + i)).ToArray();
            new GenericFileHeader((ushort)(i == 4 ? 1 : 0x1000 + i), (byte)(i == 4 ? 1 : 9), 9).Save(new BinaryWriter(new MemoryStream(parts[i])));
        }
        parts[4][8] = 1;
        parts[4][9] = 0;
        parts[5][12] = 3;
        parts[5][13] = 2;
        return parts;
    }

    /// <summary>
    /// A firmware package (.fpc) as LoadFirmwareFile reads it: the generic header (0xD009, 1.0),
    /// the package's firmware version, the part count and table (type, size), the parts in type
    /// order, no extra model descriptions, zero filler and the CRC ending on a 128-byte boundary.
    /// </summary>
    internal static string Package(byte major, byte minor, byte build, byte[] firmware, params byte[][] parts)
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        new GenericFileHeader(0xD009, 1, 0).Save(writer);
        writer.Write(new byte[] { major, minor, build, 7 });
        byte[][] all = new byte[][] { firmware }.Concat(parts).ToArray();
        for (int type = 0; type < 7; type++)
        {
            writer.Write((byte)type);
            writer.Write(type < all.Length && all[type] != null ? all[type].Length : 0);
        }
        foreach (byte[] part in all.Where(p => p != null))
            writer.Write(part);
        writer.Write((byte)0);
        while ((stream.Position + 2) % 128 != 0)
            writer.Write((byte)0);
        writer.Write(CRCMaker.CalculateCRC(stream));
        // A short name: Mono's file dialog can hang scrolling a long one into view.
        string path = Ui.Folder("package.fpc");
        File.WriteAllBytes(path, stream.ToArray());
        return path;
    }
}
