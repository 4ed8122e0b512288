using System;
using System.Collections.Generic;

using DorsaTro.Common.Factories;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.Units;
using DorsaTro.ModuleSpecific.Dictionaries;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    /// <summary>
    /// A network of nodes together with the data types, units, flags and lookup dictionaries its
    /// nodes share. A sub-network is given the network it belongs to: its factories are chained
    /// to that network's, it shares that network's flags, and dictionaries are looked up there
    /// first.
    /// </summary>
    public class Network : IDisposable
    {
        private readonly Network networkRoot;
        private readonly NetworkDataTypeFactory dataTypeFactory;
        private readonly UnitFactory unitFactory;
        private readonly NetworkFlags flags;
        private readonly Dictionary<string, object> dictionaries = new Dictionary<string, object>();

        /// <summary>
        /// Raised once, when the network is disposed.
        /// </summary>
        public event EventHandler<EventArgs> Disposed;

        /// <summary>
        /// networkRoot is null for a top-level network; the data types and units of this
        /// assembly are then registered with it.
        /// </summary>
        public Network(Network networkRoot)
        {
            this.networkRoot = networkRoot;
            dataTypeFactory = new NetworkDataTypeFactory(this, networkRoot == null ? null : networkRoot.dataTypeFactory);
            unitFactory = new UnitFactory(this, networkRoot == null ? null : networkRoot.unitFactory);
            flags = networkRoot == null ? new NetworkFlags() : networkRoot.flags;
            if (networkRoot == null)
            {
                unitFactory.RegisterPrivateAssembly(typeof(Network).Assembly);
                dataTypeFactory.RegisterPrivateAssembly(typeof(Network).Assembly);
            }
        }

        /// <summary>
        /// The top-level network this one belongs to; a top-level network is its own root.
        /// </summary>
        public Network NetworkRoot
        {
            get { return networkRoot == null ? this : networkRoot.NetworkRoot; }
        }

        public IDynamicObjectFactory<DataType> DataTypeFactory { get { return dataTypeFactory; } }

        public IDynamicObjectFactory<Unit> UnitFactory { get { return unitFactory; } }

        /// <summary>
        /// Shared with the root network, so a flag set on either is seen by both.
        /// </summary>
        public NetworkFlags Flags { get { return flags; } }

        /// <summary>
        /// The root's dictionaries are searched first, so a root dictionary hides a local one
        /// with the same name. A name holding a dictionary of another element type counts as not
        /// found.
        /// </summary>
        public bool TryFindDictionary<T>(string name, out LookupDictionary<T> dictionary) where T : IComparable<T>
        {
            bool found = false;
            dictionary = null;
            if (networkRoot != null)
                found = networkRoot.TryFindDictionary(name, out dictionary);
            if (!found)
            {
                object obj;
                if (dictionaries.TryGetValue(name, out obj))
                {
                    dictionary = obj as LookupDictionary<T>;
                    found = dictionary != null;
                }
            }
            return found;
        }

        /// <summary>
        /// Throws KeyNotFoundException when no dictionary of that name and element type exists.
        /// </summary>
        public LookupDictionary<T> FindDictionary<T>(string name) where T : IComparable<T>
        {
            LookupDictionary<T> result;
            if (!TryFindDictionary(name, out result))
                throw new KeyNotFoundException(name);
            return result;
        }

        /// <summary>
        /// A dictionary registered again under the same name replaces the earlier one.
        /// </summary>
        public void RegisterDictionary<T>(string name, LookupDictionary<T> dictionary) where T : IComparable<T>
        {
            dictionaries[name] = dictionary;
        }

        public void Dispose()
        {
            // A sub-network shares its root's flags, so only the root disposes them.
            if (networkRoot == null)
            {
                flags.Dispose();
            }
            EventSource.TriggerSync(Disposed, this, EventArgs.Empty);
        }
    }
}
