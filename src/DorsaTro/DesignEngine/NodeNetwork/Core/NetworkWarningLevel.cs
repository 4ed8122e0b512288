namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    /// <summary>
    /// Set warning level on network events.
    ///     Fatal Event is a fatal network event - the network will be stopped and arrested
    ///           because of fatal issue
    /// </summary>
    public enum NetworkWarningLevel
    {
        /// <summary>
        /// Fatal stops the network; the other levels only report.
        /// </summary>
        Warning,
        Critical,
        Fatal
    }
}
