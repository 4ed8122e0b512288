using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// Provides a similar function to the GUI_RootReferenceControl, but goes
    /// a step beyond by also referencing a node network, one of the children of which
    /// is typically a GUI_RootReferenceControl.
    /// </summary>
    public interface INetworkReferenceNode
    {
        /// <summary>
        /// The dir/filename of the network which defines the references. 
        /// </summary>
        string FullNetworkFilename { get; }

        /// <summary>
        /// The actual loaded node network which is defined by the attached file
        /// </summary>
        Network ContainedNetwork { get; }

        /// <summary>
        /// Triggers the network reference to load (and subsequently start) its contained network
        /// </summary>
        void LoadAndStart();
    }
}
