namespace DorsaTro.EngineAssemblies
{
    /// <summary>
    /// Engine file that decodes trouble codes.
    /// </summary>
    public abstract class EngineBase : IEngine
    {
        /// <summary>
        /// The bytes are stored as given, not copied, and ExecutableEngineCode returns that same
        /// array.
        /// </summary>
        private byte[] engineCodeBytes;

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineBase"/> class.
        /// </summary>
        private EngineBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineBase"/> class.
        /// </summary>
        /// <param name="bytes">The executable bytes for the engine.</param>
        protected EngineBase(byte[] bytes)
        {
            this.engineCodeBytes = bytes;
        }

        /// <summary>
        /// Gets the executable engine code.
        /// </summary>
        public byte[] ExecutableEngineCode
        {
            get
            {
                return this.engineCodeBytes;
            }
        }

        /// <summary>
        /// Implementations of this method should decode the trouble code for the given engine.
        /// </summary>
        /// <param name="troubleCode">The trouble error code.</param>
        /// <returns>Returns the decoded engine error message.</returns>
        public abstract string DecodeTroubleCode(uint troubleCode);
    }
}
