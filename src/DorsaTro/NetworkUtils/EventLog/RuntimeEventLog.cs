using System;
using System.Collections.Generic;
using System.Linq;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using System.IO;
using DorsaTro.DesignEngine.ScadaComms.FileTransfer;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.DesignEngine.NodeNetwork;

using DorsaTro.PELRETOThreading;
using DorsaTro.Comms;
using DorsaTro.Exceptions;
using DorsaTro.ModuleSpecific.Dictionaries;

namespace DorsaTro.NetworkUtils.EventLog
{
    /// <summary>
    /// Represents a retrieved list of runtime event log entries.
    /// </summary>
    public class RuntimeEventLog : IEnumerable<EventEntry>
    {
        #region "Locals"

        /// <summary>
        /// Log file reader.
        /// </summary>
        private FileReader fileReader = null;

        /// <summary>
        /// Stream to copy log file to.
        /// </summary>
        private MemoryStream fileStream = null;

        /// <summary>
        /// Reference to the top-level network.
        /// </summary>
        private Network network = null;

        /// <summary>
        /// Reference to the module the log is being fetched from.
        /// </summary>
        private ScadaModule module = null;

        /// <summary>
        /// ID of the module's site.
        /// </summary>
        private string siteId = null;

        /// <summary>
        /// ID of the module's generator.
        /// </summary>
        private string genId = null;

        /// <summary>
        /// Module Version Info of Module
        /// </summary>
        private ModuleVersionInfo moduleVersionInfo = null;

        /// <summary>
        /// Reference to entries read from the log file.
        /// </summary>
        private ModuleEventLog moduleEntries = null;

        /// <summary>
        /// If currently in the process of fetching log.
        /// </summary>
        private bool stillFetchingLog = false;

        /// <summary>
        /// if true, getting info.
        /// </summary>
        private bool stillFetchingParentAndGenIdInfo = false;

        /// <summary>
        /// Converts digital input addresses to names.
        /// </summary>
        private DigitalInputNamer digitalInputNamer = null;

        /// <summary>
        /// Converts alarm addresses in named groups.
        /// </summary>
        private NamedAlarmNamer namedAlarmNamer = null;

        /// <summary>
        /// Fetcher for module ID info.
        /// </summary>
        private ModuleIdInfoFetcher moduleIdInfoFetcher = null;

        /// <summary>
        /// Simple timout check.
        /// </summary>
        private SimpleTimeoutCheck timeoutCheck = null;

        #endregion

        #region "Events"

        /// <summary>
        /// Event that can be used when fetch has complete.
        /// </summary>
        public event EventHandler<RuntimeEventLogFetchCompleteEventArgs> FetchComplete;
        /// <summary>
        /// True until both the ID fetch and the log file read have cleared their flags.
        /// </summary>
        public bool IsFetching { get { return stillFetchingParentAndGenIdInfo || stillFetchingLog; } }


        /// <summary>
        /// Event handler.<br />
        /// Event that can be used when details (names) of certain entries
        /// have been updated.
        /// </summary>
        public event EventHandler<EventArgs> DetailsHaveBeenUpdated;

        #endregion

