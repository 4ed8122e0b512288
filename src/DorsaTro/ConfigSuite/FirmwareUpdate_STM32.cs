/*
 * Runs a three-panel wizard page for updating the firmware of the first connected device whose
 * comms type is MxxxDongle. The panels are device, file and transfer. Device-list changes re-run
 * the device lookup. On the transfer panel, a one-shot 500 ms timer keeps trying to open the
 * device and shows a detected label on the UI thread once an open succeeds. TransferPageSelected
 * prepares the file, validates the module and version, opens the device and hands it to the wizard
 * manager. EndUpdating closes it again.
 */
using DorsaTro.Comms;
using DorsaTro.CommonGui.Dialogs;
using DorsaTro.Common.Utils;
using DorsaTro.PELRETOInfragisticsControls;
using DorsaTro.PELRETOThreading;
using DorsaTro.Internationalization.Resources;
using Firmware_Update.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Timers;
using Timer = System.Timers.Timer;

namespace DorsaTro.ConfigSuite
{
	public class FirmwareUpdate_STM32 : FirmwareUpdateWizardFormBase
	{
		#region Constructor

		/// <summary>
		/// Builds no controls and no timer, so the panel fields and _timer stay null.
		/// </summary>
		public FirmwareUpdate_STM32() : base(null) { }
		public FirmwareUpdate_STM32(IFirmwareUpdateWizardManager wizard)
			: base(wizard)
		{
			InitializeComponent();

			// Fills the label text's first format placeholder with two line breaks.
			lblPreText1.Text = string.Format(lblPreText1.Text, Environment.NewLine + Environment.NewLine);

			_timer = new Timer(500);
			// AutoReset false makes each start fire only once; HandleTimerElapse re-arms it when
			// it needs another try.
			_timer.AutoReset = false;
			_timer.Enabled = false;
			_timer.Elapsed += HandleTimerElapse;

			InitializeLists();

			// Unsubscribed in Dispose.
			CommsManager.Instance.DeviceListChange += HandleDeviceListChange;
		}

		#endregion

		#region Private data members

		IFirmwareUpdateDevice _device;
		/// <summary>
		/// Non-null exactly while the device is open; OpenDevice and ClosedDevice use it to avoid a
		/// double open or close.
		/// </summary>
		OpenToken _token;

		Timer _timer;
		/// <summary>
		/// True only while the transfer panel waits for a device; every page change resets it
		/// first, which stops the polling.
		/// </summary>
		bool _checkForDevice;

		#endregion

		#region Private Methods

		void OpenDevice()
		{
			if (_token == null)
				_token = _device.Open();
		}

		void ClosedDevice()
		{
			if (_token != null)
			{
				_device.Close(_token);
				_token = null;
			}
		}

		void HandleDeviceListChange(object sender, EventArgs e)
		{
			InitializeLists();
		}

		#endregion

		#region FirmwareUpdateWizardFormBase Members

		public override List<Tuple<string, FirmwareUpdateWizardPanel>> GetPanels()
		{
			return new List<Tuple<string, FirmwareUpdateWizardPanel>>
			{                
				new Tuple<string, FirmwareUpdateWizardPanel>(CS_Resources.SelectPort, fuwp_FirmwareUpdate),
				new Tuple<string, FirmwareUpdateWizardPanel>(CS_Resources.SelectUpdateFile, fuwp_SelectFile),
				new Tuple<string, FirmwareUpdateWizardPanel>(CS_Resources.ConnectDevice, fuwp_Transfer)
			};
		}

		public override string DeviceTypeName
		{
			get { return CS_Resources.CANDongle; }
		}

		void InitializeLists()
		{
			// Only the first matching device is used; null when none is attached, which disables
			// Next on the first panel.
			_device = CommsManager.Instance.FirmwareUpdateDevices.FirstOrDefault(device => device.Channel.CommsType == CommsSettings.CommsType.MxxxDongle);
			lbl_ConnectDevice.Visible = _device != null;
			if (WizardManager.ActivePanel == fuwp_FirmwareUpdate)
				OnEnablingChanged(_device != null, true);
		}

