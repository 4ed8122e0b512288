using DorsaTro.Common.FileHandling;
using Firmware_Update.Properties;

namespace DorsaTro.FileTransferFirmwareUpdate
{
    /// <summary>
    /// One of the devices an update file holds a part for, offered when the file updates more
    /// than one.
    /// </summary>
    public class MultipleModuleInfo
    {
        private readonly FirmwareFileInfo part;

        public MultipleModuleInfo(FirmwareFileInfo part)
        {
            this.part = part;
        }

        /// <summary>
        /// The name the part was packed under.
        /// </summary>
        public string Name
        {
            get { return part.OriginalFilename; }
        }

        /// <summary>
        /// The part sent when this device is chosen.
        /// </summary>
        public FirmwareFileInfo Part
        {
            get { return part; }
        }

        /// <summary>
        /// Null when the update file holds this device's part; otherwise the reason it cannot be
        /// chosen.
        /// </summary>
        public string IsValid(IFileTransferUpdateFile updateFile)
        {
            return updateFile.Parts.Contains(part) ? null : string.Format(CS_Resources.ProductNotInUpdateFile, Name);
        }
    }
}
