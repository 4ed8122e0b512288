using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DorsaTro.Comms;
using DorsaTro.Comms.Channels;
using DorsaTro.Comms.Serial;
using DorsaTro.Internationalization.Resources;
using Firmware_Update.Properties;
using DorsaTro.Common;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.ConfigSuite
{
    /// <summary>
    /// Firmware update wizard form for devices that are updated
    /// over an RS-485 serial interface.
    /// </summary>
    public class FirmwareUpdate_RS485 : FirmwareUpdate_FTDI
    {
        #region Members

        private bool IsUpdatingBootLoader;
        private System.ComponentModel.IContainer components;
        #endregion

        #region Construction/Deconstruction

        // Default constructor needeed for designer
        public FirmwareUpdate_RS485()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wizard over the port of the given device, or over a port picked by the user when device
        /// is null. With a device given, the file and port are fixed and only the connect page is
        /// shown.
        /// </summary>
        public FirmwareUpdate_RS485(IFirmwareUpdateWizardManager manager, string file, IGencomDevice device)
            : base(manager, (device == null) ? null : device.ShortName)
        {
            InitializeComponent();

            if (!string.IsNullOrEmpty(file))
            {
                fileName.Text = file;
            }
            IsUpdatingBootLoader = (device != null);
        }

        public override string DeviceTypeName
        {
            get
            {
                return CS_Resources.USBRS485PELRETO815; }
        }

        public override List<Tuple<string, FirmwareUpdateWizardPanel>> GetPanels()
        {
            List<Tuple<string, FirmwareUpdateWizardPanel>> pnls;
            // IsUpdatingBootLoader is set when the wizard is given a device; the boot loader path
            // shows only the connect page, the other the full base panel list.
            if (IsUpdatingBootLoader)
            {
                pnls = new List<Tuple<string, FirmwareUpdateWizardPanel>>();

                pnls.Add(new Tuple<string, FirmwareUpdateWizardPanel>(CS_Resources.ConnectDevice, pnlConnectDevice));
            }
            else
            {
                pnls = base.GetPanels();
            }
            return pnls;
        }
        #endregion

        #region Device control helper methods

        protected override IFirmwareUpdateDevice CreateFirmwareDevice(CommsM0 portDesc)
        {
            return CommsManager.Instance.GetRS485FirmwareUpdateDevice(portDesc);
        }

        /// <summary>
        /// Accepts only serial channels of type MicroIII, so FTDI MicroII ports are not listed by
        /// this wizard.
        /// </summary>
        protected override bool ComPortIsValid(IGencomDevice gd)
        {
            return (gd.Channel is ISerialChannel && gd.Channel.CommsType == CommsSettings.CommsType.Usb_815_Dongle);
        }

        protected override void StartOpeningDevice()
        {
            // Unlike the base, the device is opened as soon as the connect page shows, so Next
            // waits for a real link.
            OpenDevice();
            if (MyDevice != null)
            {
                // LinkUp is subscribed before LinkIsUp is checked, so a link that comes up between
                // the two steps still reaches LinkDetected.
                MyDevice.LinkUp += EventSurrogate<EventArgs>.For(mDev_LinkUp);

                if (MyDevice.LinkIsUp) LinkDetected();
            }
        }

        protected override void CloseCurrentDevice()
        {
            if (MyDevice != null)
            {
                // Unsubscribing relies on EventSurrogate.For returning a handler equal to the one
                // added; the handler must be detached before the base clears the device.
                MyDevice.LinkUp -= EventSurrogate<EventArgs>.For(mDev_LinkUp);
            }

            base.CloseCurrentDevice();
        }

        void mDev_LinkUp(object sender, EventArgs e)
        {
            LinkDetected();
        }
            #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }



        #region Designer Auto-generated Code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = PELRETOResources.Resources(typeof(FirmwareUpdate_RS485), StringDecoder.Decode("ᒬᒼᓈᒯᓒᓛᓖᓠᓊᓛᓎᒾᓙᓍᓊᓝᓎᓛᓈᒻᒼᒝᒡᒞ")).Manager;
            this.SuspendLayout();
            resources.ApplyResources(this, StringDecoder.Decode("ᒍᓝᓑᓒᓜ"));
            this.Name = StringDecoder.Decode("ᒯᓒᓛᓖᓠᓊᓛᓎᒾᓙᓍᓊᓝᓎᓈᒻᒼᒝᒡᒞ");
            this.ResourceSetName = StringDecoder.Decode("ᒬᒼᓈᒯᓒᓛᓖᓠᓊᓛᓎᒾᓙᓍᓊᓝᓎᓛᓈᒻᒼᒝᒡᒞ");
            this.ResumeLayout(false);
        }

        #endregion
    }
}
