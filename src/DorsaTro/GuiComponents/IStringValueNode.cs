/*
 * Bindable value node whose value is read as a string.
 */
using DorsaTro.DesignEngine.NodeNetwork;

namespace DorsaTro.GuiComponents
{
	public interface IStringValueNode : IBindableValueNode
	{
		string GetValue();
	}
}
