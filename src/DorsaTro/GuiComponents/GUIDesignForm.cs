namespace DorsaTro.GuiComponents
{
  #region Includes

  using System.Windows.Forms;
  using System.ComponentModel;
  using DorsaTro.DesignEngine.NodeNetwork.Utils;
  using DorsaTro.DesignEngine.LayoutManager;

  using DorsaTro.Exceptions;

  #endregion

  /// <summary>
  /// The design form.
  /// </summary>
  public class GUIDesignForm : DesignForm
  {
    #region Fields

    /// <summary>
    /// The current page displayer.
    /// </summary>
    private PageDisplayer currentPageDisplayer;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    #endregion



    public GUIDesignForm()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GUIDesignForm"/> class.
    /// </summary>
    /// <param name="layoutManager">
    /// The layout manager.
    /// </param>
    /// <param name="rootNetworkName">
    /// The root network name.
    /// </param>
    public GUIDesignForm(GUILayoutManager layoutManager, string rootNetworkName)
      : base(layoutManager, rootNetworkName)
    {
      this.InitializeComponent();

      // 1. Determine Page display details
      currentPageDisplayer = new PageDisplayer(true);
      // The displayer fills the third panel and follows hyperlinks between pages.
      currentPageDisplayer.Parent = this.ThirdPanel;
      currentPageDisplayer.Dock = DockStyle.Fill;
      currentPageDisplayer.HyperLinkClick += this.Link_HyperLinkClick;

      // 2. Set the current displayed Page to the first Page in the Network (if it exists).
      IPage firstPage = layoutManager.RootControl.FindFirstPage();
      if (firstPage != null)
      {
        // The first page is shown as the node being viewed as well as displayed, so the form
        // starts on it.
        this.DisplayNode(firstPage);
        currentPageDisplayer.DisplayControl(firstPage);
      }
    }

    #region Methods

    /// <summary>
    /// The link_ hyper link click.
    /// </summary>
    /// <param name="sender">
    /// The sender.
    /// </param>
    /// <param name="e">
    /// The e.
    /// </param>
    private void Link_HyperLinkClick(object sender, PageClickEventArgs e)
    {
      // Hyperlink clicks always update the title.
      this.PageClieck(e.Page);
    }

    protected override void PageClick(INode node)
    {
      bool updateTitle = true;
      base.PageClick(node);
      
      // A chapter shows its chapter page without changing the node being viewed.
      IPage page = node as IPage;
      if (page == null)
      {
        IChapter chapter = node as IChapter;
        if ( chapter != null )
        {
          page = chapter.ChapterPage;
          updateTitle = false;
        }
      }

      if ( page != null )
      {
        PageClieck(page, updateTitle);
      }
    }

    /// <summary>
    /// The page clieck.
    /// </summary>
    /// <param name="page">
    /// The page.
    /// </param>
    private void PageClieck(IPage page)
    {
      PageClieck(page, true);
    }

    /// <summary>
    /// The page clieck.
    /// </summary>
    /// <param name="page">
    /// The page.
    /// </param>
    /// <param name="updateTitle">true to update the form title</param>
    private void PageClieck(IPage page, bool updateTitle)
    {
      // A null page leaves the display unchanged.
      if (page != null)
      {
        // Assign the new Page to the CurrentDisplayer
        currentPageDisplayer.DisplayControl(page);

        // Cause the LayoutHandler to identifiy the Page as the Node currently being viewed in NodeDisplay
        if (updateTitle)
        {
          // Marks the page as the node being viewed; skipped for chapters so the chapter stays the
          // viewed node.
          DisplayNode(page);
        }
      }

    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">
    /// true if managed resources should be disposed; otherwise, false.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // DebugForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(582, 386);
      this.Name = "DebugForm";
      this.Text = "DebugForm";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
