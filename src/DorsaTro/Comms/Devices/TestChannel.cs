using System;
using System.Threading;
using DorsaTro.Comms.Serial;
using DorsaTro.Common.Utils;
using DorsaTro.Extensions;

namespace DorsaTro.Comms.Devices
{
    /// <summary>
    /// A serial port with nothing on the other end, for devices that must exist without a module
    /// behind them. Bytes written go nowhere, so reads time out; with AutoWriteResponses set, a
    /// Modbus register write is acknowledged as a module would (a single-register write is echoed,
    /// a multiple-register write is answered with its address and count). The answer arrives on
    /// another thread, as a real port's does.
    /// </summary>
    public class TestChannel : ISerialPort
    {
        private const byte WriteSingleRegister = 0x06;
        private const byte WriteMultipleRegisters = 0x10;
        // Slave address, function code, start address and count or value: the part of a write
        // request its acknowledgement repeats.
        private const int AcknowledgedLength = 6;

        private readonly string name;
        private bool open;

        public event EventHandler<PortStateEventArgs> PortStateChange;

        public event EventHandler<PortDataRxdEventArgs> DataRxd;

        public TestChannel(string name)
        {
            this.name = name;
            BaudRate = SerialBaudRate.Baud9K6;
        }

        public bool AutoWriteResponses { get; set; }

        public SerialBaudRate BaudRate { get; set; }

        public bool RS485Mode { get; set; }

        public CommsSettings.CommsType CommsType
        {
            get { return CommsSettings.CommsType.Standard; }
        }

        public bool IsOpen
        {
            get { return open; }
        }

        public string FriendlyName
        {
            get { return name; }
        }

        public string ShortName
        {
            get { return name; }
        }

        public string DisplayName
        {
            get { return name; }
        }

        public string OpenOrClose(bool open)
        {
            if (this.open != open)
            {
                this.open = open;
                PortStateChange.Trigger(this, new PortStateEventArgs(open));
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns false without writing when the port is closed.
        /// </summary>
        public bool WriteBytes(ByteArray bytes, bool force)
        {
            if (!open)
                return false;

            if (AutoWriteResponses && bytes.Count >= AcknowledgedLength + 2)
            {
                byte function = bytes[1];
                if (function == WriteSingleRegister || function == WriteMultipleRegisters)
                {
                    ByteArray answer = new ByteArray(bytes, 0, AcknowledgedLength);
                    ushort crc = CRCMaker.CalcCRC(answer);
                    answer.Add((byte)(crc & 0xFF));
                    answer.Add((byte)(crc >> 8));
                    ThreadPool.QueueUserWorkItem(delegate { DataRxd.Trigger(this, new PortDataRxdEventArgs(answer)); });
                }
            }
            return true;
        }

        public void Dispose()
        {
            OpenOrClose(false);
        }
    }
}
