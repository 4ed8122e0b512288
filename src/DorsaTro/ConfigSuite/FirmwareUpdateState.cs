/*
 * Four update states numbered 0 to 3, with Idle as the default value.
 */
namespace DorsaTro.ConfigSuite
{
    public enum FirmwareUpdateState
    {
        Idle = 0,
        Armed,
        Running,
        Complete
    }
}
