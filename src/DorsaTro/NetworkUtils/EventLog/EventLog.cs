/*
 * Models event log entries received from remote devices and the metadata saved with a persisted
 * event log. EventEntry gives subclasses shared identity fields and a field-by-field equality used
 * to match entries, and two EventArgs types carry the results of a log fetch and an append.
 * PersistedEventLogHeader reads the leading lines of a persisted log, finds the format version,
 * and parses the creation time under a culture chosen by that version. SyncPoint pairs a device ID
 * with that device's module timestamp, and SyncPointCollection keeps at most one per device,
 * writing and reading them between begin and end marker lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

using ProtoBuf;

using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.Exceptions;
using DorsaTro.Internationalization;
using DorsaTro.Internationalization.Utilities;


namespace DorsaTro.NetworkUtils.EventLog
{
    /// <summary>
    /// This class defines what an event log entry looks like when received from a remote
    /// device. This class provides public methods to compare itself to other objects of the 
    /// same type for the purposes of sorting and remote event verification
    /// </summary>
    public abstract class EventEntry : IEquatable<EventEntry>
    {
        /// <summary>
        /// Stamps the entry with local DateTime.Now at construction; the field is readonly, so the
        /// creation time cannot change afterwards.
        /// </summary>
        public EventEntry(string siteId, string genId)
            : this(DateTime.Now, siteId, genId)
        {

        }

        ///<remarks>
        /// Implementation in terms of <see cref="EventEntry(string, string)"/> is intentionally avoided here.
        /// </remarks>
        public EventEntry(DateTime createdTimeStamp, string siteId, string genId)
        {
            this.createdTimeStamp = createdTimeStamp;
            this.siteId = siteId;
            this.genId = genId;
        }

        /// <summary>
        /// Gets the time at which this event entry instance was created on the DorsaTro Software
        /// System.
        /// </summary>
        public DateTime CreatedTimeStamp
        {
            get { return createdTimeStamp; }
        }
        private readonly DateTime createdTimeStamp;

        /// <summary>
        /// Gets the detail for this log entry.
        /// </summary>
        public abstract string Detail { get; }

        /// <summary>
        /// Gets the device ID for this log entry.
        /// </summary>
        public abstract string DeviceId { get; }

        /// <summary>
        /// Gets the device name for this log entry.
        /// </summary>
        public abstract string DeviceName { get; }

        /// <summary>
        /// Gets the event name for this log entry.
        /// </summary>
        public abstract string Event { get; }

        /// <summary>
        /// Gets the generator ID which corresponds to this one in
        /// <see cref="EventEntry.GeneratorId"/>.
        /// </summary>
        public string GeneratorId
        {
            get { return genId; }
        }
        protected readonly string genId;

        /// <summary>
        /// Gets the number of hours run at the time of this entry.
        /// </summary>
        public abstract TimeSpan HoursRun { get; }

        /// <summary>
        /// Gets the string representing the hours run at the time of this event.
        /// 
        /// The intended format is [Hours][Time Separator][Minutes].
        /// [Seconds] are not displayed for reasons related to coherence.
        /// </summary>
        public string HoursRunString
        {
            // Whole hours come from TotalHours truncated toward zero, so days roll into the hour
            // count, and minutes are padded to two digits with the current thread culture's time
            // separator between them. Example: 1 day 3 hours 5 minutes 40 seconds gives TotalHours
            // of about 27.09, so with ":" as separator the result is "27:05" and the 40 seconds
            // are dropped. HoursRun is read twice, so a subclass that computes it evaluates it
            // twice.
            get { return string.Format("{0}{2}{1:D2}", (int)HoursRun.TotalHours, HoursRun.Minutes, Thread.CurrentThread.CurrentCulture.DateTimeFormat.TimeSeparator); }
        }

        /// <summary>
        /// Gets the site ID which corresponds to this one in
        /// <see cref="EventEntry.SiteId"/>.
        /// </summary>
        public string SiteId
        {
            get { return siteId; }
        }
        protected readonly string siteId;

        /// <summary>
        /// Gets the time stamp from within the event log entry itself. This one is the device's
        /// timestamp.
        /// </summary>
        public abstract DateTime? TimeStamp { get; }

        /// <summary>
        /// Gets whether an instance of this type can be considered "equal" to another.
        /// </summary>
        public bool Equals(EventEntry other)
        {
            // Compares the device, site and generator identity, the event text, the device
            // timestamp and hours run. CreatedTimeStamp is left out, so two entries received at
            // different local times but carrying the same content compare equal. String
            // comparisons are ordinal and case-sensitive, and two null TimeStamp values compare
            // equal under lifted nullable equality.
            return 
            // Properties
                   DeviceId == other.DeviceId &&         DeviceName == other.DeviceName               
                && SiteId == other.SiteId &&             GeneratorId == other.GeneratorId
                && Event == other.Event &&               Detail == other.Detail
            // Nullable
                && TimeStamp == other.TimeStamp
            // Generated    
                && HoursRun == other.HoursRun;
        }
    }

    /// <summary>
    /// This class provides the data which results from fetching a runtime event log from a
    /// module.
    /// </summary>
    public class RuntimeEventLogFetchCompleteEventArgs : EventArgs
    {
        public readonly string SiteId;

        public readonly string GenId;

        public readonly ModuleEventLog ModuleEventLog;

        public readonly ModuleVersionInfo ModuleVersionInfo;

        public bool IsComplete
        {
            get
            {
                // True only when all four fields are non-null; a single null argument passed to
                // the constructor makes the result incomplete.
                return SiteId != null && GenId != null && ModuleEventLog != null && ModuleVersionInfo != null;
            }
        }

        public RuntimeEventLogFetchCompleteEventArgs(string SiteId, string genId, ModuleEventLog moduleEventLog, ModuleVersionInfo moduleVersionInfo)
        {
            this.SiteId = SiteId;
            this.GenId = genId;
            this.ModuleEventLog = moduleEventLog;
            this.ModuleVersionInfo = moduleVersionInfo;
        }
    }

    /// <summary>
    /// This class provides an implementation of the <see cref="EventArgs"/> type which will
    /// provide generated data about an updated event log.
    /// </summary>
    public class EventLogUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Represents the event log data which was appended to the event log as a result
        /// of this event.
        /// </summary>
        public readonly long AppendCount;

        /// <summary>
        /// Represents the total number of bytes which represent an updated event log.
        /// </summary>
        public readonly long TotalCount;

        public EventLogUpdatedEventArgs(long appendCount, long totalCount)
        {
            this.AppendCount = appendCount;
            this.TotalCount = totalCount;
        }
    }

    /// <summary>
    /// Holds the format version, creation time and culture name recorded at the start of a
    /// persisted event log. Instances are built directly, or by Read, which consumes the header
    /// lines from a reader, and Parse, which extracts the time and culture from the header text.
    /// </summary>
    public class PersistedEventLogHeader
    {
        public readonly Version          Version;
        public readonly DateTime         Created;
        public readonly string           Culture;

        public PersistedEventLogHeader(Version version, string culture)
            : this(version, DateTime.Now, culture)
        {
        }

        public PersistedEventLogHeader(int major, int minor, DateTime timestamp, string culture)
            : this(new Version(major, minor), timestamp, culture)
        {
        }

        public PersistedEventLogHeader(int major, int minor, string culture)
            : this(new Version(major, minor), DateTime.Now, culture)
        {
        }

        public PersistedEventLogHeader(Version version, DateTime timestamp, string culture)
        {
            this.Version = version;
            this.Created = timestamp;
            this.Culture = culture;
        }

        public static PersistedEventLogHeader       Read(System.IO.TextReader reader)
        {
            if (reader == null)
            {
                string msg = Localization.UIStrings.GetString(StringId.LocalizeMsgNullReference);
                throw new NullReferenceException(msg);
            }

            // Three lines are always read first, whatever they contain; past the end of the stream
            // ReadLine yields null entries.
            var versionStrings = new List<string>();
            for (var count = 0; count < 3; ++count)
            {
                versionStrings.Add(__ReadFromReader(reader));
            }

            Version foundVersion;

            // The version is expected on the second line. If parsing it fails for any reason,
            // including a null line, the third line is tried instead, and a failure there
            // propagates out of Read.
            try
            {
                foundVersion = __ParseVersion(versionStrings[1]);
            }
            catch (Exception)
            {
                foundVersion = __ParseVersion(versionStrings[2]);
            }

            // A minor version of 2 means the header has one more line, which is read as well and
            // included in the joined text.
            if (foundVersion.Minor == 2)
            {
                versionStrings.Add(__ReadFromReader(reader));
            }

            // The lines are joined with single spaces, and the version found here, not one parsed
            // again from the text, becomes the header's Version.
            return Parse(string.Join(" ", versionStrings),
                         foundVersion
                         );
        }

        /// <summary>
        /// Wraps ReadLine so that out-of-memory and I/O failures surface as DSEException with a
        /// localized message; other exceptions, such as ObjectDisposedException, pass through
        /// unchanged.
        /// </summary>
        private static string                       __ReadFromReader(TextReader reader)
        {
            try
            {
                return reader.ReadLine();
            }
            catch (OutOfMemoryException e)
            {
                string msg = Localization.UIStrings.GetString(StringId.ErrEventLogHeaderReadOutOfMemory);
                throw new DSEException(msg, e);
            }
            catch (IOException e)
            {
                string msg = Localization.UIStrings.GetString(StringId.ErrEventLogHeaderReadIO);
                throw new DSEException(msg, e);
            }
        }

        private static Version                      __ParseVersion(string s)
        {
            // The whole line must be digits, a dot, digits, a space and a parenthesized run of
            // word characters; for example, "3.1 (x)" yields major 3 and minor 1. When the line
            // does not match, the group values are empty strings, so Int32.Parse throws
            // FormatException and a DSEException is raised.
            var versionregex = new Regex(@"^(?<major>\d+)\.(?<minor>\d+)\ \(\w*\)$");

            var versionmatch = versionregex.Match(s);

            Int32 major;
            Int32 minor;

            try
            {
                major = Int32.Parse(versionmatch.Groups["major"].Value);
            }
            catch (FormatException e)
            {
                string msg = Localization.UIStrings.GetString(StringId.ErrEventLogParseMajorVer);
                throw new DSEException(msg, e);
            }
            catch (OverflowException e)
            {
                // Digit runs too large for Int32 land here, and a second localized string is
                // appended to the message.
                string msg = Localization.UIStrings.GetString(StringId.ErrEventLogParseMajorVer);
                msg += ' ';
                msg += Localization.UIStrings.GetString(StringId.MaximumFileForEventLogSizeExceeded);
                msg += ".";
                throw new DSEException(msg, e);
            }
            catch (Exception e)
            {
                throw new DSEException(Localization.UIStrings.GetString(StringId.ErrEventLogParseMajorVer), e);
            }

            try
            {
                minor = Int32.Parse(versionmatch.Groups["minor"].Value);
            }
            catch (FormatException e)
            {
                string msg = Localization.UIStrings.GetString(StringId.ErrEventLogParseMinorVer);
                throw new DSEException(msg, e);
            }
            catch (OverflowException e)
            {
                string msg = Localization.UIStrings.GetString(StringId.ErrEventLogParseMinorVer);
                msg += ' ';
                msg += Localization.UIStrings.GetString(StringId.MaximumFileForEventLogSizeExceeded);
                msg += ".";
                throw new DSEException(msg, e);
            }
            catch (Exception e)
            {
                throw new DSEException("Error parsing minor version of persisted event log header.", e);
            }

            return new Version(major, minor);
        }

        public static PersistedEventLogHeader       Parse(string header, Version expectedVersion)
        {
            if (header == null)
            {
                throw new ArgumentNullException("header");
            }

            if (expectedVersion == null)
            {
                throw new ArgumentNullException("expectedVersion");
            }

            // The culture is the word characters inside the first parenthesized group anywhere in
            // the header. The date and time, by contrast, must be the entire header, containing no
            // opening parenthesis at all.
            var versionregex = new Regex(@"\((?<culture>\w*)\)");
            var datetimeregex = new Regex(@"^(?<datetime>[^\(]*)$");

            var versionmatch = versionregex.Match(header);
            var datetimematch = datetimeregex.Match(header);

            string culturestring;

            try
            {
                culturestring = versionmatch.Groups["culture"].Value;
            }
            catch
            {
                culturestring = null;
            }

            // An empty or absent culture falls back to the current culture's name, so a header
            // without a culture is treated as written in the machine's present culture.
            if (string.IsNullOrEmpty(culturestring))
            {
                culturestring = CultureInfo.CurrentCulture.Name;
            }

            DateTime created;

            try
            {

                // Version comparisons here use System.Version value equality. For legacy headers
                // (the previous version written under the current culture, or the culture-less
                // version), the date is parsed with the current culture when
                // CultureInformation.CurrentCulture is empty, and otherwise with a culture built
                // from the header's culture name. The expected version uses the invariant culture,
                // and any other version uses the header's culture.
                if ((expectedVersion == PersistedEventLog.PreviousVersion && culturestring == CultureInfo.CurrentCulture.Name)
                 ||  expectedVersion == PersistedEventLog.NoneCultureVersion)
                {
                    // Version 1.2 Legacy
                    if(CultureInformation.CurrentCulture == string.Empty)
                    {
                        created = DateTime.Parse(datetimematch.Groups["datetime"].Value, CultureInfo.CurrentCulture);
                    }
                    else
                    {
                     CultureInfo dateCulture = CultureInformation.CreateNewCulture(culturestring);
                        created = DateTime.Parse(datetimematch.Groups["datetime"].Value, dateCulture);
                    }
                }
                else if (expectedVersion == PersistedEventLog.ExpectedVersion)
                {
                    created = DateTime.Parse(datetimematch.Groups["datetime"].Value, CultureInfo.InvariantCulture);
                }
                else
                {
                    var dateCulture = CultureInformation.CreateNewCulture(culturestring);

                    created = DateTime.Parse(datetimematch.Groups["datetime"].Value, dateCulture);
                }
            }
            catch (FormatException e)
            {
                // A date that does not parse under the chosen culture lands here. Any other
                // failure, such as one raised while building the culture, is reported by the next
                // handler with a different message.
                string msg = Localization.UIStrings.GetString(StringId.LocalizeMsgParseErrorCultuture);
                throw new DSEException(msg, e);
            }
            catch (Exception e)
            {
                string msg = Localization.UIStrings.GetString(StringId.ErrEventLogParseCulture);
                msg += '.';
                throw new DSEException(msg, e);
            }

            // The stored version is taken from expectedVersion, not from the header text, and the
            // stored culture name is the fallback one when the header had none.
            var result = new PersistedEventLogHeader(expectedVersion.Major, expectedVersion.Minor, created, culturestring);

            if (result == null)
            {
                string msg = Localization.UIStrings.GetString(StringId.LocalizeFailedParsePersistedEventLogHeader);
                throw new DSEException(msg);
            }

            return result;
        }

        public override string ToString()
        {
            // The invariant culture keeps this text the same on every machine: "Version",
            // major.minor, " @ " and the date in invariant form.
            return "Version " + Version.Major + "." + Version.Minor + " @ " + Created.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Pairs a device ID with a module timestamp. The relational and equality operators against
    /// DateTime, CompareTo(DateTime) and Equals(DateTime) look only at the timestamp and ignore the
    /// device. The ID is fixed at construction and must be non-empty, while the timestamp is
    /// settable so a collection can advance it in place.
    /// </summary>
    public class SyncPoint : IComparable<EventEntry>, IComparable<DateTime>, IEquatable<DateTime>, IEquatable<SyncPoint>
    {
        private readonly string _deviceId;
        private DateTime _timestamp;

        public SyncPoint(string id, DateTime timestamp)
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            if (id == string.Empty)
            {
                throw new ArgumentException("Value expected for parameter: id.");
            }

            _timestamp = timestamp;

            _deviceId = id;
        }

        public static bool operator <(DateTime left, SyncPoint right)
        {
            return left < right._timestamp;
        }

        public static bool operator >(DateTime left, SyncPoint right)
        {
            return left > right._timestamp;
        }

        public static bool operator <(SyncPoint left, DateTime right)
        {
            return left._timestamp < right;
        }

        public static bool operator >(SyncPoint left, DateTime right)
        {
            return left._timestamp > right;
        }

        public static bool operator ==(SyncPoint left, DateTime right)
        {
            return left._timestamp == right;
        }

        public static bool operator ==(DateTime left, SyncPoint right)
        {
            return left == right._timestamp;
        }

        public static bool operator !=(SyncPoint left, DateTime right)
        {
            return left._timestamp != right;
        }

        public static bool operator !=(DateTime left, SyncPoint right)
        {
            return left != right._timestamp;
        }

        /// <summary>
        /// The unique device ID of this sync point.
        /// </summary>
        public string DeviceId
        {
            get { return _deviceId; }
        }

        /// <summary>
        /// Gets the time that this sync point represents for a given device.
        /// </summary>
        public DateTime ModuleTimeStamp
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }

        public int                  CompareTo(EventEntry other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // Device IDs match ignoring case here, unlike Equals(SyncPoint) and
            // SyncPointCollection, which compare them case-sensitively.
            if(!_deviceId.Equals(other.DeviceId, StringComparison.OrdinalIgnoreCase))
            {
                // No sense in comparing event entries from separate devices.
                throw new DSEException("Entry sync point and other sync point parameter must be from the same device.");
            }

            // TimeStamp is a nullable DateTime and is boxed before the comparison. A null device
            // timestamp boxes to null, and DateTime.CompareTo then returns 1, ranking the sync
            // point after it.
            return _timestamp.CompareTo(other.TimeStamp);
        }

        public int                  CompareTo(DateTime other)
        {
            return _timestamp.CompareTo(other);
        }

        public static SyncPoint     Parse(string value, CultureInfo culture)
        {
            if (value == null)
            {
                string msg = Localization.UIStrings.GetString(StringId.LocalizeMsgNullReference);
                throw new ArgumentNullException(msg);
            }

            // Expects exactly "deviceId,timestamp". A device ID or date text that contains a comma
            // gives more than two parts and fails here.
            var ar = value.Split(',');

            if (ar.Length != 2)
            {
                string msg = Localization.UIStrings.GetString(StringId.ErrSyncPointFormatInvalid);
                throw new DSEException(msg);
            }

            DateTime dt;

            try
            {
                // The culture must match the one in force when ToString produced the text, because
                // the timestamp is written in that culture's default format.
                dt = DateTime.Parse(ar[1], culture);
            }
            catch (FormatException e)
            {
                string msg = Localization.UIStrings.GetString(StringId.LocalizeMsgParseErrorCultuture);
                throw new DSEException(msg, e);
            }
            catch (Exception e)
            {
                string msg = Localization.UIStrings.GetString(StringId.ErrSyncPointParsingCulture);
                throw new DSEException(msg, e);
            }

            // An empty device ID part, as in text starting with a comma, reaches the constructor
            // and throws ArgumentException rather than DSEException.
            return new SyncPoint(ar[0], dt);
        }

        public override string      ToString()
        {
            // The timestamp uses DateTime's default current-culture format, so Read must be given
            // the same culture name for Parse to round-trip it. That format carries no fractional
            // seconds, so sub-second precision is lost.
            return _deviceId + "," + _timestamp;
        }

        public bool                 Equals(DateTime other)
        {
            return _timestamp.Equals(other);
        }

        public bool                 Equals(SyncPoint other)
        {
            // Device IDs compare ordinally and case-sensitively here, and both the ID and the
            // timestamp must match.
            return DeviceId.Equals(other.DeviceId) && _timestamp.Equals(other._timestamp);
        }

        public override bool        Equals(object obj)
        {
            if (obj is DateTime)
                return Equals((DateTime)obj);

            if (obj is SyncPoint)
                return Equals((SyncPoint)obj);

            // Anything that is neither a DateTime nor a SyncPoint falls back to reference equality
            // inherited from object.
            return base.Equals(obj);
        }

        public override int         GetHashCode()
        {
            // Combines both parts that Equals(SyncPoint) compares. Because the timestamp is
            // settable, changing it changes the hash code.
            return _deviceId.GetHashCode() + _timestamp.GetHashCode();
        }
    }

    /// <summary>
    /// Stores SyncPoint objects in the untyped CollectionBase list, and Add allows at most one per
    /// device ID using case-sensitive comparison. Every lookup by device ID is a linear scan over
    /// the list.
    /// </summary>
    public class SyncPointCollection : CollectionBase, IEnumerable<SyncPoint>
    {
        public SyncPoint            this[string devId]
        {
            get
            {
                // Returns the first match. A missing ID throws IndexOutOfRangeException instead of
                // returning null, so callers check Contains first, as Update does.
                foreach (SyncPoint sp in List)
                {
                    if (sp.DeviceId == devId)
                    {
                        return sp;
                    }
                }

                throw new IndexOutOfRangeException("Invalid device ID index into SyncPoint collection");
            }
            set
            {
                // Despite its name, this flag becomes true when a matching entry is found and
                // removed.
                bool notFound = false;

                for (int count = 0; count < List.Count; ++count)
                {
                    if (((SyncPoint)List[count]).DeviceId == devId)
                    {
                        notFound = true;

                        List.RemoveAt(count);
                    }
                }

                if (!notFound)
                    throw new IndexOutOfRangeException("Invalid device ID index into sync point collection.");

                // The replacement is appended at the end of the list rather than put back at the
                // removed position. It goes through List directly, so Add's one-per-device check
                // is not applied to it.
                List.Add(value);
            }
        }

        public void                 Add(string deviceId, DateTime timeStamp)
        {
            Add(new SyncPoint(deviceId, timeStamp));
        }

        public void                 Add(SyncPoint syncPoint)
        {
            // A second sync point for a device already present throws ArgumentException; Update or
            // the indexer is the way to change an existing device's time.
            if (Contains(syncPoint.DeviceId))
            {
                throw new ArgumentException("Only 1 sync point instance per device.");
            }

            List.Add(syncPoint);
        }

        public bool                 Contains(string deviceId)
        {
            foreach (SyncPoint sp in List)
                if (sp.DeviceId == deviceId)
                    return true;

            return false;
        }

        public IEnumerator<SyncPoint> GetEnumerator()
        {
            foreach (SyncPoint sp in List) yield return sp;
        }

        /// <summary>
        /// Writes the entire collection of SyncPoint objects.
        /// </summary>
        public void                 Write(TextWriter writer)
        {
            // Writes a begin marker, then one "deviceId,timestamp" line per entry in list order,
            // then an end marker, which is the layout Read expects.
            try
            {
                writer.WriteLine("$BEGIN_SYNCPOINT_COLLECTION");
                foreach (SyncPoint sc in List)
                    writer.WriteLine(sc.ToString());
                writer.WriteLine("$END_SYNCPOINT_COLLECTION");
            }
            catch (IOException e)
            {
                // The writer is closed before the DSEException is raised, so the caller cannot
                // keep writing to it after a failure.
                writer.Close();
                throw new DSEException("Error writing to open event log file.", e);
            }
            catch (Exception e)
            {
                writer.Close();
                throw new DSEException("Error writing to open event log file.", e);
            }
        }

        public static SyncPointCollection Read(StreamReader reader, string cultureString)
        {
            if (reader == null)
            {
                throw new NullReferenceException("file");
            }

            var collection = new SyncPointCollection();

            // The culture name is the one the caller supplies for the stored timestamps, and Parse
            // uses it for each line.
            CultureInfo culture = CultureInformation.CreateNewCulture(cultureString);

            // Readline will move completely to the next line no matter what's in front
            // of the stream position.

            string line = string.Empty;
            long synpos = 0;

            // Blank or whitespace-only lines before the collection are skipped. synpos keeps the
            // base stream position from before each read so the stream can be moved back there.
            while (line != null && line.Trim() == string.Empty)
            {
                synpos = reader.BaseStream.Position;
                line = reader.ReadLine();
            }

            // At the end of the stream the loop leaves line null, and an empty collection is
            // returned.
            if (line != null)
            {
                // A first non-blank line that is not the begin marker means the log has no sync
                // points, and the base stream is seeked back to the position recorded before that
                // line was read.
                if (line != "$BEGIN_SYNCPOINT_COLLECTION")
                {
                    // In the case where no sync points exist

                    reader.BaseStream.Seek(synpos, SeekOrigin.Begin);
                }
                else
                {
                    string lineverify = reader.ReadLine();
                    // Each line up to the end marker is parsed as one sync point. A malformed line
                    // throws from SyncPoint.Parse, and a repeated device ID throws
                    // ArgumentException from Add.
                    while (lineverify != null && lineverify != "$END_SYNCPOINT_COLLECTION")
                    {
                        collection.Add(SyncPoint.Parse(lineverify, culture));
                        lineverify = reader.ReadLine();
                    }

                    // Running out of lines before the end marker is treated as an error rather
                    // than returning a partial collection.
                    if (lineverify == null)
                    {
                        throw new DSEException("Failed to find end of syncpoint collection.");
                    }
                }
            }

            return collection;
        }

        /// <summary>
        /// Keeps the latest time per device, so an existing entry only ever moves forward. Example:
        /// with 10:00 stored, an update to 09:00 leaves 10:00, while 11:00 replaces it in place. An
        /// unknown device is added with the given time.
        /// </summary>
        public void                 Update(string deviceId, DateTime timeStamp)
        {
            if (Contains(deviceId))
            {
                if (timeStamp > this[deviceId].ModuleTimeStamp)
                {
                    this[deviceId].ModuleTimeStamp = timeStamp;
                }
            }
            else
            {
                Add(deviceId, timeStamp);
            }
        }

    }
}
