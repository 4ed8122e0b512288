/*
 * Reports whether a port is a stub and whether its stub value is set.
 */
namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public interface IPortStubbable
    {
        bool IsStub { get; }
        bool HasStubValueSet { get; }
    }
}
