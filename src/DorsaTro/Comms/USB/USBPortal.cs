/*
 * Wraps a USB device that has exactly three pipes, bulk-in, bulk-out and control, as a port. The
 * constructor first sorts the device's pipes into those slots, then hands the control pipe to a
 * DescriptorReader whose completion goes to OnDescriptorRead. The descriptors that reader fills
 * feed DongleDescription, USBIdentifier and ToString. OpenOrClose raises PortStateChange and
 * creates or quits a named worker thread. ReadResponse collects bulk-in data under syncRoot and
 * raises DataRxd.
 */
namespace DorsaTro.Comms.USB
{
    using DorsaTro.Comms;
    using DorsaTro.Common.Utils;
    using DorsaTro.PELRETOThreading;
    using DorsaTro.Exceptions;
    using Jungo.pelreto_usb_lib;
    using Jungo.wdapi_dotnet;
    using System;
    using System.ComponentModel;

    public partial class USBPortal : IUSBDevice, IPhysicalPort
    {
        private readonly DescriptorReader descriptorReader;
        private readonly PELRETO_USB_Device device;
        /// <summary>
        /// Lock taken by IsOpen, Shutdown and ReadResponse; ReadResponse holds it through every
        /// transfer, so the other two wait until a read finishes.
        /// </summary>
        private readonly object syncRoot;
        private WorkerThread workerThread;
        private PELRETO_USB_Pipe controlPipe;
        private PELRETO_USB_Pipe inPipe;
        private bool isOpen;
        private PELRETO_USB_Pipe outPipe;
        private static string displayName = Communications_Comms2_Resources.USBConnectionDisplayName;

        /// <summary>
        /// Returns 2800 when withTimeout is true and 6500 otherwise; 6500 is also the timeout the
        /// constructor gives the DescriptorReader.
        /// </summary>
        private uint GetTimeout(bool withTimeout)
        {
            if (withTimeout)
            {
                return 0xaf0;
            }
            return 0x1964;
        }

        public uint Address
        {
            get
            {
                // Always 0 for this port.
                return 0;
            }
        }

        public string DongleDescription
        {
            get
            {
                string description;
                // Mode 0 takes the version numbers from the module descriptor and any other mode
                // takes them from the bootloader descriptor. Both branches take the identifier
                // from the module descriptor, which must already exist or this throws a
                // NullReferenceException.
                if (this.descriptorReader.GetModuleDescriptor.Mode == 0)
                {
                    ulong usbIdentifier = this.descriptorReader.GetModuleDescriptor.USBIdentifier;
                    description = usbIdentifier.ToString(StringDecoder.Decode("ᓁ")) + StringDecoder.Decode("ᒉ") + Communications_Comms2_Resources.DongleDescriptionVersion + StringDecoder.Decode("ᒉ") + this.descriptorReader.GetModuleDescriptor.SoftwareMajorVersionNumber + StringDecoder.Decode("ᒗ") + this.descriptorReader.GetModuleDescriptor.SoftwareMinorVersionNumber + StringDecoder.Decode("ᒗ") + this.descriptorReader.GetModuleDescriptor.SoftwareBuildNumber;
                }
                else
                {
                    ulong usbIdentifier = this.descriptorReader.GetModuleDescriptor.USBIdentifier;
                    description = usbIdentifier.ToString(StringDecoder.Decode("ᓁ")) + StringDecoder.Decode("ᒉ") + Communications_Comms2_Resources.DongleDescriptionVersion + StringDecoder.Decode("ᒉ") + this.descriptorReader.GetBootLoaderDescriptor.SoftwareMajorVersionNumber + StringDecoder.Decode("ᒗ") + this.descriptorReader.GetBootLoaderDescriptor.SoftwareMinorVersionNumber + StringDecoder.Decode("ᒗ") + this.descriptorReader.GetBootLoaderDescriptor.SoftwareBuildNumber;
                }
                return description;
            }
        }

        public string FriendlyName
        {
            get
            {
                return StringDecoder.Decode("ᒾᒼᒫᒉᓌᓘᓗᓗᓎᓌᓝᓒᓘᓗ");
            }
        }

