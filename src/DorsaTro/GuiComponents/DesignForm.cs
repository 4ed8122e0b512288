using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using System.ComponentModel;
using System.Linq;

using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.DesignEngine.NodeNetwork.Core;

using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinGrid;

using DorsaTro.Common.Utils;
namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// This class provides the base behavior for the design forms.
    /// </summary>
    public class DesignForm : Form
    {
        private ToolsTree uxToolsTree;
        private DesignTree uxDesignTree;
        private System.ComponentModel.IContainer components;
        private SplitContainer uxMainPanel;
        private SplitContainer uxDesignPanel;
        private MenuStrip uxTopMenu;
        private ToolStripMenuItem uxTree;
        private ToolStripMenuItem uxAlwaysShow;

        /// <summary>
        /// Initializes a new instance of the DesignForm class.
        /// </summary>
        public DesignForm()
        {

            InitializeComponent();

            // Looks for the style file in the root folder first and then under the resources
            // folder; if it is not found in either place, the default look is kept.
            string ssFile = ProjectRoot.FindFileUnderRoot(
                "DorsaTroStyle.ig2",
                new List<string>() { "", "Code/GarlaRia.Network/Controls/Resources" }.ToArray());

            // Loading the style only when the file exists means a missing file does not stop the
            // form from opening.
            if (File.Exists(ssFile))
            {
                StyleManager.Load(ssFile);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignForm"/> class.
        /// </summary>
        /// <param name="lm">The lm.</param>
        /// <param name="typeFilter">The type filter.</param>
        public DesignForm(ILayoutManager lm, string typeFilter)
            : this()
        {
            // The trees need a layout manager, so they are created here rather than in
            // InitializeComponent. With the parameterless constructor both stay null, and the
            // members that use them will fail.
            uxToolsTree = new ToolsTree(lm, typeFilter);
            uxToolsTree.Parent = uxMainPanel.Panel1;
            uxToolsTree.Dock = DockStyle.Fill;
            uxAlwaysShow.Checked = !uxToolsTree.HideUnavailableNodes;

            uxDesignTree = new DesignTree(lm);
            uxDesignTree.Parent = uxDesignPanel.Panel1;
            uxDesignTree.Dock = DockStyle.Fill;

            // Clicks on pages in the design tree are passed to the virtual PageClick, so
            // subclasses override that method instead of attaching their own handler.
            uxDesignTree.PageClick += new EventHandler<TreeClickEventArgs>(this.PageClicked);
        }

        /// <summary>
        /// Gets the third panel that is on the design tree side.
        /// </summary>
        /// <value>The right panel.</value>
        protected Control ThirdPanel
        {
            get 
            {
                return uxDesignPanel.Panel2;    
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [right panel visible].
        /// </summary>
        /// <value>
        /// <c>true</c> if [right panel visible]; otherwise, <c>false</c>.
        /// </value>
        public bool ThirdPanelVisible
        {
            get
            {
                return ThirdPanel.Visible;
            }
            set
            {
                // Collapsing the panel gives its space back to the design tree. Hiding it as well
                // keeps ThirdPanelVisible, which reads Visible, in step with what is shown.
                uxDesignPanel.Panel2Collapsed = !value;
                uxDesignPanel.Panel2.Visible = value;
            }
        }

        /// <summary>
        /// Displays the Page for the specified INode
        /// </summary>
        /// <param name="node">The node.</param>
        protected void DisplayNode(INode node)
        {
            uxDesignTree.DisplayPage(node);
        }

        /// <summary>
        /// Handles the PageClicked event of the uxDesignTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DorsaTro.GuiComponents.TreeClickEventArgs"/> instance containing the event data.</param>
        private void PageClicked(object sender, TreeClickEventArgs e)
        {
            PageClick(e.ClickedNode);    
        }

        /// <summary>
        /// Handles the PageClick link using inheritance
        /// </summary>
        /// <param name="node">The node.</param>
        protected virtual void PageClick(INode node)
        {
            // left empty for children to override
        }

        /// <summary>
        /// Handles the Click event of the uxAlwaysShow control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnAlwaysShowClick(object sender, System.EventArgs e)
        {
            // Flip visibility of nodes.
            uxToolsTree.HideUnavailableNodes = !uxToolsTree.HideUnavailableNodes;
            // The menu check mark is set from the tree's own flag after the flip, so the two
            // cannot drift apart.
            uxAlwaysShow.Checked = !uxToolsTree.HideUnavailableNodes;
        }

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.uxMainPanel = new System.Windows.Forms.SplitContainer();
            this.uxDesignPanel = new System.Windows.Forms.SplitContainer();
            this.uxTopMenu = new System.Windows.Forms.MenuStrip();
            this.uxTree = new System.Windows.Forms.ToolStripMenuItem();
            this.uxAlwaysShow = new System.Windows.Forms.ToolStripMenuItem();
            this.uxMainPanel.Panel2.SuspendLayout();
            this.uxMainPanel.SuspendLayout();
            this.uxDesignPanel.SuspendLayout();
            this.uxTopMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxMainPanel
            // 
            this.uxMainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uxMainPanel.Location = new System.Drawing.Point(0, 24);
            this.uxMainPanel.Name = "uxMainPanel";
            // 
            // uxMainPanel.Panel2
            // 
            this.uxMainPanel.Panel2.Controls.Add(this.uxDesignPanel);
            this.uxMainPanel.Size = new System.Drawing.Size(582, 362);
            this.uxMainPanel.SplitterDistance = 160;
            this.uxMainPanel.TabIndex = 0;
            // 
            // uxDesignPanel
            // 
            this.uxDesignPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uxDesignPanel.Location = new System.Drawing.Point(0, 0);
            this.uxDesignPanel.Name = "uxDesignPanel";
            // 
            // uxDesignPanel.Panel2
            // 
            this.uxDesignPanel.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(228)))), ((int)(((byte)(248)))));
            this.uxDesignPanel.Size = new System.Drawing.Size(418, 362);
            this.uxDesignPanel.SplitterDistance = 139;
            this.uxDesignPanel.TabIndex = 0;
            // 
            // uxTopMenu
            // 
            this.uxTopMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxTree});
            this.uxTopMenu.Location = new System.Drawing.Point(0, 0);
            this.uxTopMenu.Name = "uxTopMenu";
            this.uxTopMenu.Size = new System.Drawing.Size(582, 24);
            this.uxTopMenu.TabIndex = 1;
            this.uxTopMenu.Text = "menuStrip1";
            // 
            // uxTree
            // 
            this.uxTree.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxAlwaysShow});
            this.uxTree.Name = "uxTree";
            this.uxTree.Size = new System.Drawing.Size(37, 20);
            this.uxTree.Text = "Tree";
            // 
            // uxAlwaysShow
            // 
            this.uxAlwaysShow.Name = "uxAlwaysShow";
            this.uxAlwaysShow.Size = new System.Drawing.Size(180, 22);
            this.uxAlwaysShow.Text = "Always Show Nodes";
            this.uxAlwaysShow.Click += new System.EventHandler(this.OnAlwaysShowClick);
            // 
            // DesignForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(582, 386);
            this.Controls.Add(this.uxMainPanel);
            this.Controls.Add(this.uxTopMenu);
            this.Name = "DesignForm";
            this.Text = "DesignForm";
            this.uxMainPanel.Panel2.ResumeLayout(false);
            this.uxMainPanel.ResumeLayout(false);
            this.uxDesignPanel.ResumeLayout(false);
            this.uxTopMenu.ResumeLayout(false);
            this.uxTopMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
