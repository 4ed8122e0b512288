using System;

namespace DorsaTro.GuiComponents
{
  /// <summary>
  /// Indicates the item is a node with a toggling value.
  /// </summary>
  public interface IToggleTestNode : IGUILayoutControl, INode, IDisposable
  {
    /// <summary>
    /// Toggles and returns the new value.
    /// </summary>
    /// <returns>The new value.</returns>
    bool Toggle();
  }
}
