/*
 * Port direction, In or Out, used for IPort's InitialDirection.
 */
namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public enum Direction { In, Out }
}
