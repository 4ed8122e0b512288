using System;
using System.Collections.Generic;

namespace DorsaTro.Comms
{
	public interface IFirmwareWizardDevice
	{
        /// <summary>
        /// Step events report the outcome of each step taken from FetchUpdateSteps.
        /// </summary>
        event EventHandler<EventArgs> StepCompleted, StepFailed;

        event EventHandler<StepProgressArgs> StepProgress;

        /// <summary>
        /// Returns an empty queue if no steps were found for the hardware.
        /// </summary>
        /// <returns>
        /// The steps to be used to update the device firmware.
        /// </returns>
        Queue<FirmwareUpdateStep> FetchUpdateSteps();

        /// <summary>
        /// Closes the device regardless of any update step in progress.
        /// </summary>
        void ForceDeviceClose();
	}
}
