/*
 * Event data carrying the received bytes; the setter is private, so the reference is fixed at
 * construction.
 */
using System;
using DorsaTro.Common.Utils;

namespace DorsaTro.Comms
{
    public class PortDataRxdEventArgs : EventArgs
    {
        public PortDataRxdEventArgs (ByteArray dataReceived)
        {
            DataReceived = dataReceived;
        }

        public ByteArray DataReceived 
        { 
            get;
            private set;
        }
    }
}
