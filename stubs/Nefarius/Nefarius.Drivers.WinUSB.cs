// Stands in for Nefarius.Drivers.WinUSB, the managed WinUSB wrapper: lists the devices of a device
// interface, opens one, and moves data over its control and bulk pipes. The devices here are the
// simulated modules of Stubs.Devices.SimulatedUsbModule.

using System;
using Stubs.Devices;

namespace Nefarius.Drivers.WinUSB
{
    /// <summary>
    /// Thrown when a device cannot be opened or a transfer fails.
    /// </summary>
    public class USBException : Exception
    {
        public USBException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// A device as listed: each plugging-in of a module is listed as one info object.
    /// </summary>
    public class USBDeviceInfo
    {
        internal USBDeviceInfo(SimulatedUsbModule module, string devicePath)
        {
            Module = module;
            DevicePath = devicePath;
        }

        internal SimulatedUsbModule Module { get; private set; }

        internal string DevicePath { get; private set; }

        public string DeviceDescription
        {
            get { return Module.DeviceDescription; }
        }
    }

    /// <summary>
    /// An opened device, with one bulk in and one bulk out pipe.
    /// </summary>
    public class USBDevice : IDisposable
    {
        /// <summary>
        /// How long a read waits for a packet before it fails.
        /// </summary>
        internal const int PipeTransferTimeout = 2000;

        private readonly USBDeviceInfo info;
        private bool disposed;

        public USBDevice(USBDeviceInfo deviceInfo)
        {
            if (!deviceInfo.Module.IsPresentAs(deviceInfo))
                throw new USBException("Failed to open device " + deviceInfo.DevicePath + ": it is not present.");
            info = deviceInfo;
            Pipes = new USBPipe[] { new USBPipe(this, 0x81), new USBPipe(this, 0x01) };
        }

        public static USBDeviceInfo[] GetDevices(Guid guid)
        {
            return SimulatedUsbModule.Devices(guid);
        }

        public USBPipe[] Pipes { get; private set; }

        public byte[] ControlIn(byte requestType, byte request, int value, int index, int length)
        {
            byte[] data = Module.ControlIn(requestType, request, value, index, length);
            if (data == null)
                throw new USBException("Control transfer failed: the device stalled the request.");
            return data;
        }

        public void Dispose()
        {
            disposed = true;
        }

        /// <summary>
        /// The module behind the device, while the device is open and the module still plugged in.
        /// </summary>
        internal SimulatedUsbModule Module
        {
            get
            {
                if (disposed)
                    throw new ObjectDisposedException("USBDevice");
                if (!info.Module.IsPresentAs(info))
                    throw new USBException("The device " + info.DevicePath + " has been removed.");
                return info.Module;
            }
        }
    }

    /// <summary>
    /// A bulk pipe; bit 7 of its address tells in from out.
    /// </summary>
    public class USBPipe
    {
        private readonly USBDevice device;
        private readonly byte address;

        internal USBPipe(USBDevice device, byte address)
        {
            this.device = device;
            this.address = address;
        }

        public bool IsIn
        {
            get { return (address & 0x80) != 0; }
        }

        public bool IsOut
        {
            get { return !IsIn; }
        }

        /// <summary>
        /// Reads one packet into the buffer and returns its length, 0 for an empty packet.
        /// </summary>
        public int Read(byte[] buffer, int offset, int length)
        {
            if (!IsIn)
                throw new NotSupportedException("Cannot read from an out pipe.");
            int read = device.Module.BulkIn(buffer, offset, length, USBDevice.PipeTransferTimeout);
            if (read < 0)
                throw new USBException("Failed to read from pipe: the transfer timed out or the device was removed.");
            return read;
        }

        public void Write(byte[] buffer, int offset, int length)
        {
            if (!IsOut)
                throw new NotSupportedException("Cannot write to an in pipe.");
            device.Module.BulkOut(buffer, offset, length);
        }
    }
}
