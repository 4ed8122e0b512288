/*
 * Layout manager for the GUI side, whose CreateRootControl override builds a basic-chapter control
 * as the root through the network's GuiFactory.
 */
using System.Xml;

using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.Common.Utils;
using DorsaTro.Common.Persistence;

namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// Class to handle laying out systems for the GUI
    /// </summary>
    public class GUILayoutManager : LayoutManager<IGUIRootChapter>
    {
        public const string ToolFilter = "GUI";

        #region Constructors

        internal GUILayoutManager(NetworkConfigManager newRequestFunction, Network net, XmlNode xmlLayoutRoot)
            : base(newRequestFunction, net, xmlLayoutRoot)
        {
        }

        #endregion

        protected override IGUIRootChapter CreateRootControl(Network net, AttributeList attrs, XmlNode xmlLayoutRootNullable)
        {
            // LoadContained is false here, unlike the config layout; the as-cast yields null if
            // the factory returns something other than an IGUIRootChapter.
            return GuiFactory.Instance(net).CreateControl(net, NetworkHandlerTypes.GUI_BASICCHAPTER, attrs, xmlLayoutRootNullable, NetworkConfigManager, false) as IGUIRootChapter;
        }
    }
}
