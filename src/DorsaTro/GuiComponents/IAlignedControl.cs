using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace DorsaTro.GuiComponents
{
  /// <summary>
  /// Container holding references to row and column defined elements
  /// </summary>
  public interface IAlignedControl
  {
    /// <summary>
    /// The element list
    /// </summary>
    LinkedListNode<AlignedElement> FirstElement { get; }

    /// <summary>
    /// Enumerates through the elements
    /// </summary>
    /// <returns>
    /// IEnumerable for the elements
    /// </returns>
    IEnumerable<AlignedElement> Elements();
    /// <summary>
    /// Indicates whether an element exists which need alignment. When false
    /// the control is free to recalculate its own minimum sizes (independent of other
    /// elements).
    /// </summary>
    bool NeedsAlignment { get; }
    /// <summary>
    /// Renames the align element
    /// </summary>
    /// <param name="ctl">The control of the element</param>
    /// <param name="newName">The new name</param>
    void RenameAlignElement(Control ctl, string newName);
    /// <summary>
    /// The align refresh event
    /// </summary>
    event EventHandler<EventArgs> AlignmentRefresh;
    /// <summary>
    /// Refreshes the minimum size of the control
    /// </summary>
    void RefreshMinSize();
  }
}
