using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DorsaTro.Comms;
using DorsaTro.Common.Utils;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Stubs.Devices;
using Xunit;

public class SerialTests
{
    private const string PortsSetting = "FLASHTOOL_SERIAL_PORTS";
    private const uint FirmwareAddress = 0x8000;
    private static string portsBefore;

    [Fact]
    public void SerialModuleIsListedWhileItRunsAndStaysSelected()
    {
        SimulatedSerialModule module = Start();
        try
        {
            Assert.True(Ui.WaitFor(() => Item(module) != null));
            Assert.Equal("USB", Ui.Run(() => Combo.Items[0].DisplayText));

            // The selection is kept when the device list changes.
            Ui.Run(() => Combo.SelectedItem = Item(module));
            Ui.Run(() => typeof(MainForm).GetMethod("CommsManager_DeviceListChange", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Ui.Form, new object[] { null, EventArgs.Empty }));
            Assert.Same(Item(module), Ui.Run(() => Combo.SelectedItem));
        }
        finally
        {
            Stop(module);
        }
        Assert.True(Ui.WaitFor(() => Item(module) == null && Ui.Form.USBIsSelected));
    }

    [Fact]
    public void SendFlashesTheFirmwareAndWritesThePartsOverTheSerialLink()
    {
        SimulatedSerialModule module = Start();
        byte[] image = Bytes(700, 1), discrete = Bytes(300, 2), application = Bytes(129, 3);
        string package = FirmwareTests.Package(2, 0, 0, FirmwareTests.Firmware(module.ModelCode, module.HardwareVariant, module.ModelVariant, FirmwareAddress, image, 2, 0, 0), discrete, null, application);
        try
        {
            Assert.True(Ui.WaitFor(() => Item(module) != null));
            Ui.Run(() => Combo.SelectedItem = Item(module));
            Open(package);
            void Send()
            {
                Assert.True(Ui.WaitFor(() => Ui.Field<UltraButton>("fetchConfigurationUltraButton").Enabled));
                Ui.Form.BeginInvoke((Action)(() => Ui.Field<UltraButton>("fetchConfigurationUltraButton").PerformClick()));
                Assert.StartsWith("Serial Configuration Update Warning:", Ui.AnswerDialog());

                // The firmware wizard opens on the write thread; Next starts the update once the
                // module's bootloader has answered.
                Form wizard = null;
                Assert.True(Ui.WaitFor(() => (wizard = Application.OpenForms.OfType<DorsaTro.ConfigSuite.FirmwareUpdater>().FirstOrDefault()) != null));
                Assert.True(Ui.WaitFor(() => (bool)wizard.Invoke((Func<bool>)(() => wizard.AcceptButton is Button next && next.Enabled && next.Visible))));
                wizard.Invoke((Action)(() => ((Button)wizard.AcceptButton).PerformClick()));
                Assert.True(Ui.WaitFor(() => !wizard.Visible, 60000));

                Assert.StartsWith("Finished: Module has been configured successfully.", Ui.AnswerDialog(DialogResult.OK, 60000));
            }
            Send();
            Assert.Equal(image, module.ReadFlash(FirmwareAddress, image.Length));
            Assert.False(module.InBootloader);
            Assert.Equal(discrete, module.Files.GetPart(0x11));
            Assert.Equal(application, module.Files.GetPart(0x13));

            // The same package again, to the same module.
            Send();
        }
        finally
        {
            Ui.Run(() =>
            {
                object controller = Ui.Field<object>("firmwareUpdateController");
                controller.GetType().GetMethod("Reset").Invoke(controller, null);
                Ui.Form.UpdateButtons();
                return 0;
            });
            File.Delete(package);
            Stop(module);
        }
        Assert.True(Ui.WaitFor(() => Item(module) == null && Ui.Form.USBIsSelected));
    }

    [Fact]
    public void ReplyWithABadCrcIsRefused()
    {
        ModbusOverSerialEncDec codec = new ModbusOverSerialEncDec();
        List<ProtocolDataUnit> replies = new List<ProtocolDataUnit>();
        codec.PDURxd += (sender, e) => replies.Add(e.EventParameter);
        // Read two registers from 0x8D00 of slave 10: 0A 03 8D 00 00 02, CRC low byte first.
        Assert.Equal(new byte[] { 0x0A, 0x03, 0x8D, 0x00, 0x00, 0x02, 0xEE, 0x1C }, codec.Encode(new GencomPDU(10, 3, new ByteArray(new byte[] { 0x8D, 0x00, 0x00, 0x02 }), false)).ToArray());

        codec.Decode(new ByteArray(new byte[] { 0x0A, 0x03, 0x04, 0x01, 0x02, 0x00, 0x07, 0xA1, 0x0D }));
        codec.Decode(new ByteArray(new byte[] { 0x0A, 0x03, 0x04, 0x01, 0x02, 0x00, 0x07, 0xA1, 0x0C }));
        codec.Decode(new ByteArray(new byte[] { 0x0A, 0x83, 0x02, 0xB1, 0x33 }));

        Assert.Equal(new[] { 3, 0x83 }, replies.Select(pdu => (int)pdu.FunctionCode));
        Assert.Equal(new byte[] { 0x04, 0x01, 0x02, 0x00, 0x07 }, replies[0].Data.ToArray());
    }

    /// <summary>
    /// A module started on a path of its own, which the port listing is pointed at.
    /// </summary>
    private static SimulatedSerialModule Start()
    {
        SimulatedSerialModule module = new SimulatedSerialModule();
        module.Start(Path.Combine(Path.GetTempPath(), "flashtool" + DateTime.Now.Ticks));
        portsBefore = Environment.GetEnvironmentVariable(PortsSetting);
        Environment.SetEnvironmentVariable(PortsSetting, module.PortName);
        return module;
    }

    private static void Stop(SimulatedSerialModule module)
    {
        module.Stop();
        Environment.SetEnvironmentVariable(PortsSetting, portsBefore);
    }

    private static UltraComboEditor Combo
    {
        get { return Ui.Field<UltraComboEditor>("commsDeviceSelectUltraComboEditor"); }
    }

    /// <summary>
    /// The module's entry in the device combo, or null.
    /// </summary>
    private static ValueListItem Item(SimulatedSerialModule module)
    {
        return Ui.Run(() => Enumerable.Range(0, Combo.Items.Count).Select(i => Combo.Items[i]).FirstOrDefault(item => item.DisplayText == module.PortName));
    }

    private static byte[] Bytes(int count, int seed)
    {
        return Enumerable.Range(seed, count).Select(i => (byte)(i * 13)).ToArray();
    }

    /// <summary>
    /// Opens a file as Open Config File does, the file named and Open clicked in its dialog.
    /// </summary>
    private static void Open(string path)
    {
        Ui.ChooseFile("OpenPCFDialog", "openConfigurationUltraButton", path);
    }
}
