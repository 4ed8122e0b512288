namespace DorsaTro.Utilities
{
    /// <summary>
    /// Limits of the Gencom (Modbus) protocol.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The most holding registers one Modbus read may ask for.
        /// </summary>
        public const int ModbusMaximumReadRegisters = 125;
    }
}
