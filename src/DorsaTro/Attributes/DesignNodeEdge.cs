namespace DorsaTro.Attributes
{
    /// <summary>
    /// The node edge to which to connect.
    /// </summary>
    public enum DesignNodeEdge
    {
        /// <summary>
        /// No value has been set in a design object that is missing it's edge value.
        /// </summary>
        Unset,
        /// <summary>
        /// Top edge connector.
        /// </summary>
        Top,
        /// <summary>
        /// Left edge connector.
        /// </summary>
        Left,
        /// <summary>
        /// Bottom edge connector.
        /// </summary>
        Bottom,
        /// <summary>
        /// Right edge connector;
        /// </summary>
        Right
    }
}
