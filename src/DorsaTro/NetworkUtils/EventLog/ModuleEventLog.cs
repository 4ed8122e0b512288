/*
 * Parses a binary module event log read from a stream. The base header is read first and checked
 * against EVENTLOG_FILE_TYPE_CODE. Then come a count and that many 16-byte entry records, then
 * zero padding up to a trailing two-byte CRC. FromStream rewinds the stream, runs the private
 * constructor and turns any exception into null, so callers either get a fully checked log or
 * nothing. Entries then exposes the parsed list.
 */
using DorsaTro.Common.Utils;
using DorsaTro.FileHeaders;
using System;
using System.Collections.Generic;
using System.IO;

namespace DorsaTro.NetworkUtils.EventLog
{
    public class ModuleEventEntry
    {
        public readonly EventType EventType;
        public readonly ushort SubTypeCode;
        public readonly int AdditionalInfo;
        public readonly uint TimeStamp;
        public readonly int HoursRun;
        public ModuleEventEntry(EventType et, ushort st, int ai, uint ts, int hr)
        {
            EventType = et;
            SubTypeCode = st;
            AdditionalInfo = ai;
            TimeStamp = ts;
            HoursRun = hr;
        }
        public ModuleEventEntry(EventType et, uint ts, int hr) : this(et, 0, 0, ts, hr) { }
        /// <summary>
        /// Reads one 16-byte record in little-endian order: two ushorts, an int, a uint and an int.
        /// Any read failure, such as hitting end of stream, gives null instead of an exception.
        /// </summary>
        public static ModuleEventEntry FromReader(BinaryReader reader)
        {
            ModuleEventEntry ret = null;
            try
            {
                var etype = reader.ReadUInt16();
                var stype = reader.ReadUInt16();
                var addinfo = reader.ReadInt32();
                var timestamp = reader.ReadUInt32();
                var hoursrun = reader.ReadInt32();
                ret = new ModuleEventEntry((EventType)etype, stype, addinfo, timestamp, hoursrun);
            }
            catch
            {
                ret = null;
            }
            return ret;
        }
    }
    public class ModuleEventLog : GenericFileHeader
    {
        List<ModuleEventEntry> _entries;

        public const UInt16 EVENTLOG_FILE_TYPE_CODE = 0x1000;

        private ModuleEventLog(BinaryReader reader) : base(reader, EVENTLOG_FILE_TYPE_CODE)
        {
            _entries = new List<ModuleEventEntry>();
            reader.ReadBytes(8);
            // The count is a ushort, so a log holds at most 65535 entries; 8 bytes before it and 2
            // after it are skipped unread.
            ushort numentries = reader.ReadUInt16();
            reader.ReadBytes(2);
            for (int i = 0; i < numentries; i++)
            {
                ModuleEventEntry entry = ModuleEventEntry.FromReader(reader);
                _entries.Add(entry);
            }
            // Every byte between the last entry and the final two must be zero; stopping two bytes
            // short of the end leaves the stored CRC for ReadUInt16 below.
            while (reader.BaseStream.Position < (reader.BaseStream.Length - 2))
            {
                if (reader.ReadByte() != 0)
                    throw new Exception();
            }
            ushort crc = CRCMaker.CalculateCRC(reader.BaseStream);
            ushort filecrc = reader.ReadUInt16();
            // A CRC mismatch throws, and FromStream turns that into a null result.
            if (crc != filecrc)
                throw new Exception();
        }
        public static ModuleEventLog FromStream(Stream stream)
        {
            try
            {
                BinaryReader reader = new BinaryReader(stream);
                // Setting Position requires a seekable stream; on a non-seekable stream the setter
                // throws and FromStream returns null.
                stream.Position = 0;
                ModuleEventLog ret = new ModuleEventLog(reader);
                return ret;
            }
            catch
            {
                return null;
            }
        }
        public IEnumerable<ModuleEventEntry> Entries { get { return _entries; } }
    }
}
