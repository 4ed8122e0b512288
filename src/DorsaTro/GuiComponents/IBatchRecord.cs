using System;

namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// Container to hold all information required to batch record.
    /// </summary>
    public interface IBatchRecord
    {
      /// <summary>
      /// Fully qualified name of the page and chapter.
      /// </summary>
      string PageChapterResolvedFullyQualifiedName { get; }

      /// <summary>
      /// Event handler to handle the batch record event.
      /// </summary>
      event EventHandler<EventArgs> BatchUpdateRecordRequest;

      /// <summary>
      /// Name of the binded node.
      /// </summary>
      string GetBindedNodeName { get; }

      /// <summary>
      /// String value of the binded node.
      /// </summary>
      string GetString { get; }
    }
}
