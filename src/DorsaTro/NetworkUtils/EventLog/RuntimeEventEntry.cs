/*
 * Turns one raw device event record (type, subtype code, additional info, and timestamp and run
 * time in seconds) into display strings: a category heading through Event, a detail line through
 * Detail, and date and time text. Detail gets named alarm and digital input names from the two
 * namers passed to the constructor. When a namer cannot answer yet, a pending flag is recorded.
 * That namer's Updated event clears the flag, and FetchComplete is raised once no flag remains.
 * Trip headings depend on a starters count read from the optional network of caches and kept after
 * the first successful parse. Callers read Detail, directly or through FetchIfRequired, which sets
 * the pending state, then listen for FetchComplete and read Detail again.
 */
#region using statements

using DorsaTro.NetworkUtils.Properties;

using System;
using System.Linq;
using System.Text;

using DorsaTro.Common.Utils;

using DorsaTro.PELRETOThreading;

using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using Properties=DorsaTro.NetworkUtils.Properties;

using DorsaTro.ModuleSpecific;
using DorsaTro.ModuleSpecific.Dictionaries;

using DorsaTro.Internationalization.Resources;

using DorsaTro.EngineAssemblies;
using DorsaTro.EngineAssemblies.EngineCreator;

#endregion
namespace DorsaTro.NetworkUtils.EventLog
{
    /// <summary>
    /// An event log entry read from a device, providing display text for the event,
    /// resolving alarm and digital input names from the relevant caches where needed.
    /// </summary>
    public class RuntimeEventEntry : EventEntry, IEquatable<RuntimeEventEntry>
    {
        /// <summary>
        /// Number of seconds in one day; timestamps are split with it into whole days and leftover
        /// seconds, e.g. 90061 gives 1 day and 3661 seconds.
        /// </summary>
        private const uint SecondsPerDay = 86400;
        /// <summary>
        /// Seven days of seconds (7 × 86400); TimeStampDate divides by it and adds one to get a
        /// one-based week number.
        /// </summary>
        private const uint SecondsPerWeek = 604800;

        /// <summary>
        /// Raised by the name-update handlers once a pending alarm or digital input name lookup has
        /// cleared and nothing else is pending, so listeners can read Detail again and get the
        /// resolved text.
        /// </summary>
        public event EventHandler<EventArgs> FetchComplete;

        /// <summary>
        /// The raw record every property reads from: EventType picks the text, SubTypeCode and
        /// AdditionalInfo fill it in, and TimeStamp and HoursRun hold second counts.
        /// </summary>
        private readonly ModuleEventEntry eventEntry;
        /// <summary>
        /// Supplies DeviceId and DeviceName, which are used for display and for equality.
        /// </summary>
        private readonly ModuleVersionInfo targetInfo;

        /// <summary>
        /// Queried by FetchOrUpdateAlarmName for named alarm text; its Updated event drives
        /// HandleUpdatedAlarmName.
        /// </summary>
        private readonly NamedAlarmNamer alarmNamer;
        /// <summary>
        /// Placeholder names keyed by input number, used as the leading part of the unnamed and
        /// expansion alarm detail.
        /// </summary>
        private readonly LookupDictionary<string> digInLoadingNames;
        /// <summary>
        /// Queried for digital input names by FetchOrUpdateAlarmOrInputName; its Updated event
        /// drives HandleUpdatedDigitalInputName.
        /// </summary>
        private readonly DigitalInputNamer digInNamer;

        /// <summary>
        /// Read only by StartersPerEngine; the seven-argument constructor leaves it unassigned
        /// (null).
        /// </summary>
        private readonly Network networkOfCaches;

        /// <summary>
        /// A flag indicating that the data we require for our alarm naming has not
        /// yet been fetched from the device configuration, if an attempt has been
        /// made to get this data from the relevant cache when not ready to provide
        /// the answer, this flag will be set true by the wrapper code. This flag
        /// is reset by the alarm name cache update event.
        /// </summary>
        private bool requiresAlarmNames;

        /// <summary>
        /// A flag indicating that the data we require for our digital input naming
        /// has not yet been fetched from the manager property cache, if an attempt
        /// has been made to get this data from the relevant cache when not ready
        /// to provide the answer, this flag will be set true by the wrapper code.
        /// This flag is reset by the digital input name cache update event.
        /// </summary>
        private bool requiresDigInNames;

        /// <summary>
        /// Holds the starters count after the first successful parse; stays null while the value is
        /// missing or unparsable, so each Trip call repeats the lookup.
        /// </summary>
        private int? startersPerEngine;

