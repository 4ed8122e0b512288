using System.Collections.Generic;
using System.Xml;
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.GuiComponents
{
    public abstract class LayoutManager
    {
        #region Helper Methods
        /// <summary>
        /// Recursively loads subcontrols from config file.
        /// </summary>
        /// <param name="network">network containing nodes.</param>
        /// <param name="node">the node to begin loading from.</param>
        /// <param name="configMgr">The configuration manager.</param>
        public static List<INode> LoadGUISubControls(Network network, XmlNode node, NetworkConfigManager configMgr, bool mainAppLoad) {
            List<INode> nodeCollection = new List<INode>();
            // while this is a public method, it should not be called outside the infrastructure
            // and is only public as a very limited (zero or one) number of levels may be called
            // internally.

            // If we're trying to re-layout subnodes, don't perform the operation if we've already got JIT
            // operations in process.
            if (!mainAppLoad && network.LoadedJITDependencies) {
                return nodeCollection;
            }

            if (node != null) {
                foreach (XmlNode child in node.SelectNodes("child")) {
                    INode guiNode = LoadGUINode(network, child, configMgr, true);

                    // The list may hold null entries, since the factory result is added without a
                    // check.
                    nodeCollection.Add(guiNode);
                }
            }
            return nodeCollection;
        }

        public static List<INode> LoadGUISubControls(Network network, XmlNode node, bool mainAppLoad) {
            return LoadGUISubControls(network, node, null, mainAppLoad);
        }

        public static INode LoadGUINode(Network network, XmlNode node, NetworkConfigManager configMgr, bool useUserFunctions) {
            string name = node.Name;
            AttributeList attrs = new AttributeList(node);
            return GuiFactory.Instance(network).CreateControl(network, name, attrs, node, configMgr, useUserFunctions);
        }

        /// <summary>
        /// Allows start and stop to be performed recursively based on parent start and stop functions.
        /// </summary>
        /// <param name="root">The parent control.</param>
        /// <param name="doStart">Indicates whether the network should be started or stopped.</param>
        public static void RecursiveStartOrStop(IDSEContainerControl root, bool doStart) {
            foreach (INode node in root.Contained) {
                IBindableControl bindCtrl = node as IBindableControl;
                IDSEContainerControl parentCtrl = node as IDSEContainerControl;
                
                // First perform the network start stop operation.
                node.NetworkStartOrStop(doStart);

                // Perform this here since binding may not have been started yet. This call does
                // nothing if binder already started, and must be done since we are recursing yet bind starting is
                // not currently recursive.
                if (doStart && bindCtrl != null) {
                    bindCtrl.Binder.Start();
                }

                if (parentCtrl != null) {
                    RecursiveStartOrStop(parentCtrl, doStart);
                }
            }
        }
        #endregion
    }
}
