/*
 * Collects a module's site ID, GenId and version information by running three fetches at once,
 * then reports them together through one FetchComplete event. Fetch starts a ModuleInfoFetcher for
 * the version and issues two immediate register reads, whose results come back through the
 * IGenCommReadFeedback methods. Each part has its own in-progress flag, and each completion or
 * failure clears its flag and calls FetchCompleted. FetchCompleted raises the event only when no
 * flag is left set. Parts that failed stay null, which the event's IsComplete reveals.
 */
using System.Text;
using DorsaTro.Common.Utils;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.PELRETOThreading;
using System;

namespace DorsaTro.NetworkUtils
{
    /// <summary>
    /// Carries whatever the fetch collected; any part that failed is null.
    /// </summary>
    public class ModuleIdInfoFetchCompleteEventArgs : EventArgs
    {
        public readonly String SiteId;
        public readonly String GenId;
        public readonly ModuleVersionInfo ModuleVersionInfo;

        /// <summary>
        /// True only when all three parts arrived, so a consumer can tell a full result from a
        /// partial one.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                return (SiteId != null) && (GenId != null) && (ModuleVersionInfo != null);
            }
        }

        public ModuleIdInfoFetchCompleteEventArgs(String siteId, String genId, ModuleVersionInfo moduleVersionInfo)
        {
            SiteId = siteId;
            GenId = genId;
            ModuleVersionInfo = moduleVersionInfo;
        }
    }

    public class ModuleIdInfoFetcher : IGenCommReadFeedback
    {
        /// <summary>
        /// Start addresses double as request tags: the feedback methods decide which ID a result
        /// belongs to by comparing its start address with SiteIdRegisterStart.
        /// </summary>
        private const ushort SiteIdRegisterStart = 6272;
        private const ushort GenIdRegisterStart = 6304;
        /// <summary>
        /// Both reads request this many registers, each of which becomes one character of the ID.
        /// </summary>
        private const ushort IdFieldLength = 32;

        private ScadaModule m_scadaModule;
        private string m_siteId;
        private string m_genId;
        private ModuleVersionInfo m_moduleVersionInfo;

        /// <summary>
        /// One flag per outstanding part; IsFetching stays true while any is set, which both blocks
        /// a new Fetch and holds back the completion event.
        /// </summary>
        private bool m_doingSiteId;
        private bool m_doingGenId;
        private bool m_doingVersionInfo;

        public bool IsFetching
        {
            get
            {
                return m_doingSiteId || m_doingGenId || m_doingVersionInfo;
            }
        }

        private ModuleInfoFetcher m_moduleInfoFetcher;
        /// <summary>
        /// Register reads are given this proxy rather than this object; it is created once, around
        /// this instance.
        /// </summary>
        private readonly GenCommReadFeedbackProxy m_gssIdFeedback;

        public event EventHandler<ModuleIdInfoFetchCompleteEventArgs> FetchComplete;

        public ModuleIdInfoFetcher()
        {
            DebugFlag.WriteLine("ModuleIdInfoFetcher <<Defined>>");

            m_gssIdFeedback = new GenCommReadFeedbackProxy(this);
        }

        /// <summary>
        /// Does nothing but log while a previous fetch is still running. Each part's flag is set
        /// and its old value cleared before that part starts, so that part's own callback is what
        /// ends it.
        /// </summary>
        public void Fetch(Network network)
        {
            DebugFlag.WriteLine("ModuleIdInfoFetcher Fetch");

            if (IsFetching == false)
            {
                m_scadaModule = GenCommManager.NetworkModule(network);

                m_doingVersionInfo = true;
                m_moduleVersionInfo = null;
                // A new version fetcher is created for each fetch, for the network's module; its
                // Completed handler ends the version part in each final state it handles.
                m_moduleInfoFetcher = new ModuleInfoFetcher(this.m_scadaModule.TheModule);
                m_moduleInfoFetcher.Completed += EventSurrogate<ModuleInfoCompletedEventArgs>.For((sender, e) =>
                {
                    switch (e.FinalState)
                    {
                        case ModuleInfoFetcher.State.Completed:
                            DebugFlag.WriteLine("ModuleIdInfoFetcher Fetch Complete");
                            m_doingVersionInfo = false;
                            m_moduleVersionInfo = e.VersionInfo;
                            FetchCompleted();
                            break;
                        // On error or an invalid version set the version info stays null, so
                        // FetchComplete reports the fetch as not complete once the other reads
                        // have ended.
                        case ModuleInfoFetcher.State.CompletedInvalid:
                        case ModuleInfoFetcher.State.Stopped:
                            DebugFlag.WriteLine("ModuleIdInfoFetcher Fetch Complete with Error");
                            m_doingVersionInfo = false;
                            FetchCompleted();
                            break;
                    }
                });

                m_moduleInfoFetcher.Start();

                m_doingSiteId = true;
                m_siteId = null;
                GenCommReadRequest siteIdRequest = new GenCommReadRequest
                    (
                     SiteIdRegisterStart,
                     IdFieldLength,
                     false
                    );

                // Both reads are issued back to back and may finish in any order.
                m_scadaModule.ReadRegistersImmediate(siteIdRequest, m_gssIdFeedback);

                m_doingGenId = true;
                m_genId = null;
                GenCommReadRequest genIdRequest = new GenCommReadRequest
                    (
                     GenIdRegisterStart,
                     IdFieldLength,
                     false
                    );

                m_scadaModule.ReadRegistersImmediate(genIdRequest, m_gssIdFeedback);
            }
            else
            {
                DebugFlag.WriteLine("ModuleIdInfoFetcher Fetch - Abort Fetch Busy");
            }
        }

        /// <summary>
        /// Stops and drops the version fetcher and clears the collected values; the in-progress
        /// flags are not changed here.
        /// </summary>
        public void Abort()
        {
            if (m_moduleInfoFetcher != null)
            {
                m_moduleInfoFetcher.Stop();
                m_moduleInfoFetcher = null;
            }

            m_siteId = null;
            m_genId = null;

            m_moduleVersionInfo = null;
        }

        /// <summary>
        /// Called once for each part that ends, and only the call that finds no part still running
        /// raises the event.
        /// </summary>
        private void FetchCompleted()
        {
            DebugFlag.WriteLine(string.Format("ModuleIdInfoFetcher FetchCompleted {0}, {1}, {2}-{3}-{4}",
                                              m_doingSiteId, m_doingGenId, m_doingVersionInfo, IsFetching,
                                              (m_moduleInfoFetcher != null)? m_moduleInfoFetcher.CurrentState.ToString(): "null"));

            if (IsFetching == false)
            {
                // The IDs are cleared after the event so the next fetch starts fresh; the version
                // info is kept until the next Fetch or Abort resets it.
                if (FetchComplete != null) FetchComplete(this, new ModuleIdInfoFetchCompleteEventArgs(m_siteId, m_genId, m_moduleVersionInfo));
                m_siteId = null;
                m_genId = null;
            }
        }

        #region IGenCommReadFeedback implementation

        /// <summary>
        /// Always reports itself active to the comms layer.
        /// </summary>
        bool IGenCommReadFeedback.Active
        {
            get { return true; }
        }

        /// <summary>
        /// Each returned register is taken as one character, so registers holding 'A', 'B' and ' '
        /// yield "AB" after trimming.
        /// </summary>
        void IGenCommReadFeedback.RequestCompleted(object state, GenCommReadResult result)
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (UInt16 value in result.Values)
            {
                stringBuilder.AppendFormat("{0}", (char)value);
            }

            // Any result not starting at the site ID address is taken to be the GenId read.
            if (result.StartAddress == SiteIdRegisterStart)
            {
                DebugFlag.WriteLine("ModuleIdInfoFetcher RequestCompleted - m_doingSiteId = false");
                this.m_doingSiteId = false;
                this.m_siteId = stringBuilder.ToString().Trim();
            }
            else
            {
                DebugFlag.WriteLine("ModuleIdInfoFetcher RequestCompleted - doingGenId = false");
                this.m_doingGenId = false;
                this.m_genId = stringBuilder.ToString().Trim();
            }

            FetchCompleted();
        }

        /// <summary>
        /// A failed read clears its flag and leaves its ID null, so the completion event, raised
        /// once the other reads have ended, is not complete.
        /// </summary>
        void IGenCommReadFeedback.RequestFailed(object state, GenCommReadRequest request, GenCommError error)
        {
            // As in RequestCompleted, any request not at the site ID address counts as the GenId
            // read.
            if (request.StartAddress == SiteIdRegisterStart)
            {
                DebugFlag.WriteLine("ModuleIdInfoFetcher RequestFailed - m_doingSiteId = false");
                this.m_doingSiteId = false;
            }
            else
            {
                DebugFlag.WriteLine("ModuleIdInfoFetcher RequestFailed - doingGenId = false");
                this.m_doingGenId = false;
            }

            FetchCompleted();
        }

        #endregion
    }
}
