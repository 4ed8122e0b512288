namespace DorsaTro.Common.Utils
{
    public static class USBCheck
    {
        public static bool LocalMachineHasUSBControllers()
        {
            // Returns true on every machine; no hardware is queried here.
            return true;
        }
    }
}
