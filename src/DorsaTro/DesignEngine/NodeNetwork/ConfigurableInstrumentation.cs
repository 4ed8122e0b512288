/*
 * Looks up, for a given network, the Enumeration instance registered under the network-instance
 * short name, matching that name as an alias only.
 */
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.GuiComponents;

namespace DorsaTro.DesignEngine.NodeNetwork
{
  public static class ConfigurableInstrumentation
  {
    public static Enumeration NetworkInstance(Network network)
    {
      return DataType<Enumeration>.FindDynamicInstance(network, Network_Strings.GUIBindingConfiguration.NetworkInstanceShortName, NameType.AliasOnly);
    }
  }
}
