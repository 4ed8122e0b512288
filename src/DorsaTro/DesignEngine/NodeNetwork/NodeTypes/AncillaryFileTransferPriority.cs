/*
 * Priority levels for ancillary file transfers, declared from Early to Late.
 */
namespace DorsaTro.DesignEngine.NodeNetwork.NodeTypes
{
    public enum AncillaryFileTransferPriority
    {
        Early,
        Standard,
        ABitLater,
        Late
    }
}
