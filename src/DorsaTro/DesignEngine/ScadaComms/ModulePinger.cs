using DorsaTro.Exceptions;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.DesignEngine.ScadaComms
{
  /// <summary>
  /// 
  /// This class is used to notify a device that we're still
  /// present. Each time the module becomes idle a read of a
  /// single register is added to the next poll.
  /// 
  /// </summary>
  public class ModulePinger : IGenCommReadFeedback  
  {
    //=================================================
    #region Private: Fields

    private GenCommModule module;
    /// <summary>
    /// The same request object is reused for every ping.
    /// </summary>
    private GenCommReadRequest version;

    #endregion

    //=================================================
    #region Public: Constructor

    //------------------------------------------------------------
    /// <summary>
    /// Constructor
    /// </summary>
    public ModulePinger(GenCommModule module)
    {
      this.module = module;
      // A single register at 0x301. Its value is never used; only the exchange itself matters.
      this.version = new GenCommReadRequest(0x301, 1, false);
    }


    #endregion

    //=================================================
    #region Public: methods

    //------------------------------------------------------------
    /// <summary>
    /// Start the module Pinger
    /// </summary>
    public void Start()
    {
      this.module.ModuleIdle += this.OnModuleIdle;
      // One read is queued at once, rather than waiting for the first idle event.
      this.module.AddReadRequestToNextPoll(this.version, this);
    }

    //------------------------------------------------------------
    /// <summary>
    /// Stop the module Pinger
    /// </summary>
    public void Stop()
    {
      // Only the idle subscription is removed, so no further pings are queued from idle events.
      this.module.ModuleIdle -= this.OnModuleIdle;
    }

    #endregion

    //=================================================
    #region Private: methods

    //------------------------------------------------------------
    /// <summary>
    /// Start the next fetch request. Asssumes that
    /// the sequencer will only call us up when
    /// there is no fetch running
    /// </summary>
    private void OnModuleIdle(object sender, System.EventArgs args)
    {
      // One read is queued per idle event, keeping the module polled whenever nothing else is
      // running.
      this.module.AddReadRequestToNextPoll(this.version, this);
    }

    #endregion

    #region Public: IGenCommReadFeedback methods

    //------------------------------------------------------------
    /// <summary>
    /// Interface for a completion - nothing to do
    /// </summary>
    public void RequestCompleted(object sender, GenCommReadResult result)
    {
    }

    //------------------------------------------------------------
    /// <summary>
    /// Interface for a failure
    /// </summary>
    public void RequestFailed(object sender, GenCommReadRequest request, GenCommError genCommError)
    {
    }

    //------------------------------------------------------------
    /// <summary>
    /// are we active - always
    /// </summary>
    public bool Active 
    { 
      get 
      { 
        // Always true, so replies and failures are always delivered, and then ignored.
        return true;
      } 
    }
    #endregion
  }
}