        /// <summary>
        /// Construct a <see cref="RuntimeEventEntry"/> with a network of caches from
        /// which further configuration data can be sourced.
        /// </summary>
        /// <param name="targetInfo">Information about the device the event came from.</param>
        /// <param name="siteId">The globally unique identifier of the party responsible
        /// the device.</param>
        /// <param name="assetId">The globally unique identifier of the asset in which
        /// the device lives.</param>
        /// <param name="eventEntry">The core of the event entry - a unique event of a
        /// specific type at a specific time (as given by the device).</param>
        /// <param name="digInNamer">The source of digital input names.</param>
        /// <param name="alarmNamer">The source of named alarm names.</param>
        /// <param name="digInLoadingNames">The names to use for inputs while their
        /// names are not yet known.</param>
        /// <param name="networkOfCaches">The network of caches to use to source the
        /// module configuration, may be <c>null</c>.</param>
        /// <exception cref="ArgumentException">The <see cref="ModuleEventEntry.EventType"/> is
        /// <see cref="EventType.Undefined"/>.</exception>
        public RuntimeEventEntry(ModuleVersionInfo targetInfo,
                                 String siteId, String assetId,
                                 ModuleEventEntry eventEntry,
                                 DigitalInputNamer digInNamer,
                                 NamedAlarmNamer alarmNamer,
                                 LookupDictionary<string> digInLoadingNames,
                                 Network networkOfCaches) :
                this(targetInfo, siteId, assetId, eventEntry, digInNamer, alarmNamer, digInLoadingNames)
        {
            // Runs after the chained constructor has validated the event type and subscribed to
            // both namers.
            this.networkOfCaches = networkOfCaches;
            // An empty cache means the first trip heading triggers a lookup in networkOfCaches.
            startersPerEngine = null;
        }

        /// <summary>
        /// Construct a <see cref="RuntimeEventEntry"/>.
        /// </summary>
        /// <param name="targetInfo">Information about the device the event came from.</param>
        /// <param name="siteId">The globally unique identifier of the party responsible
        /// the device.</param>
        /// <param name="assetId">The globally unique identifier of the asset in which
        /// the device lives.</param>
        /// <param name="eventEntry">The core of the event entry - a unique event of a
        /// specific type at a specific time (as given by the device).</param>
        /// <param name="digInNamer">The source of digital input names.</param>
        /// <param name="alarmNamer">The source of named alarm names.</param>
        /// <param name="digInLoadingNames">The names to use for inputs while their
        /// names are not yet known.</param>
        /// <exception cref="ArgumentException">The <see cref="ModuleEventEntry.EventType"/> is
        /// <see cref="EventType.Undefined"/>.</exception>
        public RuntimeEventEntry(ModuleVersionInfo targetInfo,
                                 String siteId, String assetId,
                                 ModuleEventEntry eventEntry,
                                 DigitalInputNamer digInNamer,
                                 NamedAlarmNamer alarmNamer,
                                 LookupDictionary<string> digInLoadingNames) :
                base(siteId, assetId)
        {
            // Undefined events are rejected before any field is assigned or any namer subscribed,
            // so every instance carries a real event type.
            if (eventEntry.EventType == EventType.Undefined)
            {
                throw new ArgumentException(Network_NetworkUtils_Resources.RuntimeEventEntry_UndefinedEventType);
            }
            this.eventEntry = eventEntry;
            this.targetInfo = targetInfo;
            this.digInNamer = digInNamer;
            this.alarmNamer = alarmNamer;
            // The handler ignores updates unless this entry earlier found a digital input name
            // missing.
            this.digInNamer.Updated += EventSurrogate<DigitalInputNameUpdateArgs>.For(HandleUpdatedDigitalInputName);
            // Same pattern for alarm names; updates are ignored unless requiresAlarmNames was set
            // by an earlier Detail read.
            this.alarmNamer.Updated += EventSurrogate<EventArgs>.For(HandleUpdatedAlarmName);
            this.digInLoadingNames = digInLoadingNames;
        }

