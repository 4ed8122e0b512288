/*
 * Tracks the devices reported by a USBDriverInstance and presents them as Gencom devices or
 * firmware-update devices. The constructor hooks the driver's connect and remove events and starts
 * it. On connect, a factory runs on a new WorkerThread, builds the device and records it in a map
 * keyed by portal. On removal, the portal is looked up in that map, the entry is dropped, events
 * are raised and the device is disposed once closed. Firmware-update devices are built only while
 * CheckForFirmwareUpdateDevices is set, and are listed as live only while their link is up. Each
 * event handler runs the shared ThreadChecker, directly or through HandleLinkUp, before touching
 * the maps or list.
 */
using DorsaTro.Comms;
using DorsaTro.Comms.USB;
using System;
using System.Collections.Generic;
using DorsaTro.PELRETOThreading;



internal class UsbDeviceManager : DeviceManagerBase, System.IDisposable
{



    /// <summary>
    /// Passed as the read/write timeout when firmware-update devices are created.
    /// </summary>
    private int m_readWriteTimeout = 10000;
    private Dictionary<USBPortal, IGencomDevice> m_DeviceMap;
    private Dictionary<USBPortal, IFirmwareUpdateDevice> m_FirmwareUpdateDeviceMap;
    /// <summary>
    /// Keeps the token returned by Open so that removal can close the device with that same token.
    /// </summary>
    private Dictionary<IFirmwareUpdateDevice, OpenToken> m_OpenTokenMap;
    /// <summary>
    /// Only firmware-update devices whose link is currently up; FirmwareUpdateDevices hands out
    /// this list itself.
    /// </summary>
    private List<IFirmwareUpdateDevice> m_FirmwareUpdateDevicesLive;
    private USBDriverInstance usbdriver;
    private ThreadChecker m_ThreadChecker = new ThreadChecker();
    private bool m_fwEnabled;
    void usbdriver_DeviceRemoved(object sender, USBDeviceConnectionEventArgs e)
    {
        m_ThreadChecker.Check();
        switch (e.EventParameter.GetModuleDescriptor.Mode)
        {
            case OperatingMode.Gencom:
                foreach (var pair in m_DeviceMap)
                {
                    if (pair.Key == e.EventParameter)
                    {
                        IGencomDevice device = pair.Value;
                        // Removing during the foreach is only valid because of the break below;
                        // moving on to the next item after changing the dictionary would throw.
                        m_DeviceMap.Remove(pair.Key);
                        DeviceEventArgs e2 = new DeviceEventArgs(device, e.EventParameter.GetModuleDescriptor.USBIdentifier);
                        // Subscribers are notified before DisposeWhenClosed is called on the
                        // device.
                        EventSource.TriggerSync(DeviceRemoved, (object)this, e2);
                        device.DisposeWhenClosed();
                        break;
                    }
                }
                break;
            case OperatingMode.FirmwareUpdate:
                //firmware update device removed
                foreach (var x in m_FirmwareUpdateDeviceMap)
                {
                    if (x.Key == e.EventParameter)
                    {
                        IFirmwareUpdateDevice fud = x.Value;
                        m_FirmwareUpdateDeviceMap.Remove(x.Key);
                        m_FirmwareUpdateDevicesLive.Remove(fud);
                        // Link handlers are detached before the device is closed with its stored
                        // token and its token entry is dropped.
                        fud.LinkUp -= EventSurrogate<EventArgs>.For(fud_LinkUp);
                        fud.LinkDown -= EventSurrogate<EventArgs>.For(fud_LinkDown);
                        fud.Close(m_OpenTokenMap[fud], true);
                        m_OpenTokenMap.Remove(fud);
                        fud.DisposeWhenClosed();
                        break;
                    }
                }
                break;
        }
        // Raised for every removal, even when the portal was not in either map or its mode matched
        // neither case.
        EventSource.TriggerSync(DeviceListChange, (object)this, new EventArgs());
    }
    private void usbdriver_DeviceConnected(object sender, USBDeviceConnectionEventArgs e)
    {
        m_ThreadChecker.Check();
        switch (e.EventParameter.GetModuleDescriptor.Mode)
        {
            case OperatingMode.Gencom:

                // Each Gencom device gets its own worker thread, and the factory runs on it; the
                // Disposed handler below ends that thread.
                WorkerThread thread = new WorkerThread("USBWatcher.GencomDeviceFactory", true);
                GencomDevice device = thread.Return<GencomDevice, USBPortal>(GencomDeviceFactory, e.EventParameter);
                device.Disposed += (unused, arg) =>
                {
                    thread.Quit();
                };
                EventSource.TriggerSync(DeviceAdded, this, new DeviceEventArgs(device, e.EventParameter.GetModuleDescriptor.USBIdentifier));
                EventSource.TriggerSync(DeviceListChange, this, new EventArgs());
                break;

            case OperatingMode.FirmwareUpdate:
                // While this is off, firmware-mode connections are ignored entirely: no device,
                // map entry or event.
                if (m_fwEnabled)
                {
                    WorkerThread firmwareThread =
                        new WorkerThread("USBWatcher.FirmwareUpdateDeviceFactory", true);
                    IFirmwareUpdateDevice fudevice = firmwareThread.Return<IFirmwareUpdateDevice, USBPortal>(FirmwareUpdateDeviceFactory, e.EventParameter);
                    OpenToken tok = fudevice.Open();
                    m_OpenTokenMap.Add(fudevice, tok);
                    fudevice.Disposed += (unused, arg) =>
                    {
                        firmwareThread.Quit();
                    };

                    fudevice.LinkUp += EventSurrogate<EventArgs>.For(fud_LinkUp);
                    fudevice.LinkDown += EventSurrogate<EventArgs>.For(fud_LinkDown);

                    // The link may already be up before LinkUp was hooked, so it is checked now;
                    // otherwise such a device would never reach the live list.
                    if (fudevice.LinkIsUp)
                    {
                        HandleLinkUp(fudevice);
                    }

                }
                break;
        }
    }
    GencomDevice GencomDeviceFactory(USBPortal usbportal)
    {
        GencomDevice device = new GencomDevice(
            new CommsOverUsb(
                new ModbusOverUSBEncDec(),
                usbportal
            )
        );
        // Runs on the worker thread; Add throws if the same portal is already mapped.
        m_DeviceMap.Add(usbportal, device);
        return device;
    }
    IFirmwareUpdateDevice FirmwareUpdateDeviceFactory(USBPortal usbportal)
    {
        IFirmwareUpdateDevice device = null;
        ChannelBase channel = new
          CommsOverUsb(
              new FirmwareEncDec(),
              usbportal
          );
        // Any exception from CreateDevice is swallowed and replaced by a DummyFirmwareUpdateDevice
        // on the same channel, so a map entry is always made.
        try
        {
            device =
                DorsaTro.Comms.CommsFactory.FirmwareUpdateDeviceFactory.Instance.CreateDevice(
                    usbportal.GetBootLoaderDescriptor, channel,
                    m_readWriteTimeout);



        }
        catch
        {
            device = new DummyFirmwareUpdateDevice(channel);
        }
        m_FirmwareUpdateDeviceMap.Add(usbportal, device);
        return device;
    }
    void fud_LinkUp(object sender, EventArgs e)
    {
        // A sender that is not an IFirmwareUpdateDevice becomes null, which HandleLinkUp ignores.
        HandleLinkUp(sender as IFirmwareUpdateDevice);
    }
    void fud_LinkDown(object sender, EventArgs e)
    {
        m_ThreadChecker.Check();
        IFirmwareUpdateDevice fud = sender as IFirmwareUpdateDevice;
        if (fud != null)
        {
            m_FirmwareUpdateDevicesLive.Remove(fud);
        }
    }
    void HandleLinkUp(IFirmwareUpdateDevice fud)
    {
        m_ThreadChecker.Check();
        if (fud != null)
        {
            m_FirmwareUpdateDevicesLive.Add(fud);

            // DeviceListChange is raised only when a device is actually added, unlike
            // fud_LinkDown, which removes silently.
            EventSource.TriggerSync(this.DeviceListChange, this, EventArgs.Empty);
        }

    }





