/*
 * Port contract in which one string-returning call opens or closes the port, plus state, names,
 * byte writes, and events for state changes and received data.
 */
using System;
using DorsaTro.Common.Utils;

namespace DorsaTro.Comms
{
    public interface IPhysicalPort
    {
        string OpenOrClose(bool open);

        bool IsOpen { get; }

        string FriendlyName { get; }

        string ShortName { get; }

        string DisplayName { get; }

        bool WriteBytes (ByteArray bytes, bool force);

        event EventHandler<PortStateEventArgs> PortStateChange;

        event EventHandler<PortDataRxdEventArgs> DataRxd;
    }
}
