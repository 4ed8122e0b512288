/*
 * Modal dialog that downloads one file from a module into an in-memory stream and shows its
 * progress. DownloadFromModule stores the request and calls ShowDialog. The Shown handler then
 * creates the stream and a FileReader, subscribes to its events, starts it and arms a receive
 * timeout. Each progress event restarts the timer. A timer tick aborts the transfer with a Timeout
 * status. On completion, the stream is kept and exposed through FileStream after success, but
 * disposed after any failure.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using DorsaTro.CommonGui.Dialogs;
using DorsaTro.Comms;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.DesignEngine.ScadaComms.FileTransfer;
using DorsaTro.PELRETOThreading;
using DorsaTro.Internationalization.Resources;
using Resources = DorsaTro.ScadaGUI.Properties.Network_ScadaGUI_Resources;

#endregion // Using Directives

namespace DorsaTro.DesignEngine.ScadaGUI
{
  public sealed class DownloadProgress : PELRETOFormBase
  {
    private FileReader    _fileReader;
    private GenCommModule _genCommModule;
    private FileReader.FileType _fileType;
    private ushort _versionToCompare;
    private System.IO.MemoryStream _outputStream;
    private bool _refreshModuleListAfterCompletion;
    private ModuleVersionInfo _moduleVersionInfo;

    private System.ComponentModel.IContainer components;
    private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton DESButton_abort;
    private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton DESButton_OK;
    private Infragistics.Win.UltraWinProgressBar.UltraProgressBar DESProgressBar;
    private DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel DESLabel_status;
    private System.Windows.Forms.Timer timerRxTimeout;

    // Constructor
    public DownloadProgress()
    {
      InitializeComponent();               // Initialise the GUI

      this.BackColor = Infragistics.Win.Office2007ColorTable.Colors.ApplicationMenuFooterToolGradientLight;
    }

    // Dispose
    protected override void Dispose( bool disposing )
    {
      // The stream and reader are released only on the explicit disposal path, so a caller can
      // still read FileStream after the dialog closes, until it disposes the form.
      if( disposing && ( components != null ) )
      {
        components.Dispose();          // Dispose of the components
        this.Dispose_outputStream();

        if( _fileReader != null )
        {
          _fileReader.Dispose();       // Dispose of the FileReader object
          _fileReader = null;
        }
      }

      base.Dispose( disposing );
    }

    public void DownloadFromModule(GenCommModule genCommModule, FileReader.FileType fileType, bool refreshModuleListAfterCompletion, ModuleVersionInfo moduleVersionInfo)
    {
      // A versionToCompare of 0 is passed on to FileReader unchanged.
      this.DownloadFromModule(genCommModule, fileType, refreshModuleListAfterCompletion, 0, moduleVersionInfo);
    }
    public void DownloadFromModule(GenCommModule genCommModule, FileReader.FileType fileType, bool refreshModuleListAfterCompletion, ushort versionToCompare, ModuleVersionInfo moduleVersionInfo)
    {
      this._genCommModule  = genCommModule;
      this._moduleVersionInfo = moduleVersionInfo;
      this._fileType       = fileType;
      this._versionToCompare = versionToCompare;
      this._refreshModuleListAfterCompletion = refreshModuleListAfterCompletion;

      // Blocks until the dialog closes; the download itself starts in the Shown handler.
      this.ShowDialog();
    }

    private void _fileReader_FileCompletion(object sender, FileStatusArgs fileStatusArgs)
    {
      // Do the completion GUI first...

      DESButton_abort.Visible = false;
      DESButton_OK.Visible = true;

      // Stops the timer so a late tick cannot abort a transfer that has already finished.
      timerRxTimeout.Enabled = false;         // Stop the Rx timeout timer

      switch(fileStatusArgs.Status)
      {
        case Status.Completed:
          this.DESLabel_status.Text = Resources.DownloadComplete;
          // With the refresh flag set, the dialog closes on its own. Otherwise it stays open with
          // OK shown until the user dismisses it.
          if(this._refreshModuleListAfterCompletion)
          {
            this.Close();
          }
          break;


        case Status.Failed:

          switch(fileStatusArgs.AbortStatus)
          {
            case AbortStatus.UserCancelled:
              ConfirmDialogue.Show(Resources.DownloadAborted, Resources.FileTransfer,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
              // Disposing here makes FileStream return null after a cancelled download.
              this.Dispose_outputStream();
              this.Close();
              break;

            default:
              ConfirmDialogue.Show(
                string.Format(    Resources.String_CommsFailure, Environment.NewLine),
                Resources.FileTransfer,
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
              this.Dispose_outputStream();
              this.Close();
              break;
          }
          break;
          
        default:
          ConfirmDialogue.Show(
            string.Format(Resources.String_CommsFailure, Environment.NewLine),
            Resources.FileTransfer,
            MessageBoxButtons.OK,
            MessageBoxIcon.Warning);
          this.Dispose_outputStream();
          this.Close();
          break;
      }
    }

    // Dispose of the output stream.
    private void Dispose_outputStream()
    {
      if( _outputStream != null )
      {
        _outputStream.Dispose();
        _outputStream = null;
      }
    }

    /// <summary>
    /// After a download, the FileStream will be available so that the user of this class can use the downloaded data, eg the 
    /// memory log or the module version info. This stream is disposed when this class is disposed.
    /// </summary>
    public System.IO.MemoryStream FileStream
    {
      // Null before the dialog is shown and after a failed or cancelled download.
      get { return this._outputStream; }
    }

    private void _fileReader_Progress(object sender, FileProgressArgs e)
    {
      DESProgressBar.Maximum = e.Max;
      DESProgressBar.Value   = e.Current;

      // Turning the timer off and on restarts its interval, so the timeout measures the gap
      // between progress events rather than total transfer time.
      this.timerRxTimeout.Enabled = false;
      this.timerRxTimeout.Enabled = true;
    }

    private void DESButton_abort_Click(object sender, EventArgs e)
    {
      this.DESButton_abort.Enabled = false;                   // Disable abort button
      this.DESLabel_status.Text = Resources.AbortingDownload;            // Inform user
      // Only requests the abort. The outcome arrives later through the completion event as Failed
      // with UserCancelled, which shows the message and closes the dialog.
      this._fileReader.UserAbort(AbortStatus.UserCancelled);      // Request to download file aborted
    }

    private void Form_DownloadProgress_Shown(object sender, EventArgs e)
    {
      this.DESLabel_status.Text = Resources.DownloadingFromModule; // Inform user        
      // A fresh stream is created each time the dialog is shown, and the FileReader writes the
      // downloaded data into it.
      this._outputStream = new System.IO.MemoryStream();  // Open stream to write to

      _fileReader     = new FileReader(
                                        this._genCommModule, 
                                        this._outputStream,
                                        this._fileType,
                                        this._versionToCompare,
                                        this._moduleVersionInfo 
                                      );

      // Handlers are attached before Start so that no progress or completion event is missed.
      _fileReader.Progress  += EventSurrogate<FileProgressArgs>.For( this._fileReader_Progress );    // Subscribe to it's progress event
      _fileReader.Completed += EventSurrogate<FileStatusArgs>.For( this._fileReader_FileCompletion );  // Subscribe to it's completed event

      this.DESProgressBar.Value    = 0;                       // Clear the progress bar
      this.DESButton_abort.Visible = true;                    // Show the cancel button
      this._fileReader.Start();                              // Start Downloading

      // The interval comes from CommsSettings for this module's comms type and the file-transfer
      // block timer, and is set before the timer is first enabled.
      this.timerRxTimeout.Interval = CommsSettings.GetTimeout( this._genCommModule.CommsType, CommsSettings.TimerType.FileTransferBlock, this._genCommModule.PELRETONetHybridComms ); // Internal Rx Timeout for 1st char
      this.timerRxTimeout.Enabled  = true;   // Start timer
    }

    private void timerRxTimeout_Tick(object sender, System.EventArgs e)
    {
      // The completion handler disables the timer, and this check keeps a stale tick from aborting
      // afterwards.
      if(this.timerRxTimeout.Enabled)
        _fileReader.UserAbort(AbortStatus.Timeout);    // Abort the file download
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Designer setup wires the abort click, timer tick and Shown handler. ControlBox is off, so
    /// the dialog can only be closed by the OK button or by the completion handler.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = PELRETOResources.Resources(typeof(DownloadProgress), "DorsaTro.DesignEngine.ScadaGUI.DownloadProgress").Manager;
      this.components = new System.ComponentModel.Container();
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      this.DESButton_abort = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
      this.DESButton_OK = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraButton();
      this.DESProgressBar = new Infragistics.Win.UltraWinProgressBar.UltraProgressBar();
      this.DESLabel_status = new DorsaTro.PELRETOInfragisticsControls.PELRETOUltraLabel();
      this.timerRxTimeout = new System.Windows.Forms.Timer(this.components);
      this.SuspendLayout();
      // 
      // DESButton_abort
      // 
      resources.ApplyResources(this.DESButton_abort, "DESButton_abort");
      this.DESButton_abort.Name = "DESButton_abort";
      this.DESButton_abort.Click += new System.EventHandler(this.DESButton_abort_Click);
      // 
      // DESButton_OK
      // 
      this.DESButton_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
      resources.ApplyResources(this.DESButton_OK, "DESButton_OK");
      this.DESButton_OK.Name = "DESButton_OK";
      // 
      // DESProgressBar
      // 
      resources.ApplyResources(this.DESProgressBar, "DESProgressBar");
      this.DESProgressBar.Name = "DESProgressBar";
      // 
      // DESLabel_status
      // 
      resources.ApplyResources(appearance1, "appearance1");
      resources.ApplyResources(appearance1.FontData, "appearance1.FontData");
      appearance1.ForceApplyResources = "FontData|";
      this.DESLabel_status.Appearance = appearance1;
      resources.ApplyResources(this.DESLabel_status, "DESLabel_status");
      this.DESLabel_status.Name = "DESLabel_status";
      // 
      // timerRxTimeout
      // 
      this.timerRxTimeout.Tick += new System.EventHandler(this.timerRxTimeout_Tick);
      // 
      // DownloadProgress
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ControlBox = false;
      this.Controls.Add(this.DESLabel_status);
      this.Controls.Add(this.DESProgressBar);
      this.Controls.Add(this.DESButton_OK);
      this.Controls.Add(this.DESButton_abort);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "DownloadProgress";
      this.ResourceSetName = "DorsaTro.DesignEngine.ScadaGUI.DownloadProgress";
      this.Shown += new System.EventHandler(this.Form_DownloadProgress_Shown);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
