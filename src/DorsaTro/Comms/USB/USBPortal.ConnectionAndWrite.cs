namespace DorsaTro.Comms.USB
{
    using DorsaTro.Common.Utils;
    using DorsaTro.PELRETOThreading;
    using System;

    public partial class USBPortal
    {
        /// <summary>
        /// Link state: 0 while the device is attached, 3 once Shutdown has run after the device was
        /// removed. Nothing is written to a shut down portal.
        /// </summary>
        private int linkState;

        public bool Connected
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.linkState != 3;
                }
            }
        }

        /// <summary>
        /// Starts reading the descriptors. ModuleDescriptorAvailable is raised once they are read.
        /// </summary>
        public void ReadModuleDescriptor()
        {
            this.descriptorReader.StartReading();
        }

        private void OnDescriptorRead(object sender, EventArgs e)
        {
            DorsaTro.PELRETOThreading.EventSource.Trigger<EventArgs>(this.ModuleDescriptorAvailable, this, EventArgs.Empty);
        }

        /// <summary>
        /// Writes the request to the bulk out pipe and, once it is written, queues the read of the
        /// reply on the worker thread. Fails while the portal is closed or shut down.
        /// </summary>
        private bool SendRequest(ByteArray data, bool withTimeout)
        {
            bool written = false;
            lock (this.syncRoot)
            {
                if (this.isOpen && (this.linkState != 3) && (data != null))
                {
                    byte[] buffer = ByteArray.ToBytes(data);
                    uint bytesWritten = 0;
                    written = this.outPipe.UsbPipeTransfer(false, 0, buffer, (uint) buffer.Length, ref bytesWritten, null, this.GetTimeout(withTimeout)) == 0;
                    if (written)
                    {
                        this.workerThread.Start<DorsaTro.Common.Utils.ByteArray, bool>(this.ReadResponse, data, withTimeout);
                    }
                }
            }
            return written;
        }
    }
}
