/*
 * Disposable action that is set up through Configure with a module, its version info and extra
 * parameters, and is launched through Start; TransmissionOperation exposes its transmission.
 */
using System;

using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.DesignEngine.ScadaComms.FileTransfer;

namespace DorsaTro.DesignEngine.NodeNetwork.NodeTypes
{
    public interface IFinalisationAction : IDisposable
    {
        void Configure(GenCommModule module, ModuleVersionInfo moduleVersionInfo, params object[] pars);
        void Start();
        TransmissionBase TransmissionOperation { get; }
    }
}
