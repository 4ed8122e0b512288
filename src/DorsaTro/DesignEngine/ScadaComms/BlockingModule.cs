using System;
using System.Threading;

namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// Waits for a GenCommModule's replies, so that a worker thread can read and write registers
    /// one after another.
    /// </summary>
    public class BlockingModule : IGenCommReadFeedback, IGenCommWriteFeedback, IDisposable
    {
        private readonly GenCommModule module;
        private readonly TimeSpan timeout;
        private readonly AutoResetEvent replied = new AutoResetEvent(false);
        private GenCommReadResult readResult;
        private bool succeeded;
        private bool active = true;

        public BlockingModule(GenCommModule module, TimeSpan timeout)
        {
            this.module = module;
            this.timeout = timeout;
        }

        /// <summary>
        /// Gives the registers read, or null when the read failed or timed out.
        /// </summary>
        public GenCommReadResult ReadRegistersImmediate(GenCommReadRequest request)
        {
            readResult = null;
            replied.Reset();
            module.ReadRegistersImmediate(request, this);
            return replied.WaitOne(timeout) ? readResult : null;
        }

        public bool WriteRegistersImmediate(GenCommWriteRequest request)
        {
            return WriteRegistersImmediate(request, null);
        }

        /// <summary>
        /// True when the module acknowledged the write within the timeout given, or this blocker's own.
        /// </summary>
        public bool WriteRegistersImmediate(GenCommWriteRequest request, TimeSpan? writeTimeout)
        {
            succeeded = false;
            replied.Reset();
            module.WriteRegistersImmediate(request, this);
            return replied.WaitOne(writeTimeout ?? timeout) && succeeded;
        }

        public void RequestCompleted(object requester, GenCommReadResult result)
        {
            readResult = result;
            replied.Set();
        }

        public void RequestFailed(object requester, GenCommReadRequest request, GenCommError error)
        {
            readResult = null;
            replied.Set();
        }

        public void RequestCompleted(object requester, GenCommWriteRequest request)
        {
            succeeded = true;
            replied.Set();
        }

        public void RequestFailed(object requester, GenCommWriteRequest request, GenCommError error)
        {
            succeeded = false;
            replied.Set();
        }

        public bool Active { get { return active; } }

        public void Dispose()
        {
            active = false;
            replied.Set();
        }
    }
}
