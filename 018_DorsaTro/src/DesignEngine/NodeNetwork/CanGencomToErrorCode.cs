namespace DorsaTro.DesignEngine.NodeNetwork
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using DorsaTro.Common;

    /// <summary>
    /// Reads a flat sequence of ints as fault codes, four values per code; it is its own enumerable
    /// and enumerator, so only one pass can run at a time.
    /// </summary>
    public class CanGencomToErrorCode : IEnumerable<CanError>, IEnumerable, IEnumerator<CanError>, IDisposable, IEnumerator
    {
        private IEnumerator<int> enumerator;
        private IEnumerable<int> values;
        private CanError ec;

        public CanGencomToErrorCode(IEnumerable<int> values)
        {
            this.values = values;
            this.enumerator = values.GetEnumerator();
            // Leaves Current null until the first successful MoveNext.
            this.ec = null;
        }

        public CanError Current
        {
            get
            {
                return this.ec;
            }
        }

        public void Dispose()
        {
        }

        public IEnumerator<CanError> GetEnumerator()
        {
            this.enumerator = this.values.GetEnumerator();
            this.ec = null;
            return this;
        }

        public bool MoveNext()
        {
            bool flag = false;
            uint num = 0;
            ushort num2 = 0;
            ushort num3 = 0;
            if (this.enumerator.MoveNext())
            {
                // The first two values form one 32-bit code, high half first; e.g. 1 then 5 gives
                // 0x00010005.
                num = (uint) (this.enumerator.Current << 0x10);
                if (this.enumerator.MoveNext())
                {
                    // The low half is added as an int, so a value above 0xFFFF or below zero
                    // spills into the high half.
                    num += (uint) this.enumerator.Current;
                    if (this.enumerator.MoveNext())
                    {
                        num2 = (ushort) this.enumerator.Current;
                        if (this.enumerator.MoveNext())
                        {
                            num3 = (ushort) this.enumerator.Current;
                            // A trailing group of fewer than four values is dropped and ends the
                            // enumeration, and Current keeps the last complete code.
                            this.ec = new CanError(num, num2, num3);
                            flag = true;
                        }
                    }
                }
            }
            return flag;
        }

        public void Reset()
        {
            // Reset is passed on to the source enumerator, which can throw for sources that do not
            // support it, such as iterator blocks.
            this.enumerator.Reset();
            this.ec = null;
        }

        object IEnumerator.Current
        {
            get
            {
                return this.Current;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
