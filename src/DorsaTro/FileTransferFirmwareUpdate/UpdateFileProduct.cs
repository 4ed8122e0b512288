namespace DorsaTro.FileTransferFirmwareUpdate
{
    /// <summary>
    /// The products an update file sent over USB file transfer can be made for. A file names its
    /// product by the member name.
    /// </summary>
    public enum UpdateFileProduct
    {
        Elbebex_General_AVRSA,
        Elbebex_General_AVRSA_RAP,
        Expansion_2160_DeviceFirmwareUpdate,
        Expansion_2170_DeviceFirmwareUpdate,
        ECU_Priridor_DeviceFirmwareUpdate
    }
}
