namespace DorsaTro.FileTransferFirmwareUpdate
{
    /// <summary>
    /// An update file for the 2170 expansion device.
    /// </summary>
    public class Expansion2170UpdateFile : FileTransferUpdateFile
    {
        private Expansion2170UpdateFile()
        {
        }

        public override AllowedUpdateTypes AllowedUpdateType
        {
            get { return AllowedUpdateTypes.OneTimeOnly; }
        }

        /// <summary>
        /// Loads the file; on failure returns false and a null file.
        /// </summary>
        public static bool TryLoadUpdateFile(string fileName, out IFileTransferUpdateFile updateFile)
        {
            Expansion2170UpdateFile file = new Expansion2170UpdateFile();
            updateFile = file.Load(fileName) ? file : null;
            return updateFile != null;
        }
    }
}
