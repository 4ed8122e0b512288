/*
 * Holds a pair of integers for the lower end and a pair for the upper end. Full is the widest
 * value, and Overlap narrows one range to another.
 */
using System;

namespace DorsaTro.DesignEngine.DataTypes
{
    public struct Range
    {
        // Two halves of the min (lower) double range
        public Int32 minLow;
        public Int32 minHigh;
        // Two halves of the max (upper) end
        public Int32 maxLow;
        public Int32 maxHigh;

        public Range(Int32 minL, Int32 minH,
            Int32 maxL, Int32 maxH)
        {
            this.minLow = minL;
            this.minHigh = minH;
            this.maxLow = maxL;
            this.maxHigh = maxH;
        }

        public static Range Full
        {
            get
            {
                return new Range(Int32.MinValue, Int32.MaxValue,
                    Int32.MinValue, Int32.MaxValue);
            }
        }

        /// <summary>
        /// Changes this value in place and returns the narrowed copy. Low halves take the larger
        /// value and high halves the smaller, so minLow 0 against 5 gives 5.
        /// </summary>
        public Range Overlap(Range other)
        {
            minLow = Math.Max(minLow, other.minLow);
            minHigh = Math.Min(minHigh, other.minHigh);
            maxLow = Math.Max(maxLow, other.maxLow);
            maxHigh = Math.Min(maxHigh, other.maxHigh);
            return this;
        }
    }
}
