namespace DorsaTro.CommonEngine
{
    /// <summary>
    /// Implemented by a node that extends the CAN comms node to permit a function
    /// of the CAN comms node to be externally referenced.
    /// </summary>
    public interface ICANEngineReference
    {
        /// <summary>
        /// File type code that identifies the referenced function of the CAN comms node.
        /// </summary>
        ushort FileTypeCode { get; }
    }
}
