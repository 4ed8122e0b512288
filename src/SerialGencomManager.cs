/*
 * Keeps a list of Gencom devices in step with the machine's serial ports, opening a
 * Modbus-over-serial channel for each new port and dropping devices whose port has gone. A timer
 * calls Detection every 1500 ms. Each pass stops the timer, adds and removes devices, and restarts
 * it unless disposal has begun. Additions and removals raise DeviceAdded or DeviceRemoved, then
 * DeviceListChange. Changes to the list are guarded by m_lock, which ChannelTimeout and Dispose
 * also take.
 */
using System;
using System.Collections.Generic;
using DorsaTro.Comms;
using System.Text.RegularExpressions;
using DorsaTro.PELRETOThreading;
using System.Timers;


class SerialGencomManager : DeviceManagerBase, IDisposable
{
    /// <summary>
    /// A device matches a port when its ShortName equals the port's DevName.
    /// </summary>
    List<IGencomDevice> m_gencomDevices;
    List<IFirmwareUpdateDevice> m_firmwareDevices;
    readonly System.Timers.Timer m_tmrDetection;
    readonly object m_lock = new object();
    bool m_bDisposed;

    /// <summary>
    /// Parses the first run of digits in the short name. For example, "COM12" gives 12. A name with
    /// no digits makes ulong.Parse throw.
    /// </summary>
    static ulong GetAddress(IGencomDevice p_device)
    {
        Regex regExp = new Regex("[0-9]+");

        return ulong.Parse(regExp.Match(p_device.ShortName).Value);
    }

    void Detection()
    {
        // The timer stays stopped for the whole pass, so passes cannot overlap. The finally block
        // restarts it.
        m_tmrDetection.Stop();

        try
        {
        IList<PortInfo> ports = COMPortEnumerator.Ports();

        foreach (PortInfo info in ports)
        {
            bool bFound = false;

            foreach (IGencomDevice device in m_gencomDevices)
            {
                if (device.ShortName == info.DevName)
                {
                    bFound = true;
                    break;
                }
            }


            if (!bFound)
            {
                WorkerThread th = new WorkerThread(info.FriendlyName, true);

                // Each new port is opened on its own worker thread, so the device is added to the
                // list from that thread. Call waits for ConnectToPort, which takes m_lock, so the
                // lock is not held here.
                th.Call(ConnectToPort, info);
            }
        }
        // Remove device not in ports

        for (int i = m_gencomDevices.Count - 1; i >= 0; i--)
        {
            IGencomDevice device = m_gencomDevices[i];

            bool bFound = false;

            foreach (PortInfo info in ports)
            {
                if (device.ShortName == info.DevName)
                {
                    bFound = true;
                    break;
                }
            }

            if (!bFound)
            {
                lock (m_lock)
                {
                    // Walking the list from the end lets RemoveAt drop this entry without shifting
                    // entries not yet visited.
                    m_gencomDevices.RemoveAt(i);
                }

                if (DeviceRemoved != null)
                {
                    DeviceRemoved(this, new DeviceEventArgs(device, GetAddress(device)));                        
                }

                EventSource.Trigger(DeviceListChange, this, EventArgs.Empty);


                // Listeners hear of the removal before the device is handed off for disposal.
                device.DisposeWhenClosed();
            }


        }

        }
        finally
        {
            // The flag is read under the same lock Dispose uses to set it, so a pass that ends
            // after disposal does not restart the timer.
            lock (m_lock)
            {
                if (!m_bDisposed)
                {
                    m_tmrDetection.Start();
                }
            }
        }
    }

    void ConnectToPort(PortInfo p_info)
    {
        CommsOverSerial channel = new CommsOverSerial(new DorsaTro.Comms.Serial.PELRETOComPort(p_info), new ModbusOverSerialEncDec());

        // When the channel's mode changes, ChannelTimeout resets the device's response time.
        channel.AddModeChangedHandler(ChannelTimeout);

        IGencomDevice device = new GencomDevice(channel);

        lock (m_lock)
        {
            m_gencomDevices.Add(device);
        }

        if (DeviceAdded != null)
        {
            DeviceAdded(this, new DeviceEventArgs(device, GetAddress(device)));        
        }
            
        EventSource.Trigger(DeviceListChange, this, EventArgs.Empty);
    }

    void ChannelTimeout(object p_sender, EventArgs p_e)
    {
        lock (m_lock)
        {
        foreach (GencomDevice device in m_gencomDevices)
        {
            if (device.Channel == p_sender)
            {
                // Resets the device to the packet timeout that CommsSettings gives for this
                // channel's comms type.
                device.ResponseTime = CommsSettings.GetTimeout(device.Channel.CommsType, CommsSettings.TimerType.GencomPacket, false);
                return;
            }
        }
        }
    }

    public SerialGencomManager()
    {
        m_tmrDetection = new System.Timers.Timer(1500);
        m_gencomDevices = new List<IGencomDevice>();
        m_firmwareDevices = new List<IFirmwareUpdateDevice>();

        m_tmrDetection.Elapsed += new ElapsedEventHandler(DetectionElapsed);
        // The first scan runs on the constructing thread, and its finally block starts the timer.
        // Handlers cannot be attached before the constructor returns, so nobody receives events
        // for devices found here.
        Detection();
    }

    void DetectionElapsed(object p_sender, ElapsedEventArgs p_e)
    {
        Detection();
    }


    ~SerialGencomManager()
    {
        Dispose(false);
    }        


    public void Dispose(bool p_bDisposing)
    {
        // The finalizer passes false, so that path releases nothing.
        if (p_bDisposing)
        {
            lock (m_lock)
            {
                m_bDisposed = true;
            }
            m_tmrDetection.Stop();
            m_tmrDetection.Dispose();

            foreach (IGencomDevice device in m_gencomDevices)
            {
                device.Dispose();
            }

            foreach (IFirmwareUpdateDevice updDevice in m_firmwareDevices)
            {
                updDevice.Dispose();
            }
        }
    }


    public bool CheckForFirmwareUpdateDevices
    {
        // The getter always returns false, and the setter ignores its value.
        get { return false; }
        set { }
    }

    public IList<IGencomDevice> GencomDevices
    {
        // Returns the live list, not a copy, so callers see changes made by detection threads.
        get { return m_gencomDevices; }
    }

    public IList<IFirmwareUpdateDevice> FirmwareUpdateDevices
    {
        get { return m_firmwareDevices; }
    }


    public event EventHandler<EventArgs> DeviceListChange;

    public event EventHandler<DeviceEventArgs> DeviceRemoved;

    public event EventHandler<DeviceEventArgs> DeviceAdded;


    #region IDisposable Members

    public void Dispose()
    {
        // Finalization is suppressed first, so the finalizer never runs for an object disposed
        // this way.
        System.GC.SuppressFinalize(this);

        Dispose(true);
    }

    #endregion

}
