using System;

namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// How a ModuleInfoFetcher run ended, with the versions it read.
    /// </summary>
    public class ModuleInfoCompletedEventArgs : EventArgs
    {
        public ModuleInfoCompletedEventArgs(ModuleInfoFetcher.State finalState, ModuleVersionInfo versionInfo)
        {
            FinalState = finalState;
            VersionInfo = versionInfo;
        }

        public ModuleInfoFetcher.State FinalState { get; private set; }

        public ModuleVersionInfo VersionInfo { get; private set; }
    }

    /// <summary>
    /// How a version register is read: a plain value, a major/minor version, a value with its own
    /// handling, or a register that older modules may not have.
    /// </summary>
    public enum VersionReadMode
    {
        Value,
        Version,
        Custom,
        Optional
    }
}
