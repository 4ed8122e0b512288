/*
 * Word formats, signed and unsigned, in 16 and 32 bits, numbered 0 to 3.
 */
namespace DorsaTro.DesignEngine.ScadaComms
{
    public enum ScadaUnitType
    {
        Signed16Bit,
        Unsigned16Bit,
        Signed32Bit,
        Unsigned32Bit
    }
}
