/*
 * Finds the network's dynamic Enumeration registered as "ConfigurableStatus", matching on its
 * alias only, through DataType<Enumeration>.FindDynamicInstance.
 */
namespace DorsaTro.DesignEngine.NodeNetwork
{
    using DorsaTro.DesignEngine.DataTypes;
    using DorsaTro.DesignEngine.NodeNetwork.Core;

    public static class ConfigurableStatus
    {
        public static Enumeration NetworkInstance(Network n)
        {
            return DataType<Enumeration>.FindDynamicInstance(n, "ConfigurableStatus", NameType.AliasOnly);
        }
    }
}
