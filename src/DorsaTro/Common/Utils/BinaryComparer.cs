/*
 * Compares two byte buffers position by position and reports every mismatch. DoCompare reads the
 * first array against the second, optionally starting at an offset in the second, and returns a
 * CompareResult that holds an overall DiffState and one ConfigDiff for each differing byte.
 */
using DorsaTro.Common.Utils;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DorsaTro.Common.Utils
{
    public struct ConfigDiff
    {
        /// <summary>
        /// Index into the first array, not the second; add the offset to find the matching byte in
        /// the second array.
        /// </summary>
        public int ChangeLocation
        {
            set { this.changeLocation = value; }
            get { return this.changeLocation; }
        }

        public byte ExpectedValue
        {
            set { this.expectedValue = value; }
            get { return this.expectedValue; }
        }

        public byte ActualValue
        {
            set { this.actualValue = value; }
            get { return this.actualValue; }
        }

        private int changeLocation;
        private byte expectedValue;
        private byte actualValue;
    }

    public class BinaryComparer
    {
        public static CompareResult DoCompare(MemoryStream s1, MemoryStream s2, int? offset = null)
        {
            byte[] array1 = s1.ToArray();
            byte[] array2 = s2.ToArray();
            return DoCompare(array1, array2, offset);
        }

        public static CompareResult DoCompare(byte[] array1, byte[] array2, int? offset = null)
        {
            DiffState state = DiffState.Identical;
            List<ConfigDiff> diffs = new List<ConfigDiff>();
            int defaultOffset = offset.HasValue? offset.Value : 0;

            // Without an offset the lengths must match; with one, even 0, the first array only has
            // to fit inside the second from that offset. A length problem returns no diffs at all.
            if ((array1.Length != array2.Length) && !offset.HasValue)
                state = DiffState.LengthDifferent;
            else if ((defaultOffset + array1.Length) > array2.Length)
                state = DiffState.LengthDifferent;
            else
            {
                // Example: first {1,2}, second {9,1,3}, offset 1. The 1 matches and 2 differs from
                // 3, giving one diff at location 1 with expected 2 and actual 3.
                for (int i = 0; i < array1.Length; i++)
                {
                    if (array1[i] != array2[i + defaultOffset])
                    {
                        state = DiffState.Different;
                        ConfigDiff diff = new ConfigDiff()
                        {
                            ChangeLocation = i,
                            ExpectedValue = array1[i],
                            ActualValue = array2[i + defaultOffset]
                        };
                        diffs.Add(diff);

                    }
                }
            }

            return new CompareResult(state, diffs);
        }
    }

    public class CompareResult
    {

        public CompareResult(DiffState state, IEnumerable<ConfigDiff> diffs)
        {
            this.state = state;
            this.diffs = diffs;
        }
        readonly DiffState state;

        public DiffState DifferenceState { get { return this.state; } }

        readonly IEnumerable<ConfigDiff> diffs;

        public IEnumerable<ConfigDiff> Differences { get { return this.diffs; } }
    }
}
