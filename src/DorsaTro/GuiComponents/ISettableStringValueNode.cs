/*
 * String value node whose value can also be set.
 */
using DorsaTro.DesignEngine.NodeNetwork;

namespace DorsaTro.GuiComponents
{
    public interface ISettableStringValueNode : IStringValueNode
    {
        void SetValue(string value);
    }
}
