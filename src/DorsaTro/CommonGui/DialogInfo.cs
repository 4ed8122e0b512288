using System.Windows.Forms;

namespace DorsaTro.CommonGui
{
    /// <summary>
    /// Summary description for DialogInfo.
    /// </summary>
    public struct DialogInfo
    {
        /// <summary>
        /// Settings for a file dialog: default extension, title, filter and starting folder.
        /// </summary>
        public string DefaultExt;
        public string DialogTitle;
        public string FileFilter;
        public string InitialDir;
    }
}
