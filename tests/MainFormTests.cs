using System.Threading;
using DorsaTro.Comms;
using DorsaTro.Comms.Devices;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.PELRETOThreading;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Stubs.Devices;
using Xunit;

public class MainFormTests
{
    [Fact]
    public void OpensWithTheUsbEntryAndNoModuleConnected()
    {
        Ui.Run(() =>
        {
            UltraComboEditor combo = Ui.Field<UltraComboEditor>("commsDeviceSelectUltraComboEditor");
            Assert.Equal("USB", combo.Items[0].DisplayText);
            Assert.Same(combo.Items[0], combo.SelectedItem);
            Assert.True(Ui.Form.USBIsSelected);
            Assert.False(Ui.Field<UltraButton>("fetchConfigurationUltraButton").Enabled);
            return 0;
        });
        Assert.Equal("USB module not connected", Ui.Status);
    }

    [Fact]
    public void StatusFollowsTheUsbModuleWithItsFirmwareVersion()
    {
        UltraButton connect = Ui.Field<UltraButton>("commsDeviceConnectUltraButton");
        SimulatedUsbModule module = new SimulatedUsbModule(major: 4, minor: 5, build: 6);
        SimulatedUsbModule.Plug(module);
        try
        {
            Assert.True(Ui.WaitFor(() => Ui.Status == "USB module connected (firmware 4.5.6)"), Ui.Status);
            Assert.True(Ui.Run(() => connect.Enabled));
        }
        finally
        {
            SimulatedUsbModule.Unplug(module);
        }
        Assert.True(Ui.WaitFor(() => Ui.Status == "USB module not connected"), Ui.Status);
        Assert.False(Ui.Run(() => connect.Enabled));
    }

    [Fact]
    public void ADisposedModuleStartsNoQueuedReadAndDoesNotOpenItsDeviceAgain()
    {
        IGencomDevice device = DummyGencomDevice.CreateDummyGencomDevice();
        // The module runs on a thread of its own, as the program's runs on the window's thread.
        WorkerThread moduleThread = new WorkerThread("Module", true);
        OpenToken held = device.Open();
        try
        {
            GenCommModule module = moduleThread.Return(() => GenCommModule.FindOrCreateModule(device, 1));
            Feedback first = new Feedback();
            module.ReadRegistersImmediate(new GenCommReadRequest(0, 1, false), first);
            module.ReadRegistersImmediate(new GenCommReadRequest(1, 1, false), new Feedback());
            Assert.True(SpinWait.SpinUntil(() => module.IsBusy, 10000));
            moduleThread.Call(module.Dispose);

            // Nothing answers on the link, so the first read times out on the disposed module.
            Assert.True(first.Failed.WaitOne(10000));
            // Lets the module's thread finish handling the timeout before the link is looked at.
            moduleThread.Call(delegate { });
            device.Close(held);
            held = null;
            Assert.False(device.IsOpen);
            Assert.False(module.IsBusy);
        }
        finally
        {
            if (held != null)
                device.Close(held);
            device.Dispose();
            moduleThread.Quit();
        }
    }

    private class Feedback : IGenCommReadFeedback
    {
        public readonly ManualResetEvent Failed = new ManualResetEvent(false);

        public bool Active { get { return true; } }

        public void RequestCompleted(object requester, GenCommReadResult result) { }

        public void RequestFailed(object requester, GenCommReadRequest request, GenCommError error) { Failed.Set(); }
    }
}
