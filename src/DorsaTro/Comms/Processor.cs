/*
 * None is -1, so Main is 0 and CoProcessor is 1.
 */
namespace DorsaTro.Comms
{
    public enum Processor
    {
        None = -1,

        Main,
        CoProcessor
    }
}
