/*
 * Groups a sequence of integers into CanError values, four integers per error: the first two form
 * a 32-bit trouble code (high word, then low word), the third is the engine type code and the
 * fourth the reserved word. The class is its own enumerator, so GetEnumerator restarts the source
 * and hands back this same object, and two loops over one instance share its position. A trailing
 * group of fewer than four values ends the enumeration without producing an error.
 */
namespace DorsaTro.DesignEngine.NodeNetwork
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using DorsaTro.Common;

    public class CanGencomToErrorCode : IEnumerable<CanError>, IEnumerable, IEnumerator<CanError>, IDisposable, IEnumerator
    {
        private IEnumerator<int> enumerator;
        private IEnumerable<int> values;
        private CanError currentError;

        public CanGencomToErrorCode(IEnumerable<int> values)
        {
            this.values = values;
            this.enumerator = values.GetEnumerator();
            this.currentError = null;
        }

        public CanError Current
        {
            get
            {
                return this.currentError;
            }
        }

        public void Dispose()
        {
        }

        public IEnumerator<CanError> GetEnumerator()
        {
            // Restarts the underlying sequence, so Current stays null until the first successful
            // MoveNext.
            this.enumerator = this.values.GetEnumerator();
            this.currentError = null;
            return this;
        }

        public bool MoveNext()
        {
            bool complete = false;
            uint troubleCode = 0;
            ushort engineTypeCode = 0;
            ushort reserved = 0;
            if (this.enumerator.MoveNext())
            {
                // The first value of a group becomes the high 16 bits of the trouble code, e.g. 1
                // then 2 give 0x00010000 + 2 = 0x00010002.
                troubleCode = (uint) (this.enumerator.Current << 0x10);
                if (this.enumerator.MoveNext())
                {
                    troubleCode += (uint) this.enumerator.Current;
                    if (this.enumerator.MoveNext())
                    {
                        engineTypeCode = (ushort) this.enumerator.Current;
                        if (this.enumerator.MoveNext())
                        {
                            reserved = (ushort) this.enumerator.Current;
                            // An error is only built once all four values were read; a short tail
                            // returns false and leaves Current on the previous error.
                            this.currentError = new CanError(troubleCode, engineTypeCode, reserved);
                            complete = true;
                        }
                    }
                }
            }
            return complete;
        }

        public void Reset()
        {
            // Depends on the source enumerator supporting Reset; enumerators from C# iterator
            // blocks throw NotSupportedException here.
            this.enumerator.Reset();
            this.currentError = null;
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
