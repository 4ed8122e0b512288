/*
 * Minimal port contract, exposing only the direction a port starts with.
 */
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine.NodeNetwork.Core.Utils;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public interface IPort
    {
        Direction InitialDirection { get;}
    }
}
