using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace DorsaTro.Common.Utils
{
    [Flags]
    public enum DiagnosticsLevel
    {
        None = 0,
        Info = 1,
        Warning = 2,
        Error = 4,
        NetworkInfo = 8,
        MsgInfo = 16,
        Comms = 32,
        USBTraffic = 64,
        Console = 128,
        Trace = 256,
        Debug = 512,
        ConsoleError = 1024,
        ConfigDebug = 2048,
        Verbose_DataTrackers = 4096,
        Verbose_SubModules = 8192,
        External = 16384,
        /// <summary>
        /// The sum 1+2+...+16384 is 32767, every flag above set; a new flag must also be added here.
        /// </summary>
        All = 1+2+4+8+16+32+64+128+256+512+1024+2048+4096+8192+16384
    }
}
