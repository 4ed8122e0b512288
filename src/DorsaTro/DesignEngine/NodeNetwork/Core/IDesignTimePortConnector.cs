/*
 * Design-time port contract. It checks, makes and breaks a connection to another connector,
 * reports the node and port it is connected to, exposes a peeked runtime value, and lists the
 * possible types at this end and at the other end.
 */
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine.NodeNetwork.Core.Utils;
using DorsaTro.DesignEngine.DataValues;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public interface IDesignTimePortConnector : IPort
    {
        bool IsConnected { get; }
        bool CanConnectTo(IDesignTimePortConnector other);
        void ConnectTo(IDesignTimePortConnector other);
        bool Disconnect();
        string ParentName { get; }
        bool Optional { get; }
        PossibleTypesList PossibleTypes();
        Node ConnectedToNode { get; }
        string ConnectedToPort { get; }
        string Name { get; }
        IDataValue PeekRuntimeValue { get; }
        PossibleTypesList PossibleTypesForOtherEnd();

    }



}
