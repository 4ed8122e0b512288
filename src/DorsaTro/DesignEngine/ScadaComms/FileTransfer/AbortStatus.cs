/*
 * Abort reasons for a transfer, with None as the default zero value.
 */
namespace DorsaTro.DesignEngine.ScadaComms.FileTransfer
{
    public enum AbortStatus
    {
        None,

        UserCancelled,

        Timeout,

        Closing

    }
}
