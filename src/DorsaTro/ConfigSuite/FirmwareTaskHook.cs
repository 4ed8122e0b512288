/*
 * Defines three hook points: Immediate is 0, PreUpdate 1, PostUpdate 2.
 */
namespace DorsaTro.ConfigSuite
{
    public enum FirmwareTaskHook
    {
        Immediate = 0,
        PreUpdate,
        PostUpdate
    }
}
