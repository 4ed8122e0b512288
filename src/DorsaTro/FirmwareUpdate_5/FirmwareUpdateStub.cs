/*
 * Provides an abstract base for a firmware update device, leaving the channel, open/close,
 * validation and update-step logic to derived classes. Derived classes report update progress and
 * link changes through protected helpers that raise the matching public events with this object as
 * the sender. Open(out string) and Close(OpenToken) are convenience overloads that forward to the
 * abstract Open() and Close(OpenToken, bool).
 */
namespace DorsaTro.FirmwareUpdate_5 {
    using System;
    using DorsaTro.Extensions;
    using System.Collections.Generic;

    using DorsaTro.Comms;

    using DorsaTro.PELRETOThreading;

    using System.CodeDom.Compiler;


    using System.Windows.Forms;

    public abstract class FirmwareUpdateStub : IFirmwareUpdateDevice {

        #region Tx/Rx Received Event

        public event EventHandler<DorsaTro.Comms.PDUEventArgs> PDURxd;

        #endregion

        #region Timeout Event

        public event EventHandler<DorsaTro.Comms.PDUEventArgs> MessageTimeout;

        #endregion

        #region Step Events

        public event EventHandler<EventArgs> StepCompleted;
        /// <summary>
        /// Each protected On… helper passes this object as the sender to the Trigger extension, so
        /// subscribers can tell which device raised the event.
        /// </summary>
        protected void OnStepCompleted() {
            StepCompleted.Trigger(this, EventArgs.Empty);
        }
        public event EventHandler<EventArgs> StepFailed;
        protected void OnStepFailed() {
            StepFailed.Trigger(this, EventArgs.Empty);
        }

        #endregion

        #region Step Progress Event

        public event EventHandler<StepProgressArgs> StepProgress;
        /// <summary>
        /// The pass counts are wrapped unchanged, so OnStepProgress(3, 10) raises StepProgress with
        /// StepProgressArgs built from 3 and 10.
        /// </summary>
        protected void OnStepProgress(int currentPass, int totalPasses) {
            StepProgress.Trigger(this, new StepProgressArgs(currentPass, totalPasses));
        }

        #endregion



        #region Link Up/Down Events

        public event EventHandler<EventArgs> LinkDown;
        public event EventHandler<EventArgs> LinkUp;
        protected void OnLinkUp() {
            LinkUp.Trigger(this, EventArgs.Empty);
        }
        protected void OnLinkDown() {
            this.LinkDown.Trigger(this, EventArgs.Empty);
        }

        #endregion

        public abstract string ValidateModule(out ModuleDescriptor Module);

        public abstract Queue<FirmwareUpdateStep> FetchUpdateSteps();

        /// <summary>
        /// Always requests a non-forced close by passing false as ForceClose.
        /// </summary>
        public void Close(OpenToken Token) {
            Close(Token, false);
        }

        public abstract bool Connected {
            get;
        }

        public event EventHandler<EventArgs> DeviceClosed;

        public event EventHandler<EventArgs> DeviceOpened;

        public abstract void DisposeWhenClosed();

        public event EventHandler<EventArgs> Disposed;

        /// <summary>
        /// ErrorMessage is always set to an empty string before delegating, so a failed open can
        /// only be seen through the token that Open() returns.
        /// </summary>
        public OpenToken Open(out string ErrorMessage) {
            ErrorMessage = string.Empty;
            return Open();
        }

        #region Unsolicited Data Received Event

        public event EventHandler<EventArgs> UnsolicitedDataRxd;

        #endregion


        public abstract void Dispose();

        public abstract Control CreateTestControl();

        public abstract string PrepareUpdateFile(string FileName);

        public abstract string ValidateModule(ModuleDescriptor Module = null);

        public abstract string ValidateVersion();

        public abstract ICommsChannel Channel {
            get;
        }

        /// <summary>
        /// The overload that both Close(OpenToken) and any forced-close caller route through, so
        /// derived classes handle both cases here.
        /// </summary>
        public abstract void Close(OpenToken Token, bool ForceClose);

        public abstract void ForceClose();

        public abstract bool IsOpen {
            get;
        }

        public abstract OpenToken Open();

        public abstract bool LinkIsUp {
            get;
        }
    }
}
