// Stands in for Jungo WinDriver's .NET API (wdapi_dotnet.dll): the pipe direction and type
// enumerations and the driver registration that the USB code uses. The USB traffic itself goes
// through the Nefarius.Drivers.WinUSB stand-in and its simulated module.

namespace Jungo.wdapi_dotnet
{
    /// <summary>
    /// Direction of a USB pipe, as WinDriver numbers it.
    /// </summary>
    public enum WDU_DIR
    {
        WDU_DIR_IN = 1,
        WDU_DIR_OUT = 2,
        WDU_DIR_IN_OUT = 3
    }

    /// <summary>
    /// Transfer type of a USB pipe, as the USB specification numbers it.
    /// </summary>
    public enum USB_PIPE_TYPE
    {
        PIPE_TYPE_CONTROL = 0,
        PIPE_TYPE_BULK = 2
    }

    /// <summary>
    /// Registers the program with the USB driver for the modules' device interface. The stand-in's
    /// driver is always installed, so registration always succeeds; whether a module is plugged in
    /// is up to the simulated module.
    /// </summary>
    public class WdRegister
    {
        private bool registered;

        public bool RegisterDeviceInterface()
        {
            registered = true;
            return registered;
        }

        public void DeRegisterDeviceInterface()
        {
            registered = false;
        }
    }
}
