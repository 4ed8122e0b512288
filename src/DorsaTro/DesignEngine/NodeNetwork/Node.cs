using System.Linq;
using T = DorsaTro.DesignEngine.NodeNetwork.Core.Node;

namespace DorsaTro.DesignEngine.NodeNetwork
{
    /// <summary>
    ///     Typed Node (as opposed to <see cref="Core.Node"/>),
    ///     supporting construction from a persisted attribute list
    ///     and type-dependent construction.
    /// </summary>
    /// <typeparam name="Derived">Deriving type for static type-dependency.</typeparam>
    public abstract class Node<Derived> : T
        where Derived : Node<Derived>
    {
        /// <summary>
        /// Passes both arguments straight to the base constructor unchanged.
        /// </summary>
        protected Node(Core.Network @as, string by)
            : base(@as, by)
        {
        }

        /// <summary>
        /// Casts the base factory's result back to Derived, so a deriving type gets its own type
        /// without a cast; an InvalidCastException occurs if the base returns another type.
        /// </summary>
        protected static Derived FactoryConstruct(
            Derived @as,
            DorsaTro.Common.Persistence.AttributeList by
        ) => (Derived)T.FactoryConstruct(@as, by);
    }
}
