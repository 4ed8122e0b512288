namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    /// <summary>
    /// Lifecycle stages in order: designing, ports created, ports connected, then running.
    /// </summary>
    public enum PortState
    {
        Designing,   //design state
        CreatedPorts,   //node has created its output and input ports ready for connections
        ConnectedPorts, //node has all ports connected ready for initialisation
        Running         //node has been initialised -  node will now run
    }
}
