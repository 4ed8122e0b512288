using System;

using DorsaTro.Comms;
using DorsaTro.DesignEngine;

namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// Represents the arguments passed when the device of a module is changed or initialized
    /// </summary>
    public class ModuleChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the new module version object
        /// </summary>
        public readonly ModuleVersionInfo Info;

        /// <summary>
        /// Stores whether or not the argument is being used from the call to the constructor
        /// </summary>
        public readonly bool FirstDetection;

        /// <summary>
        /// Creates a new ModuleChangedEventArgs object with the parameters listed below
        /// </summary>
        /// <param name="info">Contains the module version info that should be used to populate
        /// the argument information</param>
        /// <param name="firstDetection">Indicates whether this is the first detection or a change
        /// detection</param>
        public ModuleChangedEventArgs(ModuleVersionInfo info, bool firstDetection)
        {
            // The version info for the module as detected.
            Info = info;
            // Tells the first detection apart from a later change.
            FirstDetection = firstDetection;
        }
    }
}
