using System.Collections.Generic;
using DorsaTro.Common.Utils;
using System;
using System.Windows.Forms;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.Comms
{
    /// <summary>
    /// Various comms settings
    /// </summary>
    public static class CommsSettings
    {
        public enum CommsType
        {
            Standard,
            Modem,
            Ethernet,
            PanelPC,
            TcpIp,
            Usb_810_813_Dongle,
            Usb_815_Dongle,
            PELRETONet,
            MxxxDongle,
            G80xRemoteTcp,
            GSMOverTcpIp
        }
        public enum TimerType
        {
            GencomPacket,
            ScadaStartup,
            PINChecker,
            FileTransferBlock,
            Watchdog,
            OverallInterblock,
            KeyWriteTimer,
        }

        /// <summary>
        /// An instance of this class holds a timer value for all types of comms for a specific type of timer
        /// </summary>
        class TimeoutTable
        {
            /// <summary>
            /// The one USB value fills both USB dongle types, and MxxxDongle copies the Standard
            /// value. Each is still its own entry, so each can be overridden on its own.
            /// </summary>
            public TimeoutTable(int stdTimerValue, int modemTimerValue, int ethTimerValue, int panelPCTimerValue, int tcpIpTimerValue, int usbDongle, int netTimerValue)
            {
                _values = new Dictionary<CommsType, int>();
                _values[CommsType.Standard] = stdTimerValue;
                _values[CommsType.Modem] = modemTimerValue;
                _values[CommsType.Ethernet] = ethTimerValue;
                _values[CommsType.PanelPC] = panelPCTimerValue;
                _values[CommsType.TcpIp] = tcpIpTimerValue;
                _values[CommsType.Usb_810_813_Dongle] = usbDongle;
                _values[CommsType.Usb_815_Dongle] = usbDongle;
                _values[CommsType.PELRETONet] = netTimerValue;
                _values[CommsType.MxxxDongle] = stdTimerValue;
            }

            public int this[CommsType t]
            {
                get { return _values[t]; }
                set { _values[t] = value; }
            }

            private Dictionary<CommsType, int> _values;
        }


        //NB for reading from the registry
        static CommsSettings()
        {
            // Every value is in milliseconds. The columns follow the constructor order, with the
            // last one as the PELRETONet value that GetTimeout can add on top.
            _timers = new Dictionary<TimerType, TimeoutTable>();
            //        NUB                      Mod                   ETH                   PPC                      TCP/IP              USB                 PELRETONet

            _timers.Add(TimerType.ScadaStartup, new TimeoutTable(3500, 40000, 15000, 1500, 3000, 1500, 1500));
            _timers.Add(TimerType.PINChecker, new TimeoutTable(8000, 40000, 15000, 3000, 15000, 3000, 500));
            _timers.Add(TimerType.FileTransferBlock, new TimeoutTable(2000, 10000, 10000, 2000, 10000, 2000, 500));
            _timers.Add(TimerType.Watchdog, new TimeoutTable(2000, 15000, 15000, 2000, 15000, 2000, 500));
            //currently the overall is used as the inter-block with the LV over TCP/IP and it can be quite long
            _timers.Add(TimerType.OverallInterblock, new TimeoutTable(10000, 60000, 30000, 10000, 30000, 10000, 500));
            //net timer used for rewrites as 10s was quite slow
            _timers.Add(TimerType.GencomPacket, new TimeoutTable(2000, 5000, 10000, 1000, 5000, 250, 500));
            _timers.Add(TimerType.KeyWriteTimer, new TimeoutTable(2500, 2500, 2500, 2500, 2500, 2500, 500));
            //                                  500ms seems reasonable for LV net

            //change timer settings from the registry
            Microsoft.Win32.RegistryKey softwareControl = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Control");
            if (null != softwareControl)
            {
                // The override layout is HKLM\SOFTWARE\Control\<CommsType name>, with one value
                // per TimerType name. A missing key or value leaves the built-in default.
                foreach (CommsType c in Enum.GetValues(typeof(CommsType)))
                {
                    Microsoft.Win32.RegistryKey runtimeControl = softwareControl.OpenSubKey(c.ToString());
                    if (null != runtimeControl)
                    {
                        foreach (TimerType t in Enum.GetValues(typeof(TimerType)))
                        {
                            // A value that is not a DWORD fails the (int) cast and is skipped,
                            // keeping the default for that timer only.
                            try
                            {
                                int defaultValue = _timers[t][c];
                                int readValue = (int)runtimeControl.GetValue(t.ToString(), defaultValue);
                                if (readValue != defaultValue)
                                    _timers[t][c] = readValue;
                            }
                            catch { }
                        }
                        runtimeControl.Close();
                    }
                }
                softwareControl.Close();
            }
        }

        /// <summary>
        /// Given a type of comms this will return a delay in milliseconds with a short timeout based on the network comms type
        /// </summary>
        /// <param name="comms"></param>
        /// <param name="timerType"></param>
        /// <param name="calcNetTimeOut"></param>
        /// <returns></returns>
        public static int GetTimeout(CommsType comms, TimerType timerType, bool calcNetTimeOut)
        {
            if (comms == CommsType.PELRETONet)
                throw new DorsaTro.Exceptions.DSEException("GetTimeout for PELRETONet comms. PELRETONet does not use this library. So, this function should not be called for PELRETONet comms.");
            // ForceToPanelPC wins over ForceToUsbCommsDongle, and forcing to USB uses the 810/813
            // entry.
            if (CommsSettings.ForceToPanelPC)
                comms = CommsType.PanelPC;
            else if(CommsSettings.ForceToUsbCommsDongle)
                comms = CommsType.Usb_810_813_Dongle;
            int val = _timers[timerType][comms];
            // The network part is added, except for ScadaStartup, where it replaces the value.
            // With the defaults, GencomPacket on Standard gives 2000 + 500 = 2500 ms, while
            // ScadaStartup gives 1500 whatever the link.
            if (calcNetTimeOut)
            {
                if (timerType == TimerType.ScadaStartup)
                    val = _timers[timerType][CommsType.PELRETONet];
                else
                    val += _timers[timerType][CommsType.PELRETONet];
            }
            Diagnostics.Log("Comms type {0}, timer type {1}{2}; return interblock timeout value of {3}ms", DiagnosticsLevel.Verbose_DataTrackers | DiagnosticsLevel.Verbose_SubModules, comms, timerType, calcNetTimeOut, val);
            return val;
        }

        public static bool ForceToPanelPC;

        public static bool ForceToUsbCommsDongle;

        private static Dictionary<TimerType, TimeoutTable> _timers;
    }
}
