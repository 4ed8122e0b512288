/*
 * Contract for a GUI page that is both a container and a layout control, with a settable name, one
 * contained layout control, flags for print use and incoming-modem display, events for disposal,
 * loading and unloading, and a loaded-state flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using DorsaTro.CommonGui;
using DorsaTro.DesignEngine;
using DorsaTro.ModuleSpecific;
using System.Windows.Forms;
using System.Drawing.Printing;
using DorsaTro.DesignEngine.NodeNetwork;
using System.Drawing.Design;
using DorsaTro.DesignEngine.Units;
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// Interface for a GUI page
    /// </summary>
    public interface IPage : IDSEContainerControl, IGUILayoutControl
    {
        string Name { get; set; }
        event EventHandler<EventArgs> Disposed;
        

        bool DisplayOnIncomingModem { get; }

        IGUILayoutControl ContainedControl { get; }

        bool ForPrint { get; }
        event EventHandler<EventArgs> Loaded;
        event EventHandler<EventArgs> UnLoaded;

        bool IsCurrentlyLoaded { get; }
    }
}
