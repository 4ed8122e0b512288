using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DorsaTro.Attributes;
using DorsaTro.CommonGui.Dialogs;
using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.NodeNetwork.Core.Utils;
using DorsaTro.Exceptions;
using DorsaTro.GuiComponents;

namespace DorsaTro.DesignEngine.LayoutManager.Nodes
{
    /// <summary>
    /// Carries the page passed to SelectPage to PageSelected handlers.
    /// </summary>
    public class PageSelectedEventArgs : EventArgs
    {
        private IPage m_Page;

        public PageSelectedEventArgs(IPage page)
        {
            m_Page = page;
        }

        public IPage Page
        {
            get
            {
                return m_Page;
            }
        }
    }

    /// <summary>
    /// Subnetworks define a network which is embedded into a module or other subnetwork
    /// </summary>
    public abstract class SubNetworkNode<Derived> : SubNetworkNodeBase<Derived>, IConfigSubNetworkNode where Derived : SubNetworkNode<Derived>
    {
        /// <summary>
        /// Stays null until LoadNetwork succeeds. Is reset to null if loading throws.
        /// </summary>
        private NetworkConfigManager m_ConfigManager;

        #region Constructor/Destructor

        /// <summary>
        /// Constructs a subnetwork node, loads the network from an assembly.
        /// </summary>
        /// <param name="name">The name of the node</param>
        /// <param name="owner">The parent network</param>
        protected SubNetworkNode(Network owner, string name)
            : base(owner, name)
        {
        }
        #endregion

        #region Methods - overriden from base class to trigger reloads on project opening

        /// <summary>
        /// Loads the assembly of the subnetwork from its fully qualified name.
        /// </summary>
        /// <param name="assemblyName">Name of the assembly.</param>
        /// <param name="fullyQualifiedName">Fully Qualified Name of the node/network saved in the xml file.</param>
        /// <returns>The subnetwork.</returns>
        protected override Network LoadNetwork(string assemblyName, string fullyQualifiedName)
        {
            Network network = null;
            try
            {
                // On failure, the field is cleared before rethrowing so no stale manager survives.
                m_ConfigManager = NetworkConfigManager.Load(Owner, assemblyName, fullyQualifiedName, Owner.LoadedJITDependencies);
            }
            catch (Exception)
            {
                m_ConfigManager = null;
                throw;
            }

            if (m_ConfigManager != null)
                network = m_ConfigManager.Network;

            // The network is still returned when connections failed. The user is only warned.
            if (network != null && network.ConnectionsFailed)
                ConfirmDialogue.Show(
                    string.Format(Resources.LoadNetworkAssmblyFailedMsg, FullyQualifiedName),
                    Resources.ExpandSubnetworkTitleMsg);

            return network;
        }

        protected override void NodeStarted() //gets executed once node completely started
        {
            base.NodeStarted();
        }

        protected override void NodeStopped() // executed once the node is  completely stopped
        {
            base.NodeStopped();
        }

        /// <summary>
        /// Disposes the config manager before the base clears the network.
        /// </summary>
        protected override void ClearNetwork()
        {
            if (m_ConfigManager != null)
                m_ConfigManager.Dispose();
            m_ConfigManager = null;

            base.ClearNetwork();
        }

        /// <summary>
        /// Without a config manager (no network loaded) there is nothing to write, as GUI and
        /// Config then return null.
        /// </summary>
        public override void SaveToXML(XmlDocument doc)
        {
            if (m_ConfigManager != null)
                m_ConfigManager.SaveToXML(doc, false);
        }

        protected void TriggerPageSelectedEvent (IPage page)
        {
            if (PageSelected != null)
                PageSelected(this, new PageSelectedEventArgs(page));
        }

        #endregion Methods

        /// <summary>
        /// With JIT-loaded dependencies, layouts are loaded on each call before lookup. Returns
        /// null when no config manager exists.
        /// </summary>
        public GUILayoutManager GUI(string name)
        {
            if (m_ConfigManager != null && Owner.LoadedJITDependencies)
                m_ConfigManager.LoadGUILayouts();

            if (m_ConfigManager != null)
                return m_ConfigManager.GUILayout(name);

            return null;
        }

        /// <summary>
        /// Loads config layouts on demand when dependencies are JIT-loaded. Returns null when no
        /// config manager exists.
        /// </summary>
        public ConfigLayoutMgr Config(string name)
        {
            if (m_ConfigManager != null && Owner.LoadedJITDependencies)
                m_ConfigManager.LoadConfigLayouts();

            if (m_ConfigManager != null)
                return m_ConfigManager.ConfigLayout(name);

            return null;
        }

        /// <summary>
        /// Without a config manager, only the default layout name is reported, so callers always
        /// see at least one name.
        /// </summary>
        public IEnumerable<string> ConfigNames
        {
            get
            {
                if (m_ConfigManager == null)
                    return new List<string>(){NetworkConfigManager.DefaultLayoutName};
                return m_ConfigManager.ConfigLayoutNames;
            }
        }

        public void SelectPage(IPage page)
        {
            TriggerPageSelectedEvent(page);
        }
        
        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public bool Locked
        {
            get
            {
                return false;
            }
        }

    }
}
