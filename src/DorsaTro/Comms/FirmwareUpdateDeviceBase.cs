using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.Comms
{
    /// <summary>
    /// Base of the bootloader devices that talk through a comms channel one PDU at a time. It
    /// raises the link and step events for the derived class, and holds the queue of file
    /// fragments that a transfer step sends one by one.
    /// </summary>
    public abstract class FirmwareUpdateDeviceBase : DeviceBase, IFirmwareUpdateDevice
    {
        #region Private Data Members

        /// <summary>
        /// Fragments of the file being transferred, in the order they are sent.
        /// </summary>
        private readonly Queue<ProtocolDataUnit> fragments = new Queue<ProtocolDataUnit>();

        /// <summary>
        /// Set for devices that are addressed by their receive address rather than their source
        /// address.
        /// </summary>
        private readonly bool isReceiveAddress;

        #endregion

        #region Construction

        /// <summary>
        /// The channel must be a ChannelBase. responseTime is the time in milliseconds allowed
        /// for each reply.
        /// </summary>
        protected FirmwareUpdateDeviceBase(ICommsChannel channel, int responseTime)
            : this(channel, responseTime, false)
        {
        }

        protected FirmwareUpdateDeviceBase(ICommsChannel channel, int responseTime, bool isReceiveAddress)
            : base((ChannelBase)channel, responseTime)
        {
            this.isReceiveAddress = isReceiveAddress;
        }

        #endregion

        #region Events

        public event EventHandler<EventArgs> LinkUp;

        public event EventHandler<EventArgs> LinkDown;

        public event EventHandler<EventArgs> StepCompleted;

        public event EventHandler<EventArgs> StepFailed;

        public event EventHandler<StepProgressArgs> StepProgress;

        protected void EventOutLinkUp()
        {
            EventSource.Trigger(LinkUp, this, EventArgs.Empty);
        }

        protected void EventOutLinkDown()
        {
            EventSource.Trigger(LinkDown, this, EventArgs.Empty);
        }

        protected void OnStepCompleted()
        {
            EventSource.Trigger(StepCompleted, this, EventArgs.Empty);
        }

        protected void OnStepFailed()
        {
            EventSource.Trigger(StepFailed, this, EventArgs.Empty);
        }

        /// <summary>
        /// Reports current out of max for the step in progress, e.g. 3 of 10 fragments.
        /// </summary>
        protected void OnStepProgress(int current, int max)
        {
            EventSource.Trigger(StepProgress, this, new StepProgressArgs(current, max));
        }

        #endregion

        #region File fragments

        /// <summary>
        /// True when every queued fragment has been sent.
        /// </summary>
        protected bool PDUQueueIsEmpty
        {
            get { return fragments.Count == 0; }
        }

        /// <summary>
        /// Drops the fragments not yet sent.
        /// </summary>
        protected void ClearPDUQueue()
        {
            fragments.Clear();
        }

        /// <summary>
        /// Cuts the stream, from its current position, into fragments of at most fragmentSize
        /// bytes and queues one PDU for each: the function code, the target address, then the
        /// fragment's bytes. With addressIncrementing the address advances by the bytes taken, so
        /// 2500 bytes in fragments of 1024 at 0x8000 go to 0x8000, 0x8400 and 0x8800; without it
        /// every fragment goes to the base address. Returns the number of fragments queued.
        /// </summary>
        protected int QueueFile(byte functionCode, uint baseAddress, Stream stream, int fragmentSize, bool addressIncrementing)
        {
            int queued = 0;
            uint address = baseAddress;
            byte[] buffer = new byte[fragmentSize];
            int count;

            while ((count = stream.Read(buffer, 0, fragmentSize)) > 0)
            {
                ProtocolDataUnit pdu = new ProtocolDataUnit(functionCode);
                pdu.AddData(address);
                for (int i = 0; i < count; i++)
                {
                    pdu.AddData(buffer[i]);
                }
                fragments.Enqueue(pdu);
                queued++;

                if (addressIncrementing)
                {
                    address += (uint)count;
                }
            }

            return queued;
        }

        /// <summary>
        /// Sends the next queued fragment. A fragment the channel cannot take yet stays at the
        /// head of the queue for the next call. Returns true when there was nothing left to send.
        /// </summary>
        protected bool SendNextFileFragment()
        {
            bool allSent = (fragments.Count == 0);

            if (!allSent && Transmit(fragments.Peek(), true))
            {
                fragments.Dequeue();
            }

            return allSent;
        }

        #endregion

        #region IFirmwareUpdateDevice

        public abstract bool LinkIsUp { get; }

        public abstract Control CreateTestControl();

        public abstract string PrepareUpdateFile(string fileName);

        public abstract Queue<FirmwareUpdateStep> FetchUpdateSteps();

        public abstract string ValidateModule(ModuleDescriptor firmwareFileModuleDescriptor = null);

        public abstract string ValidateModule(out ModuleDescriptor firmwareFileModuleDescriptor);

        public abstract string ValidateVersion();

        #endregion
    }
}
