/*
 * Modal dialog that sends a stream to a GenCommModule, with a progress bar, a cancel button and a
 * communications watchdog. UploadToModule stores the target and the stream, then calls ShowDialog.
 * When the form is shown, OnStart runs an administrator password check, prompting for a PIN if
 * asked. Once that check completes, a FileWriter sends the stream; its Progress events move the
 * bar and restart the timer. A timer tick aborts with Timeout, the cancel button aborts with
 * UserCancelled, and the writer's Completed event stops the timer, disposes the writer and reports
 * the outcome.
 */
using System;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.Misc;

using DorsaTro.Comms;
using DorsaTro.CommonGui;
using DorsaTro.CommonGui.Dialogs;
using DorsaTro.PELRETOInfragisticsControls;
using DorsaTro.Internationalization.Resources;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.DesignEngine.ScadaComms.FileTransfer;
using DorsaTro.PELRETOThreading;
using Properties = DorsaTro.ScadaGUI.Properties;

namespace DorsaTro.DesignEngine.ScadaGUI
{
    /// <summary>
    /// Class showing progess for upload
    /// </summary>
    public sealed class UploadProgress : PELRETOFormBase
    {

        /// <summary>
        /// Created in OnCheckCompleted, then disposed and set to null in OnUploadFinished. It is
        /// therefore null before the password check finishes and after the upload ends.
        /// </summary>
        private FileWriter m_fileWriter;
        /// <summary>
        /// Password checker for this dialog session; created in OnStart and disposed in OnClosed.
        /// </summary>
        private PasswordChecker m_tmpCheck;

        /// <summary>
        /// Number of PasswordRequired events handled since OnStart. Zero means an already entered
        /// PIN may be sent without prompting.
        /// </summary>
        private int m_numCheckPW;

        /// <summary>
        /// Upload parameters held from UploadToModule until OnCheckCompleted passes them to the
        /// FileWriter.
        /// </summary>
        private GenCommModule m_module;
        private System.IO.Stream m_upload;
        private FileWriter.FileType m_type;
        /// <summary>
        /// Stays 0 unless an overload that takes an engine interface number is used.
        /// </summary>
        private ushort m_fileFlashEngineInterface = 0;
        private ModuleVersionInfo m_versionInfo;

        private System.ComponentModel.IContainer components;
        private PELRETOUltraButton m_btn;
        private PELRETOUltraButton m_btnClose;
        private Infragistics.Win.UltraWinProgressBar.UltraProgressBar m_progBar;
        private PELRETOUltraLabel m_label;
        /// <summary>
        /// Watchdog owned by components. Its interval is set per upload from CommsSettings, and
        /// each progress report restarts it.
        /// </summary>
        private System.Windows.Forms.Timer m_comsTimer;

        #region Constructor

