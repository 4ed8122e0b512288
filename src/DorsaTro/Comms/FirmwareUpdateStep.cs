/*
 * Pairs a description, and an optional transfer description, with a delegate that performs one
 * firmware update step. Start invokes that delegate directly, so the step runs synchronously on
 * the caller's thread. Any exception the delegate throws passes straight to the caller.
 */
namespace DorsaTro.Comms {

    /// <summary>
    /// Class that encapsulates a step that is required to be made during a firmware update process.
    /// </summary>
    public class FirmwareUpdateStep {

        #region Private Data Members

        /// <summary>
        /// Stored as given with no null check, so a null method fails only when Start is called.
        /// </summary>
        private FirmwareUpdateStepDelegate _method;

        #endregion

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public FirmwareUpdateStep(string description,FirmwareUpdateStepDelegate method)
            : this(description,string.Empty,method) {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public FirmwareUpdateStep(string description,string transferDescription,FirmwareUpdateStepDelegate method) {
            Description=description;
            // The two-argument constructor passes string.Empty, so that path never leaves
            // TransferDescription null.
            TransferDescription=transferDescription;
            _method=method;
        }

        #endregion


        #region Operations

        /// <summary>
        /// Performs the step.
        /// </summary>
        public void Start() {
            _method.Invoke();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Gets the description of this step.
        /// </summary>
        public readonly string Description;

        /// <summary>
        /// Gets the transferDescription of this step.
        /// </summary>
        public readonly string TransferDescription;

        #endregion
    }
}
