/*
 * Reads a fixed set of identification and version register blocks from one module and tracks each
 * run with a small state machine. BeginFetch issues every block read at once and counts them in
 * numberOfPendingRequests. Each RequestCompleted, and each RequestFailed that drops its request,
 * lowers that count. The response that brings it to zero either hands the blocks, stored by start
 * address, to ProcessResults or, while stopping or restarting, reports Stopped through the
 * Completed event. Stop and Start do not cancel reads in flight; they only change the state, so
 * the remaining responses drain first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DorsaTro.PELRETOThreading;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.ScadaComms
{
  /// <summary>
  /// Module information fetcher. Used to fetch versions and options
  /// allowed/disallowed information from a module. Does not communicate
  /// regarding any parameters.
  /// </summary>
  public partial class ModuleInfoFetcher : IGenCommReadFeedback, IDisposable
  {
    //===============================================================
    #region Enums

    public enum State
    {
      Idle,
      Running,
      Completed,
      CompletedInvalid, 
      Stopped,
      /// <summary>
      /// Stopping and Restarting both mean reads are still outstanding; the fetcher leaves them
      /// only when the pending count reaches zero in a feedback callback.
      /// </summary>
      Stopping,
      Restarting
    }

    #endregion

    //===============================================================
    #region Class 

    //===============================================================
    #region Class: VersionReadSpec

    private partial class VersionReadSpec
    {
      //=============================
      #region Public

      public VersionReadSpec(VersionType type, ushort address, byte count, VersionReadMode mode)
      {
        //---
        this.Type = type;
        this.Address = address;
        this.Count = count;
        this.Mode = mode;

        //---
      }

      #endregion

      //=============================
      #region Public: Constants 

      public readonly VersionType Type;
      /// <summary>
      /// Start address of the block, read in BeginFetch, that holds this value.
      /// </summary>
      public readonly ushort Address;
      public readonly byte Count;

      #endregion
    }
    #endregion

    #endregion

    //===============================================================
    #region Private: Fields

    private GenCommModule module;
    /// <summary>
    /// Set only by the second constructor; otherwise it stays false.
    /// </summary>
    private bool doAlternativeLanguages;
    private State currentState;
    /// <summary>
    /// Counts reads issued but not yet answered or dropped; a request that is re-issued after a
    /// failure stays counted once.
    /// </summary>
    private int numberOfPendingRequests;
    private ThreadChecker threadChecker = new ThreadChecker();
    private ModuleVersionInfo info;
    /// <summary>
    /// Raw register blocks of the current run, keyed by the start address of each read; a repeated
    /// response for the same address overwrites the earlier one.
    /// </summary>
    private Dictionary<ushort, IList<ushort>> state;
    private GenCommReadFeedbackProxy feedbackProxy;
    /// <summary>
    /// Cleared at the start of every run and set once the alternative language slot reads are
    /// queued.
    /// </summary>
    private bool doingAlternativeLanguages;
    private bool invalidResult;
    private VersionReadSpec[] versionReadSpecs;

    #endregion

    //===============================================================
    #region Public: Events

    public event EventHandler<ModuleInfoCompletedEventArgs> Completed;

    #endregion

    //===============================================================
    #region Public

    //================================================================
    #region Constructor

    //-------------------------------------------------------------------------
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="module">
    /// PELRETO module object.
    /// </param>
    public ModuleInfoFetcher(GenCommModule module)
    {
      // Entries with the same address share one block read queued in BeginFetch, and the third
      // column is stored in Count as the word position inside that block. For example,
      // currentScada at 0x8D00 with 11 is word 11 of the 18-word read at 0x8D00.
      this.versionReadSpecs = new VersionReadSpec [] 
      {
        //version type                                        //address  offset  mode
        new VersionReadSpec(VersionType.manufacturerCode,                  0x300,   0,  VersionReadMode.Value),
        new VersionReadSpec(VersionType.modelNumber,                       0x300,   1,  VersionReadMode.Value),
        new VersionReadSpec(VersionType.requiredConfiguration,             0x8C00,  0,  VersionReadMode.Version),
        new VersionReadSpec(VersionType.requiredScada,                     0x8C00,  1,  VersionReadMode.Version),
        new VersionReadSpec(VersionType.requiredEngineInterface,           0x8C00,  2,  VersionReadMode.Version),
        new VersionReadSpec(VersionType.requiredLanguage,                  0x8C00,  3,  VersionReadMode.Version),
        new VersionReadSpec(VersionType.requiredExpansionConfiguration,    0x8C00,  4,  VersionReadMode.Version),
        
        new VersionReadSpec(VersionType.requiredLanguageFileType,          0x8C05,  0,  VersionReadMode.Optional),
        new VersionReadSpec(VersionType.requiredLanguageModuleClass,       0x8C06,  0,  VersionReadMode.Optional),
        new VersionReadSpec(VersionType.requiredFlashToolVersion,          0x8C0D,  0,  VersionReadMode.Optional), 
        new VersionReadSpec(VersionType.languageLockFeature,               0x8DF4,  0,  VersionReadMode.Optional), 
        new VersionReadSpec(VersionType.alternativeLanguageSlotCount,      0x8DF7,  0,  VersionReadMode.Optional), 
        new VersionReadSpec(VersionType.requiredScadaSuite,                0x8C07,  0,  VersionReadMode.Optional),
        new VersionReadSpec(VersionType.minumimConfiguration,              0x8C07,  1,  VersionReadMode.Optional),
        new VersionReadSpec(VersionType.minimumScada,                      0x8C07,  2,  VersionReadMode.Optional),
        new VersionReadSpec(VersionType.minimumScadaSuite,                 0x8C07,  3,  VersionReadMode.Optional),

        new VersionReadSpec(VersionType.requiredChargerDisplayFileMajorVersion, 0x8C0E,  0,  VersionReadMode.Optional),

        new VersionReadSpec(VersionType.currentSoftware,                   0x8D00,  0,  VersionReadMode.Value),
        new VersionReadSpec(VersionType.currentConfiguration,              0x8D00,  1,  VersionReadMode.Custom),
        new VersionReadSpec(VersionType.currentEngineInterface,            0x8D00,  2,  VersionReadMode.Version),
        new VersionReadSpec(VersionType.currentEngineModuleInterface,      0x8D00,  3,  VersionReadMode.Version),
        new VersionReadSpec(VersionType.currentEngineModule,               0x8D00,  4,  VersionReadMode.Version),
        new VersionReadSpec(VersionType.currentEngineType,                 0x8D00,  5,  VersionReadMode.Version),
        new VersionReadSpec(VersionType.currentEngineTypeFlags,            0x8D00,  6,  VersionReadMode.Custom),
        
        new VersionReadSpec(VersionType.current1stLanguageCode,            0x8D00,  7,  VersionReadMode.Custom),
        new VersionReadSpec(VersionType.current1stLanguageVersion,         0x8D00,  8,  VersionReadMode.Custom),
        new VersionReadSpec(VersionType.current2ndLanguageCode,            0x8D00,  9,  VersionReadMode.Custom),
        new VersionReadSpec(VersionType.current2ndLanguageVersion,         0x8D00,  10,  VersionReadMode.Custom),

        new VersionReadSpec(VersionType.currentScada,                      0x8D00,  11, VersionReadMode.Version),
        new VersionReadSpec(VersionType.currentBootloader,                 0x8D00,  12, VersionReadMode.Version),
        new VersionReadSpec(VersionType.currentExpansionConfiguration,     0x8D00,  17, VersionReadMode.Version),
        new VersionReadSpec(VersionType.currentEngineModuleBuild,          0x8DEA,  0,  VersionReadMode.Optional),
        new VersionReadSpec(VersionType.currentDisplayDefinitionVersion,   0x8DF3,  0,  VersionReadMode.Optional),
        new VersionReadSpec(VersionType.hardwareBitFlags,                  0x8DF5,  0,  VersionReadMode.Optional),
        new VersionReadSpec(VersionType.fileCompressionFlags,              0x8DDA,  0,   VersionReadMode.Optional),
        new VersionReadSpec(VersionType.fileCompressionVersion,            0x8DDA,  1,  VersionReadMode.Optional),
        new VersionReadSpec(VersionType.configWriteStatus,                 0x8DE9,  0,   VersionReadMode.Optional),

        new VersionReadSpec(VersionType.controlFunctionFlags0,             0x1000,  0,   VersionReadMode.Optional),
        new VersionReadSpec(VersionType.controlFunctionFlags1,             0x1000,  1,   VersionReadMode.Optional),
        new VersionReadSpec(VersionType.controlFunctionFlags2,             0x1000,  2,   VersionReadMode.Optional),
        new VersionReadSpec(VersionType.controlFunctionFlags3,             0x1000,  3,   VersionReadMode.Optional),
        new VersionReadSpec(VersionType.controlFunctionFlags4,             0x1000,  4,   VersionReadMode.Optional),
        new VersionReadSpec(VersionType.controlFunctionFlags5,             0x1000,  5,   VersionReadMode.Optional),
        new VersionReadSpec(VersionType.controlFunctionFlags6,             0x1000,  6,   VersionReadMode.Optional),
        new VersionReadSpec(VersionType.controlFunctionFlags7,             0x1000,  7,   VersionReadMode.Optional),

        new VersionReadSpec(VersionType.requiredWebServerFileType,         0x8C10,    0,   VersionReadMode.Optional),
        new VersionReadSpec(VersionType.requiredWebServerFileVersion,      0x8C0F,    0,    VersionReadMode.Optional),

        new VersionReadSpec(VersionType.currentWebServerFileVersion,       0x8DF6,    0,   VersionReadMode.Optional),
      };

      this.module = module;
      this.currentState = State.Idle;
      // One proxy serves every read and retry of every run, so Dispose must not be called while
      // reads are outstanding.
      this.feedbackProxy = new GenCommReadFeedbackProxy(this);
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="module">
    /// PELRETO module object.
    /// </param>
    public ModuleInfoFetcher(GenCommModule module, bool doAlternativeLanguages) : this(module)
    {
      //---
      this.doAlternativeLanguages = doAlternativeLanguages;

      //---
    }

    #endregion

    //================================================================
    #region Public: Disposal

    //-------------------------------------------------------------------------
    /// <summary>
    /// Dispose disposable objects
    /// </summary>
    public void Dispose()
    {
      // Only the proxy is disposed; the module is passed in and stays with its owner.
      this.feedbackProxy.Dispose();
    }
    #endregion

    //================================================================
    #region Public: Methods

    //-------------------------------------------------------------------------
    /// <summary>
    /// Start the Version fetcher.
    /// </summary>
      public void Start()
    {
      //---
      this.threadChecker.Check();
      //---

      switch (this.currentState)
      {
        // Values outside the enum are ignored.
        default:
        return;

        //---
        case State.Idle:
        // A finished or idle fetcher starts a new run from scratch, and BeginFetch replaces the
        // previous info and register blocks.
        case State.Completed:
        case State.CompletedInvalid:
        this.BeginFetch();
        return;

        //---
        case State.Stopping:
        // Restart while draining: the new run is begun by the feedback handler once the last
        // outstanding response arrives, which keeps the pending count from mixing two runs.
        this.currentState = State.Restarting;
        return;

        //---
        case State.Running:
        // From Stopped, Start returns without fetching, the same as when a run or restart is
        // already under way.
        case State.Stopped:
        case State.Restarting:
        return;
        //---
      }
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// Stop the Version fetcher.
    /// </summary>
    public void Stop()
    {
      //---
      this.threadChecker.Check();
      //---

      switch (this.currentState)
      {
        //---
        case State.Idle:
        case State.Completed: 
        case State.CompletedInvalid: 
        case State.Stopped: 
        case State.Stopping:
        return;

        // Stop only marks the run as Stopping and outstanding responses keep arriving. A pending
        // restart is also turned back into a plain stop.
        case State.Running: 
        case State.Restarting:
        this.currentState = State.Stopping;
        return;
        //---
      }
    }

    #endregion

    //================================================================
    #region Public: Properties

    //-------------------------------------------------------------------------
    /// <summary>
    /// Get the current Version fetcher state
    /// </summary>
    public State CurrentState
    {
      get
      {
        return this.currentState;
      }
    }

    #endregion

    //================================================================
    #region Private: Methods
    
    //------------------------------------------------------------------------------
    /// <summary>
    /// Start the Version fetcher
    /// </summary>
    private void BeginFetch()
    {
      //---
      this.threadChecker.Check();
      //---

      //
      //Don't fetch while requests from a previous run are pending.
      //
      if (this.numberOfPendingRequests != 0)
      {
        // Holds on every path shown, because the restart handlers call BeginFetch only after the
        // count has dropped to zero.
        throw new DSEException(
          "One or more requests are still pending from a previous run!");
      }

      // Fresh containers for each run mean a restarted fetch never sees blocks or version values
      // from the one it replaced.
      this.currentState = State.Running;
      this.state = new Dictionary<ushort, IList<ushort>>();
      this.info  = new ModuleVersionInfo();
      this.doingAlternativeLanguages = false;
      // Nineteen block reads follow, so the count rises from 0 to 19. Each length reaches the
      // highest position the spec table uses at that address, e.g. 18 words at 0x8D00 because the
      // table goes up to position 17.
      this.QueueRead(0x300,   4);
      this.QueueRead(0x8C00,  5);
      this.QueueRead(0x8C07,  4);

      this.QueueRead(0x8C05,  1);
      this.QueueRead(0x8C06,  1);
      this.QueueRead(0x8C0D, 1);
      this.QueueRead(0x8C0E, 1);
      this.QueueRead(0x8DF4, 1);
      this.QueueRead(0x8DF7, 1);

      this.QueueRead(0x8D00, 18);
      this.QueueRead(0x8DDA, 2);
      this.QueueRead(0x8DE9, 1);

      this.QueueRead(0x8DEA, 1);
      this.QueueRead(0x8DF3, 1);
      this.QueueRead(0x8DF5, 1);

      this.QueueRead(0x1000, 8);

      this.QueueRead(0x8C10, 1);
      this.QueueRead(0x8C0F, 1);

      this.QueueRead(0x8DF6, 1);
    }

    //------------------------------------------------------------------------------
    /// <summary>
    /// Create the next request in the queue based on arguments provided
    /// </summary>
    /// <param name="startAddress"></param>
    /// <param name="registerCount"></param>
    private void QueueRead(UInt16 startAddress, int registerCount)
    {
      //---
      GenCommReadRequest request = new GenCommReadRequest(startAddress, registerCount, false);
      // Raised before the read is issued, so the count already includes this request when its
      // feedback lowers it.
      this.numberOfPendingRequests++;

      //---
      //Start the read
      this.module.ReadRegistersImmediate(request, this.feedbackProxy);
    }

    private void FetchAlternativeLanguages()
    {
      // Values above 6 are clamped, e.g. a reported count of 9 yields six reads at 0xC400 to
      // 0xC405.
      ushort requiredLanguageSlotCount = this.info.GetVersionValue(VersionType.alternativeLanguageSlotCount);
      requiredLanguageSlotCount = Math.Min(requiredLanguageSlotCount, (ushort)6);

      // A count of zero queues nothing and leaves the state and flag as they were.
      if (requiredLanguageSlotCount > 0)
      {
        this.doingAlternativeLanguages = true;
        // Returns the fetcher to Running so the slot responses are stored and the last one runs
        // ProcessResults again.
        this.currentState = State.Running;
        int slots = Math.Min(requiredLanguageSlotCount, (ushort)6);

        for (ushort slot = 0; slot < slots; slot++)
        {
          // Each slot is a 0x40 (64) register read at the next consecutive address, which is
          // within the 125-register limit enforced by ReadRegisters.
          this.QueueRead((ushort)(0xc400 + slot), 0x40);
        }
      }
    }

    private string RegistersToString(IList<UInt16> list)
    {
      StringBuilder sb = new StringBuilder();
      foreach (UInt16 registerValue in list)
      {
        // Each register becomes exactly one character, e.g. {0x41, 0x42} gives "AB"; no terminator
        // is searched for, so a zero register becomes a '\0' character in the result.
        sb.Append(Convert.ToChar(registerValue));
      }

      return sb.ToString();
    }

    private bool ReadEngineTypeFlags()
    {
      bool hasDeviceId = false;

      IList<UInt16> list;
      // If the 0x8D00 block is missing or too short, info is left untouched and false is returned.
      if (this.state.TryGetValue(0x8D00, out list) && list.Count >= 16)
      {
        ulong flags = 0;

        for (int word = 0; word < 4; word++)
        {
          // The four words are combined with the first one as the most significant. Words 0x0001,
          // 0x0000, 0x0000, 0x0002 give 0x0001000000000002. The shift clears the low 16 bits, so
          // the addition acts as an OR.
          flags <<= 16;
          flags  += list[13 + word];
        }

        // The device id is stored even when it is zero, but only a non-zero value counts as
        // present.
        this.info.SetDeviceId(flags);
        hasDeviceId = flags != 0;
      }

      return hasDeviceId;
    }

    #endregion

    //================================================================
    #region Public: Event notifications

    //-------------------------------------------------------------------------
    /// <summary>
    /// IGenCommReadFeedback interface.
    /// 
    /// A PELRETO module has received a successful read request.
    /// </summary>
    /// <param name="sender">
    /// Remote module object.
    /// </param>
    /// <param name="result">
    /// Result object.
    /// </param>
    public void RequestCompleted(object sender, GenCommReadResult result)
    {
      //---
      this.threadChecker.Check();
      //---

      switch (this.currentState)
      {
        //---
        case State.Running:
        // A response from an earlier run cannot land here, because a restart waits for the count
        // to reach zero before queuing new reads.
        this.state[result.StartAddress] = result.Values;
        this.numberOfPendingRequests--;
        if (this.numberOfPendingRequests == 0)
        {
          this.ProcessResults();
        }
        break;

        //---
        case State.Restarting:
        // Responses that arrive during a restart are discarded. The last one reports Stopped for
        // the abandoned run and then begins the new one, with the count already at zero as
        // BeginFetch requires.
        this.numberOfPendingRequests--;
        if (this.numberOfPendingRequests == 0)
        {
          this.NotifyCompleted(State.Stopped);
          this.currentState = State.Idle;
          this.BeginFetch();
        }
        break;

        //---
        case State.Stopping:
        this.numberOfPendingRequests--;
        if (this.numberOfPendingRequests == 0)
        {
          // Listeners get the partly filled info of the stopped run before the fetcher returns to
          // Idle.
          this.NotifyCompleted(State.Stopped);
          this.currentState = State.Idle;
        }
        break;

        //---
        default:
        // A response in Idle, Completed, CompletedInvalid or Stopped means the count and the state
        // have diverged.
        throw new DSEException(
          "Received a response while in a state other than running, restarting or stopping.");
      }
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// IGenCommReadFeedback interface.
    /// 
    /// A PELRETO module has failed a read request.
    /// </summary>
    /// <param name="sender">
    /// Remote module object.
    /// </param>
    /// <param name="request">
    /// Failed request object.
    /// </param>
    /// <param name="genCommError">
    /// Failure type.
    /// </param>
    public void RequestFailed(object sender, GenCommReadRequest request, GenCommError genCommError)
    {
      //---
      this.threadChecker.Check();
      //---

      State oldState = this.currentState;

      switch (oldState)
      {
        //---
        case State.Running:
        // Timeouts, gateway errors and failures of non-optional blocks re-issue the same request
        // without changing the count, so the run cannot finish until that block arrives. Only an
        // optional block with another error is dropped and left out of the state dictionary.
        if (genCommError.IsTimeoutError || genCommError.IsGatewayError || !this.IsOptionalRequest(request))
        {
          this.module.ReadRegistersImmediate(request, this.feedbackProxy);
          return;
        }

        this.numberOfPendingRequests--;
        if (this.numberOfPendingRequests == 0)
        {
          this.ProcessResults();
        }
        break;

        //---
        case State.Restarting:
        this.numberOfPendingRequests--;
        if (this.numberOfPendingRequests == 0)
        {
          // Unlike the RequestCompleted path, the state is not set to Idle first. BeginFetch sets
          // Running itself, so the result is the same.
          this.NotifyCompleted(State.Stopped);
          this.BeginFetch();
        }
        break;

        //---
        case State.Stopping:
        this.numberOfPendingRequests--;
        if (this.numberOfPendingRequests == 0)
        {
          this.NotifyCompleted(State.Stopped);
          this.currentState = State.Idle;
        }
        // Failures in any other state are ignored, whereas a stray success throws.
        break;
      }
    }

    #endregion

    //================================================================
    #region Public: Properties

    //-------------------------------------------------------------------------
    /// <summary>
    /// IGenCommReadFeedback interface.
    /// 
    /// Is the client still active?
    /// </summary>
    public bool Active 
    { 
      get 
      {
        // ReadRegisters delivers feedback only when Active is true. Because it is always true
        // here, responses after Stop still arrive and drain the pending count.
        return true;
      }
    }

    #endregion

    //================================================================
    #region Private: Methods
    
    //-------------------------------------------------------------------------
    /// <summary>
    /// Notify done
    /// </summary>
    private void NotifyCompleted(State finalState)
    {
      // The info passed out is the object of the current run, fully populated or not depending on
      // how the run ended.
      EventSource.Trigger<ModuleInfoCompletedEventArgs>(this.Completed, this, new ModuleInfoCompletedEventArgs(finalState, this.info));
    }
    #endregion

    #endregion
  }
}
