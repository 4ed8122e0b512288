using System;
using System.Collections.Generic;
using DorsaTro.Comms;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// One Gencom slave on a device. Register reads and writes are queued as transactions and
    /// carried out one at a time on the thread that created the module, which gets the replies too.
    /// </summary>
    public class GenCommModule : IDisposable
    {
        private static readonly Dictionary<IGencomDevice, Dictionary<byte, GenCommModule>> modules = new Dictionary<IGencomDevice, Dictionary<byte, GenCommModule>>();

        private readonly IGencomDevice device;
        private readonly byte slaveId;
        private readonly List<ModuleTransaction> operations = new List<ModuleTransaction>();
        private ModuleTransaction current;
        private bool currentIsWrite;
        private OpenToken openToken;
        private ModuleCommsState commsState = ModuleCommsState.Alive;
        private bool disposed;
        private readonly ThreadChecker threadChecker = new ThreadChecker();
        private readonly EventHandler<EventArgs> startNextOnModuleThread;

        public event EventHandler<ModuleCommsStateArgs> CommsStateChanged;

        /// <summary>
        /// Raised when the last queued transaction has finished.
        /// </summary>
        public event EventHandler<EventArgs> ModuleIdle;

        public event EventHandler<EventArgs> Disposed;

        /// <summary>
        /// Raised when the module answers a request, whether with data or with an error code.
        /// </summary>
        public event EventHandler<EventArgs> ModuleCommsSuccess;

        /// <summary>
        /// Raised when a request to the module gets no answer in time.
        /// </summary>
        public event EventHandler<EventArgs> ModuleCommsTimeout;

        /// <summary>
        /// Tells listeners that values read from a module are out of date; the sender is that
        /// module, or null when every module is meant.
        /// </summary>
        public static event EventHandler<EventArgs> RefreshRequired;

        /// <summary>
        /// Gives the module for this device and slave address, making it on first use.
        /// </summary>
        public static GenCommModule FindOrCreateModule(IGencomDevice device, byte slaveId)
        {
            lock (modules)
            {
                Dictionary<byte, GenCommModule> slaves;
                if (!modules.TryGetValue(device, out slaves))
                {
                    slaves = new Dictionary<byte, GenCommModule>();
                    modules[device] = slaves;
                }

                GenCommModule module;
                if (!slaves.TryGetValue(slaveId, out module))
                {
                    module = new GenCommModule(device, slaveId);
                    slaves[slaveId] = module;
                }
                return module;
            }
        }

        private GenCommModule(IGencomDevice device, byte slaveId)
        {
            this.device = device;
            this.slaveId = slaveId;
            device.PDURxd += EventSurrogate<PDUEventArgs>.For(Device_PDURxd);
            device.MessageTimeout += EventSurrogate<PDUEventArgs>.For(Device_MessageTimeout);
            device.Disposed += EventSurrogate<EventArgs>.For(Device_Disposed);
            startNextOnModuleThread = EventSurrogate<EventArgs>.For(delegate { StartNext(); });
        }

        /// <summary>
        /// The thread on which the module runs its transactions.
        /// </summary>
        internal ThreadChecker ThreadChecker { get { return threadChecker; } }

        public IGencomDevice Device { get { return device; } }

        public byte SlaveId { get { return slaveId; } }

        public CommsSettings.CommsType CommsType { get { return device.Channel.CommsType; } }

        /// <summary>
        /// Whether requests carry the slave address of the hybrid link.
        /// </summary>
        public bool PELRETONetHybridComms { get; set; }

        public ModuleCommsState CommsState { get { return commsState; } }

        /// <summary>
        /// True while a transaction is on the link.
        /// </summary>
        public bool IsBusy
        {
            get { lock (operations) { return current != null; } }
        }

        #region Queueing

        public void ReadRegistersImmediate(GenCommReadRequest request, IGenCommReadFeedback feedback)
        {
            Register(new ReadRegisters(this, request, feedback));
        }

        public void WriteRegistersImmediate(GenCommWriteRequest request, IGenCommWriteFeedback feedback)
        {
            Register(new DorsaTro.Communications.CustomWrappers.WriteManager(this, request, feedback));
        }

        /// <summary>
        /// Queues a read behind the transactions already waiting.
        /// </summary>
        public void AddReadRequestToNextPoll(GenCommReadRequest request, IGenCommReadFeedback feedback)
        {
            Register(new ReadRegisters(this, request, feedback));
        }

        private void Register(ModuleTransaction operation)
        {
            lock (operations)
            {
                operations.Add(operation);
            }
            startNextOnModuleThread(this, EventArgs.Empty);
        }

        private void StartNext()
        {
            ModuleTransaction next;
            lock (operations)
            {
                if (disposed || current != null || operations.Count == 0)
                    return;
                next = operations[0];
                current = next;
            }
            next.Start();
        }

        /// <summary>
        /// Takes a finished transaction off the queue.
        /// </summary>
        internal void SafelyRemoveOperation(ModuleTransaction operation)
        {
            lock (operations)
            {
                operations.Remove(operation);
                if (current == operation)
                    current = null;
            }
        }

        internal bool is_active_hook(ModuleTransaction operation)
        {
            lock (operations) { return current == operation; }
        }

        internal bool is_pending_hook(ModuleTransaction operation)
        {
            lock (operations) { return operations.Contains(operation) && current != operation; }
        }

        #endregion

        #region Link

        internal void PerformAsyncReadRegisters(ModuleTransaction operation, ushort startAddress, ushort count)
        {
            if (!EnsureOpen(operation, false))
                return;
            device.ReadGenComRegisters(slaveId, startAddress, count, Timeout, PELRETONetHybridComms);
        }

        internal void do_writeRegisters(ModuleTransaction operation, ushort startAddress, WordArray words)
        {
            if (!EnsureOpen(operation, true))
                return;
            device.WriteGenComRegisters(slaveId, startAddress, words, Timeout, PELRETONetHybridComms);
        }

        private int Timeout
        {
            get { return CommsSettings.GetTimeout(CommsType, CommsSettings.TimerType.GencomPacket, PELRETONetHybridComms); }
        }

        private bool EnsureOpen(ModuleTransaction operation, bool write)
        {
            currentIsWrite = write;
            if (openToken == null || !device.IsOpen)
            {
                string message;
                openToken = device.Open(out message);
                if (openToken == null)
                {
                    Fail(operation, new GenCommError(true));
                    return false;
                }
            }
            return true;
        }

        private void Device_PDURxd(object sender, PDUEventArgs e)
        {
            ModuleTransaction operation;
            lock (operations) { operation = current; }
            if (operation == null)
                return;

            ProtocolDataUnit pdu = e.EventParameter;
            SetCommsState(ModuleCommsState.Alive);
            EventSource.Trigger(ModuleCommsSuccess, this, EventArgs.Empty);
            if ((pdu.FunctionCode & 0x80) != 0)
            {
                Fail(operation, new GenCommError(pdu.Data.Count > 0 ? pdu.Data[0] : (byte)0));
            }
            else if (currentIsWrite)
            {
                operation.WriteSuccess();
            }
            else
            {
                // The first data byte is the byte count; the register values follow it.
                operation.ReadSuccess(new WordArray(pdu.Data, 1, pdu.Data.Count > 0 ? pdu.Data[0] : 0));
            }
            Finished(operation);
        }

        private void Device_MessageTimeout(object sender, PDUEventArgs e)
        {
            ModuleTransaction operation;
            lock (operations) { operation = current; }
            SetCommsState(commsState == ModuleCommsState.Alive ? ModuleCommsState.Dying : ModuleCommsState.Dead);
            EventSource.Trigger(ModuleCommsTimeout, this, EventArgs.Empty);
            if (operation == null)
                return;
            Fail(operation, new GenCommError(true));
            Finished(operation);
        }

        private void Fail(ModuleTransaction operation, GenCommError error)
        {
            if (currentIsWrite)
                operation.WriteFailed(error);
            else
                operation.ReadFailed(error);
        }

        /// <summary>
        /// Moves on to the next transaction, or tells listeners the module is idle.
        /// </summary>
        private void Finished(ModuleTransaction operation)
        {
            bool idle;
            lock (operations)
            {
                if (current == operation)
                    current = null;
                idle = current == null && operations.Count == 0;
            }
            if (idle)
                EventSource.Trigger(ModuleIdle, this, EventArgs.Empty);
            else
                StartNext();
        }

        private void SetCommsState(ModuleCommsState state)
        {
            if (state != commsState)
            {
                ModuleCommsState old = commsState;
                commsState = state;
                EventSource.Trigger(CommsStateChanged, this, new ModuleCommsStateArgs(old, state));
            }
        }

        private void Device_Disposed(object sender, EventArgs e)
        {
            Dispose();
        }

        #endregion

        /// <summary>
        /// Drops the transactions still queued; the one on the link gets its reply or timeout, and
        /// no other is started, so the device is not opened again.
        /// </summary>
        public void Dispose()
        {
            lock (operations)
            {
                disposed = true;
                operations.Clear();
            }
            lock (modules)
            {
                Dictionary<byte, GenCommModule> slaves;
                if (modules.TryGetValue(device, out slaves) && slaves.Remove(slaveId) && slaves.Count == 0)
                    modules.Remove(device);
            }
            if (openToken != null)
            {
                device.Close(openToken);
                openToken = null;
            }
            EventSource.Trigger(Disposed, this, EventArgs.Empty);
        }

        public override string ToString()
        {
            return device.FriendlyName;
        }
    }
}
