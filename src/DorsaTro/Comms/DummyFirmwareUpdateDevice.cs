/*
 * Represents a detected module that this program cannot update, within the firmware update device
 * hierarchy. The link always reports up and the step queue is always empty. PrepareUpdateFile
 * returns a resource message giving the reason. Received data, both validation methods,
 * ValidateVersion and ToString all throw "Dummy device detected".
 */
namespace DorsaTro.Comms {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class DummyFirmwareUpdateDevice : FirmwareUpdateDeviceBase {

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        internal DummyFirmwareUpdateDevice(ICommsChannel channel)
            : base(channel,1) {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Any response arriving on the channel raises an exception instead of being handled, so a
        /// reply ends the exchange that produced it.
        /// </summary>
        protected override bool channel_DataRxd(ProtocolDataUnit request,ProtocolDataUnit response) {
            throw new Exception("Dummy device detected");
        }

        /// <summary>
        /// Can be used to determine if we have valid
        /// firmware communications link.
        /// </summary>
        public override bool LinkIsUp {
            get {
                // Always true, so a link check never stops use of this device; the refusal comes
                // from PrepareUpdateFile instead.
                return true;
            }
        }

        public override Queue<FirmwareUpdateStep> FetchUpdateSteps() {
            // Returns a fresh empty queue on each call, so a caller that starts steps until the
            // queue is empty runs none.
            return new Queue<FirmwareUpdateStep>();
        }

        /// <summary>
        /// Prepares the firmware update.
        /// </summary>
        /// <returns>The reason the detected module cannot be updated</returns>
        public override string PrepareUpdateFile(string targetDirectory) {
            // Ignores targetDirectory and writes nothing; the returned string is the reason text,
            // not a file path.
            return Communications_Comms2_Resources.TheDetectedModuleCannotBeUpdatedByThisVersionOfTheConfig;
        }

        /// <summary>
        /// Validate the module.
        /// </summary>
        public override string ValidateModule(ModuleDescriptor expected=null) {
            throw new Exception("Dummy device detected");
        }

        /// <summary>
        /// Validate the module.
        /// </summary>
        /// <param name="mdd">Module descriptor</param>
        /// <returns>Result of the validation</returns>
        public override string ValidateModule(out ModuleDescriptor mdd) {
            // Throws before mdd is assigned, so the out value never reaches the caller.
            throw new Exception("Dummy device detected");
        }

        /// <summary>
        /// Validate the firmware version is as expected.
        /// </summary>
        /// <returns>Result of the validation</returns>
        public override string ValidateVersion() {
            throw new Exception("Dummy device detected");
        }

        /// <summary>
        /// CreateTestControl
        /// </summary>
        public override Control CreateTestControl() {
            // Returns no test control, so callers receive null here.
            return null;
        }

        /// <summary>
        /// ToString
        /// </summary>
        public override string ToString() {
            // String interpolation or concatenation of this instance also raises this exception.
            throw new Exception("Dummy device detected");
        }

        #endregion
    }
}
