/*
 * Update device that adds a settable verify requirement and a device reset.
 */
using DorsaTro.Common.FileHandling;

namespace DorsaTro.Comms
{
    public interface IUSBFirmwareUpdateDevice : IFirmwareUpdateDevice
    {
        bool RequiresVerify { get; set; }

        void ResetDevice ();
    }
}
