using System;

namespace DorsaTro.NetworkUtils.EventLog
{
    /// <summary>
    /// Thrown when an event log file or entry cannot be read; names the versions and creation time
    /// where the header was read.
    /// </summary>
    public class InvalidEventLogException : Exception
    {
        public InvalidEventLogException(string message)
            : base(message)
        {
        }

        public InvalidEventLogException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public InvalidEventLogException(Version expectedVersion, Version foundVersion, DateTime? created, string message)
            : this(expectedVersion, foundVersion, created, message, null)
        {
        }

        public InvalidEventLogException(Version expectedVersion, Version foundVersion, DateTime? created, string message, Exception innerException)
            : base(message, innerException)
        {
            ExpectedVersion = expectedVersion;
            FoundVersion = foundVersion;
            Created = created;
        }

        public Version ExpectedVersion { get; private set; }
        public Version FoundVersion { get; private set; }
        public DateTime? Created { get; private set; }
    }
}
