namespace DorsaTro.NetworkUtils.Resources
{
    /// <summary>
    /// Fixed texts and formats of the network utilities that are not translated.
    /// </summary>
    public static class Network_Strings
    {
        /// <summary>
        /// Writes one character of a RAP module's text read from its registers.
        /// </summary>
        public const string RAPModuleStringConversionFormat = "{0}";
    }
}
