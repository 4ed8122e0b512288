using System;
using System.Windows.Forms;
using DorsaTro.EULA;

internal static class Program
{
    /// <summary>
    /// The licence agreement must be accepted before the main window opens; declining ends the
    /// program.
    /// </summary>
    [STAThread]
    private static void Main()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        EULAForm.CheckIfSigned(@"Software\DorsaTro Electronics PLC\Flash Tool", "Flash Tool");
        Application.Run(new MainForm());
    }
}
