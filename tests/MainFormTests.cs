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
}
