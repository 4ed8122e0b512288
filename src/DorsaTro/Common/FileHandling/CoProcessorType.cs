namespace DorsaTro.Common.FileHandling
{
    /// <summary>
    /// Enumeration of co-processor types that can be fitted.
    /// </summary>
    public enum CoProcessorType
    {
        /// <summary>
        /// Unknown is -1 so that 0 and 1 stay the fitted types.
        /// </summary>
        Unknown = -1,
        Analogue = 0,
        Auxiliary =1
    }
}
