/*
 * Argument bundle that GuiFactory hands to a registered constructor delegate; each constructor
 * sets only the fields for one construction route and leaves the rest null or false.
 */
using System.Xml;

using DorsaTro.Common.Persistence;

namespace DorsaTro.GuiComponents
{
    public class GuiConstructorDetails
    {
        public readonly AttributeList Attributes;
        public readonly XmlNode GuiNode;
        public readonly DorsaTro.DesignEngine.NodeNetwork.Core.Node NetworkNode;

        public readonly NetworkConfigManager NetworkConfigManager;
        public readonly bool LoadContained;

        public GuiConstructorDetails(NetworkConfigManager newRequestFunction)
        {
            NetworkConfigManager = newRequestFunction;
        }

        /// <summary>
        /// GuiFactory.CreateControl uses this when no NetworkConfigManager is given, so
        /// LoadContained stays false.
        /// </summary>
        public GuiConstructorDetails(AttributeList atts, XmlNode newGuiNode)
        {
            Attributes = atts;
            GuiNode = newGuiNode;
        }

        /// <summary>
        /// Used for GuiConstructionMethod.FromNode, where only the underlying network node is set.
        /// </summary>
        public GuiConstructorDetails(DorsaTro.DesignEngine.NodeNetwork.Core.Node node)
        {
            NetworkNode = node;
        }

        public GuiConstructorDetails(AttributeList atts, XmlNode newGuiNode, NetworkConfigManager newRequestFunction, bool load)
        {
            Attributes = atts;
            GuiNode = newGuiNode;
            NetworkConfigManager = newRequestFunction;
            LoadContained = load;
        }
    }
}
