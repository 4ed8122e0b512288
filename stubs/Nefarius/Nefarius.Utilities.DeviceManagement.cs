// Stands in for Nefarius.Utilities.DeviceManagement (managed wrappers of the Windows SetupAPI,
// Cfgmgr32, NewDev and driver store): a Windows host service, here a plain stand-in. The device
// notification listener reports the simulated USB modules (Stubs.Devices.SimulatedUsbModule)
// being plugged in and out; the device tree and driver store are empty, and installing fails.
//
// Why not the package NuGet serves (5.2.0, net48): its listener keeps its listeners in a field
// named _listeners, not the _subClassListeners the USB device manager reads by reflection, and
// under Mono its listener thread calls GetModuleHandleW and ends the process with an unhandled
// EntryPointNotFoundException.

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Nefarius.Drivers.WinUSB;
using Stubs.Devices;

namespace Nefarius.Utilities.DeviceManagement.PnP
{
    /// <summary>
    /// A device interface that arrived or was removed.
    /// </summary>
    public class DeviceEventArgs : EventArgs
    {
        internal DeviceEventArgs(Guid interfaceGuid, string symLink)
        {
            InterfaceGuid = interfaceGuid;
            SymLink = symLink;
        }

        public Guid InterfaceGuid { get; private set; }

        public string SymLink { get; private set; }
    }

    /// <summary>
    /// Reports devices of the device interfaces listened for arriving and being removed. Each
    /// interface has its own listener thread, on which the events are raised.
    /// </summary>
    public sealed class DeviceNotificationListener
    {
        private readonly List<SubClassListener> _subClassListeners = new List<SubClassListener>();

        public event Action<DeviceEventArgs> DeviceArrived;

        public event Action<DeviceEventArgs> DeviceRemoved;

        public void StartListen(Guid interfaceGuid)
        {
            lock (_subClassListeners)
            {
                _subClassListeners.Add(new SubClassListener(this, interfaceGuid));
            }
        }

        private void Raise(bool arrived, DeviceEventArgs args)
        {
            Action<DeviceEventArgs> handler = arrived ? DeviceArrived : DeviceRemoved;
            if (handler != null)
                handler(args);
        }

        /// <summary>
        /// Listens for one device interface. Its thread is a foreground thread, as the library's
        /// is, until its owner makes it a background one.
        /// </summary>
        private sealed class SubClassListener
        {
            private readonly DeviceNotificationListener owner;
            private readonly Guid interfaceGuid;
            private readonly BlockingCollection<KeyValuePair<bool, DeviceEventArgs>> notifications =
                new BlockingCollection<KeyValuePair<bool, DeviceEventArgs>>();

            public SubClassListener(DeviceNotificationListener owner, Guid interfaceGuid)
            {
                this.owner = owner;
                this.interfaceGuid = interfaceGuid;
                SimulatedUsbModule.PlugChanged += OnPlugChanged;
                ListenerThread = new Thread(Listen);
                ListenerThread.Name = "DeviceNotificationListener " + interfaceGuid.ToString("B");
                ListenerThread.Start();
            }

            public Thread ListenerThread { get; private set; }

            private void OnPlugChanged(USBDeviceInfo device, bool pluggedIn)
            {
                if (interfaceGuid == SimulatedUsbModule.InterfaceGuid)
                {
                    notifications.Add(new KeyValuePair<bool, DeviceEventArgs>(pluggedIn, new DeviceEventArgs(interfaceGuid, device.DevicePath)));
                }
            }

            private void Listen()
            {
                foreach (KeyValuePair<bool, DeviceEventArgs> notification in notifications.GetConsumingEnumerable())
                {
                    owner.Raise(notification.Key, notification.Value);
                }
            }
        }
    }

    public enum DeviceLocationFlags
    {
        Phantom = 1
    }

    public static class DeviceInterfaceIds
    {
        /// <summary>
        /// GUID_DEVINTERFACE_USB_DEVICE.
        /// </summary>
        public static Guid UsbDevice
        {
            get { return new Guid("{A5DCBF10-6530-11D2-901F-00C04FB951ED}"); }
        }
    }

    /// <summary>
    /// Finds and installs devices in the Windows device tree, which this host does not have.
    /// </summary>
    public static class Devcon
    {
        public static bool FindByInterfaceGuid(Guid target, out string path, out string instanceId, int instance, bool presentOnly)
        {
            path = string.Empty;
            instanceId = string.Empty;
            return false;
        }

        public static bool Install(string infPath, out bool rebootRequired)
        {
            rebootRequired = false;
            return false;
        }
    }

    public class PnPDevice
    {
        private PnPDevice()
        {
        }

        public static PnPDevice GetDeviceByInterfaceId(string symbolicLink, DeviceLocationFlags flags)
        {
            throw new ArgumentException("No device has the interface " + symbolicLink + ".");
        }

        public void Uninstall()
        {
            throw new InvalidOperationException("This host has no Windows device tree.");
        }
    }
}

namespace Nefarius.Utilities.DeviceManagement.Drivers
{
    /// <summary>
    /// The Windows driver store, which this host does not have: it lists no drivers.
    /// </summary>
    public static class DriverStore
    {
        public static IEnumerable<string> ExistingDrivers
        {
            get { return new string[0]; }
        }

        public static void RemoveDriver(string path)
        {
            throw new ArgumentException("The driver store has no driver " + path + ".");
        }
    }
}
