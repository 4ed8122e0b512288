/*
 * Physical port that adds connection state, an address, a dongle description, module and
 * bootloader descriptors, and a 64-bit identifier.
 */
namespace DorsaTro.Comms.USB
{
    public interface IUSBDevice : IPhysicalPort
    {
        uint Address { get; }
        bool Connected { get; }
        string DongleDescription { get; }
        BootloaderDescriptor GetBootLoaderDescriptor { get; }
        ModuleDescriptor GetModuleDescriptor { get; }
        ulong USBIdentifier { get; }
    }
}
