/*
 * Exposes a design-time description and a BoundNodeFQN string.
 */
using DorsaTro.DesignEngine.DataValues;

namespace DorsaTro.GuiComponents
{
    public interface IBoundConfigNode
    {
        string DesignTimeDescription { get; }
        string BoundNodeFQN { get; }
    }
}
