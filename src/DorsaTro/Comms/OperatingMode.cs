/*
 * Selects between Gencom (0) and FirmwareUpdate (1) operation.
 */
namespace DorsaTro.Comms
{
    public enum OperatingMode
    {
        Gencom,
        FirmwareUpdate
    }
}
