using System;
using System.Windows.Forms;

using DorsaTro.PELRETOInfragisticsControls;
using DorsaTro.PELRETOThreading;
using DorsaTro.Extensions;

namespace DorsaTro.CommonGui.Utils
{
    /// <summary>
    /// Hold all the code to allow the control library to discover a host or the program's existing toolbars manager.
    /// </summary>
    public static class ToolbarsDiscover
    {
        private static PELRETOUltraToolbarsManager toolbars;

        /// <summary>
        /// Gets the current toolbars manager.
        /// </summary>
        /// <value>The current toolbars manager.</value>
        public static PELRETOUltraToolbarsManager ToolbarsManager
        {
            get
            {
                // The result is cached once found. If no open form implements
                // IToolbarsDiscoverable, null is returned and the search repeats on the next call.
                if (toolbars == null)
                {
                    // We've not been visited by the application yet - see if there are any open forms 
                    // that have toolbars
                    foreach (Form form in Application.OpenForms)
                    {
                        IToolbarsDiscoverable discoverable = form as IToolbarsDiscoverable;
                        if (discoverable != null)
                        {
                            toolbars = discoverable.GetToolbarsManager;
                            // Only the first discoverable form in Application.OpenForms order is
                            // used.
                            break;
                        }
                    }
                }
                return toolbars;
            }
        }

        /// <summary>
        /// Occurs when a toolbar button is 'simulated' clicked.
        /// </summary>
        public static event EventHandler<ToolClickEventArgs> SimulatedClick;

        /// <summary>
        /// The event arguments when a toolbar button is simulated clicked.
        /// </summary>
        public class ToolClickEventArgs : EventArgs
        {
            /// <summary>
            /// The key of th tool to click.
            /// </summary>
            public readonly string ToolKey;

            /// <summary>
            /// Initialises a new instance of the <see cref="ToolClickEventArgs"/> class.
            /// </summary>
            /// <param name="toolKey">The key of the tool to click.</param>
            public ToolClickEventArgs(string toolKey)
            {
                this.ToolKey = toolKey;
            }
        }

        /// <summary>
        /// Triggers a simulated click on the specified toolbar button.
        /// </summary>
        /// <param name="toolKey">The key of the tool to click.</param>
        public static void SimulateClick(string toolKey)
        {
            // Raised with a null sender because the class is static; only subscribers act on the
            // click, and no tool is invoked here.
            SimulatedClick.TriggerSync(null, new ToolClickEventArgs(toolKey));
        }
    }
}
