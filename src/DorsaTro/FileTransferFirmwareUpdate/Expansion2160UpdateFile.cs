namespace DorsaTro.FileTransferFirmwareUpdate
{
    /// <summary>
    /// An update file for the 2160 expansion device.
    /// </summary>
    public class Expansion2160UpdateFile : FileTransferUpdateFile
    {
        private Expansion2160UpdateFile()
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
            Expansion2160UpdateFile file = new Expansion2160UpdateFile();
            updateFile = file.Load(fileName) ? file : null;
            return updateFile != null;
        }
    }
}
