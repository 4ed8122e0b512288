/*
 * Parameterless void delegate type for a module-specific setup callback.
 */
namespace DorsaTro.ModuleSpecific
{
    public delegate void ModuleSpecificSetupCallback();
}
