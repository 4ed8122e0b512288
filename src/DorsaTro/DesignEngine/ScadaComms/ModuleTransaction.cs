using System.Threading;
using DorsaTro.Comms;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// One queued piece of work on a GenCommModule: the module starts it, and hands it the reply
    /// of the register read or write it asked for.
    /// </summary>
    public abstract class ModuleTransaction
    {
        private static int lastTransactionId;
        private readonly GenCommModule module;

        protected ModuleTransaction(GenCommModule module)
        {
            this.module = module;
        }

        public GenCommModule Module { get { return module; } }

        /// <summary>
        /// Numbers each attempt, so a reply can be told from one to an earlier attempt.
        /// </summary>
        public int TransactionId { get; private set; }

        protected void InitialiseTransactionIdAndStatus()
        {
            TransactionId = Interlocked.Increment(ref lastTransactionId);
        }

        /// <summary>
        /// Checks that the transaction runs on the thread on which its module runs its transactions.
        /// </summary>
        /// <exception cref="WrongThreadException">Thrown on any other thread.</exception>
        protected void CheckInDeviceThread()
        {
            module.ThreadChecker.Check();
        }

        protected internal abstract void Start();

        protected internal abstract void Suspend();

        protected internal abstract void Resume();

        protected internal abstract void ReadSuccess(WordArray words);

        protected internal abstract void ReadFailed(GenCommError genCommError);

        protected internal abstract void WriteSuccess();

        protected internal abstract void WriteFailed(GenCommError genCommError);
    }
}
