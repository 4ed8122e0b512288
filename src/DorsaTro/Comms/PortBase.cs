using System;

namespace DorsaTro.Comms
{
    /// <summary>
    /// A physical port reached at a network address: the host and the port it connects to.
    /// </summary>
    public interface PortBase : IPhysicalPort
    {
        /// <summary>
        /// Host name or IP address of the remote end.
        /// </summary>
        string Host { get; set; }

        /// <summary>
        /// Port number at the remote end.
        /// </summary>
        int Port { get; set; }
    }
}
