using System.Windows.Forms;

/// <summary>
/// What the controllers need of the main window: status text, progress, buttons and messages.
/// Each member may be called from any thread.
/// </summary>
public interface IMainView
{
    void ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);

    void SetStatusText(string msg);

    /// <summary>
    /// Puts back the connection status text.
    /// </summary>
    void ResetStatusText();

    void SetProgressVisible(bool state);

    void ResetProgressBarValue();

    int Progress { get; set; }

    void UpdateButtons();

    bool USBIsSelected { get; }
}
