/*
 * A node's states: Designing, Initialised and Running.
 */
namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public enum NodeState
    {
        Designing,
        Initialised,
        Running
    }
}
