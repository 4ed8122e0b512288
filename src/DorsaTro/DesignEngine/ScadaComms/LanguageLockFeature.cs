/*
 * Values start at 1, so a zero value matches neither member.
 */
namespace DorsaTro.DesignEngine.ScadaComms
{
    public enum LanguageLockFeature
    {
        Unlocked = 1,
        Locked = 2,
    }
}
