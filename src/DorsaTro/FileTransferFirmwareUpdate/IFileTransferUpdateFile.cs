using System.Collections.Generic;
using DorsaTro.Common.FileHandling;
using DorsaTro.Common.Utils;

namespace DorsaTro.FileTransferFirmwareUpdate
{
    /// <summary>
    /// An update file loaded for a product, holding one part per device it can update.
    /// </summary>
    public interface IFileTransferUpdateFile
    {
        /// <summary>
        /// The product the file declares it is for.
        /// </summary>
        UpdateFileProduct ProductToUpdate { get; }

        /// <summary>
        /// True when the file holds parts for more than one device, so one must be chosen.
        /// </summary>
        bool SupportsMultipleDevices { get; }

        AllowedUpdateTypes AllowedUpdateType { get; }

        /// <summary>
        /// The parts, in file order.
        /// </summary>
        IList<FirmwareFileInfo> Parts { get; }

        /// <summary>
        /// True when the file may be sent to a module of this model code.
        /// </summary>
        bool CheckModuleAllowed(ModuleVersion moduleVersion);
    }
}
