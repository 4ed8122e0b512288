namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// Link health of a module seen from the polling side.
    /// </summary>
    public enum ModuleCommsState
    {
        // The module is communicating normally
        Alive,

        // No initial response received,
        // retries in progress,
        // still carrying out communications attempts
        Dying,

        // Response received but no retries attempted
        Dead
    }
}
