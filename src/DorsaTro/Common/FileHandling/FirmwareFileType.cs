/*
 * Lists the kinds of firmware file; None comes first, so it is the enum's default value, zero.
 */
using System;

namespace DorsaTro.Common.FileHandling
{
    // Firmware file types.
    [Serializable]
    public enum FirmwareFileType
    {
        None,
        Application,
        CoProcessor,
        BootLoader,
        SPIFlash,
        ControlProcessor,
        ControlProcessorSPI,
        Verify,
        Task,
        Configuration
    }
}
