using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DorsaTro.EULA;
using Microsoft.Win32;
using Xunit;

public class LicenceTests
{
    private const string RegistryPath = @"Software\FlashTool Tests\Licence";

    [Fact]
    public void LicenceIsAskedUntilAcceptedAndNotAgainOnceStored()
    {
        Registry.CurrentUser.DeleteSubKeyTree(RegistryPath, false);
        Registry.CurrentUser.CreateSubKey(RegistryPath).Close();

        Assert.True(CheckIfSigned());
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath))
            Assert.Equal(new object[] { EULAForm.TermsVersion }, key.GetValueNames().Select(name => key.GetValue(name)));

        Assert.False(CheckIfSigned());
    }

    /// <summary>
    /// Runs the check as the program's start does, on an STA thread of its own; a licence form
    /// that opens is ticked and accepted. Tells whether one opened.
    /// </summary>
    private static bool CheckIfSigned()
    {
        bool shown = false;
        Thread thread = new Thread(() => EULAForm.CheckIfSigned(RegistryPath, "Flash Tool Tests"));
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        DateTime end = DateTime.Now.AddSeconds(20);
        while (!thread.Join(50))
        {
            Assert.True(DateTime.Now < end, "The licence check did not return");
            EULAForm form = Application.OpenForms.OfType<EULAForm>().FirstOrDefault();
            if (form == null || !form.Visible)
                continue;
            shown = true;
            form.Invoke((Action)(() =>
            {
                ((CheckBox)Field(form, "checkBox1")).Checked = true;
                ((Button)Field(form, "button1")).PerformClick();
            }));
        }
        return shown;
    }

    private static object Field(EULAForm form, string name)
    {
        return typeof(EULAForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
    }
}
