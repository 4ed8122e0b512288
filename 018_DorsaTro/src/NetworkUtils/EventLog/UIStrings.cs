using System.Collections.Generic;

namespace DorsaTro.NetworkUtils.EventLog
{
    /// <summary>
    /// Identifies the user interface texts of the event log.
    /// </summary>
    public enum StringId
    {
        ErrEventLogHeaderReadIO,
        ErrEventLogHeaderReadOutOfMemory,
        ErrEventLogParseCulture,
        ErrEventLogParseMajorVer,
        ErrEventLogParseMinorVer,
        ErrSyncPointFormatInvalid,
        ErrSyncPointParsingCulture,
        LocalizeFailedParsePersistedEventLogHeader,
        LocalizeMsgNullReference,
        LocalizeMsgParseErrorCultuture,
        MaximumFileForEventLogSizeExceeded
    }
}

namespace DorsaTro.NetworkUtils.Localization
{
    using DorsaTro.NetworkUtils.EventLog;

    /// <summary>
    /// The user interface texts of the event log, by id.
    /// </summary>
    public static class UIStrings
    {
        private static readonly Dictionary<StringId, string> s_texts = new Dictionary<StringId, string>
        {
            { StringId.ErrEventLogHeaderReadIO, "The event log header could not be read." },
            { StringId.ErrEventLogHeaderReadOutOfMemory, "There is not enough memory to read the event log header." },
            { StringId.ErrEventLogParseCulture, "The culture of the event log could not be read." },
            { StringId.ErrEventLogParseMajorVer, "The major version of the event log could not be read." },
            { StringId.ErrEventLogParseMinorVer, "The minor version of the event log could not be read." },
            { StringId.ErrSyncPointFormatInvalid, "The sync point format is not valid." },
            { StringId.ErrSyncPointParsingCulture, "The culture of the sync points could not be read." },
            { StringId.LocalizeFailedParsePersistedEventLogHeader, "Failed to parse the event log header." },
            { StringId.LocalizeMsgNullReference, "A value needed to read the event log is missing." },
            { StringId.LocalizeMsgParseErrorCultuture, "The event log could not be parsed in its culture." },
            { StringId.MaximumFileForEventLogSizeExceeded, "The event log file is larger than the maximum size." }
        };

        public static string GetString(StringId id)
        {
            return s_texts[id];
        }
    }
}
