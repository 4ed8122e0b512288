using System;

namespace DorsaTro.Comms
{
    /// <summary>
    /// Base of the classes that find devices on one kind of link (USB, COM ports, modems, TCP/IP,
    /// bootloaders). Each declares its own device lists and list-change events.
    /// </summary>
    public abstract class DeviceManagerBase
    {
    }

    /// <summary>
    /// A device added to or removed from a device manager, with the address it is known by.
    /// </summary>
    public class DeviceEventArgs : EventArgs
    {
        public DeviceEventArgs(IGencomDevice device, ulong address)
        {
            Device = device;
            Address = address;
        }

        public IGencomDevice Device { get; private set; }

        public ulong Address { get; private set; }
    }

    /// <summary>
    /// The states a dialled connection passes through.
    /// </summary>
    public enum DeviceConnectionProgressState
    {
        idle,
        dialling,
        ringing,
        answering,
        connected,
        hangingUp,
        disconnected,
        error
    }

    /// <summary>
    /// Progress of a connection being made, with a message for the user.
    /// </summary>
    public class DeviceConnectionProgressArgs : EventArgs
    {
        public DeviceConnectionProgressArgs(string message, DeviceConnectionProgressState state, string dataObject)
        {
            Message = message;
            State = state;
            DataObject = dataObject;
        }

        public string Message { get; private set; }

        public DeviceConnectionProgressState State { get; private set; }

        public string DataObject { get; private set; }
    }
}
