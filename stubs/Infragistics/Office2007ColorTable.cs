// Stand-in for the Infragistics WinForms controls (a commercial library no registry serves):
// the Office 2007 colour table, with the colours the built forms read.
using System.Drawing;

namespace Infragistics.Win
{
    public static class Office2007ColorTable
    {
        public static readonly Office2007Colors Colors = new Office2007Colors();
    }

    public class Office2007Colors
    {
        /// <summary>
        /// The light blue of the application menu's footer.
        /// </summary>
        public Color ApplicationMenuFooterToolGradientLight
        {
            get { return Color.FromArgb(216, 228, 248); }
        }
    }
}
