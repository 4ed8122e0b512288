// Stand-in for the Infragistics WinForms controls (a commercial library no registry serves):
// Infragistics.Win.UltraWinToolbars - the toolbars manager component, holding toolbars whose
// tools are WinForms tool strip items.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public class ToolsCollection : Collection<ToolStripItem>
    {
    }

    public class UltraToolbar
    {
        public UltraToolbar()
        {
            Tools = new ToolsCollection();
        }

        /// <summary>True for the toolbar that is the form's main menu.</summary>
        public bool IsMainMenuBar { get; set; }

        public ToolsCollection Tools { get; private set; }
    }

    public class ToolbarsCollection : Collection<UltraToolbar>
    {
    }

    /// <summary>The component that holds a form's toolbars, listed in the form's container.</summary>
    public class UltraToolbarsManager : Component
    {
        public UltraToolbarsManager()
        {
            Toolbars = new ToolbarsCollection();
        }

        public UltraToolbarsManager(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public ToolbarsCollection Toolbars { get; private set; }

        public IUIElementDrawFilter DrawFilter { get; set; }
    }
}