        public string DisplayName
        {
            get
            {
                return displayName;
            }
        }

        public DorsaTro.Comms.BootloaderDescriptor GetBootLoaderDescriptor
        {
            get
            {
                return this.descriptorReader.GetBootLoaderDescriptor;
            }
        }

        public DorsaTro.Comms.ModuleDescriptor GetModuleDescriptor
        {
            get
            {
                return this.descriptorReader.GetModuleDescriptor;
            }
        }

        public bool IsOpen
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.isOpen;
                }
            }
        }

        public string ShortName
        {
            get
            {
                return StringDecoder.Decode("ᒾᒼᒫ");
            }
        }

        public ulong USBIdentifier
        {
            get
            {
                return this.GetModuleDescriptor.USBIdentifier;
            }
        }

        public bool IsJungoDevice(PELRETO_USB_Device jungoDevice)
        {
            // Compares the given device with the one passed to the constructor using ==.
            return this.device == jungoDevice;
        }

        public string OpenOrClose(bool open)
        {
            if (this.IsOpen != open)
            {
                // isOpen changes only on a real transition, so opening twice or closing a closed
                // port raises no event and touches no thread; a close therefore comes after an
                // open that created the worker.
                this.isOpen = open;
                DorsaTro.PELRETOThreading.EventSource.Trigger<PortStateEventArgs>(this.PortStateChange, this, new PortStateEventArgs(open));
                if (this.isOpen)
                {
                    // The worker's name ends with DongleDescription, which reads the module
                    // descriptor, so descriptors must exist before the port is opened.
                    this.workerThread = new WorkerThread(StringDecoder.Decode("ᒾᒼᒫᒉᓛᓎᓊᓍᓎᓛᒉᓏᓘᓛᒉ") + this.DongleDescription);
                }
                else
                {
                    this.workerThread.Quit();
                    this.workerThread = null;
                }
            }
            // The return value is always an empty string.
            return string.Empty;
        }

        public void Shutdown()
        {
            lock (this.syncRoot)
            {
                // Only sets linkState under the lock; this method neither closes pipes nor stops
                // the worker thread.
                this.linkState = 3;
            }
        }

        public override string ToString()
        {
            // Like USBIdentifier and DongleDescription, this needs the module descriptor to exist.
            return Convert.ToString(this.descriptorReader.GetModuleDescriptor.USBIdentifier);
        }

        public bool WriteBytes(DorsaTro.Common.Utils.ByteArray data, bool withTimeout)
        {
            return this.SendRequest(data, withTimeout);
        }

        public event EventHandler<PortDataRxdEventArgs> DataRxd;

        public event EventHandler<EventArgs> ModuleDescriptorAvailable;

        public event EventHandler<PortStateEventArgs> PortStateChange;

        private void AssignPipes()
        {
            // Exactly three pipes are required; any other count throws, with the device
            // description appended to the message.
            if (this.device.GetpPipesList().Count == 3)
            {
                foreach (PELRETO_USB_Pipe pipe in this.device.GetpPipesList())
                {
                    // Each slot takes the first pipe with its direction and type. IsMatchingPipe
                    // rejects filled slots, so a second pipe of a kind already assigned throws,
                    // and so does a pipe that matches no slot.
                    if (IsMatchingPipe(pipe, this.inPipe, WDU_DIR.WDU_DIR_IN, USB_PIPE_TYPE.PIPE_TYPE_BULK))
                    {
                        this.inPipe = pipe;
                    }
                    else if (IsMatchingPipe(pipe, this.outPipe, WDU_DIR.WDU_DIR_OUT, USB_PIPE_TYPE.PIPE_TYPE_BULK))
                    {
                        this.outPipe = pipe;
                    }
                    else if (IsMatchingPipe(pipe, this.controlPipe, WDU_DIR.WDU_DIR_IN_OUT, USB_PIPE_TYPE.PIPE_TYPE_CONTROL))
                    {
                        this.controlPipe = pipe;
                    }
                    else
                    {
                        throw new DSEException(StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᓍᓎᓟᓒᓌᓎᒕᒉᓒᓗᓌᓘᓛᓛᓎᓌᓝᒉᓙᓒᓙᓎᒉᓝᓢᓙᓎᒣᒉ") + this.device.DeviceDescription());
                    }
                }
            }
            else
            {
                throw new DSEException(StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒉᓍᓎᓟᓒᓌᓎᒕᒉᓒᓗᓌᓘᓛᓛᓎᓌᓝᒉᓙᓒᓙᓎᒉᓌᓘᓞᓗᓝᒣᒉ") + this.device.DeviceDescription());
            }
        }

        private void ReadResponse(DorsaTro.Common.Utils.ByteArray request, bool withTimeout)
        {
            lock (this.syncRoot)
            {
                DorsaTro.Common.Utils.ByteArray array = new DorsaTro.Common.Utils.ByteArray();
                uint bytesRead = 0;
                // Data arrives in 64-byte transfers, and a transfer that fills the buffer means
                // more may follow. For example, 64 + 64 + 10 bytes take three transfers. A reply
                // whose length is a multiple of 64 needs one extra transfer to end the loop.
                byte[] buffer = new byte[0x40];
                bool moreData = true;
                bool received = false;
                while (moreData)
                {
                    uint index;
                    moreData = false;
                    // A non-zero status ends the loop without adding bytes, even after earlier
                    // chunks arrived.
                    if (this.inPipe.UsbPipeTransfer(true, 0, buffer, 0x40, ref bytesRead, null, this.GetTimeout(withTimeout)) == 0)
                    {
                        for (index = 0; index < bytesRead; index++)
                        {
                            array.Add(buffer[index]);
                            received = true;
                        }
                        moreData = bytesRead == 0x40;
                    }
                }
                // When nothing arrived and a timeout was requested, the same request is passed to
                // SendRequest again; with withTimeout false an empty read is not retried.
                if (!received && withTimeout)
                {
                    Logger.Instance.Log(Logger.Level.Warning, StringDecoder.Decode("ᒓᒓᒓᒻᓎᓝᓛᓢᒉᓀᓛᓒᓝᓎᒓᒓᒓ"), new object[0]);
                    this.SendRequest(request, withTimeout);
                }
                string str = array.ToString();
                // Logs the byte count and at most the first 40 characters of the array's text
                // form.
                str = str.Substring(0, Math.Min(40, str.Length));
                Logger.Instance.Log(Logger.Level.Warning, StringDecoder.Decode("ᒾᒼᒫᒹᓘᓛᓝᓊᓕᒉᒻᓁᒉᓄᓤᒙᓦᓆᒉᓤᒚᓦ"), new object[] { array.Count, str });
                // DataRxd fires even when nothing was received, carrying an empty array.
                DorsaTro.PELRETOThreading.EventSource.Trigger<PortDataRxdEventArgs>(this.DataRxd, this, new PortDataRxdEventArgs(array));
            }
        }

        private static bool IsMatchingPipe(PELRETO_USB_Pipe pipe, PELRETO_USB_Pipe assignedPipe, WDU_DIR direction, USB_PIPE_TYPE pipeType)
        {
            // Matches only while the slot is still null and the pipe's direction and type equal
            // the requested ones.
            return ((assignedPipe == null) && (pipe.GetPipeDirection() == ((uint) direction))) && (pipe.GetPipeType() == ((uint) pipeType));
        }

        public USBPortal(PELRETO_USB_Device device)
        {
            this.device = device;
            this.syncRoot = new object();
            this.linkState = 0;
            // Pipes must be assigned first, because the reader receives the controlPipe reference
            // as it stands here; if AssignPipes throws, construction fails.
            this.AssignPipes();
            // Uses transfer options 0 and timeout 6500; construction registers the handler but
            // does not start reading.
            this.descriptorReader = new DescriptorReader(this.controlPipe, 0, 0x1964);
            this.descriptorReader.AddDescriptorReadHandler(DorsaTro.PELRETOThreading.EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(this.OnDescriptorRead)));
        }
    }
}
