/*
 * Disposable namer that returns an output name for an index through a lookup, with a clearable
 * cache and an Updated event.
 */
using System;

using DorsaTro.DesignEngine.NodeNetwork.Scada;
using DorsaTro.ModuleSpecific;

internal interface IOutputNamer : IDisposable
{
    event EventHandler<OutputNamerUpdateArgs> Updated;
    string OutputName(int index, OutputSourceLookup lookup);
    void ClearCache();
}
