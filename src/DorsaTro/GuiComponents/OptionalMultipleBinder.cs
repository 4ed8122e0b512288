namespace DorsaTro.GuiComponents
{
  using System;
  using System.Collections.Generic;
  using Common;
  using Common.Persistence;
  using DorsaTro.DesignEngine.NodeNetwork;
  using DorsaTro.DesignEngine.NodeNetwork.Core;
  using DorsaTro.CommonGui;

  /// <summary>
  /// Identical to a <see cref="MultipleBinder"/>, but providing a separate editable
  /// attribute for each binding.
  /// </summary>
  public class OptionalMultipleBinder : MultipleBinder
  {
    /// <summary>
    /// Constructor requiring a list of bindings and whether one is required or all
    /// </summary>
    /// <param name="bindings">Binding reportory</param>
    /// <param name="anyRequired">If true, then one of the bindings must be bound. Others can be null.
    ///   If false, then all the bindings are required and must all be bound</param>
    public OptionalMultipleBinder(IList<BindInfo> bindings, bool anyRequired)
        : base(bindings, anyRequired)
    {
    }

    /// <summary>
    /// Append editable attributes given network and list of attributes
    /// </summary>
    /// <param name="network">Network that contains the required stuff</param>
    /// <param name="editableAttributes">Attributes to append to</param>
    public override void AppendEditableAttributes(Network network, IList<AttributeBase> editableAttributes)
    {
      // Each binding gets its own editable attribute, with its caption as the tag and one-element
      // lists for the node and its binding.
      for (int i = 0; i < this.BoundNodeCount; i++)
      {
        List<IBindableNode> boundNode = new List<IBindableNode>();
        boundNode.Add(this.BoundNode(i));
        List<BindInfo> info = new List<BindInfo>();
        info.Add(this.BindInfo(i));
        NetworkNodeAttribute attribute = new NetworkNodeAttribute(this.BindInfo(i).Caption, info, network, boundNode);
        
        editableAttributes.Add(attribute);
      }
    }

    /// <summary>
    /// Set the attributes used to bind to nodes.
    /// </summary>
    /// <param name="network">Network to bind in</param>
    /// <param name="attributes">Description of bindings</param>
    public override void SetAttributes(Network network, AttributeList attributes)
    {
      // Each slot reads its own attribute, keyed by the binding's caption.
      for (int i = 0; i < this.BoundNodeCount; i++)
      {
        string nodeName = attributes.GetAttributeValueDefault(BindInfo(i).Caption, String.Empty);
        // A required binding with no name keeps its current node; an optional binding with no name
        // is looked up by the empty name and is cleared when that finds no bindable node.
        if (!this.BindInfo(i).IsRequired || !string.IsNullOrEmpty(nodeName))
        {
          IBindableNode bindTo = network.FindByName(nodeName) as IBindableNode;
          SetNode(i, bindTo);
        }
      }
    }
  }
}
