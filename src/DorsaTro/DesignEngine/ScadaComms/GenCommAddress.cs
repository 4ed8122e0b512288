namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// A block of Gencom registers: its first address and how many registers it holds. Registers
    /// are addressed in pages of 256, the high byte naming the page.
    /// </summary>
    public class GenCommAddress : System.EventArgs
    {
        private readonly ushort startAddress;
        private readonly int registerCount;

        public GenCommAddress(ushort startAddress, int registerCount)
        {
            this.startAddress = startAddress;
            this.registerCount = registerCount;
        }

        public ushort StartAddress { get { return startAddress; } }

        public int RegisterCount { get { return registerCount; } }

        /// <summary>
        /// The last register of the block.
        /// </summary>
        public ushort EndAddress { get { return (ushort)(startAddress + registerCount - 1); } }

        /// <summary>
        /// The start address within its page.
        /// </summary>
        public byte StartRegister { get { return (byte)(startAddress & 0xFF); } }

        /// <summary>
        /// The address of the page's first register.
        /// </summary>
        public ushort StartOfPage { get { return (ushort)(startAddress & 0xFF00); } }

        public bool Contains(ushort address)
        {
            return address >= startAddress && address <= EndAddress;
        }

        public override bool Equals(object obj)
        {
            GenCommAddress other = obj as GenCommAddress;
            return other != null && other.startAddress == startAddress && other.registerCount == registerCount;
        }

        public override int GetHashCode()
        {
            return (startAddress << 8) ^ registerCount;
        }
    }
}
