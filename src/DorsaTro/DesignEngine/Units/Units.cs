/*
 * Unit contract that converts an int raw value to and from stored UInt16 words. Alongside it are
 * enums for binary persistence width, unit string forms, rounding or truncation, and gencomm word
 * size.
 */
using System;

using DorsaTro.Common.Utils;

namespace DorsaTro.DesignEngine.Units
{
    public interface IScadaUnit
    {
        DorsaTro.DesignEngine.ScadaComms.ScadaUnitType UnitType { get; }
        int RegisterLength { get; }
        UInt16[] ToStoredWords(int rawValue);
        bool FromStoredWords(out int rawValue, params UInt16[] words);
    }

    public enum BinaryPersistenceLength
    {
        /// <summary>
        /// Each value equals its byte count; for example, (int)fourBytes is 4.
        /// </summary>
        oneByte = 1,
        twoBytes = 2,
        fourBytes = 4
    }
    public enum UnitString
    {
        mainValue,
        fullValue,
        mainValueUnitSuffix,
        alternateValue,
        shortMainValue,
        persistedValue,
    }

    public enum RawToStoredTruncation
    {
        round,
        truncate
    }

    public enum GencommWordSize
    {
        None = 0,
        TwoBytes = 2,
        FourBytes = 4
    }
}
