using System;
using System.ComponentModel;
using System.Linq;

using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.DesignEngine.NodeNetwork.Core;

using DorsaTro.PELRETOInfragisticsControls;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.Misc;

namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// This control provides a way to select one node from a network for binding
    /// </summary>
    [ToolboxItem(false)]
    public class NodeSelectorCombo: PELRETOUltraComboEditor
    {
        /// <summary>
        /// Create a combo box
        /// </summary>
        public NodeSelectorCombo()
            : base()
        {
            // Only items from the list may be chosen
            LimitToList = true;

            // Use the default dropdown style
            DropDownStyle = DropDownStyle.Default;

            // This type improves the experience by allowing all
            // typed-in characters in the combobox to be matched
            // with those in the names, first suggesting an item
            // and then filling the list to the closest item
            LimitToList = true;
            // Suggest-append fills in the closest name as the user types; with LimitToList set,
            // text that matches no item cannot be kept as the value.
            AutoCompleteMode = AutoCompleteMode.SuggestAppend;

            // Double the width
            this.Width = this.Width * 2;

            // many users will not want this item
            Items.Add( new ValueListItem(null, AbstractNode.NOT_SET_MESSAGE ) );


        }

        /// <summary>
        /// Initialize the combo box with the items in the network
        /// </summary>
        /// <param name="nw">The network </param>
        /// <param name="nType">The type of nodes to show</param>
        /// <param name="includeSubNets">Whether to include subnetworks in the search</param>
        public void Init( DorsaTro.DesignEngine.NodeNetwork.Core.Network nw, Type nType, bool includeSubNets )
        {
            // Clearing also drops the not-set item added in the constructor, so it is added again
            // next, and calling Init a second time does not leave two of them.
            Items.Clear();
            // many users will not want this item
            Items.Add(null, AbstractNode.NOT_SET_MESSAGE);
            // Top-level nodes get an empty prefix; nested ones are shown by path, for example
            // "Outer/Inner/NodeName".
            AddNetwork( nw, nType, includeSubNets, string.Empty );

            // Sorting is ascending by display text, so the not-set item is not guaranteed to stay
            // first once the list is sorted.
            SortStyle = ValueListSortStyle.Ascending;
        }

        /// <summary>
        /// Walks the network depth first. A subnetwork node is checked both as a selectable item
        /// and as a container, so it can appear in the list and also have its children added under
        /// its name.
        /// </summary>
        private void AddNetwork( DorsaTro.DesignEngine.NodeNetwork.Core.Network nw, Type nType, bool includeSubNets, string prefix )
        {
            foreach( Node n in nw.Nodes )
            {
                // see if it's an object we care about
                if (nType.IsInstanceOfType(n))
                {
                    IBindableNode bn = n as IBindableNode;

                    // A node of the requested type that is not bindable is skipped, because the
                    // list holds only IBindableNode values.
                    if( bn != null)
                        Items.Add(bn, prefix + bn.Name );
                }

                // see if it's a subnetwork that we care about
                if (includeSubNets)
                {
                    ISubNetworkNode sub = n as ISubNetworkNode;

                    if (sub != null && sub.SubNetwork != null)
                    {
                        // Each level adds its own name and a slash, so a node two levels down gets
                        // a prefix like "A/B/".
                        string newPrefix = prefix + n.Name + "/";
                        AddNetwork(sub.SubNetwork, nType, includeSubNets, newPrefix);
                    }
                }
            }
        }

        /// <summary>
        /// Get or set the node currently selected. When
        /// setting the node, if it can't be found the
        /// dropdown will change to show no item
        /// </summary>
        public IBindableNode SelectedNode
        {
            // Returns null both when nothing is selected and when the not-set item, whose value is
            // null, is selected.
            get
            {
                IBindableNode ret = null;

                if (SelectedItem != null)
                {
                    ret = SelectedItem.DataValue as IBindableNode;
                }

                return ret;
            }
            set
            {
                bool matched = false;

                // find the node
                foreach (ValueListItem item in Items)
                {
                    // Compares references, so only the same node instance matches; an
                    // equal-looking copy does not.
                    if (item.DataValue == (object)value)
                    {
                        // it's there; select it
                        SelectedItem = item;
                        matched = true;
                        break;
                    }
                }

                // see if we found it 
                if( !matched )
                {
                    // didn't find it
                    SelectedItem = Items[0];
                }
            }
        }
    }
}
