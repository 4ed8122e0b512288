using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DorsaTro.Internationalization.Resources;
using DorsaTro.PELRETOInfragisticsControls;

using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinProgressBar;

namespace DorsaTro.ConfigSuite
{
    public partial class FirmwareUpdater
    {
        private IContainer components;
        private Panel PageControls;
        private PELRETOUltraButton btnNext;
        private Panel TasksHeader;
        private PictureBox pictureHeader;
        private PELRETOUltraButton btnBack;
        private PELRETOUltraLabel lblState;
        private TabPage tabUpdateSummary;
        private PELRETOUltraLabel lblWarning2;
        private PELRETOUltraLabel lblWarning3;
        private PictureBox ImageWarning;
        private PELRETOUltraLabel lblWarning1;
        private ImageList imageList;
        private TabPage tabUpdateProgress;
        private PELRETOUltraLabel lblUpdateState;
        private UltraProgressBar pbReadSteps;
        private UltraProgressBar pbFirmwareUpdating;
        private PELRETOUltraLabel lblDeviceProgress;
        private PELRETOUltraLabel lblTransferInfo;
        private TabPage tabSelectDevice;
        private PELRETOUltraLabel lblSelectDevice;
        private PELRETOUltraLabel lblNote;
        protected TabControl Tasks;
        private UltraOptionSet radiobtnFirmwareOption;
        private FirmwareUpdateWizardPanel pageConfirmUpdateFile;
        private FirmwareUpdateWizardPanel TaskSelectFile;
        private FirmwareUpdateWizardPanel TaskRunUpdate;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = PELRETOResources.Resources(typeof(FirmwareUpdater), StringDecoder.Decode("ᒬᒼᓈᒯᓒᓛᓖᓠᓊᓛᓎᒾᓙᓍᓊᓝᓎᓛ")).Manager;
            components = new Container();
            ValueListItem valueListItem1 = new ValueListItem();
            Tasks = new TabControl();
            tabUpdateSummary = new TabPage();
            TaskSelectFile = new FirmwareUpdateWizardPanel();
            ImageWarning = new PictureBox();
            lblWarning1 = new PELRETOUltraLabel();
            lblWarning2 = new PELRETOUltraLabel();
            lblWarning3 = new PELRETOUltraLabel();
            tabSelectDevice = new TabPage();
            TaskRunUpdate = new FirmwareUpdateWizardPanel();
            radiobtnFirmwareOption = new UltraOptionSet();
            lblSelectDevice = new PELRETOUltraLabel();
            tabUpdateProgress = new TabPage();
            pageConfirmUpdateFile = new FirmwareUpdateWizardPanel();
            lblUpdateState = new PELRETOUltraLabel();
            pbFirmwareUpdating = new UltraProgressBar();
            pbReadSteps = new UltraProgressBar();
            lblDeviceProgress = new PELRETOUltraLabel();
            lblTransferInfo = new PELRETOUltraLabel();
            imageList = new ImageList(components);
            lblNote = new PELRETOUltraLabel();
            PageControls = new Panel();
            btnBack = new PELRETOUltraButton();
            btnNext = new PELRETOUltraButton();
            TasksHeader = new Panel();
            lblState = new PELRETOUltraLabel();
            pictureHeader = new PictureBox();
            Tasks.SuspendLayout();
            tabUpdateSummary.SuspendLayout();
            TaskSelectFile.SuspendLayout();
            ((ISupportInitialize)ImageWarning).BeginInit();
            tabSelectDevice.SuspendLayout();
            TaskRunUpdate.SuspendLayout();
            ((ISupportInitialize)radiobtnFirmwareOption).BeginInit();
            tabUpdateProgress.SuspendLayout();
            pageConfirmUpdateFile.SuspendLayout();
            PageControls.SuspendLayout();
            TasksHeader.SuspendLayout();
            ((ISupportInitialize)pictureHeader).BeginInit();
            SuspendLayout();
            // 
            // Tasks
            // 
            Tasks.Controls.Add(tabUpdateSummary);
            Tasks.Controls.Add(tabSelectDevice);
            Tasks.Controls.Add(tabUpdateProgress);
            resources.ApplyResources(Tasks, StringDecoder.Decode("ᒽᓊᓜᓔᓜ"));
            Tasks.Name = StringDecoder.Decode("ᒽᓊᓜᓔᓜ");
            Tasks.SelectedIndex = 0;
            Tasks.SelectedIndexChanged += new EventHandler(Tasks_SelectedIndexChanged);
            // 
            // tabUpdateSummary
            // 
            tabUpdateSummary.Controls.Add(TaskSelectFile);
            resources.ApplyResources(tabUpdateSummary, StringDecoder.Decode("ᓝᓊᓋᓀᓎᓕᓌᓘᓖᓎ"));
            tabUpdateSummary.Name = StringDecoder.Decode("ᓝᓊᓋᓀᓎᓕᓌᓘᓖᓎ");
            tabUpdateSummary.UseVisualStyleBackColor = true;
            // 
            // TaskSelectFile
            // 
            TaskSelectFile.BorderStyle = BorderStyle.FixedSingle;
            TaskSelectFile.Controls.Add(ImageWarning);
            TaskSelectFile.Controls.Add(lblWarning1);
            TaskSelectFile.Controls.Add(lblWarning2);
            TaskSelectFile.Controls.Add(lblWarning3);
            resources.ApplyResources(TaskSelectFile, StringDecoder.Decode("ᓙᓗᓕᓀᓎᓕᓌᓘᓖᓎ"));
            TaskSelectFile.Name = StringDecoder.Decode("ᓙᓗᓕᓀᓎᓕᓌᓘᓖᓎ");
            TaskSelectFile.ResourceSetName = StringDecoder.Decode("ᒾᓗᓌᓕᓊᓜᓜᓒᓏᓒᓎᓍᒻᓎᓜᓘᓞᓛᓌᓎᒼᓎᓝᒷᓊᓖᓎ");
            // 
            // ImageWarning
            // 
            resources.ApplyResources(ImageWarning, StringDecoder.Decode("ᓀᓊᓛᓗᓒᓗᓐᒲᓌᓘᓗ"));
            ImageWarning.Name = StringDecoder.Decode("ᓀᓊᓛᓗᓒᓗᓐᒲᓌᓘᓗ");
            ImageWarning.TabStop = false;
            // 
            // lblWarning1
            // 
            resources.ApplyResources(lblWarning1, StringDecoder.Decode("ᓕᓊᓋᓎᓕᒠ"));
            lblWarning1.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒠ");
            // 
            // lblWarning2
            // 
            resources.ApplyResources(lblWarning2, StringDecoder.Decode("ᓕᓊᓋᓎᓕᒞ"));
            lblWarning2.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒞ");
            // 
            // lblWarning3
            // 
            resources.ApplyResources(lblWarning3, StringDecoder.Decode("ᓕᓊᓋᓎᓕᒝ"));
            lblWarning3.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒝ");
            // 
            // tabSelectDevice
            // 
            tabSelectDevice.Controls.Add(TaskRunUpdate);
            resources.ApplyResources(tabSelectDevice, StringDecoder.Decode("ᓝᓊᓋᒼᓎᓕᓎᓌᓝᒭᓎᓟᓒᓌᓎ"));
            tabSelectDevice.Name = StringDecoder.Decode("ᓝᓊᓋᒼᓎᓕᓎᓌᓝᒭᓎᓟᓒᓌᓎ");
            tabSelectDevice.UseVisualStyleBackColor = true;
            // 
            // TaskRunUpdate
            // 
            TaskRunUpdate.BorderStyle = BorderStyle.FixedSingle;
            TaskRunUpdate.Controls.Add(radiobtnFirmwareOption);
            TaskRunUpdate.Controls.Add(lblSelectDevice);
            resources.ApplyResources(TaskRunUpdate, StringDecoder.Decode("ᓙᓗᓕᒼᓎᓕᓎᓌᓝᒭᓎᓟᓒᓌᓎ"));
            TaskRunUpdate.Name = StringDecoder.Decode("ᓙᓗᓕᒼᓎᓕᓎᓌᓝᒭᓎᓟᓒᓌᓎ");
            TaskRunUpdate.ResourceSetName = StringDecoder.Decode("ᒾᓗᓌᓕᓊᓜᓜᓒᓏᓒᓎᓍᒻᓎᓜᓘᓞᓛᓌᓎᒼᓎᓝᒷᓊᓖᓎ");
            // 
            // radiobtnFirmwareOption
            // 
            valueListItem1.DataValue = StringDecoder.Decode("ᒿᓊᓕᓞᓎᒵᓒᓜᓝᒲᓝᓎᓖᒙ");
            resources.ApplyResources(valueListItem1, StringDecoder.Decode("ᓟᓊᓕᓞᓎᒵᓒᓜᓝᒲᓝᓎᓖᒚ"));
            valueListItem1.ForceApplyResources = StringDecoder.Decode("");
            radiobtnFirmwareOption.Items.AddRange(new ValueListItem[] { valueListItem1 });
            resources.ApplyResources(radiobtnFirmwareOption, StringDecoder.Decode("ᓛᓋᒭᓎᓟᓒᓌᓎᒽᓢᓙᓎᒸᓙᓝᓒᓘᓗᓜ"));
            radiobtnFirmwareOption.Name = StringDecoder.Decode("ᓛᓋᒭᓎᓟᓒᓌᓎᒽᓢᓙᓎᒸᓙᓝᓒᓘᓗᓜ");
            radiobtnFirmwareOption.ValueChanged += new EventHandler(radiobtnFirmwareOption_ValueChanged);
            // 
            // lblSelectDevice
            // 
            resources.ApplyResources(lblSelectDevice, StringDecoder.Decode("ᓕᓋᓕᒼᓎᓕᓎᓌᓝᒭᓎᓟᓒᓌᓎ"));
            lblSelectDevice.Name = StringDecoder.Decode("ᓕᓋᓕᒼᓎᓕᓎᓌᓝᒭᓎᓟᓒᓌᓎ");
            // 
            // tabUpdateProgress
            // 
            tabUpdateProgress.Controls.Add(pageConfirmUpdateFile);
            resources.ApplyResources(tabUpdateProgress, StringDecoder.Decode("ᓝᓊᓋᒽᓛᓊᓗᓜᓏᓎᓛᓛᓒᓗᓐ"));
            tabUpdateProgress.Name = StringDecoder.Decode("ᓝᓊᓋᒽᓛᓊᓗᓜᓏᓎᓛᓛᓒᓗᓐ");
            tabUpdateProgress.UseVisualStyleBackColor = true;
            // 
            // pageConfirmUpdateFile
            // 
            pageConfirmUpdateFile.BorderStyle = BorderStyle.FixedSingle;
            pageConfirmUpdateFile.Controls.Add(lblUpdateState);
            pageConfirmUpdateFile.Controls.Add(pbFirmwareUpdating);
            pageConfirmUpdateFile.Controls.Add(pbReadSteps);
            pageConfirmUpdateFile.Controls.Add(lblDeviceProgress);
            pageConfirmUpdateFile.Controls.Add(lblTransferInfo);
            resources.ApplyResources(pageConfirmUpdateFile, StringDecoder.Decode("ᓙᓗᓕᒽᓛᓊᓗᓜᓏᓎᓛᓛᓒᓗᓐ"));
            pageConfirmUpdateFile.Name = StringDecoder.Decode("ᓙᓗᓕᒽᓛᓊᓗᓜᓏᓎᓛᓛᓒᓗᓐ");
            pageConfirmUpdateFile.ResourceSetName = StringDecoder.Decode("ᒾᓗᓌᓕᓊᓜᓜᓒᓏᓒᓎᓍᒻᓎᓜᓘᓞᓛᓌᓎᒼᓎᓝᒷᓊᓖᓎ");
            // 
            // lblUpdateState
            // 
            resources.ApplyResources(lblUpdateState, StringDecoder.Decode("ᒭᓘᓠᓗᓕᓘᓊᓍᒼᓝᓊᓝᓎ"));
            lblUpdateState.Name = StringDecoder.Decode("ᒭᓘᓠᓗᓕᓘᓊᓍᒼᓝᓊᓝᓎ");
            // 
            // pbFirmwareUpdating
            // 
            resources.ApplyResources(pbFirmwareUpdating, StringDecoder.Decode("ᒸᓟᓎᓛᓊᓕᓕᒹᓛᓘᓐᓛᓎᓜᓜ"));
            pbFirmwareUpdating.Name = StringDecoder.Decode("ᒸᓟᓎᓛᓊᓕᓕᒹᓛᓘᓐᓛᓎᓜᓜ");
            pbFirmwareUpdating.Step = 1;
            // 
            // pbReadSteps
            // 
            resources.ApplyResources(pbReadSteps, StringDecoder.Decode("ᒭᓘᓠᓗᓕᓘᓊᓍᒹᓛᓘᓐᓛᓎᓜᓜ"));
            pbReadSteps.Name = StringDecoder.Decode("ᒭᓘᓠᓗᓕᓘᓊᓍᒹᓛᓘᓐᓛᓎᓜᓜ");
            pbReadSteps.Step = 1;
            // 
            // lblDeviceProgress
            // 
            resources.ApplyResources(lblDeviceProgress, StringDecoder.Decode("ᒽᓛᓊᓗᓜᓏᓎᓛᒹᓛᓘᓐᓛᓎᓜᓜ"));
            lblDeviceProgress.Name = StringDecoder.Decode("ᒽᓛᓊᓗᓜᓏᓎᓛᒹᓛᓘᓐᓛᓎᓜᓜ");
            // 
            // lblTransferInfo
            // 
            resources.ApplyResources(lblTransferInfo, StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚ"));
            lblTransferInfo.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚ");
            // 
            // imageList
            // 
            imageList.ImageStream = (ImageListStreamer)resources.GetObject(StringDecoder.Decode("ᓒᓖᓊᓐᓎᒵᓒᓜᓝᒚᒗᒲᓖᓊᓐᓎᒼᓝᓛᓎᓊᓖ"));
            imageList.TransparentColor = Color.Transparent;
            // The image list stays empty when the form's resources hold no image stream.
            if (imageList.Images.Count > 0) imageList.Images.SetKeyName(0, StringDecoder.Decode("ᓍᓒᓊᓕᒜᒛᒗᓒᓌᓘ"));
            // 
            // lblNote
            // 
            resources.ApplyResources(lblNote, StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚᒜ"));
            lblNote.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚᒜ");
            // 
            // PageControls
            // 
            PageControls.Controls.Add(btnBack);
            PageControls.Controls.Add(btnNext);
            resources.ApplyResources(PageControls, StringDecoder.Decode("ᒫᓞᓝᓝᓘᓗᒹᓊᓗᓎᓕ"));
            PageControls.Name = StringDecoder.Decode("ᒫᓞᓝᓝᓘᓗᒹᓊᓗᓎᓕ");
            // 
            // btnBack
            // 
            resources.ApplyResources(btnBack, StringDecoder.Decode("ᒫᓊᓌᓔ"));
            btnBack.Name = StringDecoder.Decode("ᒫᓊᓌᓔ");
            btnBack.Click += new EventHandler(previousButton_Click);
            // 
            // btnNext
            // 
            resources.ApplyResources(btnNext, StringDecoder.Decode("ᒷᓎᓡᓝ"));
            btnNext.Name = StringDecoder.Decode("ᒷᓎᓡᓝ");
            btnNext.Click += new EventHandler(nextButton_Click);
            // 
            // TasksHeader
            // 
            TasksHeader.BackColor = Color.White;
            TasksHeader.Controls.Add(lblState);
            TasksHeader.Controls.Add(pictureHeader);
            resources.ApplyResources(TasksHeader, StringDecoder.Decode("ᒼᓝᓎᓙᒹᓊᓗᓎᓕ"));
            TasksHeader.Name = StringDecoder.Decode("ᒼᓝᓎᓙᒹᓊᓗᓎᓕ");
            // 
            // lblState
            // 
            resources.ApplyResources(lblState, StringDecoder.Decode("ᒬᓞᓛᓛᓎᓗᓝᒼᓝᓎᓙ"));
            lblState.Name = StringDecoder.Decode("ᒬᓞᓛᓛᓎᓗᓝᒼᓝᓎᓙ");
            // 
            // pictureHeader
            // 
            resources.ApplyResources(pictureHeader, StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒚ"));
            pictureHeader.Name = StringDecoder.Decode("ᓙᓒᓌᓝᓞᓛᓎᒫᓘᓡᒚ");
            pictureHeader.TabStop = false;
            // 
            // FirmwareUpdater
            // 
            AcceptButton = btnNext;
            resources.ApplyResources(this, StringDecoder.Decode("ᒍᓝᓑᓒᓜ"));
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(PageControls);
            Controls.Add(TasksHeader);
            Controls.Add(Tasks);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringDecoder.Decode("ᒯᓒᓛᓖᓠᓊᓛᓎᒾᓙᓍᓊᓝᓎᓛ");
            ResourceSetName = StringDecoder.Decode("ᒬᒼᓈᒯᓒᓛᓖᓠᓊᓛᓎᒾᓙᓍᓊᓝᓎᓛ");
            FormClosing += new FormClosingEventHandler(FirmwareUpdater_FormClosing);
            FormClosed += new FormClosedEventHandler(FirmwareUpdater_FormClosed);
            Shown += new EventHandler(FirmwareUpdater_Shown);
            Tasks.ResumeLayout(false);
            tabUpdateSummary.ResumeLayout(false);
            TaskSelectFile.ResumeLayout(false);
            TaskSelectFile.PerformLayout();
            ((ISupportInitialize)ImageWarning).EndInit();
            tabSelectDevice.ResumeLayout(false);
            TaskRunUpdate.ResumeLayout(false);
            TaskRunUpdate.PerformLayout();
            ((ISupportInitialize)radiobtnFirmwareOption).EndInit();
            tabUpdateProgress.ResumeLayout(false);
            pageConfirmUpdateFile.ResumeLayout(false);
            pageConfirmUpdateFile.PerformLayout();
            PageControls.ResumeLayout(false);
            TasksHeader.ResumeLayout(false);
            TasksHeader.PerformLayout();
            ((ISupportInitialize)pictureHeader).EndInit();
            ResumeLayout(false);
        }
    }
}
