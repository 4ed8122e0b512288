/*
 * Exposes a flag name through a single getter method.
 */
namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public interface INetworkFlagNameGetter
    {
        string getFlagName();
    }
}
