using System;
namespace DorsaTro.GuiComponents
{
  /// <summary>
  /// Navigator holding the displayed page
  /// </summary>
  public interface IPageNavigator
  {
    /// <summary>
    /// Displayed page
    /// </summary>
    IPage DisplayedPage { get; }

    /// <summary>
    /// Event emitted with BatchRecord
    /// </summary>
    event EventHandler<EventArgs> NotifyBatchRecorder;
  }
}
