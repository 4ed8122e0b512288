/*
 * Shows a small status window with one message label. The constructors that take text show the
 * window at once and repaint it, so the message appears without waiting for the message loop.
 * SetTextAndCaption sizes the label to its preferred size and then grows the client area to fit
 * it. Because the form starts at 30×30 and the new size is a maximum of old and needed sizes, the
 * window only ever grows.
 */
namespace DorsaTro.CommonGui.Dialogs {
	using DorsaTro.Internationalization.Resources;

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using Infragistics.Win;

	public class StatusDialogue : PELRETOFormBase {
		/// <summary>
		/// Used to create controls.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// The text of this dialogue
		/// </summary>
        private PELRETOInfragisticsControls.PELRETOUltraLabel txtMessage;

		#region Constructors

		public StatusDialogue ()
			{
			InitializeComponent ();
			// Starts tiny so the Math.Max sizing in SetTextAndCaption sets the real size from the
			// label's needs.
			Size = new Size (30, 30);
			}

		public StatusDialogue (string text, string title) : this ()
			{
			SetTextAndCaption (text, title);
			// Update after Show paints the window at once.
			Show ();
			Update ();
			}

		public StatusDialogue (string text) : this (text, string.Empty)
			{
			}
		#endregion 

		/// <summary>
		/// Set the message text
		/// </summary>
		/// <param name="text"></param>
		public void SetText (string text)
			{
			// Passes the current caption back in, so only the message changes.
			SetTextAndCaption (text, Text); 
			}

		/// <summary>
		/// Set the text and the caption
		/// </summary>
		/// <param name="text"></param>
		/// <param name="caption"></param>
		public void SetTextAndCaption (string text, string caption)
			{
			Text = caption;
			txtMessage.Text = text;
			txtMessage.Size = txtMessage.PreferredSize;

			// Gives the label the same margin on the far side as on the near side, e.g. Left 10
			// and Width 200 gives max(current, 220); the form never shrinks.
			int newWidth = Math.Max (ClientRectangle.Width, 2 * txtMessage.Left + txtMessage.Width);
			int newHeight = Math.Max (ClientRectangle.Height, 2 * txtMessage.Top + txtMessage.Height);
			ClientSize = new Size (newWidth, newHeight);
			txtMessage.Update ();
			Update ();
			}

		#region InitializeComponent
		private void InitializeComponent ()
			{
			ComponentResourceManager resources = PELRETOResources.Resources (typeof (StatusDialogue), "Network.StatusDialogue").Manager;
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance ();
			txtMessage = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
			this.SuspendLayout();
			// appearance1
			resources.ApplyResources (appearance1.FontData, "appearance1.FontData");
			resources.ApplyResources (appearance1, "appearance1");
			appearance1.ForceApplyResources = resources.GetString ("appearance1.ForceApplyResources");
			this.txtMessage.Appearance = appearance1;
			resources.ApplyResources (txtMessage, "txtMessage");
			this.txtMessage.Name = "txtMessage";
			// StatusDialogue
			resources.ApplyResources (this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ControlBox = false;
			this.Controls.Add (this.txtMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StatusDialogue";
			this.ResourceSetName = "Network.StatusDialogue";
			this.ResumeLayout(false);
			this.PerformLayout();

			}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
			{
			if( disposing && (components != null) )
				components.Dispose ();
			base.Dispose (disposing);
			}
		}
	}
