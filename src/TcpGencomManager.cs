using System;
using System.Collections.Generic;
using DorsaTro.Comms;
using DorsaTro.PELRETOThreading;

class TcpGencomManager : DeviceManagerBase, IDisposable
{
    List<IGencomDevice> m_gencomDevices;
    List<IFirmwareUpdateDevice> m_firmwareDevices;

    public TcpGencomManager()
    {
        m_gencomDevices = new List<IGencomDevice>();
        m_firmwareDevices = new List<IFirmwareUpdateDevice>();

        FindTcpDevices();
    }

    ~TcpGencomManager()
    {
        Dispose(false);
    }

    void FindTcpDevices()
    {
        if (TcpIpUtilities.LocalMachineHasEthernetControllers())
        {
            WorkerThread thread = new WorkerThread("TCP/IP Detection", true);
            thread.Call(ConnectTcpDevice, "", (ushort)0, false);
        }
    }

    public void ConnectTcpDevice(string host, ushort port, bool bUseSSL)
    {
        WorkerThread thread = new WorkerThread("ConnectToTcpIpDevice-" + host + ":" + port, true);

        GencomDevice gencomDevice = thread.Return(AddTcpIpDevice, host, port, bUseSSL);

        gencomDevice.Disposed += delegate(object p_sender, EventArgs p_e)
        {
            thread.Quit();
        };
            
        NotifyDeviceAdded(gencomDevice);

        NotifyDeviceListChange();
    }

    GencomDevice AddTcpIpDevice(string host, ushort port, bool bUseSSL)
    {
        GencomDevice devDevice = new GencomDevice(new TcpIpClientChannel(new TcpIpClient(host, port, bUseSSL), new MbapEncoderDecoder()));
            
        m_gencomDevices.Add(devDevice);

        return devDevice;
    }

    public void IndexOfDevice(IGencomDevice p_device)
    {
        int nIndex = m_gencomDevices.IndexOf(p_device);            
    }

    public IGencomDevice GetOrConnectDevice(string p_strHost, int p_nPort, bool p_bSSL)
    {
        IGencomDevice result = null;

        ushort nPort = (ushort)p_nPort;
        bool bFound = false;

        foreach (IGencomDevice device in this.GencomDevices)
        {
#if !SILVERLIGHT
            ITcpIpChannel channel = device.Channel as ITcpIpChannel;

            if (channel != null)
            {
                if (channel.TcpIpHost == p_strHost && channel.TcpIpPort == nPort)
                {
                    result = device;
                    bFound = true;
                    break;
                }
            }
#endif
        }

        if (!bFound)
        {
            ConnectTcpDevice(p_strHost, nPort, p_bSSL);

            result = GencomDevices[GencomDevices.Count - 1];
        }


        return result;
    }

    public bool CheckForFirmwareUpdateDevices
    {
        get { return false; }
        set { }
    }

    public IList<IGencomDevice> GencomDevices
    {
        get { return new List<IGencomDevice>(m_gencomDevices); }
    }

    public IList<IFirmwareUpdateDevice> FirmwareUpdateDevices
    {
        get { return this.m_firmwareDevices; }
    }

    void NotifyDeviceListChange()
    {
        if (DeviceListChange != null)
        {
            EventSource.TriggerSync(DeviceListChange, this, new EventArgs());
        }
    }

    public event EventHandler<EventArgs> DeviceListChange;

    void NotifyDeviceAdded(GencomDevice p_device)
    {
        if (DeviceAdded != null)
        {

            EventSource.TriggerSync(DeviceAdded, this, new DeviceEventArgs(p_device, (p_device.Channel as ITcpIpChannel).ChannelId));
        }

    }

    void NotifyDeviceRemoved(GencomDevice p_device)
    {
        if (DeviceRemoved != null)
        {
            EventSource.TriggerSync(DeviceRemoved, this, new DeviceEventArgs(p_device, (p_device.Channel as ITcpIpChannel).ChannelId));
        }
    }

    public event EventHandler<DeviceEventArgs> DeviceRemoved;

    public event EventHandler<DeviceEventArgs> DeviceAdded;

    public void Dispose(bool p_bDisposing)
    {
        if (p_bDisposing)
        {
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


    #region IDisposable Members

    public void Dispose()
    {
        GC.SuppressFinalize(this);

        Dispose(true);

    }

    #endregion
}
