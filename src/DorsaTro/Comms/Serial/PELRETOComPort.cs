/*
 * Wraps a System.IO.Ports.SerialPort as an ISerialPort. Opening and closing go through
 * OpenOrClose, writes go through WriteBytes, and each batch of received bytes is raised as
 * DataRxd. PortStateChange reports each open and each close that actually happens. Most members
 * call m_checker.Check(). The receive handler calls CheckNot() instead, since it runs on
 * SerialPort's event thread or, under Mono, on the polling thread. The friendly name sets the
 * dongle type at construction, and one of the two patterns also changes the baud rate and RTS.
 */
using System;
using DorsaTro.Extensions;
using System.Text.RegularExpressions;
using System.IO.Ports;
using DorsaTro.Common.Utils;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.Comms.Serial
{
    public class PELRETOComPort : ISerialPort, IPhysicalPort, IDisposable
    {
        public event EventHandler<PortStateEventArgs> PortStateChange;

        public event EventHandler<PortDataRxdEventArgs> DataRxd;

        public void Dispose()
        {
            m_port.Dispose();
        }

        string Open()
        {
            string retVal = string.Empty;

            m_checker.Check();
            if(!m_port.IsOpen)
            {
                try
                {
                    m_port.Open();
                }
                catch(UnauthorizedAccessException) 
                {
                    // Failures come back as a formatted message, not an exception, and an empty
                    // string means success.
                    retVal = string.Format(Communications_Comms2_Resources.PortInUse, ShortName);
                }
                catch (System.IO.IOException)
                {
                    retVal = string.Format(Communications_Comms2_Resources.PortCannotBeOpened, ShortName);
                }

                // PortStateChange fires only after a successful open. Nothing fires if the port
                // was already open.
                if(string.IsNullOrEmpty(retVal))
                {
                    PortStateChange.Trigger(this, new PortStateEventArgs(true));
                    // Type.GetType("Mono.Runtime") is non-null only under the Mono runtime.
                    if (Type.GetType("Mono.Runtime") != null)
                    {
                        StartReceivePolling();
                    }
                }
            }

            return retVal;
        }

        string Close()
        {
            m_checker.Check();
            // PortStateChange(false) fires only when a close actually happens. Closing a closed
            // port returns empty with no event.
            if (m_port.IsOpen || m_open)
            {
                m_port.Close();
                m_open = false;
                PortStateChange.Trigger(this, new PortStateEventArgs(false));
            }

            return string.Empty;
        }

        /// <summary>
        /// Mono's SerialPort never raises DataReceived, so under Mono a thread stands in for it:
        /// while the port is open it calls the handler whenever bytes are waiting.
        /// </summary>
        void StartReceivePolling()
        {
            SerialPort port = m_port;
            System.Threading.Thread poller = new System.Threading.Thread(() =>
            {
                try
                {
                    while (port.IsOpen)
                    {
                        // Passes null event arguments, which port_DataReceived never reads.
                        if (port.BytesToRead > 0)
                            port_DataReceived(port, null);
                        else
                            System.Threading.Thread.Sleep(2);
                    }
                }
                catch (Exception)
                {
                    // The port was closed or went away meanwhile.
                }
            });
            // Background, so a port left open does not keep the process alive.
            poller.IsBackground = true;
            poller.Start();
        }

        void port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            m_checker.CheckNot();
            ByteArray buffer = new ByteArray();

            try
            {
                // Drains every byte waiting now into one buffer, so one DataRxd event can carry
                // several bytes.
                if (m_port.IsOpen)
                {
                    while (m_port.BytesToRead > 0)
                    {
                        buffer.Add((byte)(m_port.ReadByte()));
                    }
                }
            }
            catch
            {
                // On a read error the partial bytes are dropped, and DataRxd still fires with an
                // empty buffer.
                buffer.Clear();
            }

            DataRxd.Trigger(this, new PortDataRxdEventArgs(buffer));
        }

        public PELRETOComPort(PortInfo info) : this(info.DevName, info.FriendlyName)
        {
        }

        public PELRETOComPort(string s) : this(s, s)
        {
        }

        public PELRETOComPort(string s, string friendlyName)
        {
            m_checker = new ThreadChecker();
            // Defaults to 19200 baud, 8 data bits, no parity, one stop bit, no handshake.
            // The default ReceivedBytesThreshold of 1 raises DataReceived for each arriving byte.
            m_port = new SerialPort() { 
                BaudRate = 19200, 
                Parity = Parity.None, 
                DataBits = 8, 
                StopBits = StopBits.One, 
                Handshake = Handshake.None, 
                PortName = s
            };
            _FriendlyName = friendlyName;
            _DisplayName = friendlyName;
            _ShortName = s;

            // s_Usb815Port is tested first, so a name matching both patterns gets that type,
            // 115200 baud and RTS on. A match on s_Usb810813Port only records the type and keeps
            // 19200 baud.
            if (s_Usb815Port.IsMatch(friendlyName))
            {
                _CommsType = CommsSettings.CommsType.Usb_815_Dongle;
                BaudRate = SerialBaudRate.Baud115K2;
                RS485Mode = true;
            }
            else if (s_Usb810813Port.IsMatch(friendlyName))
            {
                _CommsType = CommsSettings.CommsType.Usb_810_813_Dongle;
            }

            // Attached once, for the port's lifetime. Under Mono, StartReceivePolling calls the
            // same handler.
            m_port.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(port_DataReceived);
        }

        public bool WriteBytes(ByteArray data, bool expectResponse)
        {
            bool ret = false;

            m_checker.Check();
            if (m_port.IsOpen)
            {
                ret = true;
                // Writing to a closed port sends nothing and returns false.
                m_port.Write(data.ToArray(), 0, data.Count);
            }

            return ret;
        }

        public SerialBaudRate BaudRate 
        {
            get
            {
                // The enum's numeric value is the baud rate itself in both directions, as the
                // constructor relies on when it assigns Baud115K2.
                return (SerialBaudRate)m_port.BaudRate;
            }

            set
            {
                m_port.BaudRate = (int)value;
            }
        }

        public bool IsOpen
        {
            get
            {
                m_checker.Check();
                return m_port.IsOpen || m_open;
            }
        }

        public string OpenOrClose(bool open)
        {
            if(!open)
            {
                return this.Close();
            }
            else
            {
                return this.Open();
            }
        }

        public string FriendlyName
        {
            get
            {
                return _FriendlyName;
            }
        }

        public string DisplayName
        {
            get
            {
                return _DisplayName;
            }
        }

        public string ShortName
        {
            get
            {
                return _ShortName;
            }
        }

        public bool RS485Mode
        {
            get
            {
                // RS485Mode has no storage of its own: it is the port's RtsEnable.
                return m_port.RtsEnable;
            }

            set
            {
                m_port.RtsEnable = value;
            }
        }

        public CommsSettings.CommsType CommsType
        {
            get
            {
                return _CommsType;
            }
        }

        private readonly SerialPort m_port;
        bool m_open = false;
        ThreadChecker m_checker;
        static Regex s_Usb810813Port = new Regex(StringDecoder.Decode("ᒭᒼᒮᓥᒯᒽᒭᒲ"));
        static Regex s_Usb815Port = new Regex(StringDecoder.Decode("ᒹᒡᒚᒞ"));
        private readonly string _FriendlyName;
        private readonly string _DisplayName;
        private readonly string _ShortName;
        CommsSettings.CommsType _CommsType;
    }
}
