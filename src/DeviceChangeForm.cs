using System;
using DorsaTro.Extensions;
using System.Windows.Forms;
using DorsaTro.Common.Utils;
using DorsaTro.PELRETOThreading;

/// <summary>
/// Hidden Form for intercepting window messages
/// </summary>
internal class DeviceChangeForm : Form
{
    private const int WM_DEVICECHANGE = 0x0219;
    private const int DBT_DEVNODES_CHANGED = 0x0007;

    /// <summary>
    /// Event to hook up to this class
    /// </summary>
    private event EventHandler<EventArgs> MSGFN_Event;

    public void AddChangeHandler(EventHandler<EventArgs> handler)
    {
        MSGFN_Event += handler;
    }

    public void RemoveChangeHandler(EventHandler<EventArgs> handler)
    {
        MSGFN_Event -= handler;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public DeviceChangeForm()
    {
        // The handle is created without showing the form, so the hidden window still receives
        // device-change messages.
        this.CreateHandle();
    }

    protected override void WndProc(ref Message m)
    {
        base.WndProc(ref m);
        // Only the "device nodes changed" notice is acted on, and it names no device, so handlers
        // learn only that something changed.
        if (m.Msg == WM_DEVICECHANGE && (int)m.WParam == DBT_DEVNODES_CHANGED)
        {
            this.MSGFN_Event.Trigger(this, EventArgs.Empty);
        }
    }
}
