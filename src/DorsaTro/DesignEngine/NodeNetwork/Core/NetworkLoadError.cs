/*
 * An empty class with no members, carrying no data or behaviour.
 */
namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public class NetworkLoadError
    {
    }
}
