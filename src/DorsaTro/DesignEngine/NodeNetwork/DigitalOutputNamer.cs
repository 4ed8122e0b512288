/*
 * Resolves display names for the digital and analogue outputs of one network and tells listeners
 * through Updated when one may have changed. Each lookup reads one register at the page and output
 * ID; digital values go to OutputNamerForModule and analogue values to the optional
 * OutputSourceNameLookup dictionary, with the caller's fallback used when neither gives a name.
 * Reads go through the module's shared GencommCache, and when a recognised read arrives the
 * register value is kept as the output's source so that a later change to that source's name
 * rebroadcasts every output using it. Clearing the cache rebroadcasts every recorded output and
 * empties both caches.
 */
namespace DorsaTro.DesignEngine.NodeNetwork
{
    using DorsaTro.DesignEngine.NodeNetwork.Core;
    using DorsaTro.DesignEngine.NodeNetwork.Scada;
    using DorsaTro.DesignEngine.ScadaComms;
    using DorsaTro.PELRETOThreading;
    using DorsaTro.ModuleSpecific;
    using DorsaTro.ModuleSpecific.Dictionaries;
    using System;
    using System.Collections.Generic;

    public class DigitalOutputNamer : IDisposable
    {
        private GencommCache m_Cache;
        private OutputNamerForModule m_Namer;
        private LookupDictionary<OutputSourceLookup> m_OutputSourceNameDictionary;
        /// <summary>
        /// Outputs seen so far, each holding the register value read for it as m_SourceID plus its
        /// ID and page, for rebroadcasting.
        /// </summary>
        private Dictionary<int, RateUpdateCacheEntry> m_RateValues;
        private static NetworkDictionary<DigitalOutputNamer> Instances = new NetworkDictionary<DigitalOutputNamer>();
        /// <summary>
        /// Shared by every namer in the process: one request object per one-register read address,
        /// with the page it was built for.
        /// </summary>
        private static Dictionary<ushort, GenCommReadRequest> m_FakeReadRequests = new Dictionary<ushort, GenCommReadRequest>();
        private static Dictionary<ushort, byte> m_FakeRequestedPages = new Dictionary<ushort, byte>();

        public event EventHandler<DigitalOutputNameUpdateArgs> Updated;

        private DigitalOutputNamer(Core.Network n)
        {
            this.m_RateValues = new Dictionary<int, RateUpdateCacheEntry>();
            ScadaModule module = GenCommManager.NetworkModule(n);
            this.m_Namer = new OutputNamerForModule(n);
            n.TryFindDictionary<OutputSourceLookup>("OutputSourceNameLookup", out this.m_OutputSourceNameDictionary);
            // Name changes in the module output namer reach listeners through NamerUpdated.
            this.m_Namer.Updated += new EventHandler<OutputNamerUpdateArgs>(this.NamerUpdated);
            this.m_Cache = GencommCache.Instance(module);
            this.m_Cache.Cleared += EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(this.ClearedCache));
            this.m_Cache.Obtained += EventSurrogate<GenCommReadResult>.For(new EventHandler<GenCommReadResult>(this.ObtainedGencommData));
            n.Disposed += new EventHandler<EventArgs>(this.NetworkDisposed);
        }

        /// <summary>
        /// Disposes the OutputNamerForModule created in the constructor.
        /// </summary>
        public void Dispose()
        {
            this.m_Namer.Dispose();
        }

        private void NamerUpdated(object sender, OutputNamerUpdateArgs e)
        {
            this.BroadcastNameChange(e.ControlSourceID);
        }

