/*
 * Bindable value node whose value is read as an integer.
 */
using DorsaTro.DesignEngine.NodeNetwork;

namespace DorsaTro.GuiComponents
{
    public interface IIntegerValueNode : IBindableValueNode
    {
        int Value { get; }
    }
}
