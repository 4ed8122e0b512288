/*
 * Shows a fixed-size, always-on-top prompt with no control box, whose only exit is a button that
 * raises Cancelled to subscribers; its texts and layout come from the form's localized resources.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DorsaTro.Internationalization.Resources;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.FirmwareUpdate_5
{
    public class EFTPowerUpForm : PELRETOFormBase
    {
        #region Events

        /// <summary>
        /// Raised if the user cancels this form.
        /// </summary>
        public event EventHandler<EventArgs> Cancelled;

        #endregion

        #region Private Data Members

        private IContainer components;
        private Button button1;
        private Infragistics.Win.Misc.UltraLabel ultraLabel2;

        #endregion

        #region Constructors

        public EFTPowerUpForm()
        {
            // Must run before the formatting below, because it creates the label and loads its
            // resource text.
            InitializeComponent();

            // Insert the line breaks:
            ultraLabel2.Text = string.Format(ultraLabel2.Text, (Environment.NewLine + Environment.NewLine));
        }

        #endregion

        #region Internal Handlers

        /// <summary>
        /// Escape also reaches this handler, because the button is the form's CancelButton;
        /// TriggerSync runs the Cancelled handlers synchronously.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Raise the Cancelled event:
            EventSource.TriggerSync(Cancelled, this, System.EventArgs.Empty);
        }


        #endregion

        #region Protected Overrides

        protected override void Dispose(bool disposing)
        {
            // Tears down the designer container only when disposing explicitly, then lets the base
            // form release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            PELRETOResource pelreToResources = PELRETOResources.Resources(typeof(EFTPowerUpForm), "EFTPowerUpForm");
            Infragistics.Win.Appearance ultraLabelAppearance = new Infragistics.Win.Appearance();
            this.button1 = new Button();
            this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            pelreToResources.Manager.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // ultraLabel2
            // 
            pelreToResources.Manager.ApplyResources(ultraLabelAppearance, "ultraLabelAppearance1");
            this.ultraLabel2.Appearance = ultraLabelAppearance;
            pelreToResources.Manager.ApplyResources(this.ultraLabel2, "ultraLabel2");
            this.ultraLabel2.Name = "ultraLabel2";
            // 
            // EFTPowerUpForm
            // 
            pelreToResources.Manager.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button1;
            this.ControlBox = false;
            this.Controls.Add(this.ultraLabel2);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "EFTPowerUpForm";
            this.ResourceSetName = "EFTPowerUpForm";
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        #endregion

    }
}
