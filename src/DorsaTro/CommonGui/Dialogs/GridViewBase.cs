/*
 * Provides a base form for list screens that show an Infragistics UltraGrid fed row by row from an
 * UltraDataSource. A derived class assigns DataSource and then RowCount. The data source then
 * raises InitializeDataRow and CellDataRequested, which are forwarded to the virtual
 * OnInitializeDataRow and OnCellDataRequested hooks. Toolbar tools, the Add/Edit/Remove buttons
 * and row double-clicks also end in virtual hooks, while filtering, grouping, printing and export
 * are handled here. The groupBy and sortBy fields hold the requested order, which UpdateOrder
 * reapplies to band 0 when either changes, when the view style is toggled and when a data source
 * is attached; until then the grid and toolbar stay disabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using DorsaTro.CommonGui;
using DorsaTro.CommonGui.Properties;
using DorsaTro.Internationalization.Resources;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinStatusBar;
using DorsaTro.PELRETOInfragisticsControls;
using EditButton=DorsaTro.CommonGui.Dialogs.EditButton;

namespace DorsaTro.CommonGui.Dialogs
{
    /// <summary>
    /// Common root form for Grid based interfaces.
    /// </summary>
    public class GridViewBase : PELRETOFormBase
    {
        #region Attributes

        /// <summary>
        /// Set to true when the first grid row is initialized, so only that row is selected
        /// automatically; nothing shown here resets it, so attaching a later data source does not
        /// select a row again.
        /// </summary>
        private bool _isFirst = false;
        /// <summary>
        /// Column key explicitly requested for grouping; while null, the GroupBy getter falls back
        /// to the grid's own sorted column and UpdateOrder adds no group column.
        /// </summary>
        private string groupBy;
        /// <summary>
        /// Column key explicitly requested for sorting; while null, the SortBy getter falls back to
        /// the grid's own sorted column and UpdateOrder adds no sort column.
        /// </summary>
        private string sortBy;
        /// <summary>
        /// Owns the toolbars manager, the print preview dialog and the print document, which are
        /// created with it as their container, and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Disabled until a non-null DataSource is attached; its clicks are dispatched by tool key
        /// in toolbarsManager_ToolClick.
        /// </summary>
        private PELRETOUltraToolbarsManager toolbarsManager;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea leftDockArea;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea rightDockArea;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea topDockArea;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea bottomDockArea;
        private System.Windows.Forms.Panel panel1;
        private PELRETOUltraGrid grid;
        /// <summary>
        /// Its Document is ultraGridPrintDocument1, and that document's Grid is the grid, so
        /// preview and Print both render the grid's current layout, filters and grouping.
        /// </summary>
        private UltraPrintPreviewDialog ultraPrintPreviewDialog1;
        private UltraGridPrintDocument ultraGridPrintDocument1;
        private UltraGridBagLayoutPanel ButtonContainer;
        private PELRETOInfragisticsControls.PELRETOUltraButton CancelButton;
        private PELRETOInfragisticsControls.PELRETOUltraButton OKButton;
        private PELRETOInfragisticsControls.PELRETOUltraButton ButtonCloseApply;
        private UltraGridBagLayoutPanel LayoutUpperRight;
        private PELRETOInfragisticsControls.PELRETOUltraButton ButtonClose;
        private PELRETOInfragisticsControls.PELRETOUltraButton ButtonOK;
        private PELRETOInfragisticsControls.PELRETOUltraButton ButtonCancel;
        /// <summary>
        /// Add, Edit and Remove buttons whose enabled set is recomputed by UpdateTools and whose
        /// clicks arrive in editButtons_ButtonClicked.
        /// </summary>
        private EditButtons EditButtonContainer;
        /// <summary>
        /// Starts with the single "RowCount" panel; SetStatusText adds further panels by key.
        /// </summary>
        private PELRETOInfragisticsControls.PELRETOUltraStatusBar statusBar;
        #endregion

        #region Constructor

        /// <summary>
        /// The default constructor.
        /// </summary>
        protected GridViewBase()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // These settings run after InitializeComponent and so override designer values, for
            // example the designer's EditAndSelectText click action is replaced by RowSelect
            // below. With LoadOnDemand, rows are created as they scroll into view, so cell data is
            // requested lazily.
            grid.DisplayLayout.LoadStyle = LoadStyle.LoadOnDemand;
            // Routes the grid's row and layout initialization to the virtual OnInitializeGridRow
            // and OnInitializeGrid hooks.
            grid.InitializeRow += new InitializeRowEventHandler(this.InitializeGridRow);
            grid.InitializeLayout += new InitializeLayoutEventHandler(this.InitializeGrid);
            // The group-by box is hidden although the view style is OutlookGroupBy, so grouping is
            // driven only by the GroupBy property and the ToggleGroupBy tool.
            grid.DisplayLayout.GroupByBox.Hidden = true;
            grid.DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
            grid.DisplayLayout.Override.FilterUIType = FilterUIType.FilterRow;
            // Stays disabled until the DataSource setter attaches a non-null source.
            grid.Enabled = false;
            grid.DisplayLayout.Override.SelectTypeGroupByRow = SelectType.ExtendedAutoDrag;
            // Deleting and editing in the grid are disabled here, so removal goes only through the
            // Remove edit button and OnRemove.
            grid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
            // Detaches the data-source handlers when the grid itself is disposed, which covers
            // disposal without a normal close.
            grid.Disposed += new EventHandler(this.GridDisposed);
            grid.ClickCellButton += new CellEventHandler(this.gridViewBase_ClickCellButton);
            grid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            // A click selects the whole row, and the selection change reaches UpdateTools through
            // grid_AfterSelectChange.
            grid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            grid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            // Nothing is selected yet, so UpdateTools enables only the Add button.
            SetToolsCollection(false);
            UpdateTools();
            // Gives the designer's panels the same dotted, content-sized style that SetStatusText
            // applies to panels it adds.
            foreach (UltraStatusPanel statusPanel in statusBar.Panels)
            {
                statusPanel.BorderStyle = UIElementBorderStyle.Dotted;
                statusPanel.SizingMode = PanelSizingMode.Content;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Obtains the grid.
        /// </summary>
        protected PELRETOUltraGrid Grid
        {
            // Exposes the grid so derived classes can configure columns and read the selection.
            get { return grid; }
        }

        /// <summary>
        /// The data source for the grid.
        /// </summary>
        protected UltraDataSource DataSource
        {
            get
            {
                // An explicit cast, so it throws InvalidCastException if the grid's DataSource is
                // set elsewhere to another non-null type.
                return (UltraDataSource)grid.DataSource;
            }
            set
            {
                // Assignments after the form is disposed are ignored.
                if (!this.IsDisposed)
                {
                    // The grid still holds the previous source at this point, so these handlers
                    // are removed from the old source, which then no longer calls into this form.
                    if (DataSource != null)
                    {
                        DataSource.CellDataRequested -=
                            new CellDataRequestedEventHandler(DataSource_CellDataRequested);
                        DataSource.InitializeDataRow -=
                            new InitializeDataRowEventHandler(DataSource_InitializeDataRow);
                    }
                    if (value != null)
                    {
                        // The grid gets the new source before the handlers are attached to it.
                        grid.DataSource = value;
                        value.CellDataRequested +=
                            new CellDataRequestedEventHandler(this.DataSource_CellDataRequested);
                        value.InitializeDataRow +=
                            new InitializeDataRowEventHandler(this.DataSource_InitializeDataRow);
                        // Enables the grid and toolbar, recomputes the edit buttons and reapplies
                        // the stored group and sort columns to the new band layout.
                        grid.Enabled = true;
                        SetToolsCollection(true);
                        UpdateTools();
                        UpdateOrder();
                    }
                    else
                    {
                        // Without a source the grid and the whole toolbar are disabled.
                        grid.Enabled = false;
                        SetToolsCollection(false);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the column to group by.
        /// </summary>
        protected string GroupBy
        {
            get
            {
                // With no explicit value and a source attached, this falls back to the single
                // column the grid is sorted by, for example "Name" after the user clicks that
                // header.
                if (groupBy == null && DataSource != null)
                {
                    if (grid.DisplayLayout.Bands[0].SortedColumns.Count < 0)
                        return null;
                    // HeaderClickAction is SortMulti, so the user can sort several columns from
                    // the headers; reading this property then throws.
                    if (grid.DisplayLayout.Bands[0].SortedColumns.Count > 1)
                        throw new Exception(
                            "There is more then one sorted column defined in this grid's property." +
                            " Use the 'SortBy' and 'GroupBy' properties to sort or group the grid");
                    if (grid.DisplayLayout.Bands[0].SortedColumns.Count > 0)
                        return grid.DisplayLayout.Bands[0].SortedColumns[0].Key;
                }
                return groupBy;
            }
            set
            {
                // Stores the key and reorders at once; null removes the group column on the next
                // reorder.
                groupBy = value;
                UpdateOrder();
            }
        }

        /// <summary>
        /// Gets or sets the number of rows in the grid. This must be specified by the deriving
        /// class in most cases.
        /// </summary>
        protected Int64 RowCount
        {
            get { 
                // Reads the live row count of the data source, and 0 when none is attached.
                if(DataSource!=null)
                    return DataSource.Rows.Count;
                return 0;}
            set
            {
                // Ignored after disposal; without a data source it throws instead.
                if (!IsDisposed)
                {
                    if (DataSource != null)
                    {
                        // Rows.SetCount takes an int, so values above 2147483647 are rejected
                        // rather than silently truncated by the cast; for example, 3000000000
                        // throws.
                        if (value > Int32.MaxValue)
                            throw new Exception(
                                "RowCount, The grid does not support more then 0x7fffffff rows.");
                        // Resizes the row collection; new rows are then initialized and filled
                        // through InitializeDataRow and CellDataRequested.
                        DataSource.Rows.SetCount((int)value);
                        // Updates the designer's "RowCount" panel with the resource-formatted
                        // count.
                        statusBar.Panels["RowCount"].Text =
                            String.Format(Network_CommonGUI_Resources.RowCount, value);
                    }
                    else
                        throw new Exception("Please specify a valid DataSource before setting the cell content.");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the column on which to sort or group.
        /// </summary>
        protected string SortBy
        {
            get
            {
                // Uses the same fallback as GroupBy, so when both fields are null and one column
                // is sorted, both properties return that column's key.
                if (sortBy == null && DataSource != null)
                {
                    if (grid.DisplayLayout.Bands[0].SortedColumns.Count < 0)
                        return null;
                    if (grid.DisplayLayout.Bands[0].SortedColumns.Count > 1)
                        throw new Exception(
                            "There is more then one sorted column defined in this grid's property." +
                            " Use the 'SortBy' and 'GroupBy' properties to sort or group the grid");
                    if (grid.DisplayLayout.Bands[0].SortedColumns.Count > 0)
                        return grid.DisplayLayout.Bands[0].SortedColumns[0].Key;
                }
                return sortBy;
            }
            set
            {
                // Stores the column name and reorders the grid. In group-by view it sorts the
                // rows within the groups; see UpdateOrder.
                sortBy = value;
                UpdateOrder();
            }
        }

        #endregion

        #region Event handling

        private void DataSource_CellDataRequested(
            object sender,
            CellDataRequestedEventArgs e)
        {
            // Asks the derived class for the value of one cell through an out parameter, so the
            // hook must always assign something; the base hook returns a new object.
            if (!this.IsDisposed)
            {
                object data;
                OnCellDataRequested(e.Row, e.Column, out data);
                e.Data = data;
            }
        }

        private void grid_DoubleClickRow(
            object sender,
            DoubleClickRowEventArgs e)
        {
            // Rows without a ListObject are ignored, so OnActivate receives only a row that has a
            // data row behind it.
            if (!this.IsDisposed && e.Row.ListObject != null)
            {
                OnActivate((UltraDataRow)e.Row.ListObject);
            }
        }

        private void editButtons_ButtonClicked(object sender, EditButtonClickedEventArgs e)
        {
            if (!this.IsDisposed)
            {
                switch (e.ButtonClicked)
                {
                    case EditButton.Add:
                        OnAdd();
                        break;
                    case EditButton.Edit:
                        // Edit runs only when exactly one row is selected; with several rows or
                        // none, OnEdit is not called.
                        if (grid.Selected.Rows.Count == 1
                            && grid.Selected.Rows[0].ListObject != null)
                            OnEdit((UltraDataRow)grid.Selected.Rows[0].ListObject);
                        break;
                    case EditButton.Remove:
                        // Remove calls OnRemove once for each selected row that has a data row
                        // behind it.
                        foreach (Infragistics.Win.UltraWinGrid.UltraGridRow r
                                     in grid.Selected.Rows)
                        {
                            if (r.ListObject != null)
                                OnRemove((UltraDataRow)r.ListObject);
                        }
                        break;
                }
            }
        }

        private void DataSource_InitializeDataRow(
            object sender,
            InitializeDataRowEventArgs e)
        {
            if (!this.IsDisposed)
            {
                // Lets the derived class set up the data row as the data source creates it.
                OnInitializeDataRow(e.Row);
            }
        }

        private void InitializeGridRow(object sender, Infragistics.Win.UltraWinGrid.InitializeRowEventArgs e)
        {
            // Runs the derived hook first, then selects the first row that is initialized and
            // refreshes the edit buttons to match that selection.
            OnInitializeGridRow(e.Row);
            if (!_isFirst)
            {// select the first row by default
                _isFirst = true;
                e.Row.Selected = true;
                UpdateTools();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Handlers are detached only when the close is not already cancelled and a data source
            // exists.
            if (!e.Cancel && DataSource != null)
            {
                // remove the eventhandlers, just to keep things tidy.
                DataSource.CellDataRequested -=
                    new CellDataRequestedEventHandler(DataSource_CellDataRequested);
                DataSource.InitializeDataRow -=
                    new InitializeDataRowEventHandler(DataSource_InitializeDataRow);
                grid.InitializeRow -=
                    new InitializeRowEventHandler(InitializeGridRow);
            }
            base.OnClosing(e);
        }

        private void gridViewBase_ClickCellButton(object sender, CellEventArgs e)
        {
            // Forwards clicks on cell buttons to the virtual OnCellButtonClick hook.
            OnCellButtonClick(e.Cell);
        }

        private void GridDisposed(object sender, EventArgs e)
        {
            // Performs the same detach as OnClosing; if both run, removing a delegate that is no
            // longer subscribed has no effect.
            if (DataSource != null)
            {
                // remove the eventhandlers, just to keep things tidy.
                DataSource.CellDataRequested -=
                    new CellDataRequestedEventHandler(DataSource_CellDataRequested);
                DataSource.InitializeDataRow -=
                    new InitializeDataRowEventHandler(DataSource_InitializeDataRow);
                grid.InitializeRow -=
                    new InitializeRowEventHandler(InitializeGridRow);
            }
        }

        private void grid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            if (!IsDisposed)
            {
                // Recomputes the Add, Edit and Remove buttons for each selection change.
                UpdateTools();
            }
        }

        private void toolbarsManager_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
        {
            if (!this.IsDisposed)
            {
                // Keys match the ButtonTool keys created in InitializeComponent; any other key,
                // such as a tool added through AddTool, falls through to OnToolClick.
                switch (e.Tool.Key)
                {
                    case "NewDocument":
                        OnNew();
                        break;
                    case "ToggleFilterRow":
                        // Switches between an always visible filter row and filter icons in the
                        // column headers.
                        if (grid.DisplayLayout.Override.FilterUIType == FilterUIType.FilterRow) 
                            grid.DisplayLayout.Override.FilterUIType = FilterUIType.HeaderIcons;
                        else
                            grid.DisplayLayout.Override.FilterUIType = FilterUIType.FilterRow;
                        break;
                    case "ToggleGroupBy":
                        // Leaving group-by view is always allowed, but entering it requires an
                        // explicit groupBy or exactly one sorted column; otherwise the view stays
                        // Horizontal.
                        if (grid.DisplayLayout.ViewStyleBand == ViewStyleBand.OutlookGroupBy)
                            grid.DisplayLayout.ViewStyleBand = ViewStyleBand.Horizontal;
                        else if (groupBy != null || grid.DisplayLayout.Bands[0].SortedColumns.Count == 1)
                            grid.DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
                        // Rebuilds the sorted columns for the view style just chosen.
                        UpdateOrder();
                        break;
                    case "PrintPreview":
                        ultraPrintPreviewDialog1.ShowDialog();
                        break;
                    case "Print":
                        ultraGridPrintDocument1.Print();
                        break;
                    case "ExportToExcel":
                        // Opens in the user's documents folder with an .xls filter and exports
                        // only when the user confirms with OK.
                        SaveFileDialog saveFile = new SaveFileDialog();
                        saveFile.Filter = Network_CommonGUI_Resources.FileFilter_Xls + "|*.xls";
                        saveFile.InitialDirectory =
                            Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        if (saveFile.ShowDialog() == DialogResult.OK)
                        {
                            UltraGridExcelExporter excelExport = new UltraGridExcelExporter();
                            excelExport.Export(grid, saveFile.FileName);
                        }
                        break;
                    case "ExportToPdf":
                        // Same flow as the Excel export, but with a .pdf filter and the document
                        // exporter in PDF format.
                        SaveFileDialog pdfSaveFile = new SaveFileDialog();
                        pdfSaveFile.Filter = Network_CommonGUI_Resources.FileFilter_Pdf + "|*.pdf";
                        pdfSaveFile.InitialDirectory =
                            Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        if (pdfSaveFile.ShowDialog() == DialogResult.OK)
                        {
                            UltraGridDocumentExporter pdfExport = new UltraGridDocumentExporter();
                            pdfExport.Export(grid, pdfSaveFile.FileName, GridExportFileFormat.PDF);
                        }
                        break;
                    default: // this one is in a derived class
                        OnToolClick(e.Tool);
                        break;
                }
            }
        }
        #endregion

        #region Virtual methods
        /// <summary>
        /// This event fires when the user indicates he wants to add a new item.
        /// </summary>
        protected virtual void OnAdd()
        {
        }

        /// <summary>
        /// This function fires when the user indicates that he wants to create
        /// a new item.
        /// </summary>
        protected virtual void OnNew()
        {
        }

        /// <summary>
        /// This event fires when a row is double clicked.
        /// </summary>
        /// <param name="row">The row that is double clicked.</param>
        protected virtual void OnActivate(UltraDataRow row)
        {
        }

        /// <summary>
        /// This event fires when the user has selected one row and requested
        /// to edit it.
        /// </summary>
        /// <param name="row">The row to edit.</param>
        protected virtual void OnEdit(UltraDataRow row)
        {
        }

        /// <summary>
        /// Called when the user wants to remove an item.
        /// </summary>
        /// <param name="row">The row.</param>
        protected virtual void OnRemove(UltraDataRow row)
        {
        }

        /// <summary>
        /// Called when one of the tools in the toolbars manager
        /// is fired.
        /// </summary>
        /// <param name="tool">The tool.</param>
        protected virtual void OnToolClick(ToolBase tool)
        {
        }

        /// <summary>
        /// This function fires when the grid is about to request data for 
        /// a cell. It must return an appropriate object for the cell.
        /// </summary>
        /// <param name="row">The row for which the data is requested.</param>
        /// <param name="col">The column for which the data is requested.</param>
        /// <param name="data">The data for that row/col combination.</param>
        protected virtual void OnCellDataRequested(
            UltraDataRow row,
            UltraDataColumn col,
            out object data)
        {
            // The default gives each cell a new non-null placeholder object unless a derived class
            // overrides this hook.
            data = new object();
        }

        /// <summary>
        /// This function fires when the grid wants to initialize
        /// a row. The implementation of this function should
        /// set the key and the tag of the row.
        /// </summary>
        /// <param name="row">The row that is being initialized.</param>
        protected virtual void OnInitializeDataRow(UltraDataRow row)
        {
        }

        /// <summary>
        /// This function fires when the grid wants to fire an initialize
        /// event.
        /// </summary>
        /// <param name="layout">The layout.</param>
        protected virtual void OnInitializeGrid(UltraGridLayout layout)
        {
        }

        /// <summary>
        /// This function fires when the grid wants to fire an initialize
        /// row event.
        /// </summary>
        /// <param name="row">The row.</param>
        protected virtual void OnInitializeGridRow(UltraGridRow row)
        {
        }


        /// <summary>
        /// This function fires when a user clicks on a cell button.
        /// </summary>
        /// <param name="cell">The cell.</param>
        protected virtual void OnCellButtonClick(UltraGridCell cell)
        {

        }
        #endregion

        #region Private functions

        /// <summary>
        /// This function enables and disables the correct buttons in the tools
        /// based on the currently selected row(s)
        /// </summary>
        private void UpdateTools()
        {
            // Rules: no selection, or any selected row whose Tag is DBNull, enables only Add; one
            // row enables Add, Edit and Remove; several rows enable Add and Remove.
            EditButton enabledButtons = EditButton.None;

            // Check if the Add button should be enabled or not. This means a row containing
            // a DBnull tag must be selected and only one row may be selected.
            bool firstSelected = false;
            // The loop only records whether any selected row has a DBNull tag, so the count checks
            // below apply only when none does.
            foreach (UltraGridRow r in grid.Selected.Rows)
            {
                if (r.Tag is DBNull)
                {
                    firstSelected = true;
                }
            }

            // Example: three selected rows, none tagged DBNull, skip the first two branches and
            // end with Add and Remove.
            if (firstSelected || grid.Selected.Rows.Count < 1)
                enabledButtons = EditButton.Add;
            else if (grid.Selected.Rows.Count == 1)
                enabledButtons = EditButton.Add | EditButton.Edit | EditButton.Remove;
            else if (grid.Selected.Rows.Count > 1)
                enabledButtons = EditButton.Add | EditButton.Remove;

            // The enabled set replaces the container's previous set and is not merged with it.
            EditButtonContainer.EnabledButtons = enabledButtons;
        }

        /// <summary>
        /// Enables the tools collection.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        private void SetToolsCollection(bool enable)
        {
            // Enables or disables the entire toolbars manager, including tools added through
            // AddTool.
            toolbarsManager.Enabled = enable;
        }

        /// <summary>
        /// This function fires when the grid wants to initialize.
        /// </summary>
        /// <param name="sender">The grid</param>
        /// <param name="e">The event arguments.</param>
        private void InitializeGrid(object sender, InitializeLayoutEventArgs e)
        {
            // Passes the layout to the derived class when the grid initializes its layout.
            OnInitializeGrid(e.Layout);
        }

        /// <summary>
        /// Updates the grouopby and sortby rows of the grid
        /// </summary>
        private void UpdateOrder()
        {
            // In group-by view the band is given a group column and a sort column, otherwise at
            // most one sort column. Sorting that the user added by clicking column headers is
            // removed on every update.
            grid.DisplayLayout.Bands[0].SortedColumns.Clear();
            if (grid.DisplayLayout.ViewStyleBand == ViewStyleBand.OutlookGroupBy)
            {
                // In group-by view the groupBy column groups the rows and the sortBy column
                // sorts the rows within the groups.
                if (groupBy != null)
                {
                    // The third argument marks the column as a group-by column and the second is
                    // the descending flag. Example: groupBy "Status" and sortBy "Name" group by
                    // Status and sort by Name within each group.
                    grid.DisplayLayout.Bands[0].SortedColumns.Add(groupBy, true, true);
                }
                // When sortBy equals groupBy, the second add is skipped, so the same column is not
                // added twice.
                if (sortBy != null && sortBy != groupBy)
                    grid.DisplayLayout.Bands[0].SortedColumns.Add(sortBy, true, false);
            }
            else if (sortBy != null)
                grid.DisplayLayout.Bands[0].SortedColumns.Add(sortBy, true, true);
        }

        /// <summary>
        /// Adds a tool to the tools container
        /// </summary>
        /// <param name="tool">The tool.</param>
        protected void AddTool(ToolBase tool)
        {
            if (!this.IsDisposed)
            {
                // Each added tool starts a new group on the toolbar; built-in keys are handled
                // before OnToolClick, so an added tool should use a different key.
                tool.InstanceProps.IsFirstInGroup = true;
                // The tool is registered with the manager before it is placed on the first
                // toolbar, the one created in InitializeComponent.
                toolbarsManager.Tools.Add(tool);
                toolbarsManager.Toolbars[0].Tools.Add(tool);
            }
        }

        /// <summary>
        /// Hides the edit buttons and disallows updates in the grid.
        /// </summary>
        protected void MakeReadonly()
        {
            if (!this.IsDisposed)
            {
                // Hides all edit buttons. AllowUpdate is already False from the constructor, so
                // that line matters only when a derived class has turned updates on.
                EditButtonContainer.VisibleButtons = EditButton.None;
                grid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            }
        }


        /// <summary>
        /// Flushes the data source cache.
        /// </summary>
        protected void ResetDataSourceCache()
        {
            if (!this.IsDisposed)
            {
                // Clears the cached cell values, so the next display raises CellDataRequested
                // again.
                if (DataSource != null)
                    DataSource.ResetCachedValues();
            }
            // ReloadData makes the grid read the rows from the data source again.
            grid.Rows.Refresh(RefreshRow.ReloadData);
        }


        /// <summary>
        /// Sets the status bar text.
        /// </summary>
        /// <param name="key">The key to the panel.</param>
        /// <param name="text">The text.</param>
        protected void SetStatusText(string key, string text)
        {
            if (!this.IsDisposed)
            {
                bool alreadyAdded = false;
                // Looks up the panel by key; on a miss, it adds a panel styled like the ones set
                // up in the constructor.
                foreach (UltraStatusPanel panel in statusBar.Panels)
                {
                    if (panel.Key == key)
                    {
                        alreadyAdded = true;
                        break;
                    }
                }
                if (!alreadyAdded)
                {
                    statusBar.Panels.Add(key);
                    statusBar.Panels[key].BorderStyle = UIElementBorderStyle.Dotted;
                    statusBar.Panels[key].SizingMode = PanelSizingMode.Content;
                }
                // Passing "RowCount" overwrites the row count text until RowCount is set again.
                statusBar.Panels[key].Text = text;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the components container, which owns the toolbars manager and the print
            // components; child controls are disposed by the base form's Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                PELRETOResources.Resources(typeof(GridViewBase), "DorsaTro.CommonGui.Dialogs.GridViewBase").Manager;
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel1 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("GridToolbar");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("NewDocument");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ToggleFilterRow");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ToggleGroupBy");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("PrintPreview");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Print");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ExportToPdf");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ExportToExcel");
            Infragistics.Win.UltraWinToolbars.ButtonTool NewDocumentTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("NewDocument");
            Infragistics.Win.Appearance appearance31 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool ToggleFilterRowTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("ToggleFilterRow");
            Infragistics.Win.Appearance appearance32 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool ToggleGroupByTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("ToggleGroupBy");
            Infragistics.Win.Appearance appearance33 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool PrintPreviewTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("PrintPreview");
            Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool PrintTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("Print");
            Infragistics.Win.Appearance appearance35 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool ExportToExcelTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("ExportToExcel");
            Infragistics.Win.Appearance appearance36 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool ExportToPdfTool = new Infragistics.Win.UltraWinToolbars.ButtonTool("ExportToPdf");
            Infragistics.Win.Appearance appearance37 = new Infragistics.Win.Appearance();
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint1 = new Infragistics.Win.Layout.GridBagConstraint();
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint2 = new Infragistics.Win.Layout.GridBagConstraint();
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint3 = new Infragistics.Win.Layout.GridBagConstraint();
            Infragistics.Win.Layout.GridBagConstraint gridBagConstraint4 = new Infragistics.Win.Layout.GridBagConstraint();
            this.panel1 = new System.Windows.Forms.Panel();
            this.grid = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraGrid();
            this.EditButtonContainer = new EditButtons();
            this.statusBar = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraStatusBar();
            this.leftDockArea =
                new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.toolbarsManager = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraToolbarsManager(this.components);
            this.rightDockArea =
                new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.topDockArea =
                new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.bottomDockArea =
                new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ultraPrintPreviewDialog1 =
                new Infragistics.Win.Printing.UltraPrintPreviewDialog(this.components);
            this.ultraGridPrintDocument1 =
                new Infragistics.Win.UltraWinGrid.UltraGridPrintDocument(this.components);
            this.ButtonContainer = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.CancelButton = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
            this.OKButton = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
            this.ButtonCloseApply = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
            this.LayoutUpperRight = new Infragistics.Win.Misc.UltraGridBagLayoutPanel();
            this.ButtonClose = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
            this.ButtonOK = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
            this.ButtonCancel = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toolbarsManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ButtonContainer)).BeginInit();
            this.ButtonContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutUpperRight)).BeginInit();
            this.LayoutUpperRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.grid);
            this.panel1.Controls.Add(this.EditButtonContainer);
            this.panel1.Controls.Add(this.statusBar);
            this.panel1.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // grid
            // 
            appearance1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(228)))), ((int)(((byte)(248)))));
            appearance1.BackColor2 = System.Drawing.Color.LightSteelBlue;
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
            resources.ApplyResources(appearance1, "appearance1");
            appearance1.ForceApplyResources = "FontData|";
            this.grid.DisplayLayout.Appearance = appearance1;
            this.grid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance2.FontData, "appearance2.FontData");
            resources.ApplyResources(appearance2, "appearance2");
            appearance2.ForceApplyResources = "FontData|";
            this.grid.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            resources.ApplyResources(appearance3.FontData, "appearance3.FontData");
            resources.ApplyResources(appearance3, "appearance3");
            appearance3.ForceApplyResources = "FontData|";
            this.grid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.grid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            resources.ApplyResources(appearance4.FontData, "appearance4.FontData");
            resources.ApplyResources(appearance4, "appearance4");
            appearance4.ForceApplyResources = "FontData|";
            this.grid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.grid.DisplayLayout.MaxColScrollRegions = 1;
            this.grid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(appearance5.FontData, "appearance5.FontData");
            resources.ApplyResources(appearance5, "appearance5");
            appearance5.ForceApplyResources = "FontData|";
            this.grid.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            resources.ApplyResources(appearance6.FontData, "appearance6.FontData");
            resources.ApplyResources(appearance6, "appearance6");
            appearance6.ForceApplyResources = "FontData|";
            this.grid.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.grid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.grid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance7.FontData, "appearance7.FontData");
            resources.ApplyResources(appearance7, "appearance7");
            appearance7.ForceApplyResources = "FontData|";
            this.grid.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Transparent;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            resources.ApplyResources(appearance8.FontData, "appearance8.FontData");
            resources.ApplyResources(appearance8, "appearance8");
            appearance8.ForceApplyResources = "FontData|";
            this.grid.DisplayLayout.Override.CellAppearance = appearance8;
            this.grid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.grid.DisplayLayout.Override.CellPadding = 0;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(appearance9.FontData, "appearance9.FontData");
            resources.ApplyResources(appearance9, "appearance9");
            appearance9.ForceApplyResources = "FontData|";
            this.grid.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            appearance10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(228)))), ((int)(((byte)(248)))));
            appearance10.BackColor2 = System.Drawing.Color.SteelBlue;
            appearance10.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            resources.ApplyResources(appearance10, "appearance10");
            resources.ApplyResources(appearance10.FontData, "appearance10.FontData");
            appearance10.ForceApplyResources = "FontData|";
            this.grid.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.grid.DisplayLayout.Override.HeaderPlacement = Infragistics.Win.UltraWinGrid.HeaderPlacement.FixedOnTop;
            this.grid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance11.BackColor = System.Drawing.Color.Transparent;
            appearance11.BorderColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(appearance11.FontData, "appearance11.FontData");
            resources.ApplyResources(appearance11, "appearance11");
            appearance11.ForceApplyResources = "FontData|";
            this.grid.DisplayLayout.Override.RowAppearance = appearance11;
            this.grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(appearance12.FontData, "appearance12.FontData");
            resources.ApplyResources(appearance12, "appearance12");
            appearance12.ForceApplyResources = "FontData|";
            this.grid.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.grid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.grid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.grid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            resources.ApplyResources(this.grid, "grid1");
            this.grid.Name = "grid1";
            this.grid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.grid_AfterSelectChange);
            this.grid.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.grid_DoubleClickRow);
            // 
            // EditButtonContainer
            // 
            resources.ApplyResources(this.EditButtonContainer, "EditButtonContainer");
            this.EditButtonContainer.EnabledButtons = ((DorsaTro.CommonGui.Dialogs.EditButtons.EditButton)(((DorsaTro.CommonGui.Dialogs.EditButtons.EditButton.Add | DorsaTro.CommonGui.Dialogs.EditButtons.EditButton.Edit) 
            | DorsaTro.CommonGui.Dialogs.EditButtons.EditButton.Remove)));
            this.EditButtonContainer.Name = "EditButtonContainer";
            this.EditButtonContainer.ResourceSetName = "DorsaTro.CommonGui.Dialogs.GridViewBase+EditButtons";
            this.EditButtonContainer.VisibleButtons = ((DorsaTro.CommonGui.Dialogs.EditButtons.EditButton)(((DorsaTro.CommonGui.Dialogs.EditButtons.EditButton.Add | DorsaTro.CommonGui.Dialogs.EditButtons.EditButton.Edit) 
            | DorsaTro.CommonGui.Dialogs.EditButtons.EditButton.Remove)));
            this.EditButtonContainer.ButtonClicked += new System.EventHandler<DorsaTro.CommonGui.Dialogs.EditButtonClickedEventArgs>(this.editButtons_ButtonClicked);
            // 
            // statusBar
            // 
            resources.ApplyResources(this.statusBar, "statusBar");
            this.statusBar.Name = "statusBar";
            ultraStatusPanel1.Key = "RowCount";
            resources.ApplyResources(ultraStatusPanel1, "appearance51");
            this.statusBar.Panels.AddRange(new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel[] {
            ultraStatusPanel1});
            this.statusBar.ViewStyle = Infragistics.Win.UltraWinStatusBar.ViewStyle.Win2000;
            // 
            // leftDockArea
            // 
            this.leftDockArea.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.leftDockArea.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.leftDockArea.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this.leftDockArea.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.leftDockArea, "leftDockArea");
            this.leftDockArea.Name = "leftDockArea";
            this.leftDockArea.ToolbarsManager = this.toolbarsManager;
            // 
            // toolbarsManager
            // 
            this.toolbarsManager.DesignerFlags = 1;
            this.toolbarsManager.DockWithinContainer = this;
            this.toolbarsManager.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            this.toolbarsManager.LockToolbars = true;
            this.toolbarsManager.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
            this.toolbarsManager.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            buttonTool2.InstanceProps.IsFirstInGroup = true;
            buttonTool4.InstanceProps.IsFirstInGroup = true;
            buttonTool6.InstanceProps.IsFirstInGroup = true;
            ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            buttonTool2,
            buttonTool3,
            buttonTool4,
            buttonTool5,
            buttonTool6,
            buttonTool7});
            this.toolbarsManager.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1});
            this.toolbarsManager.ToolbarSettings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
            this.toolbarsManager.ToolbarSettings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
            appearance31.Image = global::DorsaTro.CommonGui.Properties.Network_CommonGUI_Resources.NewDocumentHS;
            resources.ApplyResources(appearance31.FontData, "appearance31.FontData");
            resources.ApplyResources(appearance31, "appearance31");
            appearance31.ForceApplyResources = "FontData|";
            NewDocumentTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance31;
            resources.ApplyResources(NewDocumentTool.SharedPropsInternal, "NewDocumentTool.SharedPropsInternal");
            NewDocumentTool.ForceApplyResources = "AppearancesSmall|";
            appearance32.Image = global::DorsaTro.CommonGui.Properties.Network_CommonGUI_Resources.Filter2HS;
            resources.ApplyResources(appearance32.FontData, "appearance32.FontData");
            resources.ApplyResources(appearance32, "appearance32");
            appearance32.ForceApplyResources = "FontData|";
            ToggleFilterRowTool.SharedPropsInternal.AppearancesSmall.Appearance =
                appearance32;
            resources.ApplyResources(
                ToggleFilterRowTool.SharedPropsInternal,
                "ToggleFilterRowTool.SharedPropsInternal");
            ToggleFilterRowTool.ForceApplyResources = "AppearancesSmall|";
            appearance33.Image = global::DorsaTro.CommonGui.Properties.Network_CommonGUI_Resources.RelationshipsHS;
            resources.ApplyResources(appearance33.FontData, "appearance33.FontData");
            resources.ApplyResources(appearance33, "appearance33");
            appearance33.ForceApplyResources = "FontData|";
            ToggleGroupByTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance33;
            resources.ApplyResources(ToggleGroupByTool.SharedPropsInternal,
                                     "ToggleGroupByTool.SharedPropsInternal");
            ToggleGroupByTool.ForceApplyResources = "AppearancesSmall|";
            appearance34.Image = global::DorsaTro.CommonGui.Properties.Network_CommonGUI_Resources.PrintPreviewHS;
            resources.ApplyResources(appearance34.FontData, "appearance34.FontData");
            resources.ApplyResources(appearance34, "appearance34");
            appearance34.ForceApplyResources = "FontData|";
            PrintPreviewTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance34;
            resources.ApplyResources(PrintPreviewTool.SharedPropsInternal,
                                     "PrintPreviewTool.SharedPropsInternal");
            PrintPreviewTool.ForceApplyResources = "AppearancesSmall|";
            appearance35.Image = global::DorsaTro.CommonGui.Properties.Network_CommonGUI_Resources.PrintHS;
            resources.ApplyResources(appearance35.FontData, "appearance35.FontData");
            resources.ApplyResources(appearance35, "appearance35");
            appearance35.ForceApplyResources = "FontData|";
            PrintTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance35;
            resources.ApplyResources(PrintTool.SharedPropsInternal, "PrintTool.SharedPropsInternal");
            PrintTool.ForceApplyResources = "AppearancesSmall|";
            appearance36.Image =
                ((object)(resources.GetObject("appearance36.Image")));
            resources.ApplyResources(appearance36.FontData, "appearance36.FontData");
            resources.ApplyResources(appearance36, "appearance36");
            appearance36.ForceApplyResources = "FontData|";
            ExportToExcelTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance36;
            resources.ApplyResources(ExportToExcelTool.SharedPropsInternal, "buttonTool5.SharedPropsInternal");
            ExportToExcelTool.ForceApplyResources = "AppearancesSmall|";
            appearance37.Image = global::DorsaTro.CommonGui.Properties.Network_CommonGUI_Resources.page_white_acrobat;
            resources.ApplyResources(appearance37.FontData, "appearance37.FontData");
            resources.ApplyResources(appearance37, "appearance37");
            appearance37.ForceApplyResources = "FontData|";
            ExportToPdfTool.SharedPropsInternal.AppearancesSmall.Appearance = appearance37;
            resources.ApplyResources(ExportToPdfTool.SharedPropsInternal, "buttonTool7.SharedPropsInternal");
            ExportToPdfTool.ForceApplyResources = "AppearancesSmall|";
            this.toolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            NewDocumentTool,
            ToggleFilterRowTool,
            ToggleGroupByTool,
            PrintPreviewTool,
            PrintTool,
            ExportToExcelTool,
            ExportToPdfTool});
            this.toolbarsManager.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.toolbarsManager_ToolClick);
            // 
            // rightDockArea
            // 
            this.rightDockArea.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.rightDockArea.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.rightDockArea.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this.rightDockArea.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.rightDockArea, "rightDockArea");
            this.rightDockArea.Name = "rightDockArea";
            this.rightDockArea.ToolbarsManager = this.toolbarsManager;
            // 
            // topDockArea
            // 
            this.topDockArea.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.topDockArea.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.topDockArea.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this.topDockArea.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.topDockArea, "topDockArea");
            this.topDockArea.Name = "topDockArea";
            this.topDockArea.ToolbarsManager = this.toolbarsManager;
            // 
            // bottomDockArea
            // 
            this.bottomDockArea.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.bottomDockArea.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.bottomDockArea.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this.bottomDockArea.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.bottomDockArea, "bottomDockArea");
            this.bottomDockArea.Name = "bottomDockArea";
            this.bottomDockArea.ToolbarsManager = this.toolbarsManager;
            // 
            // ultraPrintPreviewDialog1
            // 
            this.ultraPrintPreviewDialog1.Document = this.ultraGridPrintDocument1;
            this.ultraPrintPreviewDialog1.Name = "ultraPrintPreviewDialog1";
            // 
            // ultraGridPrintDocument1
            // 
            this.ultraGridPrintDocument1.Grid = this.grid;
            // 
            // ButtonContainer
            // 
            this.ButtonContainer.Controls.Add(this.CancelButton);
            this.ButtonContainer.Controls.Add(this.OKButton);
            resources.ApplyResources(this.ButtonContainer, "ButtonContainer");
            this.ButtonContainer.Name = "ButtonContainer";
            gridBagConstraint1.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint1.OriginX = 2;
            gridBagConstraint1.OriginY = 0;
            this.ButtonContainer.SetGridBagConstraint(this.CancelButton, gridBagConstraint1);
            resources.ApplyResources(this.CancelButton, "CancelButton");
            this.CancelButton.Name = "CancelButton";
            this.ButtonContainer.SetPreferredSize(this.CancelButton, new System.Drawing.Size(82, 23));
            gridBagConstraint2.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint2.OriginX = 1;
            gridBagConstraint2.OriginY = 0;
            this.ButtonContainer.SetGridBagConstraint(this.OKButton, gridBagConstraint2);
            resources.ApplyResources(this.OKButton, "OKButton");
            this.OKButton.Name = "OKButton";
            this.ButtonContainer.SetPreferredSize(this.OKButton, new System.Drawing.Size(75, 23));
            resources.ApplyResources(this.ButtonCloseApply, "ButtonCloseApply");
            this.ButtonCloseApply.Name = "ButtonCloseApply";
            // 
            // LayoutUpperRight
            // 
            this.LayoutUpperRight.Controls.Add(this.ButtonClose);
            this.LayoutUpperRight.Controls.Add(this.ButtonOK);
            resources.ApplyResources(this.LayoutUpperRight, "LayoutUpperRight");
            this.LayoutUpperRight.Name = "LayoutUpperRight";
            gridBagConstraint3.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint3.OriginX = 2;
            gridBagConstraint3.OriginY = 0;
            this.LayoutUpperRight.SetGridBagConstraint(this.ButtonClose, gridBagConstraint3);
            resources.ApplyResources(this.ButtonClose, "ButtonClose");
            this.ButtonClose.Name = "ButtonClose";
            this.LayoutUpperRight.SetPreferredSize(this.ButtonClose, new System.Drawing.Size(82, 23));
            gridBagConstraint4.Fill = Infragistics.Win.Layout.FillType.Both;
            gridBagConstraint4.OriginX = 1;
            gridBagConstraint4.OriginY = 0;
            this.LayoutUpperRight.SetGridBagConstraint(this.ButtonOK, gridBagConstraint4);
            resources.ApplyResources(this.ButtonOK, "ButtonOK");
            this.ButtonOK.Name = "ButtonOK";
            this.LayoutUpperRight.SetPreferredSize(this.ButtonOK, new System.Drawing.Size(75, 23));
            resources.ApplyResources(this.ButtonCancel, "ButtonCancel");
            this.ButtonCancel.Name = "ButtonCancel";
            // 
            // GridViewBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.leftDockArea);
            this.Controls.Add(this.rightDockArea);
            this.Controls.Add(this.topDockArea);
            this.Controls.Add(this.bottomDockArea);
            this.Name = "GridViewBase";
            this.ResourceSetName = "DorsaTro.CommonGui.Dialogs.GridViewBase";
            this.Tag = "";
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toolbarsManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ButtonContainer)).EndInit();
            this.ButtonContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LayoutUpperRight)).EndInit();
            this.LayoutUpperRight.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
