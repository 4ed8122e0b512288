/*
 * Presents a module reached through the shared RemoteCommsClient singleton as a local TcpIpClient,
 * and wraps a Gencom device bound to one slave ID. Setting ModuleId subscribes the proxy to the
 * singleton's data, startup-failure and port-state events and registers the module. Each incoming
 * event is filtered by module ID and raised again with the proxy as sender. Writes go out through
 * SendLegacyGencom tagged with the module ID. The open flag follows port-state events alone, and
 * data is forwarded only while it is true; Dispose and ConnectionHasBeenBroken detach from the
 * singleton, and the latter also stops further writes.
 */
using System;
using DorsaTro.Common.Utils;
using DorsaTro.Comms;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.Comms
{
    public class TcpIpClient_Proxy : TcpIpClient
    {
        /// <summary>
        /// Mirrors the port state reported through PortStateChange and starts false, so received
        /// data is dropped until the remote side reports the port open.
        /// </summary>
        private bool isOpen;
        private long moduleId;
        private string name;
        /// <summary>
        /// Set by ConnectionHasBeenBroken and never cleared in this class, so WriteBytes sends
        /// nothing after that.
        /// </summary>
        private bool failedState;
        private EventHandler<EventArgs> commsStartupFailed;

        private EventHandler<PortDataRxdEventArgs> dataRxd;

        private EventHandler<PortStateEventArgs> portStateChange;

        public override event EventHandler<EventArgs> CommsStartupFailed
        {
            add
            {
                // Lock-free subscribe: combine the handler with the current list and publish it
                // only if no other thread changed the field meanwhile; otherwise retry with the
                // value CompareExchange returned.
                var priorHandler = this.commsStartupFailed;
                EventHandler<EventArgs> wasThis;
                do
                {
                    wasThis = priorHandler;
                    var newHandler = (EventHandler<EventArgs>)Delegate.Combine(wasThis, value);
                    priorHandler = System.Threading.Interlocked.CompareExchange(ref this.commsStartupFailed, newHandler, wasThis);
                }
                while (priorHandler != wasThis);
            }
            remove
            {
                // Same retry loop as add, but removing the handler from the list.
                var priorHandler = this.commsStartupFailed;
                EventHandler<EventArgs> wasThis;
                do
                {
                    wasThis = priorHandler;
                    var newHandler = (EventHandler<EventArgs>)Delegate.Remove(wasThis, value);
                    priorHandler = System.Threading.Interlocked.CompareExchange(ref this.commsStartupFailed, newHandler, wasThis);
                }
                while (priorHandler != wasThis);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap retry as CommsStartupFailed.
        /// </summary>
        public override event EventHandler<PortDataRxdEventArgs> DataRxd
        {
            add
            {
                var priorHandler = this.dataRxd;
                EventHandler<PortDataRxdEventArgs> wasThis;
                do
                {
                    wasThis = priorHandler;
                    var newHandler = (EventHandler<PortDataRxdEventArgs>)Delegate.Combine(wasThis, value);
                    priorHandler = System.Threading.Interlocked.CompareExchange(ref this.dataRxd, newHandler, wasThis);
                }
                while (priorHandler != wasThis);
            }
            remove
            {
                var priorHandler = this.dataRxd;
                EventHandler<PortDataRxdEventArgs> wasThis;
                do
                {
                    wasThis = priorHandler;
                    var newHandler = (EventHandler<PortDataRxdEventArgs>)Delegate.Remove(wasThis, value);
                    priorHandler = System.Threading.Interlocked.CompareExchange(ref this.dataRxd, newHandler, wasThis);
                }
                while (priorHandler != wasThis);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap retry as CommsStartupFailed.
        /// </summary>
        public override event EventHandler<PortStateEventArgs> PortStateChange
        {
            add
            {
                var priorHandler = this.portStateChange;
                EventHandler<PortStateEventArgs> wasThis;
                do
                {
                    wasThis = priorHandler;
                    var newHandler = (EventHandler<PortStateEventArgs>)Delegate.Combine(wasThis, value);
                    priorHandler = System.Threading.Interlocked.CompareExchange(ref this.portStateChange, newHandler, wasThis);
                }
                while (priorHandler != wasThis);
            }
            remove
            {
                var priorHandler = this.portStateChange;
                EventHandler<PortStateEventArgs> wasThis;
                do
                {
                    wasThis = priorHandler;
                    var newHandler = (EventHandler<PortStateEventArgs>)Delegate.Remove(wasThis, value);
                    priorHandler = System.Threading.Interlocked.CompareExchange(ref this.portStateChange, newHandler, wasThis);
                }
                while (priorHandler != wasThis);
            }
        }

        public TcpIpClient_Proxy()
        {
        }

        private void ListenForEvents()
        {
            Socket_Comms.RemoteCommsClient.Instance.DataRxd += this.Instance_DataRxd;
            Socket_Comms.RemoteCommsClient.Instance.CommsStartupFailed += this.Instance_CommsStartupFailed;
            Socket_Comms.RemoteCommsClient.Instance.PortStateChange += this.Instance_PortStateChange;
            Socket_Comms.RemoteCommsClient.Instance.RegisterForEvents(this.moduleId, true);
        }

        private void Instance_PortStateChange(object sender, Socket_Comms.RemoteCommsClient.PortStateChangeEventArgs e)
        {
            // The singleton raises events for every module, so each handler ignores other module
            // IDs.
            if (e.moduleId == this.moduleId)
            {
                // isOpen takes the reported state before subscribers are told, so they see the new
                // value through IsOpen.
                this.isOpen = e.state.EventParameter;
                this.portStateChange?.Invoke(this, e.state);
            }
        }

        private void Instance_CommsStartupFailed(object sender, Socket_Comms.RemoteCommsClient.CommsStartupFailEventArgs e)
        {
            if (e.moduleId == this.moduleId)
            {
                this.commsStartupFailed?.Invoke(this, System.EventArgs.Empty);
            }
        }

        private void Instance_DataRxd(object sender, Socket_Comms.RemoteCommsClient.LegacyGencomDataRxdEventArgs e)
        {
            // Data arriving while the port is reported closed is discarded.
            if (isOpen && (e.moduleId == this.moduleId))
            {
                this.dataRxd?.Invoke(this, e.portArgs);
            }
        }

        public override string DisplayName
        {
            // Builds the name from resource text placed around Name.
            get { return Strings.ComsPort + Name + Strings.ComsActive; }
        }

        public override string FriendlyName
        {
            get { return this.DisplayName; }
        }

        public override string Host
        {
            get { return Strings.ClientModule; }
            // The setter ignores the value; the getter always returns fixed resource text.
            set { return; }
        }

        public override bool IsOpen
        {
            get { return this.isOpen; }
        }

        public override int Port
        {
            // Always 0, and assignments are ignored, because traffic goes through the singleton
            // rather than a local socket.
            get { return 0; }
            set { return; }
        }

        public long ModuleId
        {
            get { return moduleId; }
            // Set this only once: each assignment attaches the handlers again, and the stored ID
            // decides which events they accept.
            set
            {
                moduleId = value;
                ListenForEvents();
            }
        }

        public override string ShortName
        {
            get { return this.name; }
        }

        public string Name { get => name; set => name = value; }

        /// <summary>
        /// Detaches the three handlers from the singleton; failedState and isOpen keep their
        /// values.
        /// </summary>
        public override void Dispose()
        {
            Socket_Comms.RemoteCommsClient.Instance.DataRxd -= this.Instance_DataRxd;
            Socket_Comms.RemoteCommsClient.Instance.CommsStartupFailed -= this.Instance_CommsStartupFailed;
            Socket_Comms.RemoteCommsClient.Instance.PortStateChange -= this.Instance_PortStateChange;
            
        }

        public override string OpenOrClose(bool open)
        {
            return string.Empty;
        }

        /// <summary>
        /// Marks the link failed, detaches from the singleton and tells subscribers the port is now
        /// closed.
        /// </summary>
        public void ConnectionHasBeenBroken()
        {
            failedState = true;

            Socket_Comms.RemoteCommsClient.Instance.DataRxd -= this.Instance_DataRxd;
            Socket_Comms.RemoteCommsClient.Instance.CommsStartupFailed -= this.Instance_CommsStartupFailed;
            Socket_Comms.RemoteCommsClient.Instance.PortStateChange -= this.Instance_PortStateChange;

            this.portStateChange?.Invoke(this, new PortStateEventArgs(false));
        }

        /// <summary>
        /// Returns true after passing the bytes to SendLegacyGencom with this module's ID, or false
        /// without sending once the link has failed.
        /// </summary>
        public override bool WriteBytes(Common.Utils.ByteArray bytes, bool retryWrite)
        {
            if (!failedState)
            {
                Socket_Comms.RemoteCommsClient.Instance.SendLegacyGencom(moduleId, bytes);
            }
            return (!failedState);
        }
    }
    
}

namespace DorsaTro.Comms
{
    /// <summary>
    /// Encapsulate a device that can only have a single slave ID
    /// </summary>
   public class FixedSlaveGencomDevice : GencomDevice
    {
        /// <summary>
        /// SlaveId and ModuleId are set only in the constructor; the private setters keep them
        /// fixed afterwards.
        /// </summary>
        public byte SlaveId { get; private set; }

        private long moduleId;

        public long ModuleId
        {
            get { return moduleId; }
            private set { moduleId = value; }
        }

        public FixedSlaveGencomDevice(byte slaveId, long moduleId, ChannelBase commsChannel) :
            base(commsChannel)
        {
            SlaveId = slaveId;
            ModuleId = moduleId;
        }
    }
}