    public UsbDeviceManager(UInt16 MDTUSBLib_Product_ID)
    {

        m_DeviceMap = new Dictionary<USBPortal, IGencomDevice>();
        m_FirmwareUpdateDeviceMap = new Dictionary<USBPortal, IFirmwareUpdateDevice>();
        m_FirmwareUpdateDevicesLive = new List<IFirmwareUpdateDevice>();
        m_OpenTokenMap = new Dictionary<IFirmwareUpdateDevice, OpenToken>();
        // The driver is given the product id; handlers are attached before Start so no early
        // connection is missed.
        usbdriver = new USBDriverInstance(MDTUSBLib_Product_ID);
        usbdriver.DeviceConnected += EventSurrogate<USBDeviceConnectionEventArgs>.For(usbdriver_DeviceConnected);
        usbdriver.DeviceRemoved += EventSurrogate<USBDeviceConnectionEventArgs>.For(usbdriver_DeviceRemoved);
        usbdriver.Start();
    }
    ~UsbDeviceManager()
    {
        // With false, Dispose does nothing, so devices and the driver are released only by an
        // explicit Dispose().
        Dispose(false);
    }

    public void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Disposes the devices still mapped, then the driver; the maps themselves are not
            // cleared.
            foreach (IGencomDevice gd in m_DeviceMap.Values) { gd.Dispose(); }
            foreach (IFirmwareUpdateDevice fud in m_FirmwareUpdateDeviceMap.Values) { fud.Dispose(); }

            usbdriver.Dispose();
        }
    }

    #region IDisposable Members

    public void Dispose()
    {
        // Suppressing the finalizer first stops a second, empty Dispose(false) pass later.
        GC.SuppressFinalize(this);
        Dispose(true);
    }

    #endregion


    public bool CheckForFirmwareUpdateDevices { get { return m_fwEnabled; } set { m_fwEnabled = value; } }
    /// <summary>
    /// Returns a copy, so callers see a snapshot that later connects or removals do not change.
    /// </summary>
    public IList<IGencomDevice> GencomDevices { get { return new List<IGencomDevice>(m_DeviceMap.Values); } }
    /// <summary>
    /// Returns the live list itself, which changes as links go up or down.
    /// </summary>
    public IList<IFirmwareUpdateDevice> FirmwareUpdateDevices { get { return m_FirmwareUpdateDevicesLive; } }



    public event EventHandler<EventArgs> DeviceListChange;

    public event EventHandler<DeviceEventArgs> DeviceRemoved;

    public event EventHandler<DeviceEventArgs> DeviceAdded;
}
