using System;

namespace DorsaTro.DesignEngine.ScadaGUI
{
  /// <summary>
  /// Args emitted with the completed symbol.
  /// </summary>
  public class UploadCompletedArgs : EventArgs
  {
    private readonly bool success;

    /// <summary>
    /// Whether the transfer was successful.
    /// </summary>
    public bool Success { get { return success; } }

    /// <summary>
    /// Creates an instance
    /// </summary>
    /// <param name="success">Whether the transfer was successful.</param>
    public UploadCompletedArgs(bool success)
    {
      // The success value is fixed when the instance is created and cannot change later.
      this.success = success;
    }
  }
}
