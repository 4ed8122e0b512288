using System;
using DorsaTro.Common.Utils;

namespace DorsaTro.Comms
{
    /// <summary>
    /// A communications channel a device talks through: its names and the kind of link.
    /// </summary>
    public interface ICommsChannel
    {
        string FriendlyName { get; }

        string DisplayName { get; }

        string ShortName { get; }

        CommsSettings.CommsType CommsType { get; }
    }

    /// <summary>
    /// Raised by channels whose link can fail to come up.
    /// </summary>
    public interface ICommsEvents
    {
        event EventHandler<EventArgs> CommsStartupFailed;
    }

    /// <summary>
    /// Frames protocol data units into bytes for a port, and bytes read from a port back into units.
    /// </summary>
    public interface IEncoderDecoder
    {
        ByteArray Encode(ProtocolDataUnit pdu);

        void Decode(ByteArray bytes);

        /// <summary>
        /// Drops any partly received data.
        /// </summary>
        void Flush();

        event EventHandler<PDUEventArgs> PDURxd;
    }

    /// <summary>
    /// Whether a channel's port is open.
    /// </summary>
    public enum ChannelState
    {
        Closed,
        Open
    }
}
