//---
using DorsaTro.Exceptions;

//---
using DorsaTro.Internationalization;

namespace DorsaTro.DesignEngine.ScadaComms
{
  /// <summary>
  /// Event notifier containing the old comms state and
  /// the new comms state.
  /// </summary>
  public class ModuleCommsStateArgs : System.EventArgs
  {
    //================================================================
    #region Public: Constants
    
    public readonly ModuleCommsState OldState;
    /// <summary>
    /// Both states are fixed at construction and cannot be changed by handlers.
    /// </summary>
    public readonly ModuleCommsState NewState;

    #endregion

    //================================================================
    #region Public: Constructor

    //------------------------------------------------------------------
    /// <summary>
    /// Construtor
    /// </summary>
    /// <param name="oldState">
    /// the old comms state
    /// </param>
    /// <param name="newState">
    /// the new comms state
    /// </param>
    public ModuleCommsStateArgs(
      ModuleCommsState oldState,
      ModuleCommsState newState)
    {
      //---
      this.OldState = oldState;
      // OldState and NewState may be equal; the constructor does not check them.
      this.NewState = newState;
    }

    #endregion
  }
}
