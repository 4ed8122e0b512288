/*
 * Boolean value node whose state can also be set.
 */
using DorsaTro.DesignEngine.NodeNetwork;

namespace DorsaTro.GuiComponents
{
    public interface ISettableBooleanValueNode : IBooleanValueNode
    {
        void SetValue(bool state);
    }
}
