using System;

namespace DorsaTro.DesignEngine.NodeNetwork
{

    /// <summary>
    /// Trigger nodes provide an implicit reference between nodes within a network.
    /// The reference is implicit because the only reference that can be retained
    ///  is the name of the node(s) that are being triggered.
    /// </summary>
    /// <remarks>
    ///   XML trigger network loading or any other code that needs to identify a particular
    /// trigger node can always retrieve the name of the trigger reference.
    /// 
    ///   Wherever possible, use a specific node reference.  Trigger nodes should only be used
    /// to inform the network of a change where only a change event is  known.
    ///   If you have the full event inf then use a flag node if its value scope or use a port if
    /// it the information is required in processing ports.
    /// 
    ///   Triggers are one-way only - triggers will not set anything on the triggering node.
    /// </remarks>
    public interface ITriggerNode : IBindableNode
    {
        /// <summary>
        /// Trigger raises Triggered; SilentTrigger is the variant named for a trigger without
        /// notification.
        /// </summary>
        void Trigger();
        void SilentTrigger();
        /// <summary>
        /// Subscribers must not expect to set anything on the node that triggers, because triggers
        /// only go one way.
        /// </summary>
        event EventHandler<EventArgs> Triggered;
    }
}
