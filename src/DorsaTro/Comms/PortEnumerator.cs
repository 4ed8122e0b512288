/*
 * Lists serial ports as PortInfo values, each pairing a port name with a display name. On Windows
 * the constructor gets a device list from the setup API for the class whose name it passes to
 * GetComPorts. It walks that list, reading each device's friendly name or description and the
 * registry value holding its port name. Where setupapi.dll cannot be loaded, it falls back to
 * SerialPortNames and uses each name for both parts. Subclasses override Filter to drop entries,
 * while Ports() builds a plain PortEnumerator whose Filter keeps everything.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace DorsaTro.Comms
{
    public class PortEnumerator
    {
        [DllImport("setupapi.dll")]
        public static extern bool SetupDiClassGuidsFromNameA(String ClassName, ref Guid guids1, UInt32 guids1Size, ref UInt32 guidsReturned);

        [DllImport("setupapi.dll")]
        public static extern IntPtr SetupDiGetClassDevsA(ref Guid guid, UInt32 enumerator, IntPtr hwndParent, UInt32 flags);

        /// <summary>
        /// Mirrors the native SP_DEVINFO_DATA. As a class it is marshalled by reference, and
        /// HasDevice and GetNextPort both set cbSize to 28 before each call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class SP_DEVINFO_DATA
        {
            public int cbSize;
            public Guid ClassGuid;
            public int DevInst;
            public UInt64 Reserved;
        };

        [DllImport("setupapi.dll")]
        public static extern bool SetupDiEnumDeviceInfo(IntPtr infoSet, UInt32 memberIndex, SP_DEVINFO_DATA devInfo);

        [DllImport("setupapi.dll")]
        public static extern bool SetupDiDestroyDeviceInfoList(IntPtr lpInfoSet);

        [DllImport("setupapi.dll")]
        public static extern bool SetupDiGetDeviceRegistryPropertyA(IntPtr deviceInfoSet, SP_DEVINFO_DATA did, UInt32 property, UInt32 propertyRegDataType, StringBuilder propertyBuffer, UInt32 propertyBufferSize, IntPtr requiredSize);

        [DllImport("Setupapi", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr SetupDiOpenDevRegKey(IntPtr hDeviceInfoSet, SP_DEVINFO_DATA did, int scope, int hwProfile, int parameter, int samDesired);

        [DllImport("advapi32.dll", EntryPoint = "RegQueryValueExW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Int32 RegQueryValueEx(IntPtr hKey, String lpValueName, Int32 lpReserved, out UInt32 lpType, StringBuilder lpData, ref UInt32 lpcbData);

        [DllImport("advapi32.dll", SetLastError = true, ExactSpelling = true, CharSet = CharSet.Ansi)]
        private static extern Int32 RegCloseKey(IntPtr hKey);

        /// <summary>
        /// The setup API's failure handle. GetComPorts also returns it when no class GUID is found.
        /// </summary>
        static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        private List<PortInfo> m_PortList;

        /// <summary>
        /// Each call enumerates afresh, and nothing is cached between calls.
        /// </summary>
        public static IList<PortInfo> Ports()
        {
            PortEnumerator pEnumerator = new PortEnumerator();

            return pEnumerator.PortList;
        }

        /// <summary>
        /// The serial ports the runtime lists, then the paths named in FLASHTOOL_SERIAL_PORTS
        /// (separated by the path separator) that exist, such as a simulated module's terminal,
        /// which the runtime does not list.
        /// </summary>
        public static List<string> SerialPortNames()
        {
            List<string> names = new List<string>(System.IO.Ports.SerialPort.GetPortNames());
            string setting = Environment.GetEnvironmentVariable("FLASHTOOL_SERIAL_PORTS");
            if (!string.IsNullOrEmpty(setting))
            {
                foreach (string name in setting.Split(System.IO.Path.PathSeparator))
                {
                    // Only names that exist as files are added, and a name already listed is not
                    // added twice. An empty entry from a doubled separator fails File.Exists and
                    // is dropped.
                    if (System.IO.File.Exists(name) && !names.Contains(name))
                    {
                        names.Add(name);
                    }
                }
            }
            return names;
        }

        protected IList<PortInfo> PortList
        {
            get
            {
                return m_PortList;
            }
        }

        /// <summary>
        /// Runs inside the base constructor, before any derived constructor body, so an override
        /// must not rely on fields a derived constructor sets.
        /// </summary>
        protected virtual bool Filter(PortInfo aPort)
        {
            return true;
        }

        protected PortEnumerator()
        {
            m_PortList = new List<PortInfo>();

            IntPtr hDeviceInfoSet;
            try
            {
                // The first native call is where DllNotFoundException appears if setupapi.dll is
                // absent, which is why the fallback catches it here.
                hDeviceInfoSet = GetComPorts(StringDecoder.Decode("ᒹᓘᓛᓝᓜ"));
            }
            catch (DllNotFoundException)
            {
                // Without the Windows device setup library (under Mono elsewhere) the serial
                // ports the runtime lists, and those the setting names, are used, each named by
                // its device name.
                foreach (string name in SerialPortNames())
                {
                    PortInfo port = new PortInfo(name, name);
                    if (Filter(port))
                    {
                        m_PortList.Add(port);
                    }
                }
                return;
            }

            // Compares against -1, the value GetComPorts returns when no class GUID was found or
            // SetupDiGetClassDevsA failed.
            if (hDeviceInfoSet.ToInt32() != -1)
            {
                PortInfo pInfo;
                UInt32 index = 0;

                // The loop ends when the index passes the last device. A null from GetNextPort,
                // when one device has no name or no port value, skips only that device.
                while (HasDevice(hDeviceInfoSet, index))
                {
                    pInfo = GetNextPort(hDeviceInfoSet, index);
                    if(pInfo != null && Filter(pInfo))
                    {
                        m_PortList.Add(pInfo);
                    }
                    index++;
                }

                // The device list is released once, after the loop, and only when the handle was
                // valid.
                SetupDiDestroyDeviceInfoList(hDeviceInfoSet);
            }
        }

        /// <summary>
        /// Uses the two-call pattern. The first call, given room for zero GUIDs, only reports in
        /// requiredSize how many exist. If any do, the array is resized to that count and the call
        /// is repeated. Only the first GUID is then used to list devices.
        /// </summary>
        IntPtr GetComPorts(String enumerator)
        {
            UInt32 requiredSize = 0;

            Guid[] guids = new Guid[1];
            bool bResult = SetupDiClassGuidsFromNameA(enumerator, ref guids[0], requiredSize, ref requiredSize);

            if (requiredSize == 0)
            {
                return INVALID_HANDLE_VALUE;
            }

            if (!bResult)
            {
                guids = new Guid[requiredSize];
                bResult = SetupDiClassGuidsFromNameA(enumerator, ref guids[0], requiredSize, ref requiredSize);

                if (!bResult || requiredSize == 0)
                {
                    return INVALID_HANDLE_VALUE;
                }
            }

            IntPtr hDeviceInfoSet;
            const int DIGCF_PRESENT = 0x00000002;
            // DIGCF_PRESENT limits the list to devices currently present.
            hDeviceInfoSet = SetupDiGetClassDevsA(ref guids[0], 0, System.IntPtr.Zero, DIGCF_PRESENT);

            return hDeviceInfoSet;
        }

        private bool HasDevice(IntPtr hDeviceInfoSet, UInt32 index)
        {
            SP_DEVINFO_DATA deviceInfoData = new SP_DEVINFO_DATA();
            // SetupDiEnumDeviceInfo returns false once index passes the last device, which is what
            // ends the constructor's loop.
            deviceInfoData.cbSize = 28;
            return SetupDiEnumDeviceInfo(hDeviceInfoSet, index, deviceInfoData);
        }

        /// <summary>
        /// Fetches the device data again for the same index HasDevice just checked. A device needs
        /// both a name or description and a port value, and missing either returns null.
        /// </summary>
        PortInfo GetNextPort(IntPtr hDeviceInfoSet, UInt32 index)
        {
            SP_DEVINFO_DATA deviceInfoData = new SP_DEVINFO_DATA();
            deviceInfoData.cbSize = 28;
            deviceInfoData.DevInst = 0;
            deviceInfoData.ClassGuid = Guid.Empty;
            deviceInfoData.Reserved = 0;

            bool result = SetupDiEnumDeviceInfo(hDeviceInfoSet, index, deviceInfoData);

            if (result == false)
            {
                return null;
            }

            StringBuilder description = new StringBuilder();
            // 1000 characters, matching the buffer size passed to both property calls below.
            description.Capacity = 1000;
            description.Length = 0;
            const uint SPDRP_FRIENDLYNAME = 0x0000000C;
            const uint SPDRP_DEVICEDESC = 0x00000000;

            // The friendly name is tried first and the device description is the fallback. If
            // neither exists, the result is null, which skips this device.
            if (SetupDiGetDeviceRegistryPropertyA(hDeviceInfoSet, deviceInfoData, SPDRP_FRIENDLYNAME, 0, description, 1000, System.IntPtr.Zero) == false)
            {
                if (SetupDiGetDeviceRegistryPropertyA(hDeviceInfoSet, deviceInfoData, SPDRP_DEVICEDESC, 0, description, 1000, System.IntPtr.Zero) == false)
                {
                    return null;
                }
            }

            ////Read ports
            const int DICS_FLAG_GLOBAL = 0x00000001;
            const int DIREG_DEV = 0x00000001;
            const int KEY_READ = 0x20019;

            // Opens the device's hardware registry key for reading. A zero handle means there is
            // no key, and the device is skipped.
            IntPtr hKey = SetupDiOpenDevRegKey(
                          hDeviceInfoSet, deviceInfoData, DICS_FLAG_GLOBAL, 0, DIREG_DEV, KEY_READ);

            if (hKey != System.IntPtr.Zero)
            {
                StringBuilder data = new StringBuilder();

                try
                {
                    const uint maxChars = 255;
                    data.Capacity = (int)maxChars;
                    // lpcbData is passed as the buffer size and updated by the call.
                    uint lpcbData = maxChars, lpType = 1;
                    const int HANDLE_NO_ERROR = 0;

                    // Reads the value named by the StringDecoder string. Any nonzero status skips
                    // this device.
                    if (HANDLE_NO_ERROR != RegQueryValueEx(hKey, StringDecoder.Decode("ᒹᓘᓛᓝᒷᓊᓖᓎ"), 0, out lpType, data, ref lpcbData))
                    {
                        return null;
                    }
                }
                finally
                {
                    // The key is closed on both the failure return above and the success path
                    // below.
                    RegCloseKey(hKey);
                }

                // The registry value goes first and the name or description second, the same order
                // the fallback uses with one name for both.
                return new PortInfo(data.ToString(), description.ToString());
            }

            return null;
        }
    }
}
