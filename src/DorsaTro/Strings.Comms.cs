namespace DorsaTro
{
    /// <summary>
    /// Message texts of the comms library.
    /// </summary>
    public static partial class Strings
    {
        public const string CheckStatus = "A transfer can be started only once, and only a started transfer can finish or be aborted.";
    }
}
