/*
 * Contract exposing a display definition as a raw byte array.
 */
namespace DorsaTro.DisplayDefinitionAssemblies
{
    public interface IDisplayDefinition
    {
        byte[] DisplayDefinition { get;}
    }
}
