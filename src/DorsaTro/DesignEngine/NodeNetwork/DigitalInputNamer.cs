/*
 * Resolves display names for the digital input alarms of one network and pushes changes to
 * listeners through Updated. A name comes from a one-register read whose value picks an entry of
 * the alarm function enumeration; the value zero switches to user-defined text held in 32-register
 * blocks placed by the optional custom offset table. Reads go through the module's shared
 * GencommCache: on a miss the fallback text is returned at once, and the later Obtained event is
 * matched back to its alarm, by request reference or by text address, and broadcast. Clearing the
 * cache drops stored text and rebroadcasts every affected alarm.
 */
namespace DorsaTro.DesignEngine.NodeNetwork
{
    using DorsaTro.DesignEngine.DataTypes;
    using DorsaTro.DesignEngine.NodeNetwork.Core;
    using DorsaTro.DesignEngine.ScadaComms;
    using DorsaTro.NetworkUtils.Properties;
    using DorsaTro.PELRETOThreading;
    using DorsaTro.Exceptions;
    using DorsaTro.ModuleSpecific.Dictionaries;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public class DigitalInputNamer
    {
        private Network _Network;
        /// <summary>
        /// One namer per network, created on first use by Instance.
        /// </summary>
        private static NetworkDictionary<DigitalInputNamer> Instances = new NetworkDictionary<DigitalInputNamer>();
        public event EventHandler<DigitalInputNameUpdateArgs> Updated;
        private GencommCache m_Cache;
        /// <summary>
        /// User-defined alarm text keyed by alarm ID; an entry whose m_IsPresent is false records a
        /// lookup that has not returned text yet.
        /// </summary>
        private Dictionary<int, RateUpdateCacheEntry> m_RateValues;
        private Enumeration m_AlarmEnum;
        private LookupDictionary<string> m_AlarmTextDictionary;
        private LookupDictionary<int> m_CustomAlarmOffset;
        /// <summary>
        /// Shared by every namer in the process: maps each one-register read address to the request
        /// object built for it, so a repeat lookup reuses that object and TryGetDigitalInputPage
        /// can recognise it by reference when the cache reports it.
        /// </summary>
        private static Dictionary<ushort, GenCommReadRequest> m_FakeReadRequests = new Dictionary<ushort, GenCommReadRequest>();
        private static Dictionary<ushort, byte> m_FakeRequestedPages = new Dictionary<ushort, byte>();
        /// <summary>
        /// The only page the public DigitalInputString(int, byte) overload accepts and the page
        /// every user-defined name is broadcast on.
        /// </summary>
        public const byte standardBasePage = 160;

        private DigitalInputNamer(Network n)
        {
            this._Network = n;
            ScadaModule module = GenCommManager.NetworkModule(n);
            this.m_AlarmEnum = AlarmFunctions.NetworkInstance(n);
            this.m_AlarmTextDictionary = n.FindDictionary<string>("AlarmText");
            this.m_RateValues = new Dictionary<int, RateUpdateCacheEntry>();
            this.m_Cache = GencommCache.Instance(module);
            // Handlers are attached through EventSurrogate wrappers, and NetworkDisposed detaches
            // them the same way.
            this.m_Cache.Cleared += EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(this.ClearedCache));
            this.m_Cache.Obtained += EventSurrogate<GenCommReadResult>.For(new EventHandler<GenCommReadResult>(this.ObtainedGencommData));
            n.Disposed += new EventHandler<EventArgs>(this.NetworkDisposed);
            // The offset table is optional; while it stays null, user-defined text is addressed
            // from page 200 starting at alarm ID 0.
            n.TryFindDictionary<int>("CustomDigitalAlarmOffset", out this.m_CustomAlarmOffset);
        }

