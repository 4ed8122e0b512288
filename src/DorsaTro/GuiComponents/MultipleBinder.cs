namespace DorsaTro.GuiComponents
{
  using DorsaTro.CommonGui;
  using DorsaTro.Common;
  using DorsaTro.Common.Persistence;
  using DorsaTro.DesignEngine.LayoutManager;
  using DorsaTro.DesignEngine.NodeNetwork;
  using DorsaTro.DesignEngine.NodeNetwork.Core;
  using DorsaTro.DesignEngine.NodeNetwork.Core.Utils;
  using DorsaTro.DesignEngine.NodeNetwork.Utils;
  using DorsaTro.Exceptions;
  using DorsaTro.PELRETOThreading;
  using System;
  using System.Collections.Generic;

  // Binders that bind to multiple nodes at once. There are many simple Binders that bind to a single node
  // but not so many that bind to more.

  /// <summary>
  /// Binds to an array of nodes. Deals with optional nodes. Allows some to be
  /// bound but missing supplementary nodes still allowed.
  /// </summary>
  public class MultipleBinder : Binder, IDisposable
  {
    #region Internal references

    /// <summary>
    /// An enumeration of the bindings sought
    /// </summary>
    private IList<BindInfo> bindings;

    /// <summary>
    /// The ones that we actually hold references to
    /// </summary>
    private IBindableNode[] boundNodes;

    /// <summary>
    /// Remembers whether we have been disposed
    /// </summary>
    private bool disposed = false;

    /// <summary>
    /// True if we need only any one of the required bindings
    /// </summary>
    private bool anyRequired;

    /// <summary>
    /// Subscribers to the value changed event
    /// </summary>
    private EventHandler<BindEventArgs> valueChanged;

    #endregion

    /// <summary>
    /// Event raised when a InitFromNetwork call is raised
    /// </summary>
    public override event EventHandler<EventArgs> InitFromNetwork;

    /// <summary>
    /// Event raised when the value of the node network has changed.
    /// To avoid associating huge numbers of event handlers with this node, the event is only
    /// subscribed when there is at least one subscriber.
    /// </summary>
    public override event EventHandler<BindEventArgs> ValueChanged
    {
      // The binder subscribes to node value events only while it has at least one subscriber, so
      // idle binders add no handlers to the nodes.
      add
      {
        bool first = valueChanged == null;
        // The null check must come before the add; afterwards the delegate is never null.
        valueChanged += value;
        if (first)
        {
          SubscribeToValueChanged();
        }
      }
      remove
      {
        valueChanged -= value;
        // Unsubscribing from the nodes once the delegate is empty leaves no handlers behind on
        // them.
        if (valueChanged == null)
        {
          UnsubscribeToValueChanged();
        }
      }
    }

    /// <summary>
    /// Event raised when a binding is done
    /// </summary>
    public override event EventHandler<BindEventArgs> Bind;

    /// <summary>
    /// Event raised when a node is unbound
    /// </summary>
    public override event EventHandler<BindEventArgs> Unbind;

    /// <summary>
    /// Bindings must be to nodes of the specified type (or a subclass thereof)
    /// </summary>
    /// <param name="bindings">List of bindings with the specified type</param>
    /// <param name="anyRequired">If true, then one of the bindings must be bound. Others 
    /// can be null. If false, then all the bindings are required and must all be bound</param>
    public MultipleBinder(IList<BindInfo> bindings, bool anyRequired)
    {
      // Check there are some node definitions!
      if (bindings.Count == 0)
      {
        throw new DSEException("Thou must provide some node definitions!");
      } 
      
      // Remember
      this.bindings = bindings;

      // Initialize new empty list
      boundNodes = new IBindableNode[bindings.Count];

      // Check node types
      Type forward = typeof(IBindableNode);
      // Every entry is checked, so a later SetNode can test each slot against its own declared
      // type.
      foreach (BindInfo bi in bindings)
      {
        if (!forward.IsAssignableFrom(bi.NodeType))
        {
          throw new DSEException("Binding type isn't an IBindableNode!");
        }
      }

      // The bound-node array always has one slot per binding; the two are indexed together
      // everywhere.
      this.anyRequired = anyRequired;
    }

    void BoundNodeIsBeingDeleted(object sender, EventArgs e)
    {
      // The sender is looked up by reference; the slot is cleared after the unbind event so
      // handlers still see the old node in the array.
      int indexOfRemoved = Array.IndexOf(boundNodes, sender as IBindableNode);
      IBindableNode removed = boundNodes[indexOfRemoved];
      if (removed != null)
      {
        OnUnbind(indexOfRemoved, removed);
      }
      UnsubscribeToBindableValueChanged(removed);
      boundNodes[indexOfRemoved] = null;
    }

    /// <summary>
    /// Bind to bindings with names synthesized by the name and the count, where the bindings can change
    /// </summary>
    /// <param name="name">name of node, assuming the number counts from 1-count</param>
    /// <param name="count">number of bindings required</param>
    /// <param name="nodeType">Type the binding must implement</param>
    /// <param name="atLeastOneRequired">If true, then one of the bindings must be bound. Others can be null.
    ///   If false, then all the bindings are required and must all be bound</param>
    internal MultipleBinder(string name, int count, Type nodeType, bool atLeastOneRequired)
       : this(name, count, nodeType, true, atLeastOneRequired)
    {
    }

    /// <summary>
    /// Bind to bindings with names synthesized by the name and the count
    /// </summary>
    /// <param name="name">name of node, assuming the number counts from 1-count</param>
    /// <param name="count">number of bindings required</param>
    /// <param name="nodeType">Type the binding must implement</param>
    /// <param name="bindUnbind">true if bindings can change</param>
    /// <param name="atLeastOneRequired">If true, then one of the bindings must be bound. Others can be null.
    ///   If false, then all the bindings are required and must all be bound</param>
    internal MultipleBinder(string name, int count, Type nodeType, bool bindUnbind, bool atLeastOneRequired) 
       : this(MakeBindings(name, count, nodeType, bindUnbind), atLeastOneRequired)
    {
    }

    /// <summary>
    /// Dispose.
    /// </summary>
    public override void Dispose()
    {
      // Disposed is set before the loop, so value notifications that arrive while unbinding are
      // ignored by OnNotified.
      base.Dispose();

      this.disposed = true;

      for (int i = 0; i < boundNodes.Length; ++i)
      {
        IBindableNode bn = boundNodes[i];
        if (bn != null)
        {
          OnUnbind(i, bn);
          UnsubscribeToBindableValueChanged(bn);
          Node n = bn as Node;
          if (n != null)
          {
            // Detaching from BeingRemoved prevents a later removal from reaching a binder whose
            // array is now empty.
            n.BeingRemoved -= BoundNodeIsBeingDeleted;
          }
        }
      }

      // An empty array makes BoundNode return null and BoundNodeCount zero after disposal.
      boundNodes = new IBindableNode[0];
    }

    /// <summary>
    /// Create bindings given a synthesizable name
    /// </summary>
    /// <param name="name"></param>
    /// <param name="count"></param>
    /// <param name="nodeType"></param>
    /// <param name="bindUnbind"></param>
    /// <returns></returns>
    private static List<BindInfo> MakeBindings(string name, int count, Type nodeType, bool bindUnbind)
    {
      List<BindInfo> ret = new List<BindInfo>();

      for (int i=0; i < count; ++i)
      {
        // The name is a format string: "node{0}" with a count of 3 gives node1, node2 and node3.
        string n = String.Format(name, i+1);
        ret.Add(new BindInfo(n, nodeType, bindUnbind));
      }

      return ret;
    }

    /// <summary>
    /// Are all required nodes bound?
    /// </summary>
    /// <returns></returns>
    public override bool AllRequiredNodesBound()
    {
      // A disposed binder never reports its nodes as bound.
      bool ret = !disposed;

      // Stops at the first missing required node, so only that one is written to the console.
      for (int i = 0; ret && i < boundNodes.Length; ++i)
      {
        if ((bindings[i].IsRequired) && (boundNodes[i] == null))
        {
          Console.WriteLine("Node " + bindings[i].Caption + " is missing. Of type: " + bindings[i].NodeType);
          ret = false;
        }
      }

      return ret;
    }

    /// <summary>
    /// Get one of the things we are bound to
    /// </summary>
    /// <returns>non-null if we're bound to anything</returns>
    private IBindableNode GetBoundNode()
    {
      IBindableNode ret = null;

      foreach (IBindableNode bn in boundNodes)
      {
        if (bn != null)
        {
          ret = bn;
          break;
        }
      }

      return ret;
    }

    /// <summary>
    /// Receives the slot index and the node that raised the notification.
    /// </summary>
    delegate void BindNotification(int index, IBindableNode bindableNode);

    /// <summary>
    /// Test whether a given node can be bound to a given element of the array.
    /// </summary>
    /// <param name="index">Element of array to bind to</param>
    /// <param name="node">Bindable node to check</param>
    /// <returns>true if OK</returns>
    private bool CanBindTo(int index, IBindableNode node)
    {
      // Get sought type
      Type soughtType = bindings[index].NodeType;

      // Get type of node we're binding to.
      Type boundType = node.GetType();

      // The type of the node must be a descendant of sought type
      return soughtType.IsAssignableFrom(boundType);
    }

    /// <summary>
    /// Something we are bound to has changed value
    /// </summary>
    /// <param name="index">Element of array</param>
    /// <param name="node">Node that is bound</param>
    protected virtual void OnValueChanged(int index, IBindableNode node)
    {
      // Check for special case
      if (node != null)
      {
        // A change that arrives while the background loader runs on a network with JIT-loaded
        // dependencies is flagged so the dependency handler can act on it after loading.
        if (node.Owner.LoadedJITDependencies && BackgroundLoader.CurrentlyLoading)
        {
          NetworkDependencyHandler.ValueChangedWhilstLoading = true;
        }
        FireEvent(valueChanged, index, node);
      }
    }

    /// <summary>
    /// Something we are bound to has been bound to (connected, one might say)
    /// </summary>
    /// <param name="index">Element of array</param>
    /// <param name="node">Node that is being bound to. Never null</param>
    protected virtual void OnBind(int index, IBindableNode node)
    {
      FireEvent(Bind, index, node);
    }

    /// <summary>
    /// Something we are bound to is being unbound.
    /// </summary>
    /// <param name="index">Element of array</param>
    /// <param name="node">Node that is being unbound. Never null.</param>
    protected virtual void OnUnbind(int index, IBindableNode node)
    {
      FireEvent(Unbind, index, node);
    }

    /// <summary>
    /// Helper function that deals with MT issues
    /// </summary>
    /// <param name="evt">Event to raise</param>
    /// <param name="index">Index into bindings</param>
    /// <param name="nd">New node at binding or null if none there</param>
    private void FireEvent(EventHandler<BindEventArgs> evt, int index, IBindableNode nd)
    {
      if (evt != null)
      {
        // Handlers are raised only on the UI thread; a call from any other thread throws instead
        // of touching controls.
        if (!ThreadUtils.OnMainThread)
        {
          throw new DSEException("Network is not being called asynchronously from the UI thread");
        }
        evt(this, new BindEventArgs(index, nd));
      }
    }

    /// <summary>
    /// Called when a value has changed
    /// </summary>
    void BindableValueChanged(object sender, EventArgs ea)
    {
      // The change is routed through OnNotified so the slot is found and disposal and thread are
      // checked first.
      OnNotified((indexChanged, newBindToNode) =>
      {
        OnValueChanged(indexChanged, newBindToNode);
      }, sender);
    }

    /// <summary>
    /// Helper function to make sure things are notified on the main thread
    /// </summary>
    /// <param name="notification">The notification</param>
    /// <param name="sender">The object that changed</param>
    private void OnNotified(BindNotification notification, object sender)
    {
      // Notifications arriving after disposal are dropped without error.
      if (!disposed)
      {
        IBindableNode nd = sender as IBindableNode;
        int index = Array.IndexOf(boundNodes, nd);
        // A sender that isn't in the array throws, because the slot index is needed for the event.
        if (index == -1)
        {
          throw new DSEException("BoundNode has not been located!");
        }

        if (!ThreadUtils.OnMainThread)
        {
          throw new DSEException("Network is not being called asynchronously from the UI thread");
        }
        notification(index, nd);
      }
    }

    /// <summary>
    /// Set the attributes used to bind to nodes, in addition to the default.
    /// </summary>
    /// <param name="nodeAttribute">Name of attribute to bind to if not Node</param>
    /// <param name="network">Network to bind in</param>
    /// <param name="attributes">Description of bindings</param>
    public void SetAttributes(string nodeAttribute, Network network, AttributeList attributes)
    {
      // Name of node
      string name = attributes.GetAttributeValueDefault(nodeAttribute, String.Empty);
      // The attribute holds comma-separated node names, one per slot in order; extra names are
      // ignored and missing ones leave their slots as they are.
      if (!String.IsNullOrEmpty(name))
      {
        // Split into multiple names
        string[] names = name.Split(',');

        // Do whatever is possible
        int count = Math.Min(names.Length, boundNodes.Length);

        for (int i = 0; i < count; ++i)
        {
          // Find the named node
          IBindableNode bindTo = network.FindByName(names[i]) as IBindableNode;
          // A name not found, or not bindable, clears that slot with null.
          SetNode(i, bindTo);
        }
      }
    }

    /// <summary>
    /// Set the attributes used to bind to nodes.
    /// </summary>
    /// <param name="network">Network to bind in</param>
    /// <param name="attributes">Description of bindings</param>
    public override void SetAttributes(Network network, AttributeList attributes)
    {
      SetAttributes(NodeAttribute.TAG, network, attributes);
    }

    public void SetNode(int i, IBindableNode node)
    {
      // The index must lie in 0 to BoundNodeCount - 1; a null node is allowed and only unbinds the
      // slot.
      if (i < 0 || i >= boundNodes.Length)
      {
        throw new ArgumentOutOfRangeException();
      }
      else if (node != null && !CanBindTo(i, node))
      {
        throw new DSEException("Node " + i + " given type [" + node.GetType() + "] which isn't a descendant of [" + NodeType + "]");
      }

      // The old node is unbound and fully detached before the new one is stored, so each node has
      // at most one set of handlers from this binder.
      IBindableNode oldNode = boundNodes[i];
      if (oldNode != null)
      {
        OnUnbind(i, oldNode);
        UnsubscribeToBindableValueChanged(oldNode);
        Node oldAsNode = oldNode as Node;
        if (oldAsNode != null)
        {
          oldAsNode.BeingRemoved -= BoundNodeIsBeingDeleted;
        }
      }

      boundNodes[i] = node;

      if (node != null)
      {
        OnBind(i, node);

        // Node values are subscribed only while ValueChanged has subscribers; the event hook
        // subscribes the rest later.
        if (NeedToBindToValues)
        {
          SubscribeToBindableValueChanged(node);
        }

        (node as Node).BeingRemoved += BoundNodeIsBeingDeleted;
      }

      // Listeners are told about the change even when only an unbind happened.
      Binder.OnBindingChanged();
    }

    private bool NeedToBindToValues
    {
      get { return valueChanged != null; }
    }

    /// <summary>
    /// Subscribe to all the value changed
    /// </summary>
    private void SubscribeToValueChanged()
    {
      foreach (IBindableNode node in boundNodes)
      {
        SubscribeToBindableValueChanged(node);
      }
    }

    private void SubscribeToBindableValueChanged(IBindableNode node)
    {
      IBindableValueNode bvn = node as IBindableValueNode;
      if (bvn != null) bvn.BindableValueChanged += EventSurrogate<EventArgs>.ForMainThread(BindableValueChanged);
    }

    /// <summary>
    /// Unsubscribe to all the value changed
    /// </summary>
    private void UnsubscribeToValueChanged()
    {
      foreach (IBindableNode node in boundNodes)
      {
        UnsubscribeToBindableValueChanged(node);
      }
    }

    private void UnsubscribeToBindableValueChanged(IBindableNode node)
    {
      IBindableValueNode bvn = node as IBindableValueNode;
      if (bvn != null) bvn.BindableValueChanged -= EventSurrogate<EventArgs>.ForMainThread(BindableValueChanged);
    }

    public override bool NetworkActive
    {
      get
      {
        IBindableNode firstNodeUsed = GetBoundNode();
        // With nothing bound, activity depends only on whether all required nodes are bound.
        bool active = ( firstNodeUsed == null ) || firstNodeUsed.Owner.Active;
        return AllRequiredNodesBound() && active;
      }
    }

    /// <summary>
    /// Append editable attributes given network, node attribute tag and list of attributes
    /// </summary>
    /// <param name="tag">Tag in network to look for</param>
    /// <param name="network">Network that contains the required stuff</param>
    /// <param name="editableAttributes">Attributes to append to</param>
    public void AppendEditableAttributes(string tag, Network network, IList<AttributeBase> editableAttributes)
    {
      NetworkNodeAttribute naa = new NetworkNodeAttribute(tag, bindings, network, boundNodes);
      naa.Caption = tag;

      editableAttributes.Add(naa);
    }

    /// <summary>
    /// Append editable attributes given network and list of attributes
    /// </summary>
    /// <param name="network">Network that contains the required stuff</param>
    /// <param name="editableAttributes">Attributes to append to</param>
    public override void AppendEditableAttributes(Network network, IList<AttributeBase> editableAttributes)
    {
      NetworkNodeAttribute naa = new NetworkNodeAttribute(NodeAttribute.TAG, bindings, network, boundNodes);

      editableAttributes.Add(naa);
    }

    /// <summary>
    /// Bind on construction when the node is being constructed
    /// </summary>
    /// <param name="n">Node being constructed</param>
    public override void BindOnConstruction(Node n)
    {
      IBindableNode ibn = n as IBindableNode;
      // Construction binding always targets slot 0.
      SetNode(0, ibn);
    }

    /// <summary>
    /// Start bindings. 
    /// </summary>
    public override void Start()
    {
      // If all required nodes are bound, and a dependency exists, e.g. a Registration
      // exists with a Study
      if (anyRequired ? (AllRequiredNodesBound() && (GetBoundNode() != null)) 
                      : NetworkActive)
      {
        // Notify 
        if (InitFromNetwork != null)
        {
          InitFromNetwork(this, null);
        }
        // Call value changed for all values we are bound to.
        // e.g. For each RegNode, for each Study, notify we have a new study input
        // This needs doing even if there's no value changed EVENT as it's not known
        // at present that somebody will subscribe to the event!
        for (int i = 0; i < boundNodes.Length; ++i)
        {
          IBindableNode node = boundNodes[i];
          // Empty slots are passed too; OnValueChanged ignores null nodes.
          OnValueChanged(i, node);
        }
      }
    }

    public override IBindableNode BoundNode(int i)
    {
      // An index past the end yields null instead of throwing; a negative index isn't guarded.
      if (i >= boundNodes.Length)
      {
        return null;
      }
      return boundNodes[i];
    }

    public BindInfo BindInfo(int index)
    {
      return bindings[index];
    }

    public override int BoundNodeCount
    {
      get { return boundNodes.Length; }
    }

  }
}
