/*
 * Describes a network update: the kind required, a notice text and a byte-sized version number.
 */
using System;

namespace DorsaTro.DesignEngine.NodeNetwork.Core.Utils
{
    public enum UpdateTypeRequired
    {
        None,
        ConfigIndication,
        ConfigSuite
    }

    public interface INetworkUpdate
    {
        UpdateTypeRequired UpdateRequired { get; }
        string UpdateNotice { get; }
        byte Version { get; }
    }
}
