/*
 * Exposes engine code bytes and a string lookup for uint fault codes.
 */
namespace DorsaTro.EngineAssemblies
{
    public interface IEngine
    {
        byte[] ExecutableEngineCode { get; }
        string DecodeTroubleCode(uint faultCode);
    }
}
