/*
 * Carries a progress position and its expected total for firmware download events; both are stored
 * exactly as given, with no check that Current lies between zero and Max.
 */
namespace DorsaTro.Comms {

    using System;

    /// <summary>
    /// Class to encapsulate progress events in firmware downloads.
    /// </summary>
    public class StepProgressArgs : EventArgs {

        /// <summary>
        /// Current progress.
        /// </summary>
        public readonly int Current;

        /// <summary>
        /// Total expected.
        /// </summary>
        public readonly int Max;

        /// <summary>
        /// Constructor.
        /// </summary>
        public StepProgressArgs(int current,int max) {
            Current=current;
            Max=max;
        }
    }
}
