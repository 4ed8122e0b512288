namespace DorsaTro.FileTransferFirmwareUpdate
{
    /// <summary>
    /// How an update file may be applied: as a one-off update, only as a repair that waits for the
    /// module to reboot, or either, at the user's choice.
    /// </summary>
    public enum AllowedUpdateTypes
    {
        OneTimeOnly,
        RepairOnly,
        RepairRestorable
    }
}
