using System;
using System.Collections.Generic;
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// "Node" represents the interface into which all setup of a node in network is
    /// derived.
    /// </summary>
    /// <remarks>
    /// The interface defines behaviour for the cases of "validity checking" and editing of attributes.
    /// Persistence of attributes should be implemented in the concrete class, generally by providing
    /// producer and populator delegates to the <see cref="AttributeList"/>. Please refer the the
    /// concrete implementations for details.
    /// </remarks>
    public interface INode : IDisposable
    {
        /// <summary>
        /// Raised when the node's setup changes; DescriptionChanged covers changes to its
        /// description only.
        /// </summary>
        event EventHandler<EventArgs> Changed;

        AttributeList FetchAttributeList(Network network);

        ParentChildLink ParentLink { get; }

        /// <summary>
        /// Called with true when the owning network starts and with false when it stops.
        /// </summary>
        void NetworkStartOrStop(bool start);

        /// <summary>
        /// Opens the attribute editor for the node; the result tells whether anything was changed.
        /// </summary>
        bool EditAttributes(Network network);

        string DesignTimeDescription { get; }
        string ControlDescription(DisplayMode mode);
        event EventHandler<EventArgs> DescriptionChanged;

        /// <summary>
        /// Decides per display mode whether a child is listed in the tree view.
        /// </summary>
        bool DisplayChildInTree(INode child, DisplayMode mode);

        void AddNodes(List<INode> node);

        /// <summary>
        /// The file name is given so that validity checks can take file paths into account.
        /// </summary>
        bool IsValid(string fileName);
		/// <summary>
		/// Tells whether the given node is among this node's children.
		/// </summary>
		bool Contains(INode node);

        Network OwningNetwork { get; }
    }
}
