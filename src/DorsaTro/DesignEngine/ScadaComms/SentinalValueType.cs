namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// Values a register may hold in place of a reading, such as range faults and digital states.
    /// </summary>
    public enum SentinalValueType
    {
        // This word isn't a sentinel and contains valid data
        NotSentinal,

        Unimplemented,

        OverRange,

        UnderRange,

        TransducerFault,

        BadData,

        DigitalHigh,

        DigitalLow,

        Reserved
    }
}
