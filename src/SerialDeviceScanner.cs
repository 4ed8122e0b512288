using System;
using System.Collections.Generic;
using DorsaTro.PELRETOThreading;
using DorsaTro.Comms;

/// <summary>
/// Creates Gencom devices for the modem lines available for dialling.
/// </summary>
internal class SerialDeviceScanner : DeviceManagerBase, IDisposable
{
    /// <summary>
    /// Raised as a modem connection progresses.
    /// </summary>
    private event EventHandler<DeviceConnectionProgressArgs> ConnectionProgress;

    /// <summary>
    /// Adds a handler for connection progress.
    /// </summary>
    /// <param name="handler">The handler to add.</param>
    public void AddProgressHandler(EventHandler<DeviceConnectionProgressArgs> handler)
    {
        // ConnectionProgress is private, so this is the only way to subscribe. Handlers receive
        // this scanner as the sender.
        this.ConnectionProgress += handler;
    }

    /// <summary>
    /// Removes a handler for connection progress.
    /// </summary>
    /// <param name="handler">The handler to remove.</param>
    public void RemoveProgressHandler(EventHandler<DeviceConnectionProgressArgs> handler)
    {
        this.ConnectionProgress -= handler;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public SerialDeviceScanner()
    {
        // Both lists must exist before LoadPortList, which adds to gencomDevices.
        this.gencomDevices = new List<IGencomDevice>();
        this.firmwareUpdateDevices = new List<IFirmwareUpdateDevice>();

        // Modem lines are read once, at construction. Lines that appear later are not picked up.
        this.LoadPortList();
    }

    /// <summary>
    /// Destructor.
    /// </summary>
    ~SerialDeviceScanner()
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
        if (disposing)
        {
            // Dispose(true) disposes every device this scanner created. The finalizer path
            // disposes none.
            foreach (IGencomDevice device in this.gencomDevices)
            {
                device.Dispose();
            }

            // This class itself never adds to firmwareUpdateDevices, so this loop covers only what
            // callers put in the list.
            foreach (IFirmwareUpdateDevice device in this.firmwareUpdateDevices)
            {
                device.Dispose();
            }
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
    /// Gets or sets whether this manager will hunt for FirmwareUpdate devices.
    /// </summary>
    public bool CheckForFirmwareUpdateDevices
    {
        get
        {
            // This is always false. The setter discards the value.
            return false;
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
            // This is the live list. It is filled only during construction.
            return this.gencomDevices;
        }
    }

    /// <summary>
    /// Gets the FirmwareUpdate devices detected by this DetectionManager.
    /// </summary>
    public IList<IFirmwareUpdateDevice> FirmwareUpdateDevices
    {
        get
        {
            return this.firmwareUpdateDevices;
        }
    }

    /// <summary>
    /// Event handler fired when the managed device list changes.
    /// </summary>
    public event System.EventHandler<System.EventArgs> DeviceListChange
    {
        // Handlers are discarded on add and remove, so subscribers to this event are never called.
        add
        {
            // Nothing to do here ... ever ...
        }
        remove
        {
            // (Nothing to do here ... ever ...)
        }
    }

    /// <summary>
    /// Event handler fired when a device is removed from the managed device list.
    /// </summary>
    public event System.EventHandler<DeviceEventArgs> DeviceRemoved
    {
        add
        {
            // Nothing to do here ... ever ...
        }
        remove
        {
            // (Nothing to do here ... ever ...)
        }
    }

    /// <summary>
    /// Event handler fired when a new device is added to the managed device list.
    /// </summary>
    public event System.EventHandler<DeviceEventArgs> DeviceAdded
    {
        add
        {
            // Nothing to do here ... ever ...
        }

        remove
        {
            // (Nothing to do here ... ever ...)
        }
    }
    #endregion

    /// <summary>
    /// Helper used to setup the gencomDevices member
    /// from the names of the available modem lines.
    /// </summary>
    private void LoadPortList()
    {
        // Each line gets its own worker thread, named after the line, which runs AddDevice. With
        // no modem lines, gencomDevices stays empty.
        foreach (string portName in TapiDialPort.GetModemLineNames())
        {
            WorkerThread thread = new WorkerThread(portName, true);
            thread.Call<string>(this.AddDevice, portName);
        }
    }

    /// <summary>
    /// Adds a Gencom device dialling over the given modem line.
    /// </summary>
    /// <param name="portName">The name of the modem line.</param>
    private void AddDevice(string portName)
    {
        TapiDialPort port = new TapiDialPort(portName);
        // Progress from every port is routed through one handler.
        port.AddConnectionProgressHandler(new EventHandler<DeviceConnectionProgressArgs>(this.ConnectionProgressHandler));

        ModemChannel channel = new ModemChannel(port, new ModbusOverSerialEncDec());
        // Each modem line gets one GencomDevice, framed by ModbusOverSerialEncDec.
        this.gencomDevices.Add(new GencomDevice(channel));
    }

    /// <summary>
    /// Handler passing on the connection progress of a modem line.
    /// </summary>
    /// <param name="sender">The port reporting progress.</param>
    /// <param name="args">The arguments accompanying the event.</param>
    private void ConnectionProgressHandler(object sender, DeviceConnectionProgressArgs args)
    {
        // With no subscribers, progress is dropped.
        if (this.ConnectionProgress != null)
        {
            // This scanner is passed as the sender, so the originating port is not passed on.
            this.ConnectionProgress(this, args);
        }
    }

    /// <summary>
    /// The Gencom devices detected.
    /// </summary>
    private List<IGencomDevice> gencomDevices;

    /// <summary>
    /// The FirmwareUpdate devices detected.
    /// </summary>
    private List<IFirmwareUpdateDevice> firmwareUpdateDevices;
}
