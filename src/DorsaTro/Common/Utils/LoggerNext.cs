/*
 * Declares two enums: a choice of byte order and a three-way comparison result plus NoTestConfig.
 */
namespace DorsaTro.Common.Utils
{
    public enum Endianness
    {
        BigEndian, LittleEndian
    }
}

namespace DorsaTro.Common.Utils
{
    public enum DiffState
    {
        Identical,
        Different,
        LengthDifferent,
        NoTestConfig
    };
}
