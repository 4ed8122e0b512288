/*
 * Maps each Network to a value of type T, locking the inner dictionary on every access, and drops
 * a network's entry when that network raises Disposed. Set subscribes to Disposed only when the
 * network is first added, so replacing a value does not stack handlers. Remove unsubscribes and
 * deletes the entry, and the Disposed handler calls it.
 */
using System;
using System.Collections.Generic;

using DorsaTro.Common.Utils;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public class NetworkDictionary<T>
    {
        private Dictionary<Network, T> dictionary = new Dictionary<Network, T>();

        public void Set(Network network, T value)
        {
            lock (dictionary)
            {
                if (!dictionary.ContainsKey(network))
                {
                    network.Disposed += tolerateNetworkDispose;
                }
                dictionary[network] = value;
            }
        }

        public void Remove(Network network)
        {
            network.Disposed -= tolerateNetworkDispose;
            lock (dictionary)
            {
                dictionary.Remove(network);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a network with no entry; TryGetValue is the call to use
        /// when absence is expected.
        /// </summary>
        public T Get(Network network) { lock (dictionary) { return dictionary[network]; } }
        public bool ContainsKey(Network network) { lock (dictionary) { return dictionary.ContainsKey(network); } }
        public bool TryGetValue(Network network, out T value) { lock (dictionary) { return dictionary.TryGetValue(network, out value); } }

        public T this[Network network]
        {
            get { return Get(network); }
            set { Set(network, value); }
        }

        private void tolerateNetworkDispose(object sender, EventArgs args) { Remove(sender as Network); }
    }
}
