namespace DorsaTro.CommonGui.Dialogs {
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Infragistics.Win;
    using Infragistics.Win.Misc;

    partial class ErrorConfigBinaryPath {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            global::System.ComponentModel.ComponentResourceManager resources = Internationalization.Resources.PELRETOResources.Resources(typeof(global::DorsaTro.CommonGui.Dialogs.ErrorConfigBinaryPath), "Network/CommonGUI/Dialogs").Manager;
            this.tlpText = new System.Windows.Forms.TableLayoutPanel();
            this.tbPaths = new System.Windows.Forms.TextBox();
            this.pbIcon = new System.Windows.Forms.PictureBox();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.tlpButtons = new System.Windows.Forms.TableLayoutPanel();
            this.tlpText.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
            this.tlpMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpText
            // 
            resources.ApplyResources(this.tlpText, "tlpText");
            this.tlpText.Controls.Add(this.tbPaths, 0, 1);
            this.tlpText.Controls.Add(this.tlpButtons, 0, 2);
            this.tlpText.Name = "tlpText";
            // 
            // tbPaths
            // 
            this.tbPaths.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.tbPaths, "tbPaths");
            this.tbPaths.Name = "tbPaths";
            this.tbPaths.ReadOnly = true;
            this.tbPaths.TabStop = false;
            // 
            // pbIcon
            // 
            resources.ApplyResources(this.pbIcon, "pbIcon");
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.TabStop = false;
            // 
            // tlpMain
            // 
            resources.ApplyResources(this.tlpMain, "tlpMain");
            this.tlpMain.Controls.Add(this.tlpText, 1, 0);
            this.tlpMain.Controls.Add(this.pbIcon, 0, 0);
            this.tlpMain.Name = "tlpMain";
            // 
            // tlpButtons
            // 
            resources.ApplyResources(this.tlpButtons, "tlpButtons");
            this.tlpButtons.Name = "tlpButtons";
            // 
            // ErrorConfigBinaryPath
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.tlpMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ErrorConfigBinaryPath";
            this.ResourceSetName = "Network/CommonGUI/Dialogs";
            this.Shown += new System.EventHandler(this.ErrorConfigBinaryPathHasLoaded);
            this.tlpText.ResumeLayout(false);
            this.tlpText.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
            this.tlpMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private PictureBox pbWarning;
        private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel lbText;
        private TableLayoutPanel tlpText;
        private TextBox tbPaths;
        private PictureBox pbIcon;
        private TableLayoutPanel tlpMain;
        private TableLayoutPanel tlpButtons;
    }
}
