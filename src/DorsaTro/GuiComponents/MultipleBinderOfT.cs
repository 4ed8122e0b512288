namespace DorsaTro.GuiComponents
{
  using DorsaTro.CommonGui;
  using DorsaTro.Common;
  using DorsaTro.Common.Persistence;
  using DorsaTro.DesignEngine.NodeNetwork;
  using DorsaTro.DesignEngine.NodeNetwork.Core;
  using DorsaTro.DesignEngine.NodeNetwork.Core.Utils;
  using DorsaTro.Exceptions;
  using DorsaTro.PELRETOThreading;
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Binds to an array of nodes. Deals with optional nodes. Allows some to be
  /// bound but missing supplementary nodes still allowed.
  /// 
  /// Like a <see cref="MultipleBinder"/>, but bindable to a known node type,
  /// and therefore can provide the client with that type, rather than IBindableNode.
  /// Useful for cases like IInput, IOutput and IAuxiliaryOutput that are supposed
  /// to be found in an image.
  /// </summary>
  /// <typeparam name="BindTo"></typeparam>
  public class MultipleBinder<BindTo> : MultipleBinder
      where BindTo : class, IBindableNode
  {
    /// <summary>
    /// IT masks an underlying event
    /// </summary>
    private EventHandler<BindEventArgs<BindTo>> valueChanged;
    /// <summary>
    /// IT masks an underlying event
    /// </summary>
    public new event EventHandler<BindEventArgs<BindTo>> ValueChanged
    {
      // The first subscriber hooks the base event once, so the base binder starts listening to
      // node values only when someone here is listening.
      add
      {
        bool first = valueChanged == null;
        valueChanged += value;
        if (first)
        {
          base.ValueChanged += MyValueChanged;
        }
      }
      remove
      {
        valueChanged -= value;
        // When the last subscriber leaves, the base hook is dropped so the base binder can stop
        // listening to node values.
        if (valueChanged == null)
        {
          base.ValueChanged -= MyValueChanged;
        }
      }
    }
    /// <summary>
    /// Convert to the other type of argument
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="ea"></param>
    private void MyValueChanged(object sender, BindEventArgs ea)
    {
    }

    /// <summary>
    /// Event raised when a binding is done
    /// </summary>
    public new event EventHandler<BindEventArgs<BindTo>> Bind;
    /// <summary>
    /// DEPRECATED. DO NOT USE!
    /// </summary>
    public new event EventHandler<BindEventArgs<BindTo>> Unbind;

    /// <summary>
    /// Bindings must be to nodes of the specified type (or a subclass thereof)
    /// </summary>
    /// <param name="bindings">List of bindings with the specified type</param>
    /// <param name="anyRequired">If true, then one of the bindings must be bound. Others can be null.
    ///   If false, then all the bindings are required and must all be bound</param>
    public MultipleBinder(IList<BindInfo> bindings, bool anyRequired)
        : base(bindings, anyRequired) 
    {
      // Check node types
      if (!typeof(BindTo).IsAssignableFrom(bindings[0].NodeType))
      {
        throw new DSEException("Binding type doesn't match nodetype!");
      } 
    }

    /// <summary>
    /// Bind to a node with name = name + number, where number is from 1 to count. optional.
    /// So for example if name is node, we will bind to nodes called node1, node2 etc.
    /// </summary>
    /// <param name="name">format for bindings eg node{0}</param>
    /// <param name="count">number of bindings</param>
    /// <param name="bindUnbind">true if bindings can change</param>
    /// <param name="nodeDefinitionRequired">true if nodes must exist on the parent</param>
    public MultipleBinder(string name, int count, bool bindUnbind, bool nodeDefinitionRequired)
      : base(name, count, typeof(BindTo), bindUnbind, nodeDefinitionRequired)
    {
    }

    /// <summary>
    /// Bind to a node with name = name + number, where number is from 1 to count. optional.
    /// So for example if name is node, we will bind to nodes called node1, node2 etc.
    /// 
    /// This constructor is private so it can't be used in the auto-template. Use the other one 
    /// with the node definition.
    /// </summary>
    /// <param name="name">format for bindings eg node{0}</param>
    /// <param name="count">number of bindings</param>
    /// <param name="bindUnbind">true if bindings can change</param>
    private MultipleBinder(string name, int count, bool bindUnbind)
      : this(name, count, true, bindUnbind)
    {
    }

    /// <summary>
    /// Nifty routine
    /// </summary>
    /// <param name="index">Current index</param>
    /// <param name="evt">Event to fire</param>
    private void FireBindEvent(int index, EventHandler<BindEventArgs<BindTo>> evt)
    {
      // Only slot 0 raises the typed events, because the argument carries Node, which is always
      // slot 0; changes in other slots raise nothing here.
      if (index == 0 && evt != null)
      {
        evt(this, new BindEventArgs<BindTo>(Node));
      }
    }

    /// <summary>
    /// The base event fires before the typed one, so base subscribers always see a binding first.
    /// </summary>
    protected override void OnBind(int index, IBindableNode newBindToNode)
    {
      base.OnBind(index, newBindToNode);

      FireBindEvent(index, Bind);
    }

    protected override void OnUnbind(int index, IBindableNode oldBindToNode)
    {
      base.OnUnbind(index, oldBindToNode);

      FireBindEvent(index, Unbind);
    }

    /// <summary>
    /// The typed value event is raised from this override, which relies on the base having
    /// subscribed to node values through the base event hook.
    /// </summary>
    protected override void OnValueChanged(int index, IBindableNode node)
    {
      base.OnValueChanged(index, node);

      FireBindEvent(index, valueChanged);
    }

    /// <summary>
    /// Useful for when only one node is bound
    /// </summary>
    public BindTo Node
    {
      // Null when slot 0 is empty or holds a node that isn't a BindTo.
      get { return BoundNode(0) as BindTo; }
    }


  } 
}
