namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    /// <summary>
    /// Tells whether a port's configuration is fixed, dynamic or lockable.
    /// </summary>
    public enum Connectivity
    {
        Unknown,
        Fixed,          //fixed port config - cannot change
        Dynamic,        //dynamically configured port config - allow dynamic configuration
        Lockable        //configured port config - but can be locked to keep it from dynamically changing    
    }
}
