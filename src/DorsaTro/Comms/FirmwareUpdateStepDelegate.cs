namespace DorsaTro.Comms
{
    /// <summary>
    /// The work of one firmware update step. It only starts the step; the device reports the end
    /// through StepCompleted or StepFailed.
    /// </summary>
    public delegate void FirmwareUpdateStepDelegate();
}
