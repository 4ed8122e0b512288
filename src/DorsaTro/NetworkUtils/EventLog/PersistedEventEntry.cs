/*
 * Holds one event-log entry stored as a nine-column comma-separated text line. Read pulls a line
 * from a TextReader and passes it to Parse. Parse splits the line with ParseRE, undoes quote
 * doubling for every format version except the no-culture one, and parses both dates with a
 * culture picked by format version and culture settings. ToString writes the reverse form: dates
 * in invariant culture, and values holding a quote or comma wrapped in quotes by ToEscapedQuote.
 * An explicit conversion builds an instance from a RuntimeEventEntry's values.
 */
using DorsaTro.Exceptions;
using DorsaTro.Internationalization.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DorsaTro.NetworkUtils.EventLog
{
    // *** IMPORTANT NOTE: IF YOU ADD OR REMOVE A FIELD FROM THIS CLASS, CHANGE THE NUMBER OF FIELDS TO CHECK FOR IN THE Parse FUNCTION
    public class PersistedEventEntry : EventEntry
    {
        readonly string _detail;
        readonly string _deviceId;
        readonly string _deviceName;
        readonly string _event;
        readonly TimeSpan _hoursRun;
        readonly DateTime? _timeStamp;

        /// <summary>
        /// Each column may be wrapped in optional quotes, and the lazy .*? lets each of the first
        /// eight values stop at the earliest comma that still lets the whole anchored line match,
        /// so the ninth value takes whatever remains. ExplicitCapture keeps only the named value
        /// captures, so a line such as a,b,c,d,e,f,g,h,i yields exactly nine captures, a to i.
        /// </summary>
        private static readonly Regex ParseRE = new Regex(@"^" +

            @"(?:""?(?<value>.*?)""?" + //Created
            @",""?(?<value>.*?)""?" + //DeviceId
            @",""?(?<value>.*?)""?" + //DeviceName
            @",""?(?<value>.*?)""?" + //SiteId
            @",""?(?<value>.*?)""?" + //GeneratorId
            @",""?(?<value>.*?)""?" + //Event
            @",""?(?<value>.*?)""?" + //Detail
            @",""?(?<value>.*?)""?" + //HoursRun
            @",""?(?<value>.*?)""?" + //TimeStamp
            @")" + @"$", RegexOptions.ExplicitCapture | RegexOptions.Compiled);

        private static readonly Regex NoneCultureSpecificParseRE = new Regex(@"^" +

            @"(?:""?(?<value>.*?)""?" + //Created
            @",""?(?<value>" + @"\d{2}/\d{2}/\d{4}" + @" " + @"\d{2}:\d{2}:\d{2}" + @"?)""?" + //DeviceId
            @",""?(?<value>" + @"\d{2}/\d{2}/\d{4}" + @" " + @"\d{2}:\d{2}:\d{2}" + @"?)""?" + //DeviceName
            @",""?(?<value>" + @"\d{2}/\d{2}/\d{4}" + @" " + @"\d{2}:\d{2}:\d{2}" + @"?)""?" + //SiteId
            @",""?(?<value>" + @"\d{2}/\d{2}/\d{4}" + @" " + @"\d{2}:\d{2}:\d{2}" + @"?)""?" + //GeneratorId
            @",""?(?<value>" + @"\d{2}/\d{2}/\d{4}" + @" " + @"\d{2}:\d{2}:\d{2}" + @"?)""?" + //Event
            @",""?(?<value>" + @"\d{2}/\d{2}/\d{4}" + @" " + @"\d{2}:\d{2}:\d{2}" + @"?)""?" + //Detail
            @",""?(?<value>" + @"\d{2}/\d{2}/\d{4}" + @" " + @"\d{2}:\d{2}:\d{2}" + @"?)""?" + //HoursRun
            @",""?(?<value>" + @"\d{2}/\d{2}/\d{4}" + @" " + @"\d{2}:\d{2}:\d{2}EST?)""?" + //TimeStamp
            @")$", RegexOptions.ExplicitCapture | RegexOptions.Compiled);

        /// <summary>
        /// Created time, site and generator go to the EventEntry base; the other six values are
        /// kept in this class's readonly fields.
        /// </summary>
        public PersistedEventEntry(DateTime createdTimeStamp, string deviceId, string deviceName, string siteId, string generatorId, string eventMsg, string detail, TimeSpan hoursRun, DateTime? timeStamp)
            : base(createdTimeStamp, siteId, generatorId)
        {
            _deviceId = deviceId;
            _deviceName = deviceName;
            _event = eventMsg;
            _detail = detail;
            _hoursRun = hoursRun;
            _timeStamp = timeStamp;
        }

        public override string Detail
        {
            get { return _detail; }
        }

        public override string DeviceId
        {
            get { return _deviceId; }
        }

        public override string DeviceName
        {
            get { return _deviceName; }
        }

        public override string Event
        {
            get { return _event; }
        }

        public override TimeSpan HoursRun
        {
            get { return _hoursRun; }
        }

        public override DateTime? TimeStamp
        {
            get { return _timeStamp; }
        }

        /// <summary>
        /// Either returns a new entry or throws InvalidEventLogException; a line that does not
        /// split into nine columns ends at the final throw.
        /// </summary>
        public static PersistedEventEntry Parse(string entryString, Version formatVersion, CultureInfo currentCulture)
        {
            List<string> columns;
            // NoneCultureSpecific format uses a special RegEx for parsing as the delimiter(',') is culture specific and can appear in the data values
            if (formatVersion == PersistedEventLog.NoneCultureVersion)
            {
                columns = GetRegExGroupNamedMatches(entryString, ParseRE);                
            }
            else
            {
                // Only this branch turns doubled quotes back into single quotes. Values read by the
                // no-culture branch keep any doubled quotes.
                columns = GetRegExGroupNamedMatches(entryString, ParseRE);
                for (int i = 0; i < columns.Count; i++)
                {
                    columns[i] = StripQuoteEscapes(columns[i]);
                }
            }

            // GetRegExGroupNamedMatches returns an empty list when the match fails, so this test
            // also covers lines the regex rejects.
            if (columns.Count == 9)
            {
                DateTime createdTimeStamp;
                try
                {
                    // The checks run in order. The machine's current culture is used for a
                    // previous-version file written under the same culture name, or for a
                    // no-culture file, but only while CultureInformation.CurrentCulture is empty.
                    // Otherwise ExpectedVersion files use invariant culture, and every other case
                    // uses the culture passed in.
                    if (((formatVersion == PersistedEventLog.PreviousVersion && currentCulture.Name == CultureInfo.CurrentCulture.Name)
                        || formatVersion == PersistedEventLog.NoneCultureVersion)
                        && CultureInformation.CurrentCulture == string.Empty)
                        createdTimeStamp = DateTime.Parse(columns[0], System.Globalization.CultureInfo.CurrentCulture);
                    else if (formatVersion == PersistedEventLog.ExpectedVersion) //Use Invariant format so the log file produced in this format can be read on any culture computer.
                        createdTimeStamp = DateTime.Parse(columns[0], System.Globalization.CultureInfo.InvariantCulture);
                    else
                        createdTimeStamp = DateTime.Parse(columns[0], currentCulture);
                }
                catch (Exception)
                {
                    // Every parse failure, whether bad format or missing value, is reported as
                    // this single exception type.
                    throw new InvalidEventLogException("The date in the log entry is not valid");
                }

                // Only the text columns are trimmed; the two date columns go to DateTime.Parse as
                // captured.
                var deviceId = columns[1].Trim();
                var deviceName = columns[2].Trim();
                var siteId = columns[3].Trim();
                var generatorId = columns[4].Trim();
                var eventMsg = columns[5].Trim();
                var detail = columns[6].Trim();

                var hoursRun = TimeSpan.Zero;
                try
                {
                    // The hours-run column is split on the characters of the culture's time
                    // separator. For example, with ":" the text "100:15" becomes 100 hours 15
                    // minutes, which is a TimeSpan of 4 days 4:15.
                    var runTimeColumn = columns[7].Split(currentCulture.DateTimeFormat.TimeSeparator.ToArray(), StringSplitOptions.RemoveEmptyEntries);
                    // Any other piece count leaves hoursRun at zero, and a non-numeric piece
                    // throws into the empty catch, which also leaves zero.
                    if (runTimeColumn.Length == 2)
                        hoursRun = new TimeSpan(int.Parse(runTimeColumn[0]), int.Parse(runTimeColumn[1]), 0);
                }
                catch
                {
                    //Will use 0 as the default value
                }

                DateTime? timeStamp = null;
                // ToString writes the unquoted text "Unavailable timestamp" when there is no
                // timestamp, and this prefix test, ignoring case, maps it back to null.
                if (columns[8].StartsWith("Unavailable", StringComparison.OrdinalIgnoreCase) == false)
                {
                    try
                    {
                        if (((formatVersion == PersistedEventLog.PreviousVersion && currentCulture.Name == CultureInfo.CurrentCulture.Name)
                            || formatVersion == PersistedEventLog.NoneCultureVersion)
                            && CultureInformation.CurrentCulture == string.Empty)
                            timeStamp = DateTime.Parse(columns[8], System.Globalization.CultureInfo.CurrentCulture);
                        else if (formatVersion == PersistedEventLog.ExpectedVersion) //Use Invariant format so the log file produced in this format can be read on any culture computer.
                            timeStamp = DateTime.Parse(columns[8], System.Globalization.CultureInfo.InvariantCulture);
                        else
                            timeStamp = DateTime.Parse(columns[8], currentCulture);
                    }
                    catch (Exception)
                    {
                        throw new InvalidEventLogException("The date in the log entry is not valid");
                    }
                }

                return new PersistedEventEntry(createdTimeStamp, deviceId, deviceName, siteId, generatorId, eventMsg, detail, hoursRun, timeStamp);
            }

            throw new InvalidEventLogException("The log entry is not in the correct format");
        }

        public override string ToString()
        {
            // Both dates use invariant culture, so the output lines up with the ExpectedVersion
            // branch in Parse.
            return String.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8}",
                ToEscapedQuote(CreatedTimeStamp.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                ToEscapedQuote(DeviceId),
                ToEscapedQuote(DeviceName),
                ToEscapedQuote(SiteId),
                ToEscapedQuote(GeneratorId),
                ToEscapedQuote(Event),
                ToEscapedQuote(Detail),
                ToEscapedQuote(HoursRunString),
                TimeStamp.HasValue ? ToEscapedQuote(TimeStamp.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)) : "Unavailable timestamp");
        }

        /// <summary>
        /// For example, ab"c becomes "ab""c" and a,b becomes "a,b"; a value with neither character
        /// is returned unchanged.
        /// </summary>
        private static string ToEscapedQuote(string source)
        {
            // If the column value contains a quote or the delimiter we need to escape the quote and escape the delimiter with a preceding quote
            if (source.Contains('"') || source.Contains(','))
                return "\"" + source.Replace("\"", "\"\"") + "\"";

            return source;
        }

        /// <summary>
        /// Only collapses doubled quotes; ParseRE has already dropped the optional outer quotes of
        /// each column.
        /// </summary>
        private static string StripQuoteEscapes(string source)
        {
            // Remove the quote escape from the original value leaving the quote so it can be displayed
            return source.Replace("\"\"", "\"");
        }

        /// <summary>
        /// Returns the captured values in column order, or an empty list when the match fails or
        /// yields any count other than nine. The captures are read before Success is checked; a
        /// failed match simply has none.
        /// </summary>
        private static List<string> GetRegExGroupNamedMatches(string entryString, Regex textParsingRegEx)
        {
            Match RE_Match = textParsingRegEx.Match(entryString);
            var columns = new List<string>();
            CaptureCollection capture = RE_Match.Groups["value"].Captures;

            if (RE_Match.Success)
            {
                if (capture.Count == 9)
                {
                    foreach (var skipOneEmptyCapture in capture)
                    {
                        columns.Add(((Capture)skipOneEmptyCapture).Value);
                    }
                }
            }

            return columns;
        }

        /// <summary>
        /// Copies all nine values without changing them, so the created time, timestamp and hours
        /// run carry over as they are.
        /// </summary>
        public static explicit operator PersistedEventEntry(RuntimeEventEntry rtEntry)
        {
            return new PersistedEventEntry(rtEntry.CreatedTimeStamp, rtEntry.DeviceId, rtEntry.DeviceName, rtEntry.SiteId, rtEntry.GeneratorId, rtEntry.Event, rtEntry.Detail, rtEntry.HoursRun, rtEntry.TimeStamp);
        }

        /// <summary>
        /// Reads and parses the next line. It returns null at end of input, and an empty line
        /// throws. Read and memory failures are reported as DSEException naming
        /// PersistedEventLog.LogFile.
        /// </summary>
        public static PersistedEventEntry Read(System.IO.TextReader reader, Version logFormatVersion, CultureInfo currentCulture)
        {
            PersistedEventEntry entry = null;
            string line;
            try
            {
                line = reader.ReadLine();
            }
            catch (OutOfMemoryException ex)
            {
                // The OutOfMemoryException is kept as the inner exception, while the IOException
                // below is dropped and only the file name is reported.
                throw new DSEException(string.Format("An error occurred reading the file \"{0}\". It is either not an event log or is corrupted.", PersistedEventLog.LogFile), ex);
            }
            catch (System.IO.IOException)
            {
                throw new DSEException(string.Format("The log file at \"{0}\" is not an event log and cannot be read.", PersistedEventLog.LogFile));
            }

            // A null line means the reader is at end of input, so null is returned to end the
            // caller's read loop.
            if (line != null)
            {
                if (line == string.Empty)
                {
                    throw new InvalidEventLogException("The path provided contains a file which does not contain any event logs.");
                }
                else
                {
                    // Exceptions from Parse, including InvalidEventLogException for a malformed
                    // line, pass straight through to the caller.
                    entry = PersistedEventEntry.Parse(line, logFormatVersion, currentCulture);
                    if (entry == null)
                    {
                        throw new InvalidEventLogException("The path provided contains an event log which is empty or corrupted.");
                    }
                }
            }
            return entry;
        }
    }
}
