namespace DorsaTro.ConfigSuite
{
    using DorsaTro.Internationalization.Resources;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Windows.Forms;

    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    public class FirmwareUpdateWizardPanel : PELRETOUserControlBase
    {
        private IContainer components;

        public FirmwareUpdateWizardPanel()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            PELRETOResources.Resources(typeof(FirmwareUpdateWizardPanel), "FirmwareUpdateWizardPanel");
            base.SuspendLayout();
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.BorderStyle = BorderStyle.FixedSingle;
            this.MaximumSize = new Size(0x224, 0xf3);
            this.MinimumSize = new Size(0x224, 0xf3);
            base.Name = "FirmwareUpdateWizardPanel";
            base.ResourceSetName = "Firmware Update";
            base.Size = new Size(0x222, 0xf1);
            base.ResumeLayout(false);
        }
    }
}
