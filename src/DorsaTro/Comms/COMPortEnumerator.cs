/*
 * Lists ports from the base enumerator, keeping only those whose device name appears in a name
 * list captured when each enumerator is constructed.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;
 
 
namespace DorsaTro.Comms
{
    public class PortInfo
    {
        public readonly string DevName;
        public readonly string FriendlyName;

        internal PortInfo(string devName, string friendlyName)
        {
            DevName = devName;
            FriendlyName = friendlyName;
        }
    }
 
    public class COMPortEnumerator : PortEnumerator
    {
        private List<string> _filter = SerialPortNames();
        public COMPortEnumerator() { }

        protected override bool Filter(PortInfo port)
        {
            // Matching is exact and case-sensitive on DevName.
            return _filter.Contains(port.DevName);
        }

        public static IList<PortInfo> Ports()
        {
            // Builds a fresh enumerator, so each call takes a new name list.
            return new COMPortEnumerator().PortList;
        }
    }
}