        /// <summary>
        /// Use to fetch the event log.
        /// </summary>
        /// <param name="node">Node to fetch from, if module without
        /// a node, use the top level network node for easiest access.
        /// </param>
        public void Fetch(Network node)
        {
            DorsaTro.Common.Utils.Logger.Instance.Log(DorsaTro.Common.Utils.Logger.Level.Debug,
                typeof(RuntimeEventLog).Name + " Fetch() entry " + (!IsFetching).ToString());

            // A call made while a fetch is still running is ignored, so it neither starts a second
            // fetch nor replaces the target network.
            if (!this.IsFetching)
            {
                #region "Setup for fetch"

                this.network = node;
                this.module = GenCommManager.NetworkModule(node);

                // Both flags must be set before either fetch starts, so that whichever completion
                // handler runs first still sees IsFetching true and EndFetchIfReady waits for the
                // other.
                this.stillFetchingParentAndGenIdInfo = true;
                this.stillFetchingLog = true;
                this.moduleIdInfoFetcher = new ModuleIdInfoFetcher();
                this.moduleIdInfoFetcher.FetchComplete += new EventHandler<ModuleIdInfoFetchCompleteEventArgs>(ModuleIdInfoFetcher_FetchComplete);
                this.moduleIdInfoFetcher.Fetch(node);

                this.fileStream = new MemoryStream();
                this.moduleEntries = null;
                // moduleVersionInfo is still whatever the previous fetch left, usually null after
                // EndFetchIfReady or Abort, because the ID fetcher started above has not finished
                // when the reader is built.
                this.fileReader = new FileReader(this.module.TheModule, fileStream, FileReader.FileType.EVENT_LOG, moduleVersionInfo);
                this.fileReader.Completed += EventSurrogate<FileStatusArgs>.For(new EventHandler<FileStatusArgs>(fileReader_Completed));
                this.fileReader.Progress += EventSurrogate<FileProgressArgs>.For(new EventHandler<FileProgressArgs>(fileReader_Progress));

                // The timeout object is kept across aborts but disposed in EndFetchIfReady, so it
                // is created here again after every finished fetch.
                if (this.timeoutCheck == null)
                {
                    // Abort is the callback the timeout runs when no progress arrives in time.
                    this.timeoutCheck = new SimpleTimeoutCheck(this.Abort);
                }
                // Arm the timeout before Start so a reader that never reports progress still
                // reaches Abort; each Progress event pushes the deadline back.
                this.timeoutCheck.EnableTimeout(
                    CommsSettings.GetTimeout(this.module.TheModule.CommsType, CommsSettings.TimerType.FileTransferBlock, this.module.TheModule.PELRETONetHybridComms));

                this.fileReader.Start();

                // Unsubscribes from the old namer before subscribing to the instance for the new
                // network, so repeated fetches do not stack handlers; this relies on
                // EventSurrogate.For giving a matching delegate for the same handler.
                if (this.digitalInputNamer != null)
                {
                    this.digitalInputNamer.Updated -= EventSurrogate<DigitalInputNameUpdateArgs>.For(new EventHandler<DigitalInputNameUpdateArgs>(digitalInputNamer_Updated));
                }
                this.digitalInputNamer = DigitalInputNamer.Instance(this.network);
                this.digitalInputNamer.Updated += EventSurrogate<DigitalInputNameUpdateArgs>.For(new EventHandler<DigitalInputNameUpdateArgs>(digitalInputNamer_Updated));

                if (this.namedAlarmNamer != null)
                {
                    this.namedAlarmNamer.Updated -= EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(namedAlarmNamer_Updated));
                }
                this.namedAlarmNamer = NamedAlarmNamer.Instance(this.network);
                this.namedAlarmNamer.Updated += EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(namedAlarmNamer_Updated));
                #endregion
            }
        }

        /// <summary>
        /// Abort any outstanding file or other PELRETO net comms.
        /// </summary>
        public void Abort()
        {
            bool wasFetching = this.IsFetching;
            if (this.timeoutCheck != null)
            {
                this.timeoutCheck.DisableTimeout();
            }

            // The ID fetcher is dropped so it cannot complete later and call EndFetchIfReady for
            // an aborted fetch.
            if (this.moduleIdInfoFetcher != null)
            {
                this.moduleIdInfoFetcher.Abort();
                this.moduleIdInfoFetcher = null;
            }

            if (this.fileReader != null)
            {
                // The reader stays assigned after the abort; its handlers are removed just below,
                // so any ABORTED status it raises afterwards does not reach fileReader_Completed.
                this.fileReader.UserAbort(AbortStatus.UserCancelled);

                this.fileReader.Completed -= EventSurrogate<FileStatusArgs>.For(new EventHandler<FileStatusArgs>(fileReader_Completed));
                this.fileReader.Progress -= EventSurrogate<FileProgressArgs>.For(new EventHandler<FileProgressArgs>(fileReader_Progress));
            }
            // Both fetching flags are cleared so a later Fetch runs, and listeners get all-null
            // arguments, as for a failed or aborted file read.
            this.stillFetchingLog = false;
            this.stillFetchingParentAndGenIdInfo = false;
            this.siteId = null;
            this.genId = null;
            this.moduleVersionInfo = null;
            this.moduleEntries = null;
            if (wasFetching)
            {
                EventSource.TriggerSync(this.FetchComplete, this, new RuntimeEventLogFetchCompleteEventArgs(null, null, null, null));
            }
        }

        /// <summary>
        /// Number of EventEntry returned.
        /// </summary>
        public int Count
        {
            get
            {
                return this.eventEntries.Count;
            }
        }

        #region "Private EH's"

        /// <summary>
        /// Event handler for module Id Fetcher Complete event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void ModuleIdInfoFetcher_FetchComplete(object sender,
            ModuleIdInfoFetchCompleteEventArgs e)
        {
            DorsaTro.Common.Utils.Logger.Instance.Log(DorsaTro.Common.Utils.Logger.Level.Debug,
                typeof(RuntimeEventLog).Name + " ModuleIdInfoFetcher_FetchComplete() entry " + e.IsComplete);
            // A fetcher dropped by Abort or by a failed file read no longer belongs to this fetch,
            // and its late result is ignored.
            if (sender != this.moduleIdInfoFetcher)
            {
                return;
            }
            // The flag is cleared even when the ID fetch did not complete, and EndFetchIfReady
            // ends the fetch if the file reader has already finished.
            this.stillFetchingParentAndGenIdInfo = false;
            if (e.IsComplete)
            {

                this.siteId = e.SiteId;
                this.genId = e.GenId;
                this.moduleVersionInfo = e.ModuleVersionInfo;
            }
            EndFetchIfReady();

        }

        /// <summary>
        /// Event handler for file reader 'Completed' event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void fileReader_Completed(object sender,
            FileStatusArgs e)
        {
            DorsaTro.Common.Utils.Logger.Instance.Log(DorsaTro.Common.Utils.Logger.Level.Debug,
                typeof(RuntimeEventLog).Name + " fileReader_Completed() entry " + e.Status);
            // Any final status stops the timer so Abort cannot fire after the transfer has ended.
            this.timeoutCheck.DisableTimeout();
            switch (e.Status)
            {
                case Status.Completed:
                    {
                        #region "Remove events"

                        this.fileReader.Completed -= EventSurrogate<FileStatusArgs>.For(new EventHandler<FileStatusArgs>(fileReader_Completed));
                        this.fileReader.Progress -= EventSurrogate<FileProgressArgs>.For(new EventHandler<FileProgressArgs>(fileReader_Progress));

                        #endregion

                        #region "Fetch file"
                        this.stillFetchingLog = false;
                        // Parses the buffered log only after the reader reports success; the
                        // entries are held until the ID fetch has also finished and supplied the
                        // site, generator and version.
                        ModuleEventLog entries = ModuleEventLog.FromStream(this.fileStream);
                        this.moduleEntries = entries;
                        EndFetchIfReady();
                        #endregion

                        break;
                    }
                case Status.Failed:
                case Status.Aborted:
                    {
                        #region "Remove events"
                        this.fileReader.Completed -= EventSurrogate<FileStatusArgs>.For(new EventHandler<FileStatusArgs>(fileReader_Completed));
                        this.fileReader.Progress -= EventSurrogate<FileProgressArgs>.For(new EventHandler<FileProgressArgs>(fileReader_Progress));
                        #endregion

                        this.stillFetchingLog = false;
                        // The ID fetch still running is dropped, so FetchComplete fires once.
                        this.moduleIdInfoFetcher = null;
                        this.stillFetchingParentAndGenIdInfo = false;
                        // On failure or abort the listener gets all-null arguments straight away,
                        // without going through EndFetchIfReady, so the entry list keeps its
                        // earlier contents and the reader, stream and timeout are not disposed
                        // here.
                        EventSource.TriggerSync(this.FetchComplete, this, new RuntimeEventLogFetchCompleteEventArgs(null, null, null, null));

                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Event handler for file reader 'Progress' event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void fileReader_Progress(object sender,
            FileProgressArgs e)
        {
            // Each progress report restarts the timeout window, so only a stalled transfer is
            // aborted, not merely a long one.
            this.timeoutCheck.ResetTimeout();
        }

        #endregion

        /// <summary>
        /// End the fetch.
        /// </summary>
        private void EndFetchIfReady()
        {
            // Runs from both completion handlers; only the second to finish gets past this check,
            // because each handler clears its own flag before calling here.
            if (!this.IsFetching)
            {
                DorsaTro.Common.Utils.Logger.Instance.Log(DorsaTro.Common.Utils.Logger.Level.Debug,
                    typeof(RuntimeEventLog).Name + " EndFetchIfReady() creating events");
                #region "Store events?"

                // Locks the instance while the list is rebuilt; the enumerator below does not take
                // this lock.
                lock (this)
                {
                    if (this.eventEntries == null)
                    {
                        throw new NullReferenceException(typeof(RuntimeEventLog).Name +
                            " EndFetchIfReady() event entries list is missing");
                    }

                    // The list is rebuilt from nothing on each finished fetch, so an earlier
                    // result is replaced rather than added to.
                    this.eventEntries.Clear();

                    DorsaTro.Common.Utils.Logger.Instance.Log(DorsaTro.Common.Utils.Logger.Level.Debug, typeof(RuntimeEventLog).Name
                        + " EndFetchIfReady() Convert to event count ");

                    // The event type text dictionary is required, and a network without it throws
                    // instead of producing unnamed entries.
                    LookupDictionary<string> eventTypeTable = this.network.FindDictionary<string>("Network Event Type Text Dstring");
                    if (eventTypeTable == null)
                    {
                        throw new NullReferenceException(typeof(RuntimeEventLog).Name +
                            " EndFetchIfReady() Couldn't find Network Event Type Text Dstring");
                    }

                    if (this.moduleEntries != null)
                    {
                        foreach (ModuleEventEntry e in this.moduleEntries.Entries)
                        {
                            // Scheduled fetch markers are skipped and never become runtime
                            // entries, so Count can be lower than the number of raw entries.
                            if (e.EventType != EventType.SCHEDULED_LOG_TIME_TO_FETCH)
                            {
                                RuntimeEventEntry eventEntry;
                                try
                                {
                                    eventEntry =
                                      new RuntimeEventEntry(this.moduleVersionInfo, this.siteId,
                                          this.genId,
                                          e,
                                          this.digitalInputNamer,
                                          this.namedAlarmNamer,
                                          eventTypeTable,
                                          this.network);
                                }
                                catch (Exception ex)
                                {
                                    // One bad entry ends the whole conversion, leaving the list
                                    // holding the entries added so far.
                                    throw new DSEException("EndFetchIfReady() error create run-time event entry", ex);
                                }
                                this.eventEntries.Add(eventEntry);
                            }
                        }
                    }
                    DorsaTro.Common.Utils.Logger.Instance.Log(DorsaTro.Common.Utils.Logger.Level.Debug, string.Format(typeof(RuntimeEventLog).Name
                        + " EndFetchIfReady() Got {0} entries. ", this.eventEntries.Count));
                }

                #endregion

                #region "Tidyup"
                if (this.fileReader != null)
                {
                    this.fileReader.Dispose();
                    this.fileReader = null;
                }
                if (this.timeoutCheck != null)
                {
                    this.timeoutCheck.Dispose();
                    this.timeoutCheck = null;
                }

                this.moduleIdInfoFetcher = null;

                if (this.fileStream != null)
                {
                    this.fileStream.Dispose();
                    this.fileStream = null;
                }
                #endregion

                // callback

                if (this.FetchComplete != null)
                {
                    // Arguments carry nulls when no log entries were read, which lets listeners
                    // tell an empty result from a filled one by checking for null.
                    this.FetchComplete(this,
                        (this.moduleEntries == null)
                            ? new RuntimeEventLogFetchCompleteEventArgs(null, null, null, null)
                            : new RuntimeEventLogFetchCompleteEventArgs(
                                this.siteId, this.genId, this.moduleEntries, this.moduleVersionInfo)
                        );

                }
                // Identity and entries are cleared only after FetchComplete, so listeners see them
                // during the callback but the next Fetch starts from null.
                this.siteId = null;
                this.genId = null;
                this.moduleVersionInfo = null;
                this.moduleEntries = null;


            }
        }

        #region "Digitial Input Namer"

        /// <summary>
        /// Store entries for static tables.
        /// </summary>
        private void StoreStaticEntries()
        {

            LookupDictionary<string> eventTypeTable = this.network.FindDictionary<string>(
                "Network Event Type Text Dstring");

            LookupDictionary<int> inputIdDictionary = this.network.FindDictionary<int>(
                "Dig In Has No Coil Pairing Bmeb");
            List<int> inputIds = new List<int>();
            foreach (int iid in inputIdDictionary.IDs)
            {
                inputIds.Add(iid);
            }

            #region "Digital Inputs"

            // Adds one placeholder entry per input ID for each digital input event type, for
            // example 4 IDs times 3 types gives 12 entries.
            StoreStaticEntries(
                new List<EventType>() { EventType.DIF_INPUT, EventType.DIG_INPUT_NORM,
                        EventType.DIG_INPUT_SUPPRESSED_OW},
                inputIds,
                eventTypeTable);

            #endregion

            #region "Named Alarms"

            // Named alarm placeholders use every ID in the event type table, paired with each of
            // the three alarm event types.
            StoreStaticEntries(
                new List<EventType>() { EventType.ALARM_GROUP, EventType.ALARM_CLEAR,
                        EventType.ALARM_SUPPRESSED},
                eventTypeTable.IDs,
                eventTypeTable);

            #endregion

        }


        /// <summary>
        /// Store entries for static tables.
        /// </summary>
        /// <param name="eventTypes">Event types.</param>
        /// <param name="ids">IDs.</param>
        /// <param name="eventTypeTable">Event type table.</param>
        private void StoreStaticEntries(List<EventType> eventTypes, IEnumerable<int> ids,
            LookupDictionary<string> eventTypeTable)
        {
            foreach (int i in ids)
            {
                List<ModuleEventEntry> matchedEvents = new List<ModuleEventEntry>();
                foreach (EventType et in eventTypes)
                {
                    // Each ID is cast to ushort, so values outside 0 to 65535 wrap around; the
                    // remaining fields are zero for a placeholder entry.
                    matchedEvents.Add(new ModuleEventEntry(
                        et, (ushort)i, 0, 0, 0));
                }

                foreach (ModuleEventEntry entry in matchedEvents)
                {
                    RuntimeEventEntry runTimeEntry = new RuntimeEventEntry(
                        this.moduleVersionInfo,
                        this.siteId,
                        this.genId,
                        entry,
                        this.digitalInputNamer,
                        this.namedAlarmNamer,
                        eventTypeTable,
                        this.network)
                        ;
                    this.eventEntries.Add(runTimeEntry);
                }


            }
        }


        /// <summary>
        /// Event handler for DigitalInputNamer Updated event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void digitalInputNamer_Updated(object sender,
            DigitalInputNameUpdateArgs e)
        {
            DorsaTro.Common.Utils.Logger.Instance.Log(DorsaTro.Common.Utils.Logger.Level.Debug,
                typeof(RuntimeEventLog).Name + " digitalInputNamer_Updated() entry ");

            if (this.DetailsHaveBeenUpdated != null)
            {
                // Passes on the namer as sender so listeners can refresh names already shown, with
                // no new fetch.
                this.DetailsHaveBeenUpdated(sender, new EventArgs());
            }
        }

        #endregion

        #region "NamedAlarmNamer"

        /// <summary>
        /// Event handler for NamedAlarmNamer Updated event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void namedAlarmNamer_Updated(object sender,
            EventArgs e)
        {
            DorsaTro.Common.Utils.Logger.Instance.Log(DorsaTro.Common.Utils.Logger.Level.Debug,
                typeof(RuntimeEventLog).Name + " namedAlarmNamer_Updated() entry ");

            if (this.DetailsHaveBeenUpdated != null)
            {
                this.DetailsHaveBeenUpdated(sender, new EventArgs());
            }
        }

        #endregion

        #region "Enumerator"

        /// <summary>
        /// Enumerate entries.
        /// </summary>
        /// <returns>Enumerator.</returns>
        public IEnumerator<EventEntry> GetEnumerator()
        {
            // Each entry is yielded as the EventEntry base type; the list is read live, so it must
            // not be enumerated while a fetch is rebuilding it.
            foreach (RuntimeEventEntry e in this.eventEntries)
            {
                yield return e;
            }
        }

        #endregion

        #region "IEnumerable members"

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// List of entries.
        /// </summary>
        private readonly List<RuntimeEventEntry> eventEntries = new List<RuntimeEventEntry>();

        #endregion
    }
}
