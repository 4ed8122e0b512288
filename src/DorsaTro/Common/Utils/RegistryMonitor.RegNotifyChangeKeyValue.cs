using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace DorsaTro.Common.Utils
{
    public partial class RegistryMonitor
    {
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern int RegNotifyChangeKeyValue(IntPtr hKey, bool bWatchSubtree, int dwNotifyFilter, SafeWaitHandle hEvent, bool fAsynchronous);
    }
}
