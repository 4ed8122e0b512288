namespace DorsaTro.EngineAssemblies
{
    /// <summary>
    /// Engine file that has no trouble codes to decode.
    /// </summary>
    public class EngineWithNoTroubleCodesBase : EngineBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EngineWithNoTroubleCodesBase"/> class.
        /// </summary>
        /// <param name="bytes">The executable bytes for the engine.</param>
        protected EngineWithNoTroubleCodesBase(byte[] bytes)
            : base(bytes)
        {
        }

        /// <summary>
        /// Decodes the given trouble code.
        /// </summary>
        /// <param name="troubleCode">The trouble code.</param>
        /// <returns>An empty string result.</returns>
        public override string DecodeTroubleCode(uint troubleCode)
        {
            // An empty result means "no decoded message", which is the same outcome CumminsModbus
            // gives for an unknown SPN description.
            return string.Empty;
        }
    }
}
