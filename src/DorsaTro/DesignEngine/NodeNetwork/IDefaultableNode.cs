/*
 * Bindable node that can reset its value to a default.
 */
namespace DorsaTro.DesignEngine.NodeNetwork
{
    public interface IDefaultableNode : IBindableNode
    {
        void ResetToDefault();
    }
}
