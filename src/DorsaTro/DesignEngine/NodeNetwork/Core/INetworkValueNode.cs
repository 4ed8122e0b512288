/*
 * Loads a node's state from a stored network value.
 */
using DorsaTro.Common.Persistence;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public interface INetworkValueNode
    {
        void LoadFromStoredNetworkValue(NetworkValueStorer.NetworkValue val);
    }
}
