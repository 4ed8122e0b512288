namespace DorsaTro.Comms.Socket_Comms
{
    /// <summary>
    /// Texts of the remote (G801) comms client.
    /// </summary>
    internal static class G801Strings
    {
        /// <summary>
        /// The user name held while nobody is logged in.
        /// </summary>
        public const string nonAuthenticatedUser = "<not authenticated>";
    }

    internal static class StringTable
    {
        internal static class Strings
        {
            public const string ClientOnlyException = "This operation is only available to a G801 client.";
        }
    }
}
