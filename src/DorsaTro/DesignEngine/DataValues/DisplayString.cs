/*
 * Style argument that selects which text form a data value produces.
 */
using System;

namespace DorsaTro.DesignEngine.DataValues
{
    public enum DisplayString
    {
        LongRepresentation,
        ShortRepresentation,
        ValueOnly,
        UnitsOnly,
        Range
    }
}
