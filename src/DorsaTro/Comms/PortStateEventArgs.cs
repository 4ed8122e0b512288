/*
 * Event data whose Open flag, set once at construction, reports the port state.
 */
using System;

namespace DorsaTro.Comms
{
    public class PortStateEventArgs: EventArgs
    {
        public PortStateEventArgs (bool bOpen)
        {
            Open = bOpen;   
        }

        public bool Open { get; private set; }
    }
}
