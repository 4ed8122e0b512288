using System;

namespace DorsaTro.Comms
{
    /// <summary>
    /// A device reached through a comms channel, opened and closed by token.
    /// </summary>
    public interface IDSEDevice : IDisposable
    {
        ICommsChannel Channel { get; }

        bool Connected { get; }

        bool IsOpen { get; }

        OpenToken Open();

        OpenToken Open(out string message);

        void Close(OpenToken token);

        void Close(OpenToken token, bool isDisposing);

        void ForceClose();

        void DisposeWhenClosed();

        event EventHandler<EventArgs> DeviceClosed;

        event EventHandler<EventArgs> DeviceOpened;

        event EventHandler<EventArgs> Disposed;

        event EventHandler<PDUEventArgs> MessageTimeout;

        event EventHandler<PDUEventArgs> PDURxd;

        event EventHandler<EventArgs> UnsolicitedDataRxd;
    }
}
