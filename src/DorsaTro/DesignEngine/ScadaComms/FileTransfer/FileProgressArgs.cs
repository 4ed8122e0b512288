using System;

namespace DorsaTro.DesignEngine.ScadaComms.FileTransfer
{
    /// <summary>
    /// How far a file transfer has got: Current of Max steps (blocks) are done.
    /// </summary>
    public sealed class FileProgressArgs : EventArgs
    {
        private readonly int current;
        private readonly int max;

        public FileProgressArgs(int current, int max)
        {
            this.current = current;
            this.max = max;
        }

        public int Current { get { return current; } }

        public int Max { get { return max; } }
    }
}
