using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Threading;

namespace DorsaTro.Common.Utils
{
    public partial class RegistryMonitor
    {
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern int RegOpenKeyEx(Microsoft.Win32.RegistryHive hKey, string subKey, int ulOptions, int samDesired, out IntPtr hkResult);
        
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern int RegCloseKey(IntPtr hKey);
        
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern int RegCreateKeyEx(Microsoft.Win32.RegistryHive hKey, string subKey, int Reserved, string lpClass, int dwOptions, int samDesired, int lpSecurityAttributes, out IntPtr hkResult, out int lpdwDisposition); 
        
        /// <summary>
        /// Written by Start and Stop on the caller's thread and read on the monitor thread.
        /// </summary>
        private bool _monitoring = false;
        private readonly Microsoft.Win32.RegistryHive _hive;
        private readonly string _regkey = "";
        private Thread _testingThread;
        private AutoResetEvent _signaled;
        private EventHandler<EventArgs> _changed;

        public RegistryMonitor(Microsoft.Win32.RegistryHive hive, string key)
        {
            _hive = hive;
            _regkey = key;
        }

        public event EventHandler<EventArgs> EventChanged
        {
            add
            {
                _changed += value;
            }
            remove
            {
                _changed -= value;
            }
        }

        private void OnChanged()
        {
            // Serialises handler calls on this instance, so two notifications never run their
            // handlers at the same time.
            lock (this)
            {
                if (_changed != null)
                    _changed.Invoke(this, null);
            }
        }

        public void Start()
        {
            // A second Start while the flag is still set does nothing, so only one monitor thread
            // is started.
            if (!_monitoring)
            {
                _monitoring = true;
                _testingThread = new Thread(new ParameterizedThreadStart(MonitorRegistrySettings));
                _testingThread.Name = "Registry Monitor";
                // Background thread, so a wait that is still blocked does not keep the process
                // alive on exit.
                _testingThread.IsBackground = true;
                _testingThread.Start();
            }
        }

        public void Stop()
        {
            _monitoring = false;
            // Wakes a blocked WaitOne so the thread can see the cleared flag; if no wait has begun
            // yet, only the flag stops it.
            if (_signaled != null)
                _signaled.Set();
        }

        private void MonitorRegistrySettings(object state)
        {
            // The first wait returns on the first change or on Stop; the flag then tells the two
            // cases apart.
            WaitForSignal();

            _signaled = null;

            if (_monitoring)
            {
                OnChanged();

                // Waits once more and then the thread ends, so it reports at most one change.
                WaitForSignal();

            }
        }

        public void WaitForSignal()
        {
            // A new event is made for each wait, and Stop sets whichever one is current.
            _signaled = new AutoResetEvent(false);
            IntPtr hKeyOut;
            int val = RegOpenKeyEx(_hive, _regkey, 0, 0x20011, out hKeyOut);
            // If the key cannot be opened it is created and the open is tried again, so a key that
            // is missing at first can still be watched.
            if (val != 0)
            {
                IntPtr hKeyOut2;
                int hKeyOut3; 
                RegCreateKeyEx(_hive, _regkey, 0, null, 0, 0x20006, 0, out hKeyOut2, out hKeyOut3);
                RegCloseKey(hKeyOut2);
            }
            if (val != 0)
                val = RegOpenKeyEx(_hive, _regkey, 0, 0x20011, out hKeyOut);
            // Throws only when the retried open also fails.
            if (val != 0)
                throw new Win32Exception(val, @"Can't find registry key - " + _hive + " " + _regkey);
            
            // The final true requests asynchronous notification, which signals _signaled instead
            // of blocking inside the call.
            val = RegNotifyChangeKeyValue(hKeyOut, true, (8 | 4 | 2 | 1), _signaled.SafeWaitHandle, true);

            if (val != 0)
                throw new Win32Exception(val, @"Can't set change notification for registry key - " + _hive + " " + _regkey);

            // Blocks until the key changes or Stop sets the event; the key handle is closed only
            // after this returns.
            _signaled.WaitOne();

            RegCloseKey(hKeyOut);
        }
    }
}
