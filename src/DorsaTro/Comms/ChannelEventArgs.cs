/*
 * Gives channel, port and PDU events their own argument types, each a subclass of EventArgs<T>
 * whose constructor passes its one argument to the base, plus a named queue type for outgoing
 * PDUs.
 */
using System;

using DorsaTro.Common.Utils;
using DorsaTro.PELRETOThreading;
using DorsaTro.Internationalization;

namespace DorsaTro.Comms
{
    /// <summary>
    /// Declares no members of its own; it only gives a ThreadSafeQueue of ProtocolDataUnit its own
    /// name.
    /// </summary>
    public class TxQueue : ThreadSafeQueue<ProtocolDataUnit>
    {
    }

    public class ChannelTxCompleteEventArgs : EventArgs<ProtocolDataUnit>
    {
        public ChannelTxCompleteEventArgs(ProtocolDataUnit PDU)
            : base(PDU)
        {
        }
    }

    public class PDUEventArgs : EventArgs<ProtocolDataUnit>
    {
        public PDUEventArgs(ProtocolDataUnit PDU)
            : base(PDU)
        {
        }
    }

    public class PortDataRxdEventArgs : EventArgs<ByteArray>
    {
        public PortDataRxdEventArgs(ByteArray Data)
            : base(Data)
        {
        }
    }

    public class ChannelStateEventArgs : EventArgs<ChannelState>
    {
        public ChannelStateEventArgs(ChannelState State)
            : base(State)
        {
        }
    }

    public class PortStateEventArgs : EventArgs<bool>
    {
        public PortStateEventArgs(bool Present)
            : base(Present)
        {
        }
    }
}
