/*
 * Base form for firmware-update wizards. It creates an open-file dialog filtered by the Dfu and
 * All resource filters, and it keeps the wizard manager supplied by derived classes. Its virtual
 * hooks do nothing until overridden, and GetPanels and DeviceTypeName return null. Derived forms
 * call OnEnablingChanged to tell listeners how to enable the Previous and Next buttons.
 */
namespace DorsaTro.ConfigSuite
{
    using DorsaTro.Comms;
    using DorsaTro.PELRETOThreading;
    using DorsaTro.Internationalization.Resources;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Firmware_Update.Properties;

    public class FirmwareUpdateWizardFormBase : PELRETOFormBase, IFirmwareUpdateWizard
    {
        private IContainer components;
        protected OpenFileDialog OpenFile;
        protected readonly IFirmwareUpdateWizardManager WizardManager;

        public event EventHandler<ButtonEnableEvents> EnablingChanged;

        private FirmwareUpdateWizardFormBase()
        {
        }

        protected FirmwareUpdateWizardFormBase(IFirmwareUpdateWizardManager pWizardManager)
        {
           
            this.WizardManager = pWizardManager;
            // Must come before the filter assignment, because OpenFile is created inside
            // InitializeComponent.
            this.InitializeComponent();
            this.OpenFile.Filter = CS_Resources.FileFilter_Dfu + "|" + CS_Resources.FileFilter_All;
        }

        public virtual void EndUpdating()
        {
        }

        public virtual List<Tuple<string, FirmwareUpdateWizardPanel>> GetPanels()
        {
            return null;
        }

        public virtual void NewPageSelected(FirmwareUpdateWizardPanel pPanel)
        {
        }

        protected void OnEnablingChanged(bool pDisablePrevious, bool pDisableNext)
        {
            // Raises EnablingChanged through EventSource.TriggerSync and passes both flags in a
            // ButtonEnableEvents.
            EventSource.TriggerSync<ButtonEnableEvents>(this.EnablingChanged, this, new ButtonEnableEvents(pDisablePrevious, pDisableNext));
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on explicit disposal, and the base class then
            // releases its own resources.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = PELRETOResources.Resources(typeof(FirmwareUpdateWizardFormBase), "FirmwareUpdateWizardFormBase").Manager;
            this.OpenFile = new OpenFileDialog();
            base.SuspendLayout();
            resources.ApplyResources(this.OpenFile, "OpenFile");
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Name = "FirmwareUpdateWizardFormBase";
            base.ResourceSetName = "Firmware Update";
            base.ResumeLayout(false);
        }

        public virtual string DeviceTypeName
        {
            get
            {
                return null;
            }
        }

        public virtual void StartUpdating(IFirmwareUpdateDevice pSelectedDevice)
        {
        }

        public virtual void TransferPageSelected()
        {
        }

        public virtual void UpdateCompleted()
        {
        }
    }
}
