using System;
using System.Reflection;
using System.Xml;

using DorsaTro.Common.Factories;
using DorsaTro.Common.Persistence;
using DorsaTro.Common.Utils;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// A factory which constructs DSE Containers
    /// </summary>
    public class GuiFactory : FactoryBase<INode, GuiFactoryAttribute, GuiFactory.GuiConstructor>
    {
        /// <summary>
        /// Delegate of methods used to construct GUI controls
        /// </summary>
        public delegate INode GuiConstructor(Network net, GuiConstructionMethod constructionMethod, GuiConstructorDetails args);

        #region Constructors

        /// <summary>
        /// Only Instance creates a factory, once per network root, passing the root network.
        /// </summary>
        private GuiFactory(Network net)
            : base(null)
        {
            // Register the instance's network
            net.AssemblyRegistered += Network_AssemblyRegistered;

            // Make sure we register any assemblies (including this one)
            // that have already been loaded
            foreach (Assembly asm in net.LoadedAssemblies)
            {
                RegisterPrivateAssembly(asm);
            }
        }

        private void Network_AssemblyRegistered(object sender, AssemblyRegisteredEventArgs e)
        {
            RegisterPrivateAssembly(e.Registered);
        }

        static private NetworkDictionary<GuiFactory> allInstances = new NetworkDictionary<GuiFactory>();

        /// <summary>
        /// Returns one factory per network root, so every child network shares its root's
        /// registrations.
        /// </summary>
        public static GuiFactory Instance(Network net)
        {
            Network root = net.NetworkRoot;

            GuiFactory instance;

            // The lock keeps two threads from each building and storing a factory for the same
            // root.
            lock (allInstances)
            {
                if (!allInstances.TryGetValue(root, out instance))
                {
                    instance = new GuiFactory(root);
                    allInstances[root] = instance;
                }
            }

            return instance;
        }

        #endregion

        /// <summary>
        /// Applies the correct Gui Constructor Method to the specified attribute list and  Xml Element
        /// </summary>
        /// <returns>A control of the desired type with the Gui Node information specified</returns>
        public INode CreateControl(Network net, string name, AttributeList attribs, XmlNode xmlNode, NetworkConfigManager NetworkConfigManager, bool LoadContained)
        {
            GuiConstructor method = ConstructorFor(name);
            GuiConstructorDetails details;

            // Without a config manager, LoadContained falls back to the field default of false,
            // whatever value was passed in.
            if (NetworkConfigManager != null)
                details = new GuiConstructorDetails(attribs, xmlNode, NetworkConfigManager, LoadContained);
            else
                details = new GuiConstructorDetails(attribs, xmlNode);
                       
            return method(net, GuiConstructionMethod.FromAttributes, details);            
        }

        /// <summary>
        /// Applies the correct Gui Constructor Method to the specified attribute list and  Xml Element
        /// </summary>
        /// <returns>A control of the desired type with the Gui Node information specified</returns>
        public INode CreateControl(Network net, string name, AttributeList attribs, XmlNode xmlNode)
        {
            // The true passed here is dropped, because a null config manager selects the
            // constructor without a load flag.
            return CreateControl(net, name, attribs, xmlNode, null, true);            
        }

        /// <summary>
        /// Creates the specified control.
        /// </summary>
        /// <param name="net">The network.</param>
        /// <param name="name">The name of the node.</param>
        /// <param name="node">The node underlying the node we are to create.</param>
        public INode CreateControl(Network net, string name, Node node)
        {
            GuiConstructor method = ConstructorFor(name);
            GuiConstructorDetails details = new GuiConstructorDetails(node);

            return method(net, GuiConstructionMethod.FromNode, details);            
        }

        public bool ControlAvailableFor(Type TypeName)
        {
            bool ControlRegistered = false;

            // Stops at the first registered constructor whose accepted node type is assignable
            // from the given type.
            foreach (var item in RegisteredItemAttributes())
            {
                if (item.Value.AcceptsType(TypeName))
                {
                    ControlRegistered = true;
                    break;
                }
            }

            return ControlRegistered;
        }        
    }
}