        private void NetworkDisposed(object sender, EventArgs e)
        {
            this.m_Cache.Cleared -= EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(this.ClearedCache));
            this.m_Cache.Obtained -= EventSurrogate<GenCommReadResult>.For(new EventHandler<GenCommReadResult>(this.ObtainedGencommData));
        }

        public static DigitalOutputNamer Instance(Core.Network n)
        {
            DigitalOutputNamer namer = null;
            if (!Instances.TryGetValue(n, out namer))
            {
                namer = new DigitalOutputNamer(n);
                Instances[n] = namer;
            }
            return namer;
        }

        private void ObtainedGencommData(object sender, GenCommReadResult e)
        {
            int id;
            byte page;
            if (this.TryGetDigitalOutputPage(e.Request, out id, out page))
            {
                // Keeps the register value as the output's source so NamerUpdated can find every
                // output fed by a renamed source.
                this.m_RateValues[e.Request.StartAddress] = new RateUpdateCacheEntry(e.Values[0], id, page);
            }
            this.BroadcastNameChange(id, page);
        }

        private void ClearedCache(object sender, EventArgs e)
        {
            // Iterates a copy because Updated handlers may call DigitalOutputString, which writes
            // m_RateValues.
            foreach (RateUpdateCacheEntry entry in new List<RateUpdateCacheEntry>(this.m_RateValues.Values))
            {
                this.BroadcastNameChange(entry.m_ID, entry.m_Page);
            }
            this.m_Namer.Clear_Cache();
            this.m_RateValues.Clear();
        }

        private GenCommReadRequest ReadRequestFor(byte page, int id)
        {
            // Outputs take two registers each, e.g. page 10, ID 3 gives 2560 + 3 * 2 = 2566.
            ushort index = (ushort) ((page << 8) + (id * 2));
            GenCommReadRequest request = null;
            if (!m_FakeReadRequests.TryGetValue(index, out request))
            {
                request = new GenCommReadRequest(index, 1, 0xff, false);
                m_FakeReadRequests[index] = request;
                m_FakeRequestedPages[index] = page;
            }
            return request;
        }

        private bool TryGetDigitalOutputPage(GenCommReadRequest request, out int id, out byte page)
        {
            bool found = false;
            id = -1;
            page = 0;
            // Matching is by start address, so any read at an address built here counts, e.g. 2566
            // on page 10 gives (2566 - 2560) / 2 = 3.
            if (m_FakeRequestedPages.TryGetValue(request.StartAddress, out page))
            {
                id = (request.StartAddress - (page << 8)) / 2;
                found = true;
            }
            return found;
        }

        private void BroadcastNameChange(int id, byte page)
        {
            DigitalOutputNameUpdateArgs e = new DigitalOutputNameUpdateArgs(id, page);
            EventSource.Trigger<DigitalOutputNameUpdateArgs>(this.Updated, this, e);
        }

        /// <summary>
        /// Rebroadcasts every recorded output whose register value equals the renamed control
        /// source ID.
        /// </summary>
        private void BroadcastNameChange(int controlSourceId)
        {
            foreach (KeyValuePair<int, RateUpdateCacheEntry> pair in this.m_RateValues)
            {
                if (pair.Value.m_IsPresent && (pair.Value.m_SourceID == controlSourceId))
                {
                    this.BroadcastNameChange(pair.Value.m_ID, pair.Value.m_Page);
                }
            }
        }

        public string DigitalOutputString(int id, string fallback, byte page)
        {
            string name = string.Empty;
            GenCommReadRequest request = this.ReadRequestFor(page, id);
            GenCommReadResult result = this.m_Cache.Fetch(request);
            if (result == null)
            {
                this.m_RateValues[id] = new RateUpdateCacheEntry();
            }
            else
            {
                // The register value is the output source index that OutputNamerForModule turns
                // into a name.
                int index = result.Values[0];
                name = this.m_Namer.OutputName(index);
            }
            if (string.IsNullOrEmpty(name))
            {
                name = fallback;
            }
            return name;
        }

        public string AnalogueOutputString(int id, string fallback, byte page)
        {
            string description = string.Empty;
            GenCommReadRequest request = this.ReadRequestFor(page, id);
            GenCommReadResult result = this.m_Cache.Fetch(request);
            // Without the OutputSourceNameLookup dictionary, or before the read is cached, the
            // caller's fallback is returned.
            if ((result != null) && (this.m_OutputSourceNameDictionary != null))
            {
                int index = result.Values[0];
                OutputSourceLookup lookup = this.m_OutputSourceNameDictionary.GetDefault(index, null);
                if (lookup != null)
                {
                    description = lookup.Description;
                }
            }
            if (string.IsNullOrEmpty(description))
            {
                description = fallback;
            }
            return description;
        }

        /// <summary>
        /// A default instance has m_IsPresent false, so NamerUpdated skips it.
        /// </summary>
        private struct RateUpdateCacheEntry
        {
            public bool m_IsPresent;
            public int m_SourceID;
            public int m_ID;
            public byte m_Page;
            public RateUpdateCacheEntry(int sourceID, int id, byte page)
            {
                this.m_IsPresent = true;
                this.m_SourceID = sourceID;
                this.m_ID = id;
                this.m_Page = page;
            }
        }
    }
}
