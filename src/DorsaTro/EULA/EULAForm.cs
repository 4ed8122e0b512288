using System;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;
using DorsaTro.EULA.Properties;
using Localization;

namespace DorsaTro.EULA
{
	public class EULAForm : Form
	{
		#region "registry consts"
		private const string rootKey = "HKEY_CURRENT_USER";
		private const string rootDirectory = @"Software\DorsaTro Electronics PLC";
		private const string signedVersionValue = "CurrentSignedVersion";
		/// <summary>
		/// Raising this value makes every user whose stored version differs see the dialog again on
		/// the next check.
		/// </summary>
		public const int TermsVersion = 1;
		#endregion
		private const string eulaFilename = "DorsaTro Electronics EULA.pdf";		 

		private System.ComponentModel.IContainer components = null;
		private CheckBox checkBox1;
		private Button button1;
		private Button button2;
		private LinkLabel linkLabel;

		/// <summary>
		/// Constructor method
		/// </summary>
		public EULAForm()
		{
			InitializeComponent();
			// Starts as No, so closing the window any way other than the accept button counts as a
			// decline.
			DialogResult = DialogResult.No;
			this.Focus();
		}

		/// <summary>
		/// Entry method that begins the latest version checking process. It opens the registry key with 
		/// write permissions, checks the latest version value  and if it is not the latest version it
		/// starts execution of <c>EULAForm</c>
		/// </summary>
		/// <param name="registryPath">Specifies the path to the registry key</param>
		/// <param name="appName">Name of the application that executes the method</param>
		public static void CheckIfSigned(string registryPath, string appName)
		{
			try
			{
				// Opened writable because the accepted version may be written back to this key.
				RegistryKey key = Registry.CurrentUser.OpenSubKey(registryPath, true);
				if (key == null)
				{
					key = Registry.CurrentUser.OpenSubKey(LocalizedStrings.GetSubKeyPath());
					// When the requested path is missing, a key under the base path plus appName
					// is created or opened instead. The result of the line above is replaced here.
					key = Registry.CurrentUser.CreateSubKey(LocalizedStrings.GetRegistryBasePath() + appName);
				}

				// A missing value is seeded with 0, which differs from TermsVersion, so a first
				// run always shows the dialog.
				if (key.GetValue(LocalizedStrings.GetSignedVersionValueName()) == null)
				{
					key.SetValue(LocalizedStrings.GetSignedVersionValueName(), 0);
				}

				object value = key.GetValue(LocalizedStrings.GetSignedVersionValueName(), 5);
				// Only an integer value counts. A value stored as another registry type throws
				// below and ends the application.
				if (value is int)
				{
					if ((int)value != TermsVersion)
					{
						EULAForm eulaForm = new EULAForm();
						// The accepted version is stored only on Yes. Any other result ends the
						// process at once.
						if (eulaForm.ShowDialog() == DialogResult.Yes)
						{
							key.SetValue(LocalizedStrings.GetSignedVersionValueName(), TermsVersion);
						}
						else
						{
							Environment.Exit(0);
						}
					}
				}
				else
				{
					// Sends a non-integer value to the same error message and exit path as
					// registry failures.
					throw new Exception();
				}
				key.Close();
			}
			catch (Exception)
			{
				// Any failure to open, create, read or write the key ends the application after
				// this message.
				MessageBox.Show(LocalizedStrings.GetMessageBoxText(), LocalizedStrings.GetMessageBoxCaption(),
					MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2);
				Environment.Exit(0);
			}
		}
		/// <summary>
		/// Handles the <c>CheckedChanged</c> Event of <c>checkBox1</c> It enables the continuing <c>button1</c> when 
		/// checked. It disables it on unchecked.
		/// </summary>
		/// <param name="sender">The object that has raised the given event</param>
		/// <param name="e">Event arguments which are passed along with the event</param>
		private void checkBox1_CheckedChanged(object sender, EventArgs e)
		{
			// Accepting is possible only while the checkbox is ticked, since button1 starts
			// disabled.
			if (checkBox1.Checked)
			{
				button1.Enabled = true;
			}
			else
			{
				button1.Enabled = false;
			}
		}
		/// <summary>
		/// Handles the <c>Click</c> event of the <c>button2</c> It closes the form without
		/// the continuing using flag.
		/// </summary>
		/// <param name="sender">The object that has raised the given event</param>
		/// <param name="e">Event arguments which are passed along with the event</param>
		private void button2_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.No;
			Close();
		}
		/// <summary>
		/// Handles the <c>Click</c> event of the <c>button1</c> It closes the form with
		/// the continuing using flag.
		/// </summary>
		/// <param name="sender">The object that has raised the given event</param>
		/// <param name="e">Event arguments which are passed along with the event</param>
		private void button1_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Yes;
			Close();
		}
		/// <summary>
		/// Handles <c>LinkClicked</c> event of the  <c>linkLabel</c> 
		/// It opens the End User License Agreement document.
		/// </summary>
		/// <param name="sender">The <c>Object</c> that caused the event</param>
		/// <param name="e">Event arguments which are passed along with the event</param>
		private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Process.Start(LocalizedStrings.GetEulaDocumentPath());
		}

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
			this.checkBox1 = new CheckBox();
			this.button1 = new Button();
			this.button2 = new Button();
			this.linkLabel = new LinkLabel();
			this.SuspendLayout();
			// 
			// checkBox1
			// 
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new Point(15, 45);
			this.checkBox1.Name = LocalizedStrings.GetAcceptCheckBoxName();
			this.checkBox1.Size = new Size(342, 30);
			this.checkBox1.TabIndex = 0;
			this.checkBox1.Text = LocalizedStrings.GetAcceptCheckBoxText();
			this.checkBox1.UseVisualStyleBackColor = true;
			this.checkBox1.CheckedChanged += new EventHandler(this.checkBox1_CheckedChanged);
			// 
			// button1
			// 
			this.button1.Enabled = false;
			this.button1.Location = new Point(84, 82);
			this.button1.Name = LocalizedStrings.GetAcceptButtonName();
			this.button1.Size = new Size(75, 23);
			this.button1.TabIndex = 1;
			this.button1.Text = LocalizedStrings.GetAcceptButtonText();
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new Point(212, 82);
			this.button2.Name = LocalizedStrings.GetDeclineButtonName();
			this.button2.Size = new Size(75, 23);
			this.button2.TabIndex = 2;
			this.button2.Text = LocalizedStrings.GetDeclineButtonText();
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new EventHandler(this.button2_Click);
			// 
			// linkLabel
			// 
			this.linkLabel.AutoSize = true;
			this.linkLabel.Location = new Point(94, 29);
			this.linkLabel.Name = LocalizedStrings.GetTermsLinkName();
			this.linkLabel.Size = new Size(182, 13);
			this.linkLabel.TabIndex = 3;
			this.linkLabel.TabStop = true;
			this.linkLabel.Text = LocalizedStrings.GetTermsLinkText();
			this.linkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// EULAForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(384, 121);
			this.Controls.Add(this.linkLabel);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.checkBox1);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = LocalizedStrings.GetFormName();
			this.ShowIcon = false;
			this.Text = LocalizedStrings.GetFormTitle();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
    }

}
