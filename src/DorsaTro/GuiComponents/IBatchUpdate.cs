namespace DorsaTro.GuiComponents
{
  /// <summary>
  /// Container to hold all information required to batch update.
  /// </summary>
  public interface IBatchUpdate
  {
    /// <summary>
    /// Fully qualified name of the page and chapter.
    /// </summary>
    string FullyQualifiedName{ get; }

    /// <summary>
    /// Method to update
    /// </summary>
    bool SetValueFromString(string value);

    /// <summary>
    /// The string value of the binded node.
    /// </summary>
    string GetString { get; }
  }
}
