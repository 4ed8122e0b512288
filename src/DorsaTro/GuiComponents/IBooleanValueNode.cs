/*
 * Bindable value node with a read-only boolean value.
 */
using DorsaTro.DesignEngine.NodeNetwork;

namespace DorsaTro.GuiComponents
{
    public interface IBooleanValueNode : IBindableValueNode
    {
        bool Value { get; }
    }
}
