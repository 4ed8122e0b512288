namespace DorsaTro.Comms
{
    /// <summary>
    /// Error texts of the comms manager.
    /// </summary>
    internal static class Messages
    {
        public const string Error_Windriver_drivers_are_not_installed_and_or_the_950RT_DLL_cannot_be_loaded_so_Firmware_Update_DriverException_object_is_not_available =
            "The USB drivers are not installed or cannot be loaded, so firmware update devices are not available.";
    }
}
