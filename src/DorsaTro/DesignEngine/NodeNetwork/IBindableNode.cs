/*
 * Identity a node exposes for binding: its owning network, plain, full and network-relative names,
 * and its lock state.
 */
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.DesignEngine.NodeNetwork
{
    public interface IBindableNode
    {
        Network Owner { get; }
        string Name { get; }
        string FullyQualifiedName { get; }
        string QualifiedName(Network comparison);
        bool Locked { get; }
    }
}
