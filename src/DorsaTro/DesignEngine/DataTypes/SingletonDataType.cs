using System.Linq;
using System.Diagnostics.CodeAnalysis;

using DorsaTro.Common.Persistence;
using DorsaTro.Exceptions;
using DorsaTro.DesignEngine.DataValues;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.NodeNetwork.TypeSpecs;

namespace DorsaTro.DesignEngine.DataTypes
{
    /// <summary>
    /// Each concrete subclass T has at most one instance per network, kept in a static store keyed
    /// by the network.
    /// </summary>
    [DorsaTro.Attributes.SingletonDataType]
    abstract public class SingletonDataType<T> : DataType<T> where T : SingletonDataType<T>
    {
        private static NetworkDictionary<T> _store = new NetworkDictionary<T>();

        /// <summary>
        /// Throws if this network already has an instance, so a second construction fails rather
        /// than replacing the first.
        /// </summary>
        protected SingletonDataType(Network network): base(network)
        {
            if (TryExistingNetworkInstance(network) != null) 
            {
                throw new DSEException("SingletonDataTypes cannot have more than one instantiation per network.");
            }

            // Stored under network.NetworkRoot, the same key that lookups use.
            _store[network.NetworkRoot] = (T)this;
        }

        /// <summary>
        /// Returns null when no instance exists yet for the root of the given network.
        /// </summary>
        static protected T TryExistingNetworkInstance(Network network)
        {
            T result = null;

            _store.TryGetValue(network.NetworkRoot, out result);

            return result;
        }

        /// <summary>
        /// This performs the common pre-construction checks for SingletonDataTypes.  The implementing class is expected to
        /// call this method prior to performing its construction of an instance.  Doing so will prevent the construction
        /// of another instance, as well as ensuring that the serialized inputs to the constructor are not being applied against
        /// any DataType
        /// </summary>
        public static T PreConstructionCheck(Network network, string name, AttributeList attributes, bool defaultConstruction)
        {
            // Any non-empty name is rejected, since a singleton is only ever built with the
            // default name.
            if (!string.IsNullOrEmpty(name))
            {
                throw new DSEException(string.Format("{0} cannot be constructed non-default name.", name));
            }

            if (attributes != null)
            {
                throw new DSEException("SingletonDataType instances cannot be constructed from serialized attribute lists.");
            }

            if (defaultConstruction == false)
            {
                throw new DSEException("SingletonDataType instances cannot be constructed in either design-time construction.");
            }

            // The caller should reuse a non-null result instead of constructing, because the
            // constructor would throw.
            return TryExistingNetworkInstance(network);
        }

        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        static public T Instance(Network network)
        {
            // Unlike PreConstructionCheck, this throws when no instance exists, so callers must
            // construct first.
            T result = TryExistingNetworkInstance(network.NetworkRoot);

            if (result == null)
            {
                throw new DSEException("Attempted to acquire SingletonDataType instance that didn't yet exist.");
            }

            return result;
        }

        public override bool IsConcrete
        {
            get { return true; }
        }

        public override DataType MakeConcrete()
        {
            return this;
        }

        public override AttributeList FetchAttributeList()
        {
            return null;
        }

        /// <summary>
        /// Two singletons of the same runtime type are the same instance per network, so the
        /// intersection is either this or nothing.
        /// </summary>
        public override DataType Intersection(DataType other)
        {
            if (other.GetType() != this.GetType())
                return null;

            return this;
        }

        protected abstract T InstanceForNetwork(Network network);

        public override void EditAttributes()
        {
            // Do nothing.
        }
    }
}
