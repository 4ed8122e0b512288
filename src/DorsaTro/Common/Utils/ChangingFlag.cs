/*
 * A reentrancy marker meant for using blocks: Set raises IsSet and reports through WasSet whether
 * the flag was already raised, and Dispose clears both.
 */
using System;

namespace DorsaTro.Common.Utils
{
    public sealed class ChangingFlag : IDisposable
    {
        public bool IsSet
        {
            get { return this.isSet; }
        }

        public bool WasSet
        {
            get { return this.wasSet; }
        }

        public ChangingFlag Set()
        {
            // WasSet ends true only when Set finds the flag already raised.
            this.wasSet = true;
            if (!this.isSet)
            {
                this.isSet = true;
                this.wasSet = false;
            }
            return this;
        }

        public void Dispose()
        {
            this.isSet = false;
            this.wasSet = false;
        }

        private bool isSet = false;
        private bool wasSet = false;
    }
}
