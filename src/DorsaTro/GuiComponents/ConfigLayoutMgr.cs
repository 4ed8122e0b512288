/*
 * Layout manager for the configuration side: the base LayoutManager calls CreateRootControl while
 * it is being built, and this override asks the network's GuiFactory for an editor-root control,
 * passing the config manager and asking for contained controls to be loaded.
 */
using System;

using System.Xml;
using System.Xml.Schema;

using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.Common.Persistence;


namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// Class to handle laying out systems for the GUI
    /// </summary>
    public class ConfigLayoutMgr : LayoutManager<IConfigRoot>
    {
        public const string ToolFilter = "Config";
                
        #region Constructors
      
        internal ConfigLayoutMgr(NetworkConfigManager newRequestFunction, Network net, XmlNode xmlLayoutRoot)
            : base(newRequestFunction, net, xmlLayoutRoot)
        {
        }
                
        #endregion

        protected override IConfigRoot CreateRootControl(Network net, AttributeList attrs, XmlNode xmlLayoutRootNullable)
        {
            IConfigRoot result = GuiFactory.Instance(net).CreateControl(net, NetworkHandlerTypes.EDITOR_ROOT, attrs, xmlLayoutRootNullable, NetworkConfigManager, true) as IConfigRoot;

            // A factory-built root with no name gets a fixed default one.
            if (String.IsNullOrEmpty(result.Name))
                result.Name = "RootConfigLayoutControl";

            return result;
        }
    }
}
