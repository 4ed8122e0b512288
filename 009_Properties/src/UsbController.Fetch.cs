/// <summary>
/// Reading the configuration from the USB module.
/// </summary>
internal partial class UsbController
{
    public void AbortFileTransfer()
    {
        transferInProgress = false;
    }

    public void SendConfiguration()
    {
    }
}
