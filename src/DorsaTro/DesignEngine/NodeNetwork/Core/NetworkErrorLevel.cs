namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    /// <summary>
    /// Set warning level on network errors.
    /// 
    ///     Error raise error and stop the network.
    /// 
    ///     Engineer is similar to Error but raises a distinct exception
    ///          indicating that the error is a dsd engineering error rather than a
    ///          system or design environment error.
    /// </summary>
    public enum NetworkErrorLevel { Warning, Error, Engineer }
}