        public UploadProgress()
        {
            // The colour is assigned after InitializeComponent, so it wins over anything that
            // method sets.
            InitializeComponent();
            this.BackColor = Infragistics.Win.Office2007ColorTable.Colors.ApplicationMenuFooterToolGradientLight;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Start upload
        /// </summary>
        public void UploadToModule(GenCommModule module, System.IO.Stream upload, FileWriter.FileType type, ModuleVersionInfo versionInfo)
        {
            // Passes 0 as the engine interface number.
            UploadToModule(module, upload, type, 0, versionInfo);
        }
        public void UploadToModule(GenCommModule module, System.IO.Stream upload, FileWriter.FileType type, ushort fileFlashEngineInterface, ModuleVersionInfo versionInfo)
        {
            // These fields must be set before ShowDialog, because the Shown handler and the later
            // upload read them. ShowDialog blocks, so this call returns only once the form closes.
            m_module = module;
            m_versionInfo = versionInfo;
            m_upload = upload;
            m_type = type;
            m_fileFlashEngineInterface = fileFlashEngineInterface;
            ShowDialog();
        }

        /// <summary>
        /// Start upload
        /// </summary>
        public void UploadToModule(GenCommModule module, string upload, FileWriter.FileType type, ModuleVersionInfo versionInfo)
        {
            UploadToModule(module, upload, type, 0, versionInfo);
        }
        public void UploadToModule(GenCommModule module, string upload, FileWriter.FileType type, ushort fileFlashEngineInterface, ModuleVersionInfo versionInfo)
        {
            // Opens the file read-only; a missing file throws here, before any dialog is shown.
            System.IO.FileStream upldstrm = new System.IO.FileStream(upload, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            this.UploadToModule(module, upldstrm, type, fileFlashEngineInterface, versionInfo);
        }

        #endregion

        #region Event handlers
        /// <summary>
        /// Show PIN form if Security is on.
        /// </summary>
        private void OnPasswordRequired(object sender, PasswordCheckerEventArgs e)
        {
            // On the first request, a PIN already entered is sent without prompting. Any later
            // request shows the PIN form; for example, m_numCheckPW is 1 on a second request, so
            // the form appears. Cancelling the form closes the dialog, and no upload starts.
            if (PinForm.Instance.IsPinEntered && m_numCheckPW == 0)
            {
                m_tmpCheck.SendPassword(PinForm.Instance.Pin);
            }
            else if (PinForm.Instance.ShowDialog() == DialogResult.OK)
            {
                m_tmpCheck.SendPassword(PinForm.Instance.Pin);
            }
            else
            {
                Close();
            }
            // Counted after every branch, including the one that closes the form.
            m_numCheckPW++;
        }

        /// <summary>
        /// Start file upload if password is correct, or the user doesn't supply a password.
        /// </summary>
        private void OnCheckCompleted(object sender, PasswordCheckerCompletedEventArgs e)
        {
            // The event args are not read, so the upload starts whenever the check raises
            // Completed.
            m_tmpCheck.Completed -= EventSurrogate<PasswordCheckerCompletedEventArgs>.For(new EventHandler<PasswordCheckerCompletedEventArgs>(OnCheckCompleted));
            m_label.Text = Properties.Network_ScadaGUI_Resources.UploadingLanguageFileToModule;
            // Uses m_upload.Length as the total size, so the stream must support seeking; a
            // non-seekable stream throws NotSupportedException here.
            m_fileWriter = new FileWriter(m_module, m_upload, m_type, m_upload.Length, m_fileFlashEngineInterface, m_versionInfo);
            m_fileWriter.Progress += EventSurrogate<FileProgressArgs>.For(new EventHandler<FileProgressArgs>(OnUploadProgressArgs));
            m_fileWriter.Completed += EventSurrogate<FileStatusArgs>.For(new EventHandler<FileStatusArgs>(OnUploadFinished));
            m_progBar.Value = 0;
            m_btn.Visible = true;
            // The watchdog is armed only after Start; from then on, each Progress event restarts
            // it.
            m_fileWriter.Start();
            // Start com watchdog timer
            m_comsTimer.Interval = CommsSettings.GetTimeout(m_module.CommsType, CommsSettings.TimerType.FileTransferBlock, m_module.PELRETONetHybridComms);
            m_comsTimer.Enabled = true;
        }

        /// <summary>
        /// Upload has completed ok or unexpectedly.
        /// </summary>
        private void OnUploadFinished(object sender, FileStatusArgs e)
        {
            // Swaps the cancel button for the Close button, whose DialogResult of OK ends the
            // modal dialog.
            m_btn.Visible = false;
            m_btnClose.Visible = true;
            // The timer is stopped before the writer is disposed and set to null. A later tick
            // then sees Enabled false and never calls UserAbort on a null writer.
            m_comsTimer.Enabled = false;
            m_fileWriter.Dispose();
            m_fileWriter = null;

            // Only Completed leaves the dialog open for the user to close; both abort cases and
            // any other status show a warning and close it.
            switch (e.Status)
            {
                case Status.Completed:
                    m_label.Text = Properties.Network_ScadaGUI_Resources.LanguageUploadComplete;
                    break;

                case Status.Aborted:
                    // Decide content based on what the user asked us to do(abort or cancel)
                    if (e.AbortStatus == AbortStatus.UserCancelled)
                    {
                        ConfirmDialogue.Show(Properties.Network_ScadaGUI_Resources.LanguageUploadAborted, Properties.Network_ScadaGUI_Resources.LanguageFileTransfer,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        this.Close();
                    }
                    else
                    {
                        ConfirmDialogue.Show(string.Format(Properties.Network_ScadaGUI_Resources.String_CommsFailure, Environment.NewLine),
                            Properties.Network_ScadaGUI_Resources.LanguageFileTransfer, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        this.Close();
                    }
                    break;

                default:
                    // Shouldn't get here... but if we do...
                    ConfirmDialogue.Show(string.Format(Properties.Network_ScadaGUI_Resources.String_CommsFailure, Environment.NewLine),
                        Properties.Network_ScadaGUI_Resources.LanguageFileTransfer, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// Upload is reporting how much is downloaded so far every block.
        /// </summary>
        private void OnUploadProgressArgs(object sender, FileProgressArgs e)
        {
            // Maximum is assigned first, so Value is applied against the latest maximum. For
            // example, with Max 200 and Current 150, 150 is accepted even if the bar's old maximum
            // was 100.
            m_progBar.Maximum = e.Max;
            m_progBar.Value = e.Current;
            // Reset watchdog timer
            m_comsTimer.Enabled = false;
            m_comsTimer.Enabled = true;
        }

        /// <summary>
        /// Abort file transfer.
        /// </summary>
        private void OnCancel(object sender, EventArgs e)
        {
            // Disabling the button stops a second abort request; the dialog stays open until the
            // writer raises Completed.
            m_btn.Enabled = false;
            m_label.Text = Properties.Network_ScadaGUI_Resources.AbortingUpload;
            m_fileWriter.UserAbort(AbortStatus.UserCancelled);
        }

        /// <summary>
        /// If we get here module has not sent back any upload confirmations so 
        /// report comms failure.
        /// </summary>
        private void OnComsTimeout(object sender, EventArgs e)
        {
            // Acts only while the watchdog is enabled. OnUploadFinished reports any abort status
            // other than UserCancelled as a comms failure.
            if (m_comsTimer.Enabled)
            {
                m_fileWriter.UserAbort(AbortStatus.Timeout);
            }
        }

        /// <summary>
        /// Check if a password is needed, and prompt for it if it is, otherwise send next message.
        /// </summary>
        private void OnStart(object sender, EventArgs e)
        {
            // Runs from the form's Shown event, so the dialog is on screen before any PIN prompt.
            // The request count is reset for this check.
            m_numCheckPW = 0;
            // The checker is created for the target module with the AdministratorLogin status.
            m_tmpCheck = new PasswordChecker(m_module, PasswordChecker.PasswordStatus.AdministratorLogin);
            m_tmpCheck.PasswordRequired += EventSurrogate<PasswordCheckerEventArgs>.For(new EventHandler<PasswordCheckerEventArgs>(OnPasswordRequired));
            m_tmpCheck.Completed += EventSurrogate<PasswordCheckerCompletedEventArgs>.For(new EventHandler<PasswordCheckerCompletedEventArgs>(OnCheckCompleted));
            m_tmpCheck.Start();
        }

        /// <summary>
        /// Free some resources allocated for a password check.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // The password checker is disposed only when the form closes, not when the upload
            // ends.
            base.OnClosed(e);
            m_tmpCheck.Dispose();
        }

        #endregion

        #region IDisposable members

        protected override void Dispose(bool disposing)
        {
            // m_comsTimer was created inside components, so disposing components also disposes the
            // watchdog.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form auto code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = PELRETOResources.Resources(typeof(UploadProgress), "DorsaTro.DesignEngine.ScadaGUI.UploadProgress").Manager;
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            this.m_btn = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
            this.m_btnClose = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
            this.m_progBar = new Infragistics.Win.UltraWinProgressBar.UltraProgressBar();
            this.m_label = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
            this.m_comsTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // m_btn
            // 
            resources.ApplyResources(this.m_btn, "m_btn");
            this.m_btn.Name = "m_btn";
            this.m_btn.Click += new System.EventHandler(this.OnCancel);
            // 
            // m_btnClose
            // 
            this.m_btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.m_btnClose, "m_btnClose");
            this.m_btnClose.Name = "m_btnClose";
            // 
            // m_progBar
            // 
            resources.ApplyResources(this.m_progBar, "m_progBar");
            this.m_progBar.Name = "m_progBar";
            // 
            // m_label
            // 
            resources.ApplyResources(appearance16, "appearance16");
            resources.ApplyResources(appearance16.FontData, "appearance16.FontData");
            appearance16.ForceApplyResources = "FontData|";
            this.m_label.Appearance = appearance16;
            resources.ApplyResources(this.m_label, "m_label");
            this.m_label.Name = "m_label";
            // 
            // m_comsTimer
            // 
            this.m_comsTimer.Tick += new System.EventHandler(this.OnComsTimeout);
            // 
            // UploadProgress
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.m_label);
            this.Controls.Add(this.m_progBar);
            this.Controls.Add(this.m_btnClose);
            this.Controls.Add(this.m_btn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "UploadProgress";
            this.ResourceSetName = "DorsaTro.DesignEngine.ScadaGUI.UploadProgress";
            this.Shown += new System.EventHandler(this.OnStart);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
