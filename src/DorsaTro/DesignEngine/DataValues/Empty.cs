using System;

namespace DorsaTro.DesignEngine.DataValues
{
    /// <summary>
    /// A value that carries nothing: every Empty equals every other, and its text is empty.
    /// </summary>
    public sealed class Empty : DataValue<Empty>
    {
        public override Empty Clone()
        {
            return new Empty();
        }

        public override IDataValue BaseClone()
        {
            return new Empty();
        }

        public override bool IsValueEqualTo(IDataValue value)
        {
            return value is Empty;
        }

        internal override bool IsValueEqualTo(DataValue value)
        {
            return value is Empty;
        }

        public override void SetFromString(string value)
        {
        }

        public override string ToString()
        {
            return string.Empty;
        }
    }
}
