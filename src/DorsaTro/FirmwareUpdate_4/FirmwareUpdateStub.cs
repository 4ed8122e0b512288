/*
 * Abstract base for firmware-update devices that also act as IDSEDevice. Derived classes supply
 * link state, update steps, validation, opening and closing. This class declares the events and
 * provides protected On helpers that raise them through EventSource.Trigger. The Close overloads
 * and the Open overload with a message only forward to the abstract ForceClose and Open.
 */
namespace DorsaTro.FirmwareUpdate_4 {
    using System;
    using DorsaTro.Comms;
    using System.Windows.Forms;

    public abstract class FirmwareUpdateStub : IFirmwareUpdateDevice, IDSEDevice, IDisposable {
        #region IFirmwareUpdateDevice Members
        public abstract Control CreateTestControl();

        /// <summary>
        /// Derived classes build the steps, and as a Queue they are taken in the order enqueued.
        /// </summary>
        public abstract System.Collections.Generic.Queue<FirmwareUpdateStep> FetchUpdateSteps();

        /// <summary>
        /// Derived classes call these helpers as the update advances, and each raises its event
        /// with this as sender.
        /// </summary>
        protected void OnStepCompleted() {
            DorsaTro.PELRETOThreading.EventSource.Trigger(StepCompleted, this, EventArgs.Empty);
        }

        protected void OnStepFailed() {
            DorsaTro.PELRETOThreading.EventSource.Trigger(StepFailed, this, EventArgs.Empty);
        }

        /// <summary>
        /// index and total pass unchanged into StepProgressArgs, such as index 3 of total 10, with
        /// no range check here.
        /// </summary>
        protected void OnStepProgress (int index, int total) {
            DorsaTro.PELRETOThreading.EventSource.Trigger(StepProgress, this, new StepProgressArgs(index, total));
        }

        protected void OnLinkUp() {
            DorsaTro.PELRETOThreading.EventSource.Trigger(LinkUp, this, EventArgs.Empty);
        }

        protected void OnLinkDown() {
            DorsaTro.PELRETOThreading.EventSource.Trigger(LinkDown, this, EventArgs.Empty);
        }

        public abstract bool LinkIsUp { get; }

        public event EventHandler<EventArgs> LinkDown;

        public event EventHandler<EventArgs> LinkUp;

        public event EventHandler<EventArgs> StepCompleted;

        public event EventHandler<EventArgs> StepFailed;

        public event EventHandler<StepProgressArgs> StepProgress;

        public abstract string ValidateModule(out ModuleDescriptor module);

        public abstract string PrepareUpdateFile(string moduleFilename);

        public abstract string ValidateModule(ModuleDescriptor module = null);

        public abstract string ValidateVersion();
        #endregion

        #region IDSEDevice Members

        public abstract DorsaTro.Comms.ICommsChannel Channel { get; }

        /// <summary>
        /// The token and isDisposing are ignored, so every close, from any caller, becomes
        /// ForceClose.
        /// </summary>
        public void Close(OpenToken token, bool isDisposing) {
            ForceClose();
        }

        public void Close(OpenToken token) {
            ForceClose();
        }

        /// <summary>
        /// Both Close overloads end here, so a derived class must put all of its shutdown work in
        /// this method.
        /// </summary>
        public abstract void ForceClose ();

        public abstract bool Connected { get; }

        public event EventHandler<EventArgs> DeviceClosed;

        public event EventHandler<EventArgs> DeviceOpened;

        public abstract void DisposeWhenClosed();

        public event EventHandler<EventArgs> Disposed;

        public event EventHandler<PDUEventArgs> MessageTimeout;

        public abstract DorsaTro.Comms.OpenToken Open ();

        /// <summary>
        /// message is set to empty before the abstract Open runs, so this overload never reports
        /// text of its own.
        /// </summary>
        public DorsaTro.Comms.OpenToken Open (out string message) {
            message = string.Empty;
            return Open();
        }

        public event EventHandler<PDUEventArgs> PDURxd;

        public event EventHandler<EventArgs> UnsolicitedDataRxd;

        public abstract void Dispose();

        public abstract bool IsOpen { get; }
        #endregion
    }
}
