using DorsaTro.CommonGui.Dialogs;
using DorsaTro.PELRETOInfragisticsControls;
using DorsaTro.Internationalization.Resources;

namespace DorsaTro.GuiComponents.BaseComponents.Dialogs
{
    partial class CollectionManagerBase
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = PELRETOResources.Resources(typeof(CollectionManagerBase), "Network_CommonGUI_CollectionManagerBase").Manager;
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            this.ultraListViewMain = new PELRETOUltraListView();
            this.editButtons = new EditButtons();
            ((System.ComponentModel.ISupportInitialize)(this.ultraListViewMain)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraListViewMain
            // 
            appearance1.BackColor = System.Drawing.Color.FromArgb(216, 228, 248);
            appearance1.BackColor2 = System.Drawing.Color.LightSteelBlue;
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            this.ultraListViewMain.Appearance = appearance1;
            this.ultraListViewMain.Dock = System.Windows.Forms.DockStyle.Fill;
            appearance2.BackColor = System.Drawing.Color.Transparent;
            appearance2.BackColorDisabled = System.Drawing.Color.Transparent;
            appearance2.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            this.ultraListViewMain.GroupAppearance = appearance2;
            this.ultraListViewMain.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.ultraListViewMain.Location = new System.Drawing.Point(0, 0);
            this.ultraListViewMain.MainColumn.DataType = typeof(string);
            this.ultraListViewMain.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.ultraListViewMain.Name = "ultraListViewMain";
            this.ultraListViewMain.Size = new System.Drawing.Size(370, 314);
            this.ultraListViewMain.TabIndex = 1;
            this.ultraListViewMain.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
            this.ultraListViewMain.ViewSettingsDetails.AutoFitColumns = Infragistics.Win.UltraWinListView.AutoFitColumns.ResizeAllColumns;
            appearance3.BackColor = System.Drawing.Color.Transparent;
            appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.None;
            this.ultraListViewMain.ViewSettingsDetails.ColumnHeaderAppearance = appearance3;
            this.ultraListViewMain.ViewSettingsDetails.ColumnHeaderBorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraListViewMain.ViewSettingsDetails.ColumnHeaderImageSize = new System.Drawing.Size(0, 0);
            this.ultraListViewMain.ViewSettingsDetails.ColumnsShowSortIndicators = false;
            this.ultraListViewMain.ViewSettingsDetails.FullRowSelect = true;
            this.ultraListViewMain.ViewSettingsDetails.ImageSize = new System.Drawing.Size(0, 0);
            // 
            // editButtons
            // 
            this.editButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.editButtons.EnabledButtons = EditButton.Add | EditButton.Edit | EditButton.Remove;
            this.editButtons.Location = new System.Drawing.Point(0, 314);
            this.editButtons.Name = "editButtons";
            this.editButtons.Size = new System.Drawing.Size(370, 40);
            this.editButtons.TabIndex = 2;
            this.editButtons.VisibleButtons = EditButton.Add | EditButton.Edit | EditButton.Remove;
            // 
            // CollectionManagerBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(216, 228, 248);
            this.ClientSize = new System.Drawing.Size(370, 354);
            this.Controls.Add(this.ultraListViewMain);
            this.Controls.Add(this.editButtons);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CollectionManagerBase";
            this.ResourceSetName = "Network_CommonGUI_CollectionManagerBase";
            this.Text = "Collection Manager";
            this.Load += new System.EventHandler(this.OnViewBindData);
            ((System.ComponentModel.ISupportInitialize)(this.ultraListViewMain)).EndInit();
            this.ResumeLayout(false);
        }

        private PELRETOUltraListView ultraListViewMain;
        private EditButtons editButtons;
    }
}
