/*
 * Runs one file transfer on its own worker thread. Start moves the status from Idle to Working and
 * hands DoWork to that thread. DoWork waits on a mutex shared by every instance, so only one
 * transfer at a time runs the subclass's MainAlgorithm. MainAlgorithm talks to the module through
 * the register helpers, which block on a BlockingModule whose timeout comes from the comms
 * settings. UserAbort changes the status so the lock wait and Continue checks stop early, and
 * Completed is always raised with the final status and abort type.
 */
using System;
using DorsaTro.Comms;
using DorsaTro.DesignEngine.ScadaComms.FileTransfer;
using DorsaTro.PELRETOThreading;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.ScadaComms
{
    public abstract class TransmissionBase : IDisposable
    {
        protected WorkerThread thread;
        protected readonly BlockingModule blocker;
        protected Status status;
        protected AbortStatus abortStatus;
        protected ModuleVersionInfo info;
        protected CommsSettings.CommsType ModuleCommsType;

        #region Progress Event

        /// <summary>
        /// Static, so transfers from all instances are serialized; the 250 ms wait lets an abort be
        /// noticed between attempts.
        /// </summary>
        private static readonly System.Threading.Mutex LockingObject = new System.Threading.Mutex();
        private static readonly TimeSpan WaitTime = TimeSpan.FromMilliseconds(250);

        public event EventHandler<FileProgressArgs> Progress;

        #endregion

        #region Completed Event
        
        public event EventHandler<FileStatusArgs> Completed;

        #endregion

        #region Constructor

        protected TransmissionBase(GenCommModule comms, ModuleVersionInfo info, CommsSettings.TimerType type)
        {
            this.info = info;
            
            thread = new WorkerThread("File Transfer",true);
            ModuleCommsType = comms.CommsType;
            // Timeout in milliseconds, picked from the comms type, the timer type and the hybrid
            // flag.
            int timeout = CommsSettings.GetTimeout(ModuleCommsType, type, comms.PELRETONetHybridComms);
            blocker = new BlockingModule(comms, TimeSpan.FromMilliseconds(timeout));
            status = Status.Idle;
            abortStatus = AbortStatus.None;
        }

        ~TransmissionBase()
        {
            Dispose(false);
        }

        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the managed path releases the thread and blocker; the finalizer's call does
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool managed)
        {
            if (managed)
            {
                thread.Dispose();
                blocker.Dispose();
            }
        }

        #endregion

        #region Public Methods

        public void Start()
        {
            Status = Status.Working;
            thread.Start(DoWork);
        }

        /// <summary>
        /// From Idle the setter throws. Once the status is already Completed, the change is
        /// ignored, so Status is not Aborted and the abort type is not recorded.
        /// </summary>
        public void UserAbort(AbortStatus type)
        {
            Status = Status.Aborted;
            if (Status == Status.Aborted)
                abortStatus = type;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Working is allowed only from Idle, otherwise it throws. Completed or Aborted are allowed
        /// only from Working, throw from Idle, and are silently ignored once finished. Assigning
        /// Idle is ignored. Example: Idle, then Working, then Aborted, then a set to Completed
        /// leaves the status Aborted.
        /// </summary>
        protected Status Status
        {
            get { return status; }
            set
            {
                if (value == Status.Working)
                {
                    if (Status == Status.Idle)
                        status = value;
                    else
                        throw new DSEException(Strings.CheckStatus);
                }
                else if (value != Status.Idle)
                {
                    if (Status == Status.Working)
                        status = value;
                    else if (Status == Status.Idle)
                        throw new DSEException(Strings.CheckStatus);
                }
            }
        }

        public Status FinalStatus {  get { return Status;} }

        public AbortStatus AbortStatus { get { return abortStatus; } }

        protected bool Continue { get { return status == Status.Working; } }

        #endregion

        #region Event Methods

        protected void OnProgress(int current, int total)
        {
            EventSource.Trigger(Progress, this, new FileProgressArgs(current, total));
        }

        #endregion

        #region Abstracts

        protected abstract void MainAlgorithm();

        #endregion

        #region File Transfer Communication Helpers

        protected bool WriteRegistersImmediate(GenCommWriteRequest request)
        {
            return blocker.WriteRegistersImmediate(request);
        }

        protected bool WriteRegistersImmediate(GenCommWriteRequest request, TimeSpan? timeout)
        {
            return blocker.WriteRegistersImmediate(request, timeout);
        }

        protected GenCommReadResult ReadRegistersImmediate(GenCommReadRequest request)
        {
            return blocker.ReadRegistersImmediate(request);
        }

        #endregion
        
        #region Thread Methods

        private void DoWork()
        {
            OnProgress(0, 1); //Some progress done
            bool lockAcquired = false;
            // Polling with a timeout instead of blocking lets an abort end the wait without the
            // lock.
            while (Continue && !lockAcquired)
                lockAcquired = LockingObject.WaitOne(WaitTime, false);
            try
            {
                // Checked again because an abort may have arrived while waiting for the lock.
                if (Continue)
                {
                    MainAlgorithm(); //Main algo
                    // If an abort came during MainAlgorithm, the status is already Aborted and
                    // this assignment is ignored.
                    Status = Status.Completed;
                }
            }
            finally
            {
                // A mutex may only be released by the thread that owns it, so it is released only
                // when this thread acquired it.
                if (lockAcquired)
                    LockingObject.ReleaseMutex();
                // Raised after an abort or an exception too, carrying whatever status stands at
                // that point.
                OnCompleted(Status);
                thread.Quit();
            }
        }

        protected void OnCompleted(Status status)
        {
            EventSource.Trigger(Completed, this, new FileStatusArgs(status, abortStatus));
        }

        #endregion
    }
}
