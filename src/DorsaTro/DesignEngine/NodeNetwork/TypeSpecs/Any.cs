/*
 * Provides the per-network Any type specification, which never creates ports and yields the other
 * side in any intersection. It wraps the Any singleton data type of the same network, so that data
 * type must exist before the first Instance call.
 */
using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.DataValues;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.DesignEngine.NodeNetwork.TypeSpecs
{
    public class Any : SingletonTypeSpecification<Any, DorsaTro.DesignEngine.DataTypes.Any, Empty>
    {
        /// <summary>
        /// SingletonDataType.Instance throws if the network has no Any data type yet.
        /// </summary>
        Any(Network network)
            : base(SingletonDataType<DorsaTro.DesignEngine.DataTypes.Any>.Instance(network))
        {
      
        }

        
        /// <summary>
        /// Returns the instance that ExistingNetworkInstance finds, and otherwise constructs a new
        /// one.
        /// </summary>
        public static Any Instance(Network network)
        {
            Any result = ExistingNetworkInstance(network);

            if (result == null)
            {
                result = new Any(network);
            }

            return result;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.InvalidOperationException.#ctor(System.String)")]
        protected internal override RuntimePort CreatePort(DesigntimePort port, Direction direction, Connectivity connectivity)
        {
            throw new InvalidOperationException("The 'Any' type specification cannot be instantiated.");
        }

        protected override TypeSpecification NetworkInstance(DorsaTro.DesignEngine.DataTypes.Any dataType)
        {
            return Instance(dataType.Network);
        }

        public override Empty CreateDefaultValue()
        {
            return new Empty();
        }

        /// <summary>
        /// Any is the identity for intersection: Any intersected with X yields X.
        /// </summary>
        public override TypeSpecification Intersection(TypeSpecification other)
        {
            return other;
        }
    }
}
