namespace DorsaTro.FileTransferFirmwareUpdate
{
    /// <summary>
    /// An update file for the Elbebex AVR.
    /// </summary>
    public class ElbebexUpdateFile : FileTransferUpdateFile
    {
        private ElbebexUpdateFile()
        {
        }

        public override AllowedUpdateTypes AllowedUpdateType
        {
            get { return AllowedUpdateTypes.RepairRestorable; }
        }

        /// <summary>
        /// Loads the file; on failure returns false and a null file.
        /// </summary>
        public static bool TryLoadElbebexUpdateFile(string fileName, out IFileTransferUpdateFile updateFile)
        {
            ElbebexUpdateFile file = new ElbebexUpdateFile();
            updateFile = file.Load(fileName) ? file : null;
            return updateFile != null;
        }
    }
}
