/*
 * Presents a USB port with no hardware behind it. Identity properties return fixed values or null
 * descriptors, and received data never reaches subscribers. The connected flag alone tracks state:
 * OpenOrClose flips it and raises PortStateChange, IsOpen reads it, and WriteBytes reports success
 * only while it is set.
 */
namespace DorsaTro.Comms.USB
{
    using DorsaTro.PELRETOThreading;
    using System;

    public class DummyUSBDevice : IUSBDevice, IPhysicalPort
    {
        /// <summary>
        /// Starts false, so the device begins closed, and only OpenOrClose changes it through the
        /// private setter.
        /// </summary>
        private bool connected;

        public event EventHandler<PortDataRxdEventArgs> DataRxd
        {
            // Handlers are discarded, so subscribers never receive data from this device.
            add
            {
            }
            remove
            {
            }
        }

        public event EventHandler<PortStateEventArgs> PortStateChange;

        public uint Address
        {
            get
            {
                return 0;
            }
        }

        public string DongleDescription
        {
            get
            {
                return StringDecoder.Decode("ᒭᓞᓖᓖᓢᒉᒾᒼᒫ");
            }
        }

        public DorsaTro.Comms.BootloaderDescriptor GetBootLoaderDescriptor
        {
            get
            {
                // Callers must handle a null descriptor here, since this device never provides
                // one.
                return null;
            }
        }

        public DorsaTro.Comms.ModuleDescriptor GetModuleDescriptor
        {
            get
            {
                // Null as well, so any field access on the result needs a null check.
                return null;
            }
        }

        public ulong USBIdentifier
        {
            get
            {
                return (ulong) 0x1e240L;
            }
        }

        public bool Connected
        {
            get
            {
                return this.connected;
            }
            private set
            {
                this.connected = value;
            }
        }

        public string FriendlyName
        {
            get
            {
                return StringDecoder.Decode("ᒭᓞᓖᓖᓢᒾᒼᒫᒭᓎᓟᓒᓌᓎ");
            }
        }

        public string DisplayName
        {
            get
            {
                // Returns the same text as FriendlyName.
                return StringDecoder.Decode("ᒭᓞᓖᓖᓢᒾᒼᒫᒭᓎᓟᓒᓌᓎ");
            }
        }

        public bool IsOpen
        {
            get
            {
                return this.Connected;
            }
        }

        public string ShortName
        {
            get
            {
                // ShortName mirrors FriendlyName rather than holding a separate value.
                return this.FriendlyName;
            }
        }

        public string OpenOrClose(bool open)
        {
            // PortStateChange is raised only when the state actually changes, so repeated opens or
            // closes do nothing. The result is always an empty string.
            if (this.IsOpen != open)
            {
                // The flag is set before the event fires, so handlers that read IsOpen already see
                // the new state.
                this.Connected = open;
                DorsaTro.PELRETOThreading.EventSource.Trigger<PortStateEventArgs>(this.PortStateChange, this, new PortStateEventArgs(open));
            }
            return string.Empty;
        }

        public bool WriteBytes(DorsaTro.Common.Utils.ByteArray data, bool withTimeout)
        {
            // The data is dropped. Success only reflects whether the port is currently open.
            return this.Connected;
        }
    }
}
