using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.CommonGui;

namespace DorsaTro.GuiComponents
{
	/// <summary>
	/// Interface asserted by a control which presents itself as a
	/// composite of other GUI items to both the user and components seeking
	/// organisation.
	/// </summary>
	public interface IGUIReferenceNode
	{
		/// <summary>
		/// The local representation of the root GUI to which this presentation refers.
		/// </summary>
        IGUIRootChapter RootControl
		{ get; }
	}
}
