/*
 * Each value is 0x8000 plus one distinct low bit; for example, EngineFile is 0x8000 | 0x0004.
 */
namespace DorsaTro.DesignEngine.ScadaComms
{
    public enum FileCompressionFlagsBitMask
    {
        Configuration = 0x8001,
        ExpansionConfiguration = 0x8002,
        EngineFile = 0x8004,
        PLCFile = 0x8008,
        DisplayDefinitionFile = 0x8010,
        WebServerFile = 0x8020
    }
}