        /// <summary>
        /// Detail for the Event being reported on, paired with an <see cref="Event"/>
        /// description.
        /// </summary>
        /// <remarks>
        /// The detail is <c>null</c> while a required alarm name has not yet been
        /// fetched.
        /// </remarks>
        public override String Detail
        {
            // Each read recomputes the text, and for alarm events it queries the namers again and
            // may set a pending flag; callers should read again after FetchComplete rather than
            // keep a null result.
            get
            {
                string strDetail;
                switch (this.eventEntry.EventType)
                {
                    // Simple status events map straight to a fixed resource string.
                    case EventType.Initialised:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_Initialised;
                            break;
                        }
                    case EventType.Restart:
                        {
                            // The subtype code is read as a restart reason; only power-up has its
                            // own text, and any other code is shown by number.
                            RestartCode resetReason = (RestartCode)this.eventEntry.SubTypeCode;

                            if (resetReason == RestartCode.PowerUp)
                            {
                                strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_PowerUp;
                            }
                            else
                            {
                                strDetail = String.Format(Properties.Network_NetworkUtils_Resources.EventDetail_RestartCode, eventEntry.SubTypeCode);
                            }
                            break;
                        }
                    case EventType.MainsFail:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_MainsFail;
                            break;
                        }
                    case EventType.MainsReturn:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_MainsReturn;
                            break;
                        }
                    case EventType.AccumulatedInstrumentationInitialised:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_AccumulatedInstrumentationInitialised;
                            break;
                        }
                    case EventType.UserCalibrationInitialised:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_UserCalibrationDataInitialised;
                            break;
                        }
                    // Named alarms take their whole detail from the alarm namer; the result is
                    // null while the name is not yet available.
                    case EventType.NamedShutdown:
                    case EventType.NamedTrip:
                    case EventType.NamedLatchedWarning:
                    case EventType.NamedControlledShutdown:
                        {
                            strDetail = FetchOrUpdateAlarmName(eventEntry.SubTypeCode);
                            break;
                        }
                    // Unnamed and expansion alarms are described by input number, with the input's
                    // name appended in braces once known, so this text is never null.
                    case EventType.UnnamedShutdown:
                    case EventType.UnnamedTrip:
                    case EventType.UnnamedLatchedWarning:
                    case EventType.ExpansionShutdown:
                    case EventType.ExpansionTrip:
                    case EventType.ExpansionLatchedWarning:
                    case EventType.UnnamedControlledShutdown:
                    case EventType.ExpansionControlledShutdown:
                        {
                            strDetail = FetchOrUpdateAlarmOrInputName(eventEntry.SubTypeCode);
                            break;
                        }
                    // For ECU alarms SubTypeCode is passed as the module identifier and
                    // AdditionalInfo as the raw trouble code to decode.
                    case EventType.ECUAlarm:
                        {
                            strDetail = DecodeTroubleCode(eventEntry.SubTypeCode, eventEntry.AdditionalInfo);
                            break;
                        }
                    case EventType.GeneratorStart:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_GeneratorStart;
                            break;
                        }
                    case EventType.GeneratorStop:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_GeneratorStop;
                            break;
                        }
                    case EventType.Undefined:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_UndefinedEvent;
                            break;
                        }
                    case EventType.LossOfRemoteDisplayComms:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_LossOfDisplayComms;
                            break;
                        }
                    case EventType.RemoteDisplayRegistered:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_RemoteDisplayRegistered;
                            break;
                        }
                    case EventType.WaitingForRemoteDisplay:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_WaitingForRemoteDisplay;
                            break;
                        }
                    case EventType.FuelLevel:
                        {
                            // AdditionalInfo is inserted unchanged into the fuel level format.
                            strDetail = String.Format(Properties.Network_NetworkUtils_Resources.EventDetail_FuelAt, eventEntry.AdditionalInfo);
                            break;
                        }
                    case EventType.FuelMonitoring:
                        {
                            // SubTypeCode selects theft or usage (1), fill start (2) or fill end
                            // (3); the last two show AdditionalInfo as the level, and any other
                            // code gets the unknown fuel monitoring text.
                            switch (eventEntry.SubTypeCode)
                            {
                                case 1:
                                    {
                                        strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_FuelTheftUsage;
                                        break;
                                    }
                                case 2:
                                    {
                                        strDetail = String.Format(Properties.Network_NetworkUtils_Resources.EventDetail_FuelFillStartAt, eventEntry.AdditionalInfo);
                                        break;
                                    }
                                case 3:
                                    {
                                        strDetail = String.Format(Properties.Network_NetworkUtils_Resources.EventDetail_FuelFillEndAt, eventEntry.AdditionalInfo);
                                        break;
                                    }
                                default:
                                    {
                                        strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_UnknownFuelMonitoringEvent;
                                        break;
                                    }
                            }
                            break;
                        }
                    case EventType.EngineStartAttempt:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_EngineStarted;
                            break;
                        }
                    case EventType.EngineStopped:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_EngineStopped;
                            break;
                        }
                    case EventType.S1Fail:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_S1Fail;
                            break;
                        }
                    case EventType.S1Return:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_S1Return;
                            break;
                        }
                    case EventType.S2Start:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_S2Start;
                            break;
                        }
                    case EventType.S2Stop:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_S2Stop;
                            break;
                        }
                    case EventType.BusOffLoad:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_BusOffLoad;
                            break;
                        }
                    case EventType.BusOnLoad:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_BusOnLoad;
                            break;
                        }
                    case EventType.BusOpen:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_BusOpen;
                            break;
                        }
                    case EventType.BusClosed:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EventDetail_BusClosed;
                            break;
                        }
                    case EventType.BatteryVoltage:
                        {
                            // AdditionalInfo packs two readings in tenths of a volt: the low 16
                            // bits are the minimum and the high 16 bits the maximum. For example,
                            // 0x00FA0078 gives a maximum of 250 / 10 = 25.0 and a minimum of 120 /
                            // 10 = 12.0.
                            int busInWAccWMin1 = (0x0000FFFF) & eventEntry.AdditionalInfo;
                            // The mask keeps only bits 16–31, so after the shift the maximum lies
                            // in 0–65535 before it is scaled.
                            double maximum = ((0xFFFF0000) & eventEntry.AdditionalInfo) >> 16;
                            maximum = maximum / 10;

                            double minimum = busInWAccWMin1;
                            minimum = minimum / 10;

                            // The volt unit string fills the third placeholder, after maximum and
                            // minimum.
                            string strvolts = Internationalization.Resources.PELRETOResources.NetworkResources.GetString("V");
                            strDetail = string.Format(Properties.Network_NetworkUtils_Resources.EventDetail_BatteryVoltage, maximum, minimum, strvolts);
                            break;
                        }
                    case EventType.DTCOverflow:
                        {
                            // SubTypeCode is shown as the overflow quantity and AdditionalInfo as
                            // the trouble code; both appear as plain numbers and are not decoded.
                            int qtyOverflow = eventEntry.SubTypeCode;
                            int trouble_code = eventEntry.AdditionalInfo;
                            strDetail = string.Format(Properties.Network_NetworkUtils_Resources.DTCOverflow, qtyOverflow, trouble_code);
                            break;
                        }
                    case EventType.ECULamp:
                        {
                            // SubTypeCode chooses the lamp: 1 amber, 2 red, 3 protect, 4
                            // malfunction. AdditionalInfo holds the packed state and flash value
                            // decoded by LampStateString.
                            switch (eventEntry.SubTypeCode)
                            {
                                case 1:
                                    strDetail = string.Format(Properties.Network_NetworkUtils_Resources.ECUAmberLamp, LampStateString(eventEntry.AdditionalInfo));
                                    break;
                                case 2:
                                    strDetail = string.Format(Properties.Network_NetworkUtils_Resources.ECURedLamp, LampStateString(eventEntry.AdditionalInfo));
                                    break;
                                case 3:
                                    strDetail = string.Format(Properties.Network_NetworkUtils_Resources.ECUProtectLamp, LampStateString(eventEntry.AdditionalInfo));
                                    break;
                                case 4:
                                    strDetail = string.Format(Properties.Network_NetworkUtils_Resources.ECUMalfunctionLamp, LampStateString(eventEntry.AdditionalInfo));
                                    break;
                                default:
                                    strDetail = Properties.Network_NetworkUtils_Resources.UnknownECULamp;
                                    break;
                            }
                            break;
                        }
                    case EventType.AlarmReset:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.AlarmReset;
                            break;
                        }
                    case EventType.SupervisionEnabled:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.SupervisionEnabled;
                            break;
                        }
                    case EventType.SupervisionDisabled:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.SupervisionDisabled;
                            break;
                        }
                    case EventType.SourceStatus:
                        {
                            // AdditionalInfo is a zero-based source index shown one-based, e.g. 0
                            // is displayed as source 1; SubTypeCode 1–4 picks fail, return, start
                            // or stop.
                            switch (eventEntry.SubTypeCode)
                            {
                                case 1:
                                    strDetail = string.Format(Properties.Network_NetworkUtils_Resources.SnFail, eventEntry.AdditionalInfo + 1);
                                    break;
                                case 2:
                                    strDetail = string.Format(Properties.Network_NetworkUtils_Resources.SnReturn, eventEntry.AdditionalInfo + 1);
                                    break;
                                case 3:
                                    strDetail = string.Format(Properties.Network_NetworkUtils_Resources.SnStart, eventEntry.AdditionalInfo + 1);
                                    break;
                                case 4:
                                    strDetail = string.Format(Properties.Network_NetworkUtils_Resources.SnStop, eventEntry.AdditionalInfo + 1);
                                    break;
                                default:
                                    strDetail = Properties.Network_NetworkUtils_Resources.UnknownSourceStatus;
                                    break;
                            }
                            break;
                        }
                    case EventType.EscapeModeActivated:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EscapeModeActivated;
                            break;
                        }
                    case EventType.AVRDM1Alarm:
                        {
                            // Same lamp numbering and decoding as ECULamp, but with the AVR texts.
                            switch (eventEntry.SubTypeCode)
                            {
                                case 1:
                                    strDetail = string.Format(Properties.Network_NetworkUtils_Resources.AVRAmberLamp, LampStateString(eventEntry.AdditionalInfo));
                                    break;
                                case 2:
                                    strDetail = string.Format(Properties.Network_NetworkUtils_Resources.AVRRedLamp, LampStateString(eventEntry.AdditionalInfo));
                                    break;
                                case 3:
                                    strDetail = string.Format(Properties.Network_NetworkUtils_Resources.AVRProtectLamp, LampStateString(eventEntry.AdditionalInfo));
                                    break;
                                case 4:
                                    strDetail = string.Format(Properties.Network_NetworkUtils_Resources.AVRMalfunctionLamp, LampStateString(eventEntry.AdditionalInfo));
                                    break;
                                default:
                                    strDetail = Properties.Network_NetworkUtils_Resources.UnknownAVRLamp;
                                    break;
                            }
                            break;
                        }
                    case EventType.EscapeModeDeactivated:
                        {
                            strDetail = Properties.Network_NetworkUtils_Resources.EscapeModeDeactivated;
                            break;
                        }
                    default:
                        {
                            // Event types without a case of their own are shown by their numeric
                            // enum value.
                            strDetail = String.Format(Properties.Network_NetworkUtils_Resources.EventDetail_EventCode, (int)this.eventEntry.EventType);
                            break;
                        }
                }

                return strDetail;
            }
        }

        /// <summary>
        /// Generates a String representation of an amber or red LED state, e.g ON SLOW
        /// FLASH.
        /// </summary>
        /// <param name="value">A 16 bit value where bits 8-15 represent the LampState,
        /// and bits 0-7 represent the LampFlash value.</param>
        /// <returns>A string for display in the UI.</returns>
        private string LampStateString(int value)
        {
            // Bits 8–15 hold the lamp state; e.g. 0x0103 gives state 1 and flash 3.
            int lampState = ((0x0000FF00) & value) >> 8;
            // Bits 0–7 hold the flash mode, which is consulted only when the lamp is on.
            int lampFlash = (0x000000FF) & value;
            string lampStateString;

            switch (lampState)
            {
                case 0:
                    lampStateString = Properties.Network_NetworkUtils_Resources.Off;
                    break;

                case 1:
                    lampStateString = Properties.Network_NetworkUtils_Resources.On;
                    break;

                // Any state other than 0 or 1 is displayed with the unknown-state text and logged.
                default:
                    lampStateString = global::DorsaTro.NetworkUtils.Properties.Network_NetworkUtils_Resources.UnknownLampState;
                    Diagnostics.Log("Unkown lamp state value - {0} - defaulting to OFF", lampState);
                    break;
            }

            // Flash suffixes apply only to a lamp that is on; off and unknown states return the
            // bare state text.
            if (lampState == 1)
            {
                // Flash 0 is slow, 1 fast and 3 steady; e.g. 0x0103 yields the On text followed by
                // the Steady text. Flash 2 and any other value leave the On text without a suffix.
                switch (lampFlash)
                {
                    case 0:
                        // Slow flash
                        lampStateString = string.Format("{0} {1}", lampStateString, Properties.Network_NetworkUtils_Resources.SlowFlash);
                        break;

                    case 1:
                        // Fast flash
                        lampStateString = string.Format("{0} {1}", lampStateString, Properties.Network_NetworkUtils_Resources.FastFlash);
                        break;

                    case 3:
                        // Steady on
                        lampStateString = string.Format("{0} {1}", lampStateString, Properties.Network_NetworkUtils_Resources.Steady);
                        break;

                    default:
                        break;
                }
            }

            return lampStateString;
        }

        /// <summary>
        /// A string identifying the device that the <see cref="EventEntry"/>
        /// relates to, paired with a <see cref="DeviceName"/>.
        /// </summary>
        public override String DeviceId
        {
            get
            {
                // Formats the numeric device identifier with a decimal-integer format string taken
                // from the resources.
                return targetInfo.DeviceID.ToString(Properties.Network_NetworkUtils_Resources.Format_DecimalInteger);
            }
        }

        /// <summary>
        /// A user readable string identifying the device that the <see cref="EventEntry"/>
        /// relates to, paired with a <see cref="DeviceId"/>.
        /// </summary>
        public override String DeviceName
        {
            get
            {
                // Shows the device's version of the ManagerOrConfigTool type.
                return targetInfo.Version(VersionType.ManagerOrConfigTool).ToString();
            }
        }

        /// <summary>
        /// The description of the event log entry that should be displayed in an
        /// event heading.
        /// </summary>
        public override String Event
        {
            // Gives a short category heading, and several types share one heading, e.g. all three
            // remote display events map to the RemoteDisplay text; Detail tells them apart.
            get
            {
                string eventSummary;

                switch (this.eventEntry.EventType)
                {
                    // The Initialise heading is shared by the three initialisation event types.
                    case EventType.Initialised:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_Initialise;
                            break;
                        }
                    case EventType.Restart:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_Restart;
                            break;
                        }
                    case EventType.MainsFail:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_Mains;
                            break;
                        }
                    case EventType.MainsReturn:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_Mains;
                            break;
                        }
                    case EventType.AccumulatedInstrumentationInitialised:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_Initialise;
                            break;
                        }
                    case EventType.UserCalibrationInitialised:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_Initialise;
                            break;
                        }
                    case EventType.NamedLatchedWarning:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_Warning;
                            break;
                        }
                    case EventType.NamedShutdown:
                    case EventType.UnnamedShutdown:
                    case EventType.ExpansionShutdown:
                        {
                            // AdditionalInfo 1 marks the shutdown as blocked; any other value
                            // gives the plain shutdown heading.
                            if (this.eventEntry.AdditionalInfo == 1)
                            {
                                eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_BlockedShutdown;
                            }
                            else
                            {
                                eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_Shutdown;
                            }
                            break;
                        }
                    case EventType.NamedTrip:
                    case EventType.UnnamedTrip:
                    case EventType.ExpansionTrip:
                        {
                            // Trip headings depend on both AdditionalInfo and the configured
                            // starters count, so Trip works them out.
                            eventSummary = Trip(eventEntry);
                            break;
                        }
                    case EventType.UnnamedLatchedWarning:
                    case EventType.ExpansionLatchedWarning:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_Warning;
                            break;
                        }
                    // The three ECU event types share one heading; Detail tells a decoded alarm,
                    // an overflow and a lamp change apart.
                    case EventType.ECUAlarm:
                    case EventType.DTCOverflow:
                    case EventType.ECULamp:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_ECU;
                            break;
                        }
                    case EventType.AVRDM1Alarm:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_AVR;
                            break;
                        }
                    case EventType.NamedControlledShutdown:
                    case EventType.UnnamedControlledShutdown:
                    case EventType.ExpansionControlledShutdown:
                        {
                            // Same blocked flag as for shutdowns: AdditionalInfo 1 selects the
                            // blocked controlled-shutdown heading.
                            if (this.eventEntry.AdditionalInfo == 1)
                            {
                                eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_BlockedControlledShutdown;
                            }
                            else
                            {
                                eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_ControlledShutdown;
                            }
                            break;
                        }
                    case EventType.GeneratorStart:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_GenStart;
                            break;
                        }
                    case EventType.GeneratorStop:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_GenStop;
                            break;
                        }
                    case EventType.Undefined:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_UndefinedEvent;
                            break;
                        }
                    case EventType.LossOfRemoteDisplayComms:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_RemoteDisplay;
                            break;
                        }
                    case EventType.RemoteDisplayRegistered:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_RemoteDisplay;
                            break;
                        }
                    case EventType.WaitingForRemoteDisplay:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_RemoteDisplay;
                            break;
                        }
                    case EventType.FuelLevel:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_FuelLevel;
                            break;
                        }
                    case EventType.FuelMonitoring:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_Fuel;
                            break;
                        }
                    case EventType.EngineStartAttempt:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_Start;
                            break;
                        }
                    case EventType.EngineStopped:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_Stop;
                            break;
                        }
                    case EventType.S1Fail:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_S1Fail;
                            break;
                        }
                    case EventType.S1Return:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_S1Return;
                            break;
                        }
                    case EventType.S2Start:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_S2Start;
                            break;
                        }
                    case EventType.S2Stop:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_S2Stop;
                            break;
                        }
                    // All four bus events share the Bus heading; Detail names the specific change.
                    case EventType.BusOffLoad:
                    case EventType.BusOnLoad:
                    case EventType.BusOpen:
                    case EventType.BusClosed:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_Bus;
                            break;
                        }
                    case EventType.BatteryVoltage:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_Battery;
                            break;
                        }
                    case EventType.SourceStatus:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.EventDetail_SourceMonitor;
                            break;
                        }
                    // Unlisted types get a generic heading, whereas Detail shows their numeric
                    // type.
                    default:
                        {
                            eventSummary = Properties.Network_NetworkUtils_Resources.Event;
                            break;
                        }
                }

                return eventSummary;
            }
        }

        /// <summary>
        /// Builds the trip heading from AdditionalInfo (1 blocked, 2 running, anything else plain)
        /// and the starters count from StartersPerEngine.
        /// </summary>
        private string Trip(ModuleEventEntry eventEntry)
        {
            // A negative parsed count becomes a large uint here, so it matches neither 0 nor 1.
            uint starters = (uint)StartersPerEngine();

            // Stays empty when no rule matches, e.g. a plain trip with 2 starters gives an empty
            // heading.
            String tripDetail = string.Empty;

            // Blocked: 0 starters gives the BlockedETrip text and 1 gives the
            // BlockedControlledShutdown text; other counts leave the heading empty.
            if (this.eventEntry.AdditionalInfo == 1)
            {
                switch (starters)
                {
                    case 0:
                        {
                            tripDetail = Network_NetworkUtils_Resources.EventDetail_BlockedETrip;
                            break;
                        }
                    case 1:
                        {
                            tripDetail = Network_NetworkUtils_Resources.EventDetail_BlockedControlledShutdown;
                            break;
                        }
                    default:
                        break;
                }
            }
            else if (this.eventEntry.AdditionalInfo == 2)
            {
                // AdditionalInfo 2 gives the RunningETrip text whatever the starters count.
                tripDetail = Network_NetworkUtils_Resources.EventDetail_RunningETrip;
            }
            else
            {
                // Plain trip: 0 starters gives ETrip and 1 gives ControlledShutdown, so the same
                // event type reads differently depending on configuration.
                switch (starters)
                {
                    case 0:
                        {
                            tripDetail = Network_NetworkUtils_Resources.EventDetail_ETrip;
                            break;
                        }
                    case 1:
                        {
                            tripDetail = Network_NetworkUtils_Resources.EventDetail_ControlledShutdown;
                            break;
                        }
                    default:
                        break;
                }
            }

            return tripDetail;
        }

        /// <summary>
        /// Fetches the starters allowed configurable from the module configuration, and protects against a null
        /// result, which can be returned if the target hasn't provided this information, or provides
        /// it as a non decimal value.
        /// </summary>
        /// <return>
        /// The starters allowed configurable value, 0 if the value is not known or not available to form this value
        /// </return>
        private int StartersPerEngine()
        {
            // The result defaults to 0, which Trip treats the same as a configuration with zero
            // starters.
            int startersPerStarter = 0;

            // Reuses a previously parsed count, so once a parse has succeeded the dictionary is
            // not searched again for this entry.
            if (startersPerEngine != null)
            {
                startersPerStarter = (int) startersPerEngine;
            }
            else
            {
                try
                {
                    // Takes the value of the first configuration item with this description from
                    // the named dictionary; no match yields null.
                    string sNumStarters = networkOfCaches.FindDictionary<ModuleConfigurationInfo>("BINENCDES_DATA_4D")
                        .Where(x =>
                            x.Description == "Starters Allowed")
                        .Select(x => x.Value)
                        .FirstOrDefault();

                    // Empty or missing values return 0 without being cached, so the next call
                    // looks again and can pick up a count that reaches the cache later.
                    if (!string.IsNullOrEmpty(sNumStarters))
                    {
                        // Int32.Parse uses the current culture and throws on text that is not an
                        // integer, which the catch below turns into 0; e.g. "2" is cached as 2.
                        startersPerStarter = Int32.Parse(sNumStarters);
                        startersPerEngine = startersPerStarter;
                    }
                }
                catch (Exception)
                {
                    // Any exception from the lookup or the parse yields 0 and leaves the cache
                    // empty.
                    startersPerStarter = 0;
                }
            }

            return startersPerStarter;
        }

        /// <summary>
        /// The <see cref="EventType"/> for this EventEntry.
        /// </summary>
        public EventType EventType
        {
            get
            {
                return eventEntry.EventType;
            }
        }

        /// <summary>
        /// Hours Run at the time of the event.
        /// </summary>
        public override TimeSpan HoursRun
        {
            get
            {
                // The record holds run time in seconds, so 7200 becomes a two-hour TimeSpan.
                return TimeSpan.FromSeconds(eventEntry.HoursRun);
            }
        }

        /// <summary>
        /// A indicator that this <see cref="RuntimeEventEntry"/> is performing at least
        /// one fetch.
        /// </summary>
        public bool IsFetching
        {
            get
            {
                // True while any name lookup recorded by Detail is still outstanding; each flag is
                // cleared only by its own namer's update handler.
                return requiresAlarmNames || requiresDigInNames;
            }
        }

        /// <summary>
        /// A date time structure representing the timestamp of the event, assuming
        /// that the event timestamp is known.
        /// <para>
        /// Defaults to null if the event timestamp is not known.
        /// </para>
        /// </summary>
        /// <seealso cref="TimeStampDate"/>
        public override DateTime? TimeStamp
        {
            // Returns null for the sentinel value and for the first seven days, which
            // TimeStampDate shows only as a day name and not as a calendar date.
            get
            {
                DateTime? eventTime = null;

                // The unsigned timestamp is reinterpreted as int only for the sentinel test.
                if (!ScadaSentinals.IsSentinalValue(ScadaUnitType.Unsigned32Bit, (int)eventEntry.TimeStamp))
                {
                    // Days and leftover seconds are added separately to the 1970-01-01 base, e.g.
                    // 864000 gives 10 days and 0 seconds, i.e. 1970-01-11 00:00.
                    uint seconds = eventEntry.TimeStamp % SecondsPerDay;
                    uint days = eventEntry.TimeStamp / SecondsPerDay;

                    // Timestamps under 604800 seconds never yield a date here; only a debug
                    // message is written and null is returned.
                    if (days >= 0 && days <= 6)
                    {
                        DebugFlag.WriteLine("Calculation of actual date failed. Value should never be between 0 and 6 (inclusive).");
                    }
                    else
                    {
                        // new DateTime(1970, 1, 1) has an unspecified kind, and no time zone
                        // conversion is applied.
                        eventTime = new DateTime(1970, 1, 1).AddDays(days).AddSeconds(seconds);
                    }
                }
                else
                {
                    // Sentinel timestamps give null.
                    DebugFlag.WriteLine("Invalid timestamp");
                }

                return eventTime;
            }
        }

        /// <summary>
        /// A string representing the timestamp date of the event in the user's
        /// UI regional settings.
        /// <para>
        /// Events within the first week show the day of the week, events within the
        /// first 52 weeks show the day and week number, later events show the date.
        /// </para>
        /// </summary>
        public string TimeStampDate
        {
            // Picks one of three display forms by timestamp size: days 0–6 show a day name, days
            // 7–363 a day name and week number, and day 364 onward a short date.
            get
            {
                string time;

                if (!ScadaSentinals.IsSentinalValue(ScadaUnitType.Unsigned32Bit, (int)eventEntry.TimeStamp))
                {
                    uint seconds = eventEntry.TimeStamp % SecondsPerDay;
                    uint days = eventEntry.TimeStamp / SecondsPerDay;
                    // One-based week number; e.g. 700000 seconds holds 1 whole week, so weeks is
                    // 2.
                    uint weeks = (eventEntry.TimeStamp / SecondsPerWeek) + 1;

                    // Adding one moves day 0 to DayNames index 1. DayNames starts with Sunday, so
                    // day 0 shows as Monday; e.g. days 8 gives index 2.
                    uint day_of_week = (uint)((days + 1) % 7);
                    string displayDay = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.DayNames[day_of_week];

                    // The first seven days show only the day name, with no week or date.
                    if (days >= 0 && days <= 6)
                    {
                        time = displayDay;
                    }
                    else if ((weeks > 1) && (weeks <= 52))
                    {
                        // Weeks 2 to 52 cover days 7 to 363, since 52 × 604800 seconds is day 364.
                        // For example, 700000 gives the name at DayNames index 2, then the Week
                        // text, then 2.
                        time = displayDay + " " + Network_NetworkUtils_Resources.EventDetail_Week + " " + weeks;
                    }
                    else
                    {
                        // From week 53 on, the timestamp becomes a calendar date counted from
                        // 1970-01-01 and formatted with the current culture's short date pattern.
                        time = (new DateTime(1970, 1, 1).AddDays(days).AddSeconds(seconds)).ToShortDateString();
                    }
                }
                else
                {
                    // Sentinel timestamps show the invalid-timestamp text here rather than null.
                    time = Network_NetworkUtils_Resources.InvalidTimestamp;
                }

                return time;
            }
        }

        /// <summary>
        /// A string representing the timestamp time of the event in the user's
        /// UI regional settings.
        /// </summary>
        public string TimeStampTime
        {
            // Only the time of day is shown, so both branches come down to the seconds within the
            // day; e.g. 90061 gives 3661 seconds, 01:01 in the current culture's short time
            // format.
            get
            {
                string displayTime;

                if (!ScadaSentinals.IsSentinalValue(ScadaUnitType.Unsigned32Bit, (int)eventEntry.TimeStamp))
                {
                    uint seconds = eventEntry.TimeStamp % SecondsPerDay;
                    uint days = eventEntry.TimeStamp / SecondsPerDay;

                    if (days >= 0 && days <= 6)
                    {
                        // For first-week timestamps the seconds are added to today's date, which
                        // only carries the time for formatting.
                        DateTime lclTime = DateTime.Today;
                        DateTime displayDate = lclTime.AddSeconds(seconds);

                        displayTime = displayDate.ToShortTimeString();
                    }
                    else
                    {
                        // Later timestamps build the full date first, though only its time of day
                        // is printed.
                        DateTime lclTime = new DateTime(1970, 1, 1);
                        lclTime = lclTime.AddDays(days);
                        DateTime displayDate = lclTime.AddSeconds(seconds);

                        displayTime = displayDate.ToShortTimeString();
                    }
                }
                else
                {
                    displayTime = Network_NetworkUtils_Resources.InvalidTimestamp;
                }

                return displayTime;
            }
        }

        /// <summary>
        /// Reading Detail runs the namer queries, which may set the pending flags. The result is
        /// true only when a named alarm's name was unavailable, because a missing digital input
        /// name still gives non-null detail.
        /// </summary>
        public bool FetchIfRequired()
        {
            return (Detail == null);
        }

        /// <summary>
        /// Decodes an ECU trouble code using the most recent engine for the module.
        /// </summary>
        /// <param name="moduleId">The identifier of the module the engine belongs to.</param>
        /// <param name="value">The raw trouble code.</param>
        /// <returns>The name of the ECU alarm represented, or a string identifying the
        /// raw ECU alarm value if the name can not be established.</returns>
        private static string DecodeTroubleCode(UInt16 moduleId, int value)
        {
            // Uses the engine EngineCreator most recently created for this module; without one,
            // the raw code is formatted with the ECUAlarmCode text instead.
            IEngine engine = EngineCreator.MostRecentEngineFor(moduleId);
            if (engine != null)
            {
                // The int code is passed to the engine's decoder as a uint.
                return engine.DecodeTroubleCode((uint)value);
            }
            else
            {
                return string.Format(Properties.Network_NetworkUtils_Resources.ECUAlarmCode, value);
            }
        }

        /// <summary>
        /// Returns the namer's name, or returns null and sets requiresAlarmNames when the namer
        /// reports it cannot answer yet, so HandleUpdatedAlarmName can raise FetchComplete later.
        /// </summary>
        private string FetchOrUpdateAlarmName(UInt16 alarmNumber)
        {
            string alarmName;
            if (!alarmNamer.NamedAlarmString(alarmNumber, out alarmName))
            {
                requiresAlarmNames = true;
                alarmName = null;
            }
            return alarmName;
        }

        private string FetchOrUpdateAlarmOrInputName(UInt16 inputNumber)
        {
            StringBuilder buildString = new StringBuilder();
            // GetDefault is given the UnnamedAlarm text, a space and the input number as the
            // fallback for an input with no loading name; that string is built on every call.
            buildString.Append(digInLoadingNames.GetDefault(inputNumber,
                Properties.Network_NetworkUtils_Resources.UnnamedAlarm + ' ' + inputNumber));

            string digInName;
            // A known input name is appended in braces, e.g. the name Oil gives the placeholder
            // followed by {Oil}; the doubled braces in the format produce literal braces.
            if (digInNamer.DigitalInputString(inputNumber, 0xa0, out digInName))
            {
                buildString.AppendFormat("{{{0}}}", digInName);
            }
            else
            {
                // Otherwise only the placeholder is returned, and the pending flag is set so the
                // digital input update handler can raise FetchComplete.
                requiresDigInNames = true;
            }
            return buildString.ToString();
        }

        /// <summary>
        /// Handle an alarm name cache update, resetting the requires alarm named
        /// state flag, and if we are no longer fetching any data, publish an
        /// update halting fetch event to signal to listeners that the data is fresh.
        /// </summary>
        /// <param name="sender">Unused.</param>
        /// <param name="e">Unused.</param>
        private void HandleUpdatedAlarmName(object sender, EventArgs e)
        {
            // Updates that arrive while this entry is not waiting are ignored, so an entry whose
            // Detail was never read never raises FetchComplete.
            if (requiresAlarmNames)
            {
                requiresAlarmNames = false;
                // If a digital input name is still pending, the event waits until
                // HandleUpdatedDigitalInputName clears that flag, so one round of missing names
                // raises FetchComplete once.
                if (!IsFetching && FetchComplete != null)
                {
                    FetchComplete(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Handle an digital input name cache update, resetting the requires
        /// digital input named state flag, and if we are no longer fetching any
        /// data, publish an update halting fetch event to signal to listeners
        /// that the data is fresh.
        /// </summary>
        /// <param name="sender">Unused.</param>
        /// <param name="e">Unused.</param>
        private void HandleUpdatedDigitalInputName(object sender, DigitalInputNameUpdateArgs e)
        {
            // Mirrors HandleUpdatedAlarmName for digital input names; the event args are not
            // inspected, so any update clears the flag.
            if (requiresDigInNames)
            {
                requiresDigInNames = false;
                if (!IsFetching && FetchComplete != null)
                {
                    FetchComplete(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Two entries are equal when device identity, site and generator match and every raw field
        /// of the device record is the same; names resolved through the namers play no part.
        /// </summary>
        public bool Equals(RuntimeEventEntry other)
        {
            return DeviceId == other.DeviceId &&
                   DeviceName == other.DeviceName &&
                   SiteId == other.SiteId &&
                   GeneratorId == other.GeneratorId &&
                   eventEntry.TimeStamp == other.eventEntry.TimeStamp &&
                   eventEntry.HoursRun == other.eventEntry.HoursRun &&
                   eventEntry.EventType == other.eventEntry.EventType &&
                   eventEntry.SubTypeCode == other.eventEntry.SubTypeCode &&
                   eventEntry.AdditionalInfo == other.eventEntry.AdditionalInfo;
        }
    }
}
