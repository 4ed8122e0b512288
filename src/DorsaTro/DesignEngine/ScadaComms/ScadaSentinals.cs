namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// The values at the top of each register type's range are reserved as sentinels, one for
    /// each SentinalValueType after NotSentinal; the lowest of them is the sentinel base.
    /// </summary>
    public static class ScadaSentinals
    {
        private const int SentinalCount = 8;

        /// <summary>
        /// The lowest sentinel value of the type, which stands for an unimplemented value.
        /// </summary>
        public static long SentinalBase(ScadaUnitType unitType)
        {
            switch (unitType)
            {
                case ScadaUnitType.Signed16Bit:
                    return short.MaxValue - SentinalCount + 1;
                case ScadaUnitType.Unsigned16Bit:
                    return ushort.MaxValue - SentinalCount + 1;
                case ScadaUnitType.Signed32Bit:
                    return int.MaxValue - SentinalCount + 1;
                default:
                    return uint.MaxValue - SentinalCount + 1;
            }
        }
    }
}
