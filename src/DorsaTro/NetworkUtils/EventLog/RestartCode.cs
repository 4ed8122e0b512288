using ProtoBuf;

namespace DorsaTro.NetworkUtils.EventLog
{
    /// <summary>
    /// Values applied to the 'SubCode' field of a restart event, which gives the above 'EventCode' field a 
	/// second-tier subdivision of the reason for the restart
	/// </summary>
	[ProtoContract]
    public enum RestartCode : ushort
    {
        /// <summary>
        /// The SubCode of a Restart event, which is EventType 2.
        /// </summary>
        [ProtoEnum]
        PowerUp = 1		// Power applied.
    }
}
