using System;
using System.Collections.Generic;
using System.Threading;
using DorsaTro.PELRETOThreading;
using DorsaTro.Comms;
using DorsaTro.Comms.Channels;
using DorsaTro.Comms.CommsFactory;
using RalviMex;

/// <summary>
/// Detects the presence of a CAN-USB device whose firmware can be updated.
/// </summary>
internal class FirmwareDeviceScanner : DeviceManagerBase, IDisposable
{
    /// <summary>
    /// Thread checker used to verify polling happens on the owning thread.
    /// </summary>
    private ThreadChecker threadChecker;

    /// <summary>
    /// Form notifying of hardware changes.
    /// </summary>
    private DeviceChangeForm deviceChangeForm;

    /// <summary>
    /// The CAN-USB firmware update device, if found.
    /// </summary>
    private IFirmwareUpdateDevice bootloaderDevice;

    /// <summary>
    /// The FirmwareUpdate devices detected.
    /// </summary>
    private List<IFirmwareUpdateDevice> firmwareUpdateDevices;

    /// <summary>
    /// Constructor.
    /// </summary>
    public FirmwareDeviceScanner()
    {
        // The list must exist before Poll runs below, since Poll adds to it.
        this.firmwareUpdateDevices = new List<IFirmwareUpdateDevice>();
        this.threadChecker = new ThreadChecker();
        this.deviceChangeForm = new DeviceChangeForm();
        // Every hardware change notification reruns Poll, so the list follows the adapter being
        // plugged in or removed.
        this.deviceChangeForm.AddChangeHandler(EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(this.DeviceChangeHandler)));
        // The first poll finds an adapter that is already plugged in without waiting for a change
        // notification. threadChecker is created first because Poll checks it before anything
        // else.
        this.Poll();
    }

    ~FirmwareDeviceScanner()
    {
        this.Dispose(false);
    }

    /// <summary>
    /// Handler for hardware changes.
    /// </summary>
    private void DeviceChangeHandler(object sender, EventArgs args)
    {
        this.Poll();
    }

    #region IDisposable overrides
    /// <summary>
    /// Dispose function.
    /// </summary>
    /// <param name="disposing">true indicates IDisposable.Dispose was called</param>
    public void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The form is disposed only on the Dispose() path. The finalizer path leaves it alone.
            this.deviceChangeForm.Dispose();
        }
    }

    /// <summary>
    /// Dispose function.
    /// </summary>
    public void Dispose()
    {
        GC.SuppressFinalize(this);
        this.Dispose(true);
    }
    #endregion

    #region IDetectionManager members
    /// <summary>
    /// Request that the DetectionManager seek FirmwareUpdateDevices ... or not.
    /// </summary>
    public bool CheckForFirmwareUpdateDevices
    {
        get
        {
            // This is always true. The setter discards the value.
            return true;
        }
        set
        {
        }
    }

    /// <summary>
    /// Gets the Gencom devices detected by this DetectionManager.
    /// </summary>
    public IList<IGencomDevice> GencomDevices
    {
        get
        {
            // A new empty list is returned on each call, so this scanner never reports Gencom
            // devices.
            return new List<IGencomDevice>();
        }
    }

    /// <summary>
    /// Gets the FirmwareUpdate devices detected by this DetectionManager.
    /// </summary>
    public IList<IFirmwareUpdateDevice> FirmwareUpdateDevices
    {
        get
        {
            // This is the live list, not a copy, so callers see each Add and Clear as it happens.
            return this.firmwareUpdateDevices;
        }
    }

    /// <summary>
    /// Event handler fired when the managed device list changes.
    /// </summary>
    public event System.EventHandler<System.EventArgs> DeviceListChange;

    /// <summary>
    /// Event handler fired when a device is removed from the managed device list.
    /// </summary>
    public event System.EventHandler<DeviceEventArgs> DeviceRemoved;

    /// <summary>
    /// Event handler fired when a new device is added to the managed device list.
    /// </summary>
    public event System.EventHandler<DeviceEventArgs> DeviceAdded;
    #endregion

    /// <summary>
    /// Polls for CAN-USB devices.
    /// </summary>
    private void Poll()
    {
        // Check for a disposed owner
        this.threadChecker.Check();

        // Wait a little bit...
        Thread.Sleep(500);

        // Update list of available devices
        RalviMex.MxxxBootloaderWrapper.MXXX_Error returnCode;

        // Any exception from the hardware check or from device creation is swallowed.
        // bootloaderDevice and the list stay as they were until the next poll.
        try
        {
            // Check for CAN-USB device by asking the hardware to open.
            returnCode = RalviMex.MxxxBootloaderWrapper.CheckHardware(RalviMex.MxxxBootloaderWrapper.CANHardware.KVaser);

            // USBCAN_BOOTLOADER counts as present but not ready. An existing device is kept, but a
            // new one is created only on SUCCESS.
            bool devicePresent = returnCode == RalviMex.MxxxBootloaderWrapper.MXXX_Error.MXXX_ERR_OK ||
                returnCode == RalviMex.MxxxBootloaderWrapper.MXXX_Error.USBCAN_BOOTLOADER;
            bool deviceReady = returnCode == RalviMex.MxxxBootloaderWrapper.MXXX_Error.MXXX_ERR_OK;

            if (devicePresent)
            {
                // The null check keeps at most one bootloader device across repeated polls.
                if (deviceReady && this.bootloaderDevice == null)
                {
                    this.bootloaderDevice = this.CreateUSBCANBootloader();
                    this.firmwareUpdateDevices.Add(this.bootloaderDevice);
                    EventSource.TriggerSync(this.DeviceListChange, this, new EventArgs());
                }
            }
            else if (this.bootloaderDevice != null)
            {
                // No device found, so make sure there are no entries in the firmwareUpdateDevices list...
                this.bootloaderDevice = null;
                // Clear is enough because this scanner only ever adds bootloaderDevice to the
                // list.
                this.firmwareUpdateDevices.Clear();
                EventSource.TriggerSync(this.DeviceListChange, this, new EventArgs());
            }
        }
        catch
        { }
    }

    /// <summary>
    /// Creates a USB-CAN firmware update device.
    /// </summary>
    /// <returns>A bootloader device for updating the USB-CAN adapter's firmware.</returns>
    private IFirmwareUpdateDevice CreateUSBCANBootloader()
    {
        WorkerThread thread = new WorkerThread("CommsManager_CreateUSBCANBootloader", true);
        // The device is built on its own worker thread over a new CommsECOMCAN channel, with 5
        // passed as srcAddr. It is returned unopened.
        IFirmwareUpdateDevice bootloader = thread.Return<IFirmwareUpdateDevice, ICommsChannel, byte>(this.CreateUSBCANBootloader, new CommsECOMCAN(), 5);

        // The worker thread is quit only when the device is disposed.
        bootloader.Disposed += delegate { thread.Quit(); };
        return bootloader;
    }

    /// <summary>
    /// Creates a firmware update device.
    /// </summary>
    /// <param name="commsInterface">The underlying comms interface on which to communicate.</param>
    /// <param name="srcAddr">The source address for the PC.</param>
    /// <returns>A component that can manage bootloader communications.</returns>
    private IFirmwareUpdateDevice CreateUSBCANBootloader(ICommsChannel commsInterface, byte srcAddr)
    {
        BootloaderDescriptor descriptor = new BootloaderDescriptor();
        // srcAddr goes into bytes 2 and 6. The other bytes are fixed.
        byte[] addressClaimMessageOfBootloader = new byte[] { 0x01, 0x00, srcAddr, 0x00, 0x03, 0x00, srcAddr, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        descriptor.AssignValues(addressClaimMessageOfBootloader);

        // This passes 10000, the same value BootloaderConnector keeps in
        // timeBetweenBootloaderResponses.
        return FirmwareUpdateDeviceFactory.Instance.CreateDevice(descriptor, commsInterface, 10000);
    }
}
