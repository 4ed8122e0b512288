namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    /// <summary>
    /// Defines the different processing states of a network.
    /// </summary>
    public enum NetworkState
    {
        /// <summary>
        /// Suspending and Resuming are the states between Running and Suspended.
        /// </summary>
        Designing,
        Running,
        Suspending,
        Suspended,
        Resuming,
        Stopped
    }
}
