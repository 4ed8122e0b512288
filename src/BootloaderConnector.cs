using System;
using System.Collections.Generic;
using System.Threading;
using DorsaTro.Comms;
using DorsaTro.Comms.CommsFactory;
using DorsaTro.PELRETOThreading;

/// <summary>
/// Opens bootloader devices on a CAN comms channel.
/// </summary>
internal class BootloaderConnector : DeviceManagerBase, IDisposable
{
    /// <summary>
    /// Thread checker of the owning thread.
    /// </summary>
    private ThreadChecker threadChecker;

    /// <summary>
    /// Time allowed between bootloader responses, in milliseconds.
    /// </summary>
    private int timeBetweenBootloaderResponses = 10000;

    /// <summary>
    /// Creates and opens a bootloader device.
    /// </summary>
    /// <param name="commsInterface">The underlying comms interface on which to communicate.</param>
    /// <param name="srcAddr">The source address for the PC.</param>
    /// <returns>An open bootloader device.</returns>
    public IFirmwareUpdateDevice Connect(ICommsChannel commsInterface, byte srcAddr)
    {
        WorkerThread thread = new WorkerThread("CommsUSBCANDetectionManager_CreateBootloaderDevice", true);
        // The device is created on a dedicated worker thread, and the result comes back to the
        // caller.
        IFirmwareUpdateDevice bootloader = thread.Return<IFirmwareUpdateDevice, ICommsChannel, byte>(this.CreateBootloaderDevice, commsInterface, srcAddr);
        // The device is opened on the caller's thread, unlike the scanner's device, which is
        // returned unopened.
        bootloader.Open();
        // The worker thread lives as long as the device and is quit only when the device is
        // disposed.
        bootloader.Disposed += delegate { thread.Quit(); };

        return bootloader;
    }

    /// <summary>
    /// Creates a firmware update device.
    /// </summary>
    /// <param name="commsInterface">The underlying comms interface on which to communicate.</param>
    /// <param name="srcAddr">The source address for the PC.</param>
    /// <returns>A component that can manage bootloader communications.</returns>
    private IFirmwareUpdateDevice CreateBootloaderDevice(ICommsChannel commsInterface, byte srcAddr)
    {
        BootloaderDescriptor descriptor = new BootloaderDescriptor();
        // This uses the same layout as the scanner's message: srcAddr in bytes 2 and 6, the rest
        // fixed.
        byte[] addressClaimMessageOfBootloader = new byte[] { 0x01, 0x00, srcAddr, 0x00, 0x03, 0x00, srcAddr, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        descriptor.AssignValues(addressClaimMessageOfBootloader);

        // Responses may be up to timeBetweenBootloaderResponses apart, which is 10000 ms.
        IFirmwareUpdateDevice device = FirmwareUpdateDeviceFactory.Instance.CreateDevice(descriptor, commsInterface, this.timeBetweenBootloaderResponses);
        // This holds the worker thread for 100 ms after creation, so Open in Connect starts at
        // least that long after the device is made.
        Thread.Sleep(100);

        return device;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public BootloaderConnector(UInt16 channelNumber)
    {
        this.threadChecker = new ThreadChecker();
    }

    /// <summary>
    /// Destructor.
    /// </summary>
    ~BootloaderConnector()
    {
        this.Dispose(false);
    }

    #region IDisposable overrides
    /// <summary>
    /// Dispose function.
    /// </summary>
    /// <param name="disposing">true indicates IDisposable.Dispose was called</param>
    public void Dispose(bool disposing)
    {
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
    /// Gets or sets whether this manager will hunt for FirmwareUpdate devices.
    /// (Always TRUE for hardware CAN interfaces)
    /// </summary>
    public bool CheckForFirmwareUpdateDevices
    {
        get
        {
            return true;
        }
        set
        {
            // Intentionally do not allow setting the flag to false.
        }
    }

    /// <summary>
    /// Gets the Gencom devices detected by this DetectionManager.
    /// </summary>
    public IList<IGencomDevice> GencomDevices
    {
        get
        {
            // A new empty list is returned on each call. This manager reports no Gencom devices.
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
            // Devices returned by Connect are not tracked here. Nothing in this class disposes
            // them, so the caller owns them.
            return new List<IFirmwareUpdateDevice>();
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
}
