namespace DorsaTro.Messages.USB
{
    /// <summary>
    /// The device interface class GUIDs under which the USB driver lists the modules.
    /// </summary>
    public class BootloaderToolsUSBClassGUID
    {
        private static readonly BootloaderToolsUSBClassGUID instance = new BootloaderToolsUSBClassGUID();

        private BootloaderToolsUSBClassGUID()
        {
        }

        public static BootloaderToolsUSBClassGUID Yes()
        {
            return instance;
        }

        /// <summary>
        /// The interface GUID of the modules, in application and in bootloader mode alike; the same
        /// GUID the Jungo driver was registered with.
        /// </summary>
        public string Bootloader
        {
            get
            {
                return "{0019C1AD-75F8-47E1-B210-7FD77808A1C8}";
            }
        }
    }
}
