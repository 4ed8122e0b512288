/*
 * Channel exposing a 64-bit device id, module and bootloader descriptors, a dongle description and
 * an address.
 */
namespace DorsaTro.Comms.USB
{
    public interface IUSBChannel : ICommsChannel
    {
        ulong DeviceID { get; }

        ModuleDescriptor GetModuleDescriptor { get; }
        BootloaderDescriptor GetBootLoaderDescriptor { get; }

        string DongleDescription { get; }
        uint Address { get; }
    }
}
