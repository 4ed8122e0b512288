using System;
using System.Windows.Forms;

using DorsaTro.Internationalization.Resources;

namespace DorsaTro.CommonGui
{
	/// <summary>
	/// Pin Entry form in a common alignment and overall layout for simplicity.
	/// </summary>
	public class PinForm : DorsaTro.Internationalization.Resources.PELRETOFormBase
	{
		#region Constructors

		/// <summary>
		/// Initialise a new PinForm.
		/// </summary>
		private PinForm()
			: base()
		{
			// Necessary to support the Windows Form Designer.
            this.InitializeComponent();

			// Set after InitializeComponent so that it overrides any back colour applied from
			// resources.
			this.BackColor = Infragistics.Win.Office2007ColorTable.Colors.ApplicationMenuFooterToolGradientLight;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The static instance that can be accessed by all.
		/// </summary>
		public static PinForm Instance
		{
			get { return instance; }
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Return the integer representing the entered pin.
		/// Default if not initialised is zero.
		/// </summary>
		public int Pin
		{
			get { return pin; }
		}

		/// <summary>
		/// Returns true if a pin has been entered else false.
		/// </summary>
		public bool IsPinEntered
		{
			get
			{
				// A PIN counts as entered only once the form has closed; while it is visible this
				// returns false. Cancel clears the box, so a cancelled prompt reads as not
				// entered.
				return (!Visible) && (this.pinBox.Text != "");
			}
		}

		#endregion Properties

		#region Event Handlers

		/// <summary>
		/// Ok completed.
		/// </summary>
		/// <param name="sender">The calling object.</param>
		/// <param name="e">The event arguments.</param>
		private void OKTaken(object sender, System.EventArgs e)
		{
			try
			{
				// A failed parse leaves the pin at zero, so callers cannot tell a bad entry from a
				// typed "0000".
				this.pin = int.Parse(this.pinBox.Text);
			}
			catch
			{
				this.pin = 0;
			}

			// The form is one shared instance, so the previous pin value persists until OK is
			// pressed again.
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The cancel button was pressed. Set the return to cancel.
		/// </summary>
		/// <param name="sender">The calling object.</param>
		/// <param name="e">The event arguments.</param>
		private void CancelOK(object sender, System.EventArgs e)
		{
			this.ClearPin();
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Reset the form state when shown and set the focus to the pin entry control.
		/// </summary>
		/// <param name="sender">The calling object.</param>
		/// <param name="e">The event arguments.</param>
		private void FormShown(object sender, EventArgs e)
		{
			// Clearing the text below also raises PinTextChanged, which recomputes both OK and
			// AcceptButton.
			okButton.Enabled = false;

			AcceptButton = null;

			this.pinBox.Text = "";

			this.pinBox.Focus();
		}

		/// <summary>
		/// Clear the current pin entered and set to empty.
		/// </summary>
		public void ClearPin()
		{
			this.pinBox.Text = "";
		}

		/// <summary>
		/// Requests user for selection of number - can't be called if form already visible.
		/// </summary>
		/// <returns>The result of the pin entry dialog.</returns>
		public DialogResult PromptForPin()
		{
			// No action if already visible.
			if (Visible)
			{
				// ShowDialog on an already visible form would fail, so Cancel is returned instead.
				return DialogResult.Cancel;
			}

			// Request a new selection via form.
			return ShowDialog();
		}

		/// <summary>
		/// Determines if OK is to be enabled based on the length of the entered pin.
		/// </summary>
		/// <param name="sender">The calling object.</param>
		/// <param name="e">The event arguments.</param>
		private void PinTextChanged(object sender, EventArgs e)
		{
			// Only enable OK if pin is 4 characters in length.
			this.okButton.Enabled = (pinBox.Text.Length == 4);

			// Set whether or not the OK button is the accept button.
			if (this.okButton.Enabled)
			{
				// Enter submits only when exactly four characters are present; otherwise Enter
				// does nothing.
				AcceptButton = this.okButton;
			}
			else
			{
				AcceptButton = null;
			}
		}

		#endregion Event Handlers

		#region Methods

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton cancelButton;
        private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton okButton;
        private MaskedTextBox pinBox;
        /// <summary>
        /// Created at type load and reused by all callers, so state such as pin carries over
        /// between prompts.
        /// </summary>
        private static PinForm instance = new PinForm();
        private int pin;


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = global::DorsaTro.Internationalization.Resources.PELRETOResources.Resources(typeof(PinForm), "Tumormg").Manager;
            this.cancelButton = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
            this.okButton = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
            this.pinBox = new System.Windows.Forms.MaskedTextBox();
            this.SuspendLayout();
            //
            // cancelButton
            //
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelButton, "SecondidTarriance");
            this.cancelButton.Name = "SecondidTarriance";
            this.cancelButton.Click += new System.EventHandler(this.CancelOK);
            //
            // okButton
            //
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.okButton, "DeskBoard");
            this.okButton.Name = "DeskBoard";
            this.okButton.Click += new System.EventHandler(this.OKTaken);
            //
            // pinBox
            //
            resources.ApplyResources(this.pinBox, "RadullaChildless");
            this.pinBox.Name = "RadullaChildless";
            this.pinBox.PasswordChar = '*';
            this.pinBox.TextChanged += new System.EventHandler(this.PinTextChanged);
            //
            // PinForm
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ControlBox = false;
            this.Controls.Add(this.pinBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Name = "NoninvasivenessGlowing";
            this.ResourceSetName = "Tumormg";
            this.Shown += new System.EventHandler(this.FormShown);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion Methods
	}
}
