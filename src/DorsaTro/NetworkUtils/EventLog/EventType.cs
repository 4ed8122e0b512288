using System.Linq;
using ProtoBuf;

namespace DorsaTro.NetworkUtils.EventLog
{
    /// <summary>
    /// Values applied to the '<see cref="EventCode"/>' field of an event, which gives a high-level description
	/// of the nature of the event. Second-tier subdivision is up to specific event types.
	/// </summary>
	/// <remarks>
	/// This list should be contiguous (apart from the unused 0 zero). That is, each event code shuld be
	/// one value higher than the preceeding one. If any hole is present, no event codes should be moved.
	/// For backward compatibility new events APPEND new codes. If an existing event type has its code
	/// changed then unpredictable results will occur..
	/// </remarks>
	[ProtoContract]
    public enum EventType : ushort
    {
        /// <summary>
        /// Zero is never used as a real event.
        /// </summary>
        [ProtoEnum]
        Undefined = 0,

        [ProtoEnum]
        Initialised = 1,
        
        [ProtoEnum]
        Restart = 2,

        [ProtoEnum]
        MainsFail = 3,
		
        [ProtoEnum]
        MainsReturn = 4,
        
        [ProtoEnum]
        AccumulatedInstrumentationInitialised = 5,

        [ProtoEnum]
        UserCalibrationInitialised = 6,

        [ProtoEnum]
        NamedShutdown = 7,

        [ProtoEnum]
        NamedTrip = 8,

        [ProtoEnum]
        NamedLatchedWarning = 9,

        [ProtoEnum]
        UnnamedShutdown = 10,

        [ProtoEnum]
        UnnamedTrip = 11,

        [ProtoEnum]
        UnnamedLatchedWarning = 12,

        [ProtoEnum]
        ExpansionShutdown = 13,

        [ProtoEnum]
        ExpansionTrip = 14,

        [ProtoEnum]
        ExpansionLatchedWarning = 15,

        [ProtoEnum]
        ECUAlarm = 16,

        /// <summary>
        /// Codes are stored by number, so no existing value may be renumbered; new events go at the
        /// end.
        /// </summary>
        [ProtoEnum]
        GeneratorStart = 17,
        [ProtoEnum]
        GeneratorStop = 18,
        [ProtoEnum]
        WaitingForRemoteDisplay = 19,
        [ProtoEnum]
        RemoteDisplayRegistered = 20,
        [ProtoEnum]
        LossOfRemoteDisplayComms = 21,
        [ProtoEnum]
        FuelLevel = 22,
        [ProtoEnum]
        FuelMonitoring = 23,
        [ProtoEnum]
        EngineStartAttempt = 24,
        [ProtoEnum]
        EngineStopped = 25,
        [ProtoEnum]
        S1Fail = 26,
        [ProtoEnum]
        S1Return = 27,
        [ProtoEnum]
        S2Start = 28,
        [ProtoEnum]
        S2Stop = 29,
        [ProtoEnum]
        BusOffLoad = 30,
        [ProtoEnum]
        BusOnLoad = 31,
        [ProtoEnum]
        BusOpen = 32,
        [ProtoEnum]
        BusClosed = 33,
        [ProtoEnum]
        DTCOverflow = 34,
        [ProtoEnum]
        ECULamp = 35,
        [ProtoEnum]
        BatteryVoltage = 36,
        [ProtoEnum]
        AlarmReset = 37,
        [ProtoEnum]
        SupervisionEnabled = 38,
        [ProtoEnum]
        SupervisionDisabled = 39,
        [ProtoEnum]
        SourceStatus = 40,
        [ProtoEnum]
        NamedControlledShutdown = 41,
        [ProtoEnum]
        UnnamedControlledShutdown = 42,
        [ProtoEnum]
        ExpansionControlledShutdown = 43,

        /// <summary>
        /// Codes 44 to 47 are not used; the summary asks that no codes be moved to fill them.
        /// </summary>
        [ProtoEnum]
        EscapeModeActivated = 48,
        [ProtoEnum]
        AVRDM1Alarm = 49,
        /// <summary>
        /// The highest code in use; a new event takes 51.
        /// </summary>
        [ProtoEnum]
        EscapeModeDeactivated =50
    }
}
