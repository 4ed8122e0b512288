using System;

namespace DorsaTro.DesignEngine.ScadaComms.FileTransfer
{
    /// <summary>
    /// How a file transfer ended, and why it stopped when it did not complete.
    /// </summary>
    public sealed class FileStatusArgs : EventArgs
    {
        private readonly Status status;
        private readonly AbortStatus abortStatus;

        public FileStatusArgs(Status status, AbortStatus abortStatus)
        {
            this.status = status;
            this.abortStatus = abortStatus;
        }

        public Status Status { get { return status; } }

        public AbortStatus AbortStatus { get { return abortStatus; } }
    }
}
