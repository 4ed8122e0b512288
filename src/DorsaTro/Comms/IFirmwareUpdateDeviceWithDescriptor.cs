using DorsaTro.Comms;

namespace DorsaTro.Comms
{
    /// <summary>
    /// Adds the descriptor read from the device to the firmware update contract.
    /// </summary>
    public interface IFirmwareUpdateDeviceWithDescriptor : IFirmwareUpdateDevice
    {
        /// <summary>
        /// Contains the firmware identifying information that has been read from the device.
        /// </summary>
        ModuleDescriptor Descriptor { get; }
    }
}
