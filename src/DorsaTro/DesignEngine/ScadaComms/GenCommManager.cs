using DorsaTro.Comms;
using DorsaTro.Comms.Devices;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// Manages associations between nodenetworks and genecomm devices
    /// </summary>
    public static class GenCommManager
    {
        private static IGencomDevice dummyGencomDevice = DummyGencomDevice.CreateDummyGencomDevice();
        /// <summary>
        /// One ScadaModule per network; the static map lives for the whole application domain.
        /// </summary>
        private static NetworkDictionary<ScadaModule> map = new NetworkDictionary<ScadaModule>();

        /// <summary>
        /// Resolves the GenCommModule associated with the network. The network must have been bound to a module using the 
        /// <see cref="BindNetworkToModule" /> method.
        /// </summary>
        /// <param name="network">The network in question</param>
        /// <returns>The associated module</returns>
        public static ScadaModule NetworkModule(Network network)
        {
            // The indexer is used without the lock, and the network must already be bound.
            return map[network];
        }


        /// <summary>
        /// Binds the network to a particular genecomm device
        /// </summary>
        /// <param name="network">The network object</param>
        /// <param name="device">The genecomm device supporting that object</param>
        /// <param name="address">The genecomm address</param>
        public static void BindNetworkToModule(Network network, IGencomDevice device, byte address)
        {
            // Existing modules are reused for the same device and address, but each binding still
            // gets its own wrapper.
            GenCommModule module = GenCommModule.FindOrCreateModule(device, address);


            BindNetworkToModule(network, module);
        }

        /// <summary>
        /// Binds the network to a particular genecomm device, based on an existing network that is already bound to a device
        /// </summary>
        /// <param name="newNetwork">The new network object</param>
        /// <param name="existingNetwork">The existing network</param>
        public static void BindNetworkToExistingNetwork(Network newNetwork, Network existingNetwork)
        {            
            // The new network gets a new wrapper around the same underlying module.
            BindNetworkToModule(newNetwork, NetworkModule(existingNetwork));
        }


        /// <summary>
        /// Binds the network to a particular genecomm module
        /// </summary>
        /// <param name="network">The network object</param>
        /// <param name="module">The genecomm module supporting that object</param>
        public static void BindNetworkToModule(Network network, GenCommModule module)
        {
            BindNetworkToModule(network, new ScadaModule(module));
        }


        /// <summary>
        /// Binds the network to a particular genecomm module
        /// </summary>
        /// <param name="network">The network object</param>
        /// <param name="module">The genecomm module supporting that object</param>
        public static void BindNetworkToModule(Network network, ScadaModule module)
        {            
            // The lock makes the check and the insert atomic, so two threads cannot both bind the
            // same network.
            lock (map)
            {
                if (map.ContainsKey(network))
                {
                    // A binding is never replaced; this throws when the network is already bound.
                    throw new DSEException("Network already has a bound Gencomm module object");
                }
                map[network] = module;
            }
        }


        /// <summary>
        /// This method is used during testing to bind a dummy module
        /// </summary>
        /// <param name="network">The network under test</param>
        public static void BindNetworkToDummyModule(Network network)
        {
            // Binds to the shared dummy device at address 0xA, so each network can be bound this
            // way only once.
            BindNetworkToModule(network, dummyGencomDevice, 0xA);
        }


    }
}
