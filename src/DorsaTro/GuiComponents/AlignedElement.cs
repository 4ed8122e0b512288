namespace DorsaTro.GuiComponents
{
  #region Includes

  using DorsaTro.CommonGui;
  using DorsaTro.Common.Persistence;
  using DorsaTro.Common;
  using DorsaTro.DesignEngine.LayoutManager;
  using DorsaTro.DesignEngine.NodeNetwork.Utils;
  using DorsaTro.Exceptions;
  using Infragistics.Win;
  using Infragistics.Win.UltraWinEditors;
  using Infragistics.Win.UltraWinGrid;
  using Infragistics.Win.UltraWinListView;
  using Infragistics.Win.UltraWinTree;
  using Infragistics.Win.UltraWinToolbars;
  using Infragistics.Win.UltraWinStatusBar;


  using System.ComponentModel;
  using System.Drawing;
  using System.Drawing.Design;
  using System.Windows.Forms;

  #endregion

  /// <summary>
  /// A control that is placed into an <b>alignment manager</b> (which controls are placed into a <see cref="InlayGroup"/>).
  /// The public data on this class can be changed after an alignment has happened and <see cref="AlignmentManager.Realign()"/>
  /// is called.
  /// </summary>
  public class AlignedElement
  {
    /// <summary>
    /// The minimum size that this node can get to
    /// </summary>
    public Size MinSize = Size.Empty;

    /// <summary>
    /// Actual control that is aligned
    /// </summary>
    public readonly Control Control;

    /// <summary>
    /// Affinity of this aligned element. <see cref="Affinity.None"/>, <see cref="Affinity.Left"/> or <see cref="Affinity.Right"/>
    /// </summary>
    public Affinity Affinity;

    /// <summary>
    /// Vertical alignment in the InlayGroup
    /// </summary>
    public readonly VerticalAlignment VerticalAlignment;

    /// <summary>
    /// The default bucket for the element
    /// </summary>
    public readonly string DefaultBucket;

    /// <summary>
    /// The bucket that the element is assigned to
    /// </summary>
    public string Bucket;

    /// <summary>
    /// A description of the element
    /// </summary>
    public readonly string Description;

    /// <summary>
    /// The width that CalculateWidth calculated
    /// </summary>
    public int CalculatedWidth;

    /// <summary>
    /// And the left hand co-ordinate it calculated
    /// </summary>
    public int CalculatedLeft;

    /// <summary>
    /// Who to notify if the size is required to change
    /// </summary>
    public INode OwningControl;

    /// <summary>
    /// Constructor from data
    /// </summary>
    /// <param name="minSize">minimum size</param>
    /// <param name="control">actual control</param>
    /// <param name="affinity">affinity</param>
    /// <param name="bucket">bucket</param>
    /// <param name="description">description of node</param>
    /// <param name="owningControl">owning control</param>
    /// <param name="verticalAlignment">alignment vertically</param>
    public AlignedElement(Size minSize, Control control, Affinity affinity, string bucket, string description, INode owningControl, VerticalAlignment verticalAlignment)
    {
      // The size stored here is the lower limit for the control; CalculatedWidth and
      // CalculatedLeft are filled later by alignment.
      MinSize = minSize;
      Control = control;
      this.Affinity = affinity;
      DefaultBucket = bucket;
      // Bucket starts equal to DefaultBucket and may be reassigned, while the default stays fixed.
      Bucket = bucket;
      Description = description;
      OwningControl = owningControl;
      this.VerticalAlignment = verticalAlignment;
    }
  }
}
