using System;
using DorsaTro.Attributes;
using DorsaTro.Common.FileHandling;

namespace DorsaTro.FileTransfer
{
    /// <summary>
    /// Generic Assembly information wrapper for
    /// remote file comparitor.
    /// </summary>
    [Serializable()]
    public class NetworkInfoAssembly
        : AssemblyInformation<PELRETONetworkInformationAttribute>
    {
    }
}
