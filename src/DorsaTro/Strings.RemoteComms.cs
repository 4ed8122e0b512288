namespace DorsaTro
{
    /// <summary>
    /// Texts of the remote comms client and of the ports it serves.
    /// </summary>
    public static partial class Strings
    {
        public const string ComsPort = "Comms port ";
        public const string ComsActive = " (active)";
        public const string ClientModule = "Client module";
        public const string UnexpectedTCPResponse = "Unexpected TCP response for sequence ID {0}.";
    }
}
