using System;
using System.Windows.Forms;

namespace DorsaTro.Common.Utils
{
    /// <summary>
    /// Central report of exceptions that no caller handled.
    /// </summary>
    public static class ExceptionHandler
    {
        /// <summary>
        /// Logs the exception and shows its message to the user.
        /// </summary>
        public static void ReportThreadException(Exception exception)
        {
            Diagnostics.Log(DiagnosticsLevel.Error, "Unhandled thread exception: {0}", exception);
            MessageBox.Show(exception.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
