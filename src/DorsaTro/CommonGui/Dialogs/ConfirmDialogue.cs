/*
 * Shows a modal message dialog that stands in for the standard message box, with localized buttons
 * and a stock system icon. Callers use only the static AskYesNo, AskOKCancel, Show and ShowError
 * helpers. These all funnel into the six-argument Show, which either writes the message to the
 * console (silent mode) or builds a new dialog, shows it and disposes it. ShowDlg creates the
 * buttons, sizes each button and the form around the label text, centres the icon, label and
 * button row, and then blocks in ShowDialog. A one-second timer keeps raising the dialog to the
 * front while the application has an active form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DorsaTro.CommonGui.Properties;
using DorsaTro.PELRETOInfragisticsControls;
using DorsaTro.Internationalization.Resources;
using Infragistics.Win;

namespace DorsaTro.CommonGui.Dialogs
{
    public class ConfirmDialogue : PELRETOFormBase
    {
        # region Constructors
        /// <summary>
        /// Protected, so instances are only created by the static Show. The button list is created
        /// after InitializeComponent, so it is ready before ShowDlg fills it.
        /// </summary>
        protected ConfirmDialogue()
        {
            InitializeComponent();

            BackColor = Office2007ColorTable.Colors.ApplicationMenuFooterToolGradientLight;
            m_buttons = new List<PELRETOUltraButton>();
        }
        # endregion

        # region SilentMode

        /// <summary>
        /// Process-wide flag shared by every caller and dialog; while it is true, no dialog is ever
        /// created.
        /// </summary>
        private static bool s_value = false;
        public static bool SilentMode
        {
            set
            {
                s_value = value;
            }

            get
            {
                return s_value;
            }
        }

        # endregion


        # region Show

        public static bool AskYesNo(string message)
        {
            return AskYesNo(message, string.Empty);
        }

        /// <summary>
        /// Compares against Yes, so in silent mode (which always yields OK) this returns false.
        /// </summary>
        public static bool AskYesNo(string message, string caption)
        {
            return (Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);
        }
        public static bool AskOKCancel(string message)
        {
            return AskOKCancel(message, string.Empty);
        }

        /// <summary>
        /// In silent mode this returns true, because the silent result OK matches.
        /// </summary>
        public static bool AskOKCancel(string message, string caption)
        {
            return (Show(message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK);
        }

        public static DialogResult Show(string message)
        {
            return Show(message, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public static DialogResult Show(string message, string caption)
        {
            return Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public static void ShowError(string message, string caption)
        {
            Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult Show(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(message, caption, buttons, icon, null, null);
        }

        /// <summary>
        /// okText and cancelText are used only for a buttons value that ShowDlg's switch does not
        /// list; the listed cases take their labels from the resource strings. The using block
        /// disposes the form, and with it the top-most timer, as soon as ShowDialog returns.
        /// </summary>
        public static DialogResult Show(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, string okText, string cancelText)
        {
            DialogResult result;
            // Silent path: the message goes to the console, and OK is returned whatever buttons
            // were requested.
            if (s_value)
            {
                Console.WriteLine(message);
                result = DialogResult.OK;
            }
            else
            {
                using (ConfirmDialogue cd = new ConfirmDialogue())
                    result = cd.ShowDlg(message, caption, buttons, icon, okText, cancelText);

            }
            return result;
        }
        /// <summary>
        /// Fills the dialog's text, buttons and icon, then lays out the form. The button row is
        /// sized from the first button's width, applied to every button.
        /// </summary>
        private DialogResult ShowDlg(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, string okText, string cancelText)
        {
            Bitmap bmp = null;

            // set the dialog's title and text
            Text = caption + " ";
            m_label.Text = message + " ";
            m_label.Update();
            // initialize the dialog's accept/cancel buttons
            this.AcceptButton = null;
            // Both are cleared before the switch sets them for the chosen buttons. With the OK and
            // AbortRetryIgnore cases, Escape triggers the same button as Enter.
            this.CancelButton = null;
            // Only the list is cleared here. The buttons are added to Controls further down.
            m_buttons.Clear();

            switch (buttons)
            {
                case MessageBoxButtons.OK:
                    {
                        AcceptButton = AddButton(Properties.Network_CommonGUI_Resources.OK, DialogResult.OK);
                        CancelButton = AcceptButton;
                    }
                    break;


                case MessageBoxButtons.OKCancel:
                    {
                        AcceptButton = AddButton(Properties.Network_CommonGUI_Resources.OK, DialogResult.OK);
                        CancelButton = AddButton(Properties.Network_CommonGUI_Resources.Cancel, DialogResult.Cancel);
                    }
                    break;

                case MessageBoxButtons.AbortRetryIgnore:
                    {
                        AcceptButton = AddButton(Properties.Network_CommonGUI_Resources.Abort, DialogResult.Abort);
                        CancelButton = AcceptButton;
                        AddButton(Properties.Network_CommonGUI_Resources.Retry, DialogResult.Retry);
                        AddButton(Properties.Network_CommonGUI_Resources.Ignore, DialogResult.Ignore);
                    }
                    break;

                case MessageBoxButtons.YesNoCancel:
                    {
                        AcceptButton = AddButton(Properties.Network_CommonGUI_Resources.Yes, DialogResult.Yes);
                        AddButton(Properties.Network_CommonGUI_Resources.No, DialogResult.No);
                        CancelButton = AddButton(Properties.Network_CommonGUI_Resources.Cancel, DialogResult.Cancel);
                    }
                    break;

                case MessageBoxButtons.YesNo:
                    {
                        AcceptButton = AddButton(Properties.Network_CommonGUI_Resources.Yes, DialogResult.Yes);
                        CancelButton = AddButton(Properties.Network_CommonGUI_Resources.No, DialogResult.No);
                    }
                    break;

                case MessageBoxButtons.RetryCancel:
                    {
                        AcceptButton = AddButton(Properties.Network_CommonGUI_Resources.Retry, DialogResult.Retry);
                        CancelButton = AddButton(Properties.Network_CommonGUI_Resources.Cancel, DialogResult.Cancel);
                    }
                    break;
                default:
                    {
                        // With no okText and no cancelText, no button is added and the list stays
                        // empty.
                        if (!string.IsNullOrEmpty(okText))
                        {
                            AcceptButton = AddButton(okText, DialogResult.OK);
                            CancelButton = AcceptButton;
                        }
                        if (!string.IsNullOrEmpty(cancelText))
                        {
                            CancelButton = AddButton(cancelText, DialogResult.Cancel);
                        }
                    }
                    break;
            }

            // size each button to fit its text, at least 90 pixels wide
            foreach (PELRETOUltraButton button in m_buttons)
            {
                Control c = button as Control;
                Size sz = c.PreferredSize;
                // Each button keeps its preferred width, but never less than 90 pixels.
                c.Width = Math.Max(sz.Width, 90);
            }

            // resize the dialog to fit all the buttons & text
            Size labelSize = m_label.PreferredSize;
            int labelWidth = labelSize.Width, labelHeight = labelSize.Height;
            // Example: two 90-pixel buttons give 2*90 + 1*15 = 195.
            int neededWidth = m_buttons.Count * m_buttons[0].Width + (m_buttons.Count - 1) * 15; // button width + 15 pixels between buttons
            // Example: a 32-pixel icon and a 200-pixel label give max(195, 232) + 30 = 262.
            Width = Math.Max(neededWidth, m_pbox.Width + labelWidth) + 30; // add some left/right margins
            // The form only grows here, never shrinks below its designer height. The extra 90
            // pixels leave room for the 60-pixel gap below the buttons that is used when placing
            // them.
            Height = Math.Max(Height, m_label.Top + labelHeight + m_buttons[0].Height + 90); // add some top/bottom margins

            // position the label and the icon in the center of the dialog
            m_pbox.Left = (Width - labelWidth - m_pbox.Width) / 2;
            m_label.Left = m_pbox.Left + m_pbox.Width;
            // Raises the icon by a third of its height difference from the label. Example: a
            // 32-pixel icon beside a 20-pixel label sits 4 pixels above the label's top.
            m_pbox.Top = m_label.Top - (m_pbox.Height - m_label.Height) / 3;

            // add the buttons to the dialog
            int i = 0;
            // Left edge of the centred button row. With the numbers above, (262 - 195) / 2 = 33,
            // so buttons land at x = 33 and 138.
            int xPos = (Width - neededWidth) / 2;
            foreach (PELRETOUltraButton b in m_buttons)
            {
                // Bottom edges of the buttons sit 60 pixels above the form's bottom. Buttons are
                // added to Controls only now, after being sized and positioned.
                b.Top = Height - b.Height - 60;
                b.Left = (xPos + (b.Width + 15) * i++);
                Controls.Add(b);
            }

            // create the icon
            switch (icon)
            {
                // Hand, Question, Exclamation and Asterisk share their enum values with
                // Error/Stop, Warning and Information, so every icon value maps to one of these
                // cases.
                case MessageBoxIcon.Hand:
                    bmp = new Bitmap(SystemIcons.Error.ToBitmap());
                    break;
                case MessageBoxIcon.Question:
                    bmp = new Bitmap(SystemIcons.Question.ToBitmap());
                    break;
                case MessageBoxIcon.Exclamation:
                    bmp = new Bitmap(SystemIcons.Warning.ToBitmap());
                    break;
                case MessageBoxIcon.Asterisk:
                    bmp = new Bitmap(SystemIcons.Information.ToBitmap());
                    break;
                case MessageBoxIcon.None:
                    ;
                    break;
            }

            // Without a bitmap the picture box is hidden, but its width still counts in the layout
            // above.
            if (bmp == null)
            {
                m_pbox.Visible = false;
            }
            else
            {
                m_pbox.Visible = true;
                // Matches the picture box background to the form colour set in the constructor.
                m_pbox.BackColor = this.BackColor;
                m_pbox.Image = bmp;
            }

            // display the message box
            return ShowDialog();
        }

        /// <summary>
        /// Creates the button and records it in m_buttons only. Its DialogResult makes a click
        /// close the modal form and become ShowDialog's return value.
        /// </summary>
        PELRETOUltraButton AddButton(string text, DialogResult result)
        {
            PELRETOUltraButton db = new PELRETOUltraButton();
            db.Text = text;
            db.DialogResult = result;
            m_buttons.Add(db);

            return db;
        }

        # endregion

        # region Event handlers
        private void ConfirmDialogue_Shown(object sender, EventArgs e)
        {
            BringToFront();
        }

        /// <summary>
        /// Runs every second, because the designer enables the timer at 1000 ms. It acts only while
        /// the application has an active form. Briefly setting TopMost and then clearing it pulls
        /// the dialog above other windows without leaving it permanently on top.
        /// </summary>
        private void timerSetOnTop_Tick(object sender, EventArgs e)
        {
            if (Form.ActiveForm != null)
            {
                TopMost = true;
                Focus();
                BringToFront();
                TopMost = false;
            }
        }

        # endregion


        # region Disposal

        /// <summary>
        /// components owns the timer, so disposing it stops the periodic raising.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        # endregion


        #region private members
        /// <summary>
        /// Buttons created for the current ShowDlg call; the layout code reads the first element
        /// for width and height.
        /// </summary>
        List<PELRETOUltraButton> m_buttons;
        #endregion

        # region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = PELRETOResources.Resources(typeof(ConfirmDialogue), "DorsaTro.CommonGui.UIObjects.ConfirmDialogue").Manager;
            this.components = new global::System.ComponentModel.Container();
            this.m_pbox = new global::System.Windows.Forms.PictureBox();
            this.m_label = new global::DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
            this.timerSetOnTop = new global::System.Windows.Forms.Timer(this.components);
            ((global::System.ComponentModel.ISupportInitialize)(this.m_pbox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_pbox
            // 
            this.m_pbox.BackColor = global::System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.m_pbox, "m_pbox");
            this.m_pbox.Name = "m_pbox";
            this.m_pbox.TabStop = false;
            // 
            // m_label
            // 
            resources.ApplyResources(this.m_label, "m_label");
            this.m_label.Name = "m_label";
            // 
            // timerSetOnTop
            // 
            this.timerSetOnTop.Enabled = true;
            this.timerSetOnTop.Interval = 1000;
            this.timerSetOnTop.Tick += new global::System.EventHandler(this.timerSetOnTop_Tick);
            // 
            // ConfirmDialogue
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.m_label);
            this.Controls.Add(this.m_pbox);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ConfirmDialogue";
            this.ResourceSetName = "DorsaTro.CommonGui.UIObjects.ConfirmDialogue";
            this.Shown += new global::System.EventHandler(this.ConfirmDialogue_Shown);
            ((global::System.ComponentModel.ISupportInitialize)(this.m_pbox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private global::System.Windows.Forms.PictureBox m_pbox;
        private PELRETOUltraLabel m_label;
        private global::System.ComponentModel.IContainer components;
        private global::System.Windows.Forms.Timer timerSetOnTop;

        # endregion
    }
}
