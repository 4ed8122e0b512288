using DorsaTro.Common.Factories;
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.Units
{
    /// <summary>
    /// Marks a unit type of which each network has exactly one instance; the unit factory builds
    /// it as soon as the type is registered.
    /// </summary>
    public interface ISingletonUnit
    {
    }

    /// <summary>
    /// Base class of the units a numeric value is measured in. A unit registers itself with its
    /// network's unit factory under its alias and is found again by its name, the factory's
    /// friendly name of its type followed by "." and the alias (just the type name for an empty
    /// alias).
    /// </summary>
    public abstract class Unit : IDynamicFactoryObject
    {
        private readonly Network network;
        private readonly string alias;

        protected Unit(Network network, string alias, bool canSave)
        {
            if (network == null)
            {
                throw new DSEException("Attempting to construct a unit with a null network object ... construction failed.");
            }
            this.network = network;
            this.alias = alias == null ? string.Empty : alias;
            if (network.UnitFactory.RegisterDynamicInstance(this.alias, this, canSave) != this)
            {
                throw new DSEException("An attempt to construct the unit {0} was made but a different instance with the same name already exists.", Name);
            }
        }

        public abstract AttributeList FetchAttributeList();

        public string FriendlyTypeName
        {
            get { return network.UnitFactory.FriendlyNameFor(this); }
        }

        public string Alias
        {
            get { return alias; }
        }

        public string Name
        {
            get { return string.IsNullOrEmpty(alias) ? FriendlyTypeName : FriendlyTypeName + "." + alias; }
        }
    }

    /// <summary>
    /// The plain unit of a whole number with no scaling; a numeric type given no unit of its own
    /// takes this one when it is made concrete.
    /// </summary>
    public sealed class ScalarLong : Unit, ISingletonUnit
    {
        private static NetworkDictionary<ScalarLong> store = new NetworkDictionary<ScalarLong>();

        private ScalarLong(Network network)
            : base(network, string.Empty, false)
        {
            store[network] = this;
        }

        /// <summary>
        /// The one instance of the network's root, built on first request.
        /// </summary>
        public static ScalarLong Instance(Network network)
        {
            ScalarLong unit;
            if (!store.TryGetValue(network.NetworkRoot, out unit))
            {
                unit = new ScalarLong(network.NetworkRoot);
            }
            return unit;
        }

        [UnitFactory("ScalarLong")]
        public static Unit FactoryConstruct(Network network, string name, AttributeList attributes, bool isLibrarySpecific)
        {
            return Instance(network);
        }

        public override AttributeList FetchAttributeList()
        {
            return new AttributeList();
        }
    }
}
