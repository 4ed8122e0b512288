namespace DorsaTro.Attributes
{
    /// <summary>
    /// Node shape type.
    /// </summary>
    public enum ShapeType
    {
        /// <summary>
        /// No type set.
        /// </summary>
        Unset,
        /// <summary>
        /// Circle shape.
        /// </summary>
        Circle,
        /// <summary>
        /// Square shape.
        /// </summary>
        Square,
        /// <summary>
        /// 3-sided proxy shape.
        /// </summary>
        Proxy,
        /// <summary>
        /// Sub-network shape with work area.
        /// </summary>
        SubNetwork
    }
}