        private void NetworkDisposed(object sender, EventArgs e)
        {
            this.m_Cache.Cleared -= EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(this.ClearedCache));
            this.m_Cache.Obtained -= EventSurrogate<GenCommReadResult>.For(new EventHandler<GenCommReadResult>(this.ObtainedGencommData));
        }

        public static DigitalInputNamer Instance(Network n)
        {
            DigitalInputNamer namer = null;
            if (!Instances.TryGetValue(n, out namer))
            {
                namer = new DigitalInputNamer(n);
                Instances[n] = namer;
            }
            return namer;
        }

        private void ObtainedGencommData(object sender, GenCommReadResult e)
        {
            int alarmID;
            byte page;
            string name;
            // Text blocks are checked first: if the read's start address maps to an alarm ID it is
            // stored as custom text and the one-register lookup path is skipped.
            if (!this.RecordCustomDigitalAlarmNames(e) && TryGetDigitalInputPage(e.Request, out alarmID, out page))
            {
                if (this.DigitalInputString(alarmID, page, out name))
                {
                    this.BroadcastNameChange(alarmID, page, name);
                }
            }
        }

        private bool RecordCustomDigitalAlarmNames(GenCommReadResult result)
        {
            bool recorded = false;
            int key = this.AlarmIDFor(result.StartAddress);
            if (key != -1)
            {
                StringBuilder builder = new StringBuilder();
                // Each 16-bit register is taken as one character, so a 32-register block holds up
                // to 32 characters.
                using (IEnumerator<ushort> enumerator = result.Values.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ushort character = enumerator.Current;
                        builder.AppendFormat("{0}", (char) character);
                    }
                }
                // Trailing NULs are stripped before whitespace, e.g. registers spelling "Low oil"
                // followed by NULs give "Low oil".
                string input = builder.ToString().TrimEnd('\0').Trim();
                // Only non-empty text is quoted, so an empty block still falls through to the
                // fallback text below.
                if (!string.IsNullOrEmpty(input) && this._Network.Flags["DigitalAlarmDescriptionQuoted"])
                {
                    input = "“" + input + "”";
                }
                input = this.FallbackValue(key, input);
                // Stored as present even when it holds fallback text, so UserDefinedAlarm stops
                // issuing reads for this alarm until the cache is cleared.
                this.m_RateValues[key] = new RateUpdateCacheEntry(input);
                this.BroadcastNameChange(key, standardBasePage, input);
                recorded = true;
            }
            return recorded;
        }

        private void ClearedCache(object sender, EventArgs e)
        {
            Dictionary<int, bool> dictionary = new Dictionary<int, bool>();
            // Keys are copied out first because m_RateValues is cleared below and
            // DigitalInputString can write new entries into it while names are recomputed.
            using (Dictionary<int, RateUpdateCacheEntry>.KeyCollection.Enumerator enumerator = this.m_RateValues.Keys.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    int id = enumerator.Current;
                    dictionary[id] = true;
                }
            }
            this.m_RateValues.Clear();
            using (Dictionary<int, bool>.KeyCollection.Enumerator enumerator = dictionary.Keys.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    int id = enumerator.Current;
                    // Each name is recomputed against the cleared cache, so listeners get whatever
                    // Fetch now yields or the fallback text.
                    this.BroadcastNameChange(id, standardBasePage, this.DigitalInputString(id, standardBasePage));
                }
            }
        }

        public bool DigitalInputString(int id, byte page, out string value)
        {
            bool found = false;
            value = string.Empty;
            GenCommReadRequest request = this.ReadRequestFor(page, id);
            GenCommReadResult result = this.m_Cache.Fetch(request);
            if (result != null)
            {
                // The register value selects the alarm function: zero means user-defined text, and
                // a value that isn't a member of the enumeration leaves found false.
                int index = result.Values[0];
                if (index == 0)
                {
                    if (page != standardBasePage)
                    {
                        // User-defined text is only addressed for the standard page, so a zero on
                        // any other page is rejected.
                        throw new DSEException("The dsa datatype wasn't known for digital input with custom alarm functionality enabled. Custom alarm types are unable to use the LookupDictionary Ranged datatype.");
                    }
                    found = this.UserDefinedAlarm(id, out value);
                }
                else if (this.m_AlarmEnum.IsAMember(index))
                {
                    value = this.m_AlarmEnum[index];
                    found = true;
                }
            }
            // Applied whether or not a name was found, so a miss or an unknown index still gives
            // the alarm text dictionary entry or the unknown-alarm text followed by the ID.
            value = this.FallbackValue(id, value);
            return found;
        }

        private string FallbackValue(int id, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                // E.g. ID 12 with no entry in the AlarmText dictionary gives the UnknownAlarm
                // resource followed by " 12".
                value = this.m_AlarmTextDictionary.GetDefault(id, Network_NetworkUtils_Resources.UnknownAlarm + " " + id.ToString());
            }
            return value;
        }

        public string DigitalInputString(int id, byte page)
        {
            if (page != standardBasePage)
            {
                throw new DSEException("The Auxillary Alarm page is unknown for digital input");
            }
            string value = null;
            this.DigitalInputString(id, page, out value);
            return value;
        }

        private GenCommReadRequest ReadRequestFor(byte page, int id)
        {
            // The alarm ID is added to the page shifted into the high byte, e.g. page 160, ID 5
            // gives 40960 + 5 = 40965.
            ushort index = (ushort) ((page << 8) + id);
            GenCommReadRequest request = null;
            if (!m_FakeReadRequests.TryGetValue(index, out request))
            {
                request = new GenCommReadRequest(index, 1, 0xff, false);
                m_FakeReadRequests[index] = request;
                m_FakeRequestedPages[index] = page;
            }
            return request;
        }

        private static bool TryGetDigitalInputPage(GenCommReadRequest request, out int alarmID, out byte page)
        {
            bool found = false;
            alarmID = -1;
            page = 0;
            foreach (KeyValuePair<ushort, GenCommReadRequest> pair in m_FakeReadRequests)
            {
                // Matching is by reference, so only request objects built by ReadRequestFor are
                // recognised; another read of the same address is not.
                if (ReferenceEquals(request, pair.Value))
                {
                    ushort key = pair.Key;
                    page = m_FakeRequestedPages[key];
                    // Undoes ReadRequestFor, e.g. key 40965 on page 160 gives 40965 - 40960 = 5.
                    alarmID = key - (page << 8);
                    found = true;
                    break;
                }
            }
            return found;
        }

        public bool UserDefinedAlarm(int id, out string value)
        {
            bool found;
            // User-defined alarms are limited to IDs 0 to 511; anything outside returns empty
            // without touching the cache.
            if ((id < 0) || (id > 0x1ff))
            {
                found = false;
                value = string.Empty;
            }
            else
            {
                RateUpdateCacheEntry entry;
                if (this.m_RateValues.TryGetValue(id, out entry))
                {
                    // A stored absent marker also returns not found without reading again; the
                    // Obtained handler or a cache clear replaces it.
                    if (entry.m_IsPresent)
                    {
                        found = true;
                        value = entry.m_Value;
                    }
                    else
                    {
                        found = false;
                        value = string.Empty;
                    }
                }
                else
                {
                    ushort address = this.DigitalInputAlarmStringAddressFor(id);
                    GenCommReadRequest request = new GenCommReadRequest(address, 0x20, 0xff, false);
                    // The cache is only asked when the block address maps back to the same ID
                    // through AlarmIDFor, so RecordCustomDigitalAlarmNames will file the result
                    // under this ID.
                    GenCommReadResult result = (this.AlarmIDFor(address) == id) ? this.m_Cache.Fetch(request) : null;
                    if (result == null)
                    {
                        // Marks the lookup as pending; when the block arrives, ObtainedGencommData
                        // records it under this ID and broadcasts the text.
                        this.m_RateValues[id] = new RateUpdateCacheEntry();
                        value = string.Empty;
                        found = false;
                    }
                    else
                    {
                        // Stores the text in m_RateValues and also raises Updated, so a
                        // synchronous hit notifies listeners as well.
                        this.RecordCustomDigitalAlarmNames(result);
                        value = this.m_RateValues[id].m_Value;
                        found = this.m_RateValues[id].m_IsPresent;
                    }
                }
            }
            return found;
        }

        private ushort DigitalInputAlarmStringAddressFor(int id)
        {
            // Without a table, ID n is at page 200 plus n blocks, e.g. ID 3 gives 51200 + 3 * 32 =
            // 51296.
            int basePage = 200;
            int firstID = 0;
            if (this.m_CustomAlarmOffset != null)
            {
                // The last table ID not above the requested ID picks the page, e.g. with {0: 200,
                // 8: 210}, ID 10 uses page 210 and first ID 8, giving 53760 + 2 * 32 = 53824.
                foreach (int tableID in from elt in this.m_CustomAlarmOffset.IDs
                    orderby elt
                    select elt)
                {
                    if (id < tableID)
                    {
                        break;
                    }
                    firstID = tableID;
                    basePage = this.m_CustomAlarmOffset[tableID];
                }
            }
            return (ushort) ((basePage << 8) + ((id - firstID) * 0x20));
        }

        /// <summary>
        /// Inverse of DigitalInputAlarmStringAddressFor, turning a text block address into an alarm
        /// ID, or -1 when the address lies before the base page or the ID falls outside 0 to 511.
        /// </summary>
        private int AlarmIDFor(int address)
        {
            int alarmID = -1;
            int basePage = 200;
            int firstID = 0;
            if (this.m_CustomAlarmOffset != null)
            {
                List<int> list = new List<int>(from elt in this.m_CustomAlarmOffset.IDs
                    orderby elt
                    select elt);
                int count = list.Count;
                // The highest table ID is the default range and has no upper end; the table needs
                // at least one entry, since with none this index throws.
                firstID = list[count - 1];
                basePage = this.m_CustomAlarmOffset[firstID];
                for (int i = 0; i < (count - 1); i++)
                {
                    int rangeStart = this.m_CustomAlarmOffset[list[i]] << 8;
                    // Each earlier range spans one 32-register block per ID up to the next table
                    // ID, e.g. with {0: 200, 8: 210}, ID 0's range is 51200 to 51455.
                    int rangeEnd = (rangeStart + ((list[i + 1] - list[i]) * 0x20)) - 1;
                    if ((address >= rangeStart) && (address <= rangeEnd))
                    {
                        firstID = list[i];
                        basePage = this.m_CustomAlarmOffset[firstID];
                        break;
                    }
                }
            }
            if (address >= (basePage << 8))
            {
                // E.g. with {0: 200, 8: 210}, address 53824 lies outside 51200 to 51455, so it
                // uses page 210: (53824 - 53760) / 32 + 8 = 10.
                alarmID = ((address - (basePage << 8)) / 0x20) + firstID;
            }
            if ((alarmID > 0x1ff) || (alarmID < 0))
            {
                alarmID = -1;
            }
            return alarmID;
        }

        private void BroadcastNameChange(int id, byte page, string description)
        {
            DigitalInputNameUpdateArgs e = new DigitalInputNameUpdateArgs(id, page, description);
            EventSource.Trigger<DigitalInputNameUpdateArgs>(this.Updated, this, e);
        }

        /// <summary>
        /// A default instance has m_IsPresent false and serves as the pending marker; the
        /// constructor marks an entry as holding text.
        /// </summary>
        private struct RateUpdateCacheEntry
        {
            public bool m_IsPresent;
            public string m_Value;

            public RateUpdateCacheEntry(string value)
            {
                this.m_IsPresent = true;
                this.m_Value = value;
            }
        }
    }
}
