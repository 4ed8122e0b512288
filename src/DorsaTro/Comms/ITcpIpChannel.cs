using System;

namespace DorsaTro.Comms
{
    /// <summary>
    /// Single channel (socket) for TCP/IP communications.
    /// </summary>
    public interface ITcpIpChannel
        : ICommsChannel, ICommsEvents
    {
        /// <summary>
        /// Identifies this socket among several open channels.
        /// </summary>
        ulong ChannelId { get; }

        string TcpIpHost { get; set; }

        int TcpIpPort { get; set; }

        /// <summary>
        /// Connect and Disconnect return a message string instead of throwing.
        /// </summary>
        string Connect ();

        string Disconnect ();
    }
}