		void HandleTxt_DeviceFilenameTextChanged(object sender, EventArgs e)
		{
			// Next is enabled only when the path names an existing file, but the path goes to the
			// manager on every edit.
			if (WizardManager.ActivePanel == fuwp_SelectFile)
				OnEnablingChanged(File.Exists(txt_DeviceFilename.Text), true);
			WizardManager.SelectUpdateFile(txt_DeviceFilename.Text);
		}

		void SelectFile_Click(object sender, EventArgs e)
		{
			var root_path = ProjectRoot.FindUnderRoot(new[] { StringDecoder.Decode("ᒯᓒᓛᓖᓠᓊᓛᓎᒉᒾᓙᓍᓊᓝᓎᒉᒯᓒᓕᓎᓜ"), StringDecoder.Decode("ᒸᓞᓝᓙᓞᓝᒉᒫᓒᓗᓊᓛᓒᓎᓜᓅᒯᓒᓛᓖᓠᓊᓛᓎᒉᒾᓙᓍᓊᓝᓎᒉᒯᓒᓕᓎᓜ") });
			OpenFile.InitialDirectory = root_path;
			if (OpenFile.ShowDialog() == DialogResult.OK)
				txt_DeviceFilename.Text = OpenFile.FileName;
		}

		/// <summary>
		/// A module message shows an error and returns false. A version message asks Yes/No and
		/// returns true only on Yes. With neither message the result is true.
		/// </summary>
		private bool CheckVersion(IFirmwareUpdateDevice device)
		{
			var validated = false;
			var message = device.ValidateModule(null);
			if (!string.IsNullOrEmpty(message))
			{
				ConfirmDialogue.Show(message, CS_Resources.VersionCheck, MessageBoxButtons.OK, MessageBoxIcon.Error);
				validated = false;
			}
			else
			{
				message = device.ValidateVersion();
				var result = DialogResult.Yes;
				if (!string.IsNullOrEmpty(message))
				{
					result = ConfirmDialogue.Show(message, CS_Resources.VersionCheck, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				}
				if (result == DialogResult.Yes)
					validated = true;
			}
			return validated;

		}

		void StartUpdate()
		{
			if (_device != null)
			{
				var message = "";
				try
				{
					message = _device.PrepareUpdateFile(txt_DeviceFilename.Text);
				}
				catch (Exception)
				{
					message = CS_Resources.InvalidFile;
				}
				
				if (!string.IsNullOrEmpty(message))
				{
					ConfirmDialogue.Show(message, CS_Resources.InvalidModule, MessageBoxButtons.OK, MessageBoxIcon.Error);
					WizardManager.Cancel();
					// Clearing the device makes the next block skip the version check.
					_device = null;
				}
			}

			if (_device != null)
			{
				if (CheckVersion(_device))
				{
					// The device stays open through the update and is closed in EndUpdating.
					OpenDevice();

					WizardManager.StartUpdating(_device, null);
					return;
				}
				else
				{
					WizardManager.Cancel();
					_device = null;
				}
			}

		}

		public override void EndUpdating()
		{
			ClosedDevice();
			_device = null;
		}

		public override void NewPageSelected(FirmwareUpdateWizardPanel panel)
		{
			_checkForDevice = false;
			if (panel == fuwp_FirmwareUpdate)
			{
				OnEnablingChanged(_device != null, true);
			}
			else
				if (panel == fuwp_SelectFile)
				{
					OnEnablingChanged(File.Exists(txt_DeviceFilename.Text), true);
				}
				else if (panel == fuwp_Transfer)
				{
					lblDetected.Visible = false;
					OnEnablingChanged(false, true);
					// Starts the polling handled by HandleTimerElapse.
					_timer.Enabled = true;
					_checkForDevice = true;
				}
		}

		public override void TransferPageSelected()
		{
			// Disables navigation before the update starts.
			OnEnablingChanged(false, false);
			StartUpdate();
		}

		protected IFirmwareUpdateDevice MyDevice
		{
			get { return _device; }
		}
		#endregion

		#region WaitingForDevice
		protected void LinkDetected()
		{
			// Re-checks the flag, because the page may have changed before this call reached the
			// UI thread.
			if (_checkForDevice)
			{
				OnEnablingChanged(true, true);
				lblDetected.Visible = true;
			}
		}
		/// <summary>
		/// Runs on a timer thread, not the UI thread.
		/// </summary>
		void HandleTimerElapse(object sender, ElapsedEventArgs e)
		{
			_timer.Enabled = false;
			if (_checkForDevice && _device != null)
			{
				OpenDevice();

				if (_token != null)
				{
					// Invoke moves the label change onto the panel's UI thread.
					fuwp_Transfer.Invoke(new ThreadUtils.VoidDelegate(LinkDetected));
					// Closes right after detection so the update can open the device itself.
					ClosedDevice();
				}
				else
				{
					// Opening failed, so it retries after another 500 ms until an open succeeds or
					// the flag is cleared.
					_timer.Enabled = true;
				}
			}
		}
		#endregion

		public override void UpdateCompleted()
		{
			base.UpdateCompleted();
			ConfirmDialogue.Show(string.Format(CS_Resources.STM32Complete, Environment.NewLine), CS_Resources.UpdateComplete, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		#region Designer
		private System.ComponentModel.IContainer components;
		private FirmwareUpdateWizardPanel fuwp_FirmwareUpdate;
		private FirmwareUpdateWizardPanel fuwp_SelectFile;
		private PELRETOUltraLabel lblSelectFileText1;
		private PELRETOUltraLabel lblSelectFileText2;
		private PELRETOUltraButton btn_SelectFile;
		private TextBox txt_DeviceFilename;
		private FirmwareUpdateWizardPanel fuwp_Transfer;
		private PELRETOUltraLabel lblPreText1;
		protected PELRETOUltraLabel lblDetected;
		private PELRETOUltraLabel lblPortText1;
		private PELRETOUltraLabel lblPortText2;
		private PELRETOUltraLabel lbl_ConnectDevice;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				CommsManager.Instance.DeviceListChange -= HandleDeviceListChange;
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = PELRETOResources.Resources(typeof(FirmwareUpdate_STM32), StringDecoder.Decode("ᒬᒼᓈᒯᓒᓛᓖᓠᓊᓛᓎᒾᓙᓍᓊᓝᓎᓛᓈᒼᒽᒶᒜᒛ")).Manager;
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			this.fuwp_SelectFile = new FirmwareUpdateWizardPanel();
			this.lblSelectFileText1 = new PELRETOUltraLabel();
			this.lblSelectFileText2 = new PELRETOUltraLabel();
			this.btn_SelectFile = new PELRETOUltraButton();
			this.txt_DeviceFilename = new TextBox();
			this.fuwp_FirmwareUpdate = new FirmwareUpdateWizardPanel();
			this.lbl_ConnectDevice = new PELRETOUltraLabel();
			this.lblPortText1 = new PELRETOUltraLabel();
			this.lblPortText2 = new PELRETOUltraLabel();
			this.fuwp_Transfer = new FirmwareUpdateWizardPanel();
			this.lblDetected = new PELRETOUltraLabel();
			this.lblPreText1 = new PELRETOUltraLabel();
			this.fuwp_SelectFile.SuspendLayout();
			this.fuwp_FirmwareUpdate.SuspendLayout();
			this.fuwp_Transfer.SuspendLayout();
			this.SuspendLayout();
			// 
			// fuwp_SelectFile
			// 
			this.fuwp_SelectFile.BorderStyle = BorderStyle.FixedSingle;
			this.fuwp_SelectFile.Controls.Add(this.lblSelectFileText1);
			this.fuwp_SelectFile.Controls.Add(this.lblSelectFileText2);
			this.fuwp_SelectFile.Controls.Add(this.btn_SelectFile);
			this.fuwp_SelectFile.Controls.Add(this.txt_DeviceFilename);
			resources.ApplyResources(this.fuwp_SelectFile, StringDecoder.Decode("ᓙᓗᓕᒼᓎᓕᓎᓌᓝᒯᓒᓕᓎ"));
			this.fuwp_SelectFile.Name = StringDecoder.Decode("ᓙᓗᓕᒼᓎᓕᓎᓌᓝᒯᓒᓕᓎ");
			this.fuwp_SelectFile.ResourceSetName = StringDecoder.Decode("ᒾᓗᓌᓕᓊᓜᓜᓒᓏᓒᓎᓍᒻᓎᓜᓘᓞᓛᓌᓎᒼᓎᓝᒷᓊᓖᓎ");
			// 
			// lblSelectFileText1
			// 
			resources.ApplyResources(this.lblSelectFileText1, StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚᒛ"));
			this.lblSelectFileText1.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚᒛ");
			// 
			// lblSelectFileText2
			// 
			resources.ApplyResources(appearance1, StringDecoder.Decode("ᓊᓙᓙᓎᓊᓛᓊᓗᓌᓎᒚ"));
			this.lblSelectFileText2.Appearance = appearance1;
			resources.ApplyResources(this.lblSelectFileText2, StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚᒠ"));
			this.lblSelectFileText2.Name = StringDecoder.Decode("ᓕᓊᓋᓎᓕᒚᒠ");
			// 
			// btn_SelectFile
			// 
			resources.ApplyResources(this.btn_SelectFile, StringDecoder.Decode("ᓋᓝᓗᒼᓎᓕᓎᓌᓝᒾᓙᓍᓊᓝᓎᒯᓒᓕᓎ"));
			this.btn_SelectFile.Name = StringDecoder.Decode("ᓋᓝᓗᒼᓎᓕᓎᓌᓝᒾᓙᓍᓊᓝᓎᒯᓒᓕᓎ");
			this.btn_SelectFile.Click += new EventHandler(this.SelectFile_Click);
			// 
			// txt_DeviceFilename
			// 
			resources.ApplyResources(this.txt_DeviceFilename, StringDecoder.Decode("ᓏᓒᓕᓎᒷᓊᓖᓎ"));
			this.txt_DeviceFilename.Name = StringDecoder.Decode("ᓏᓒᓕᓎᒷᓊᓖᓎ");
			this.txt_DeviceFilename.TextChanged += new EventHandler(this.HandleTxt_DeviceFilenameTextChanged);
			// 
			// fuwp_FirmwareUpdate
			// 
			this.fuwp_FirmwareUpdate.BorderStyle = BorderStyle.FixedSingle;
			this.fuwp_FirmwareUpdate.Controls.Add(this.lbl_ConnectDevice);
			this.fuwp_FirmwareUpdate.Controls.Add(this.lblPortText1);
			this.fuwp_FirmwareUpdate.Controls.Add(this.lblPortText2);
			resources.ApplyResources(this.fuwp_FirmwareUpdate, StringDecoder.Decode("ᓙᓗᓕᒼᓎᓕᓎᓌᓝᒹᓘᓛᓝ"));
			this.fuwp_FirmwareUpdate.Name = StringDecoder.Decode("ᓙᓗᓕᒼᓎᓕᓎᓌᓝᒹᓘᓛᓝ");
			this.fuwp_FirmwareUpdate.ResourceSetName = StringDecoder.Decode("ᒾᓗᓌᓕᓊᓜᓜᓒᓏᓒᓎᓍᒻᓎᓜᓘᓞᓛᓌᓎᒼᓎᓝᒷᓊᓖᓎ");
			// 
			// lbl_ConnectDevice
			// 
			resources.ApplyResources(appearance2, StringDecoder.Decode("ᓊᓙᓙᓎᓊᓛᓊᓗᓌᓎᒛ"));
			this.lbl_ConnectDevice.Appearance = appearance2;
			resources.ApplyResources(this.lbl_ConnectDevice, StringDecoder.Decode("ᓕᓋᓕᒪᓍᓊᓙᓝᓘᓛᒭᓎᓝᓎᓌᓝᓎᓍ"));
			this.lbl_ConnectDevice.Name = StringDecoder.Decode("ᓕᓋᓕᒪᓍᓊᓙᓝᓘᓛᒭᓎᓝᓎᓌᓝᓎᓍ");
			// 
			// lblPortText1
			// 
			resources.ApplyResources(appearance3, StringDecoder.Decode("ᓊᓙᓙᓎᓊᓛᓊᓗᓌᓎᒜ"));
			this.lblPortText1.Appearance = appearance3;
			resources.ApplyResources(this.lblPortText1, StringDecoder.Decode("ᓍᓜᓎᒾᓕᓝᓛᓊᒵᓊᓋᓎᓕᒜ"));
			this.lblPortText1.Name = StringDecoder.Decode("ᓍᓜᓎᒾᓕᓝᓛᓊᒵᓊᓋᓎᓕᒜ");
			// 
			// lblPortText2
			// 
			resources.ApplyResources(appearance4, StringDecoder.Decode("ᓊᓙᓙᓎᓊᓛᓊᓗᓌᓎᒝ"));
			this.lblPortText2.Appearance = appearance4;
			resources.ApplyResources(this.lblPortText2, StringDecoder.Decode("ᓍᓜᓎᒾᓕᓝᓛᓊᒵᓊᓋᓎᓕᒛ"));
			this.lblPortText2.Name = StringDecoder.Decode("ᓍᓜᓎᒾᓕᓝᓛᓊᒵᓊᓋᓎᓕᒛ");
			// 
			// fuwp_Transfer
			// 
			this.fuwp_Transfer.BorderStyle = BorderStyle.FixedSingle;
			this.fuwp_Transfer.Controls.Add(this.lblDetected);
			this.fuwp_Transfer.Controls.Add(this.lblPreText1);
			resources.ApplyResources(this.fuwp_Transfer, StringDecoder.Decode("ᓙᓗᓕᒬᓘᓗᓗᓎᓌᓝᒭᓎᓟᓒᓌᓎ"));
			this.fuwp_Transfer.Name = StringDecoder.Decode("ᓙᓗᓕᒬᓘᓗᓗᓎᓌᓝᒭᓎᓟᓒᓌᓎ");
			this.fuwp_Transfer.ResourceSetName = StringDecoder.Decode("ᒾᓗᓌᓕᓊᓜᓜᓒᓏᓒᓎᓍᒻᓎᓜᓘᓞᓛᓌᓎᒼᓎᓝᒷᓊᓖᓎ");
			// 
			// lblDetected
			// 
			resources.ApplyResources(appearance5, StringDecoder.Decode("ᓊᓙᓙᓎᓊᓛᓊᓗᓌᓎᒞ"));
			this.lblDetected.Appearance = appearance5;
			resources.ApplyResources(this.lblDetected, StringDecoder.Decode("ᓕᓋᓕᒭᓎᓝᓎᓌᓝᓎᓍ"));
			this.lblDetected.Name = StringDecoder.Decode("ᓕᓋᓕᒭᓎᓝᓎᓌᓝᓎᓍ");
			// 
			// lblPreText1
			// 
			resources.ApplyResources(appearance6, StringDecoder.Decode("ᓊᓙᓙᓎᓊᓛᓊᓗᓌᓎᒟ"));
			this.lblPreText1.Appearance = appearance6;
			resources.ApplyResources(this.lblPreText1, StringDecoder.Decode("ᓍᓜᓎᒾᓕᓝᓛᓊᒵᓊᓋᓎᓕᒚ"));
			this.lblPreText1.Name = StringDecoder.Decode("ᓍᓜᓎᒾᓕᓝᓛᓊᒵᓊᓋᓎᓕᒚ");
			// 
			// FirmwareUpdate_STM32
			// 
			resources.ApplyResources(this, StringDecoder.Decode("ᒍᓝᓑᓒᓜ"));
			this.Controls.Add(this.fuwp_Transfer);
			this.Controls.Add(this.fuwp_SelectFile);
			this.Controls.Add(this.fuwp_FirmwareUpdate);
			this.Name = StringDecoder.Decode("ᒯᓒᓛᓖᓠᓊᓛᓎᒾᓙᓍᓊᓝᓎᓈᒼᒽᒶᒜᒛ");
			this.ResourceSetName = StringDecoder.Decode("ᒬᒼᓈᒯᓒᓛᓖᓠᓊᓛᓎᒾᓙᓍᓊᓝᓎᓛᓈᒼᒽᒶᒜᒛ");
			this.fuwp_SelectFile.ResumeLayout(false);
			this.fuwp_SelectFile.PerformLayout();
			this.fuwp_FirmwareUpdate.ResumeLayout(false);
			this.fuwp_Transfer.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
