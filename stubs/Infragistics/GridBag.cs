// Stand-in for the Infragistics WinForms controls (a commercial library no registry serves):
// grid-bag layout - the constraint (Infragistics.Win.Layout) naming a child's cell, and the panel
// (Infragistics.Win.Misc) placing each child in that cell, on a WinForms table layout panel.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Layout
{
    /// <summary>Where a child sits in a grid-bag panel: its column (OriginX) and row (OriginY).</summary>
    public class GridBagConstraint
    {
        public int OriginX { get; set; }

        public int OriginY { get; set; }
    }
}

namespace Infragistics.Win.Misc
{
    using Infragistics.Win.Layout;

    /// <summary>A panel laying its children out in rows and columns by their constraints.</summary>
    public class UltraGridBagLayoutPanel : TableLayoutPanel, ISupportInitialize
    {
        public UltraGridBagLayoutPanel()
        {
            AutoSize = true;
        }

        /// <summary>Puts the child in the constraint's cell, growing the grid to hold it.</summary>
        public void SetGridBagConstraint(Control control, GridBagConstraint constraint)
        {
            if (ColumnCount <= constraint.OriginX) ColumnCount = constraint.OriginX + 1;
            if (RowCount <= constraint.OriginY) RowCount = constraint.OriginY + 1;
            SetCellPosition(control, new TableLayoutPanelCellPosition(constraint.OriginX, constraint.OriginY));
        }

        public void SetPreferredSize(Control control, Size size)
        {
            control.Size = size;
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout();
        }
    }
}
