using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class MainFormTests
{
    /// <summary>
    /// Runs a piece of UI code on its own STA thread, as the program's start does.
    /// </summary>
    internal static void OnUiThread(Action action)
    {
        Exception failure = null;
        Thread thread = new Thread(() =>
        {
            try { action(); }
            catch (Exception ex) { failure = ex; }
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        thread.Join();
        if (failure != null)
            throw new Exception("UI thread failed", failure);
    }

    internal static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    [Fact]
    public void OpensWithTheUsbEntryAndNoModuleConnected()
    {
        OnUiThread(() =>
        {
            using (MainForm form = new MainForm())
            {
                var combo = Field<Infragistics.Win.UltraWinEditors.UltraComboEditor>(form, "commsDeviceSelectUltraComboEditor");
                var statusBar = Field<Infragistics.Win.UltraWinStatusBar.UltraStatusBar>(form, "statusBar");

                Assert.Equal("USB", combo.Items[0].DisplayText);
                Assert.Same(combo.Items[0], combo.SelectedItem);
                Assert.True(form.USBIsSelected);
                Assert.Equal("USB module not connected", statusBar.Panels["status"].Text);
                Assert.False(Field<Infragistics.Win.Misc.UltraButton>(form, "fetchConfigurationUltraButton").Enabled);
            }
        });
    }
}
