namespace DorsaTro.FileTransferFirmwareUpdate
{
    /// <summary>
    /// An update file for the Priridor ECU.
    /// </summary>
    public class PriridorECUUpdateFile : FileTransferUpdateFile
    {
        private PriridorECUUpdateFile()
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
            PriridorECUUpdateFile file = new PriridorECUUpdateFile();
            updateFile = file.Load(fileName) ? file : null;
            return updateFile != null;
        }
    }
}
