/*
 * Transfer states, numbered from Idle (0) through Working, Completed, Failed and Aborted (4).
 */
namespace DorsaTro.DesignEngine.ScadaComms.FileTransfer
{
    public enum Status
    {
        Idle,

        Working,

        Completed,

        Failed,

        Aborted

    }

}
