/*
 * Two device modes: Configuration (0) and FirmwareUpdate (1).
 */
namespace DorsaTro.Comms.USB
{
    public enum DeviceMode
    {
        Configuration,
        FirmwareUpdate
    }
}
