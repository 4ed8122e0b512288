/*
 * Gives each flash file kind a fixed, explicit number from zero, so FileNotUsed is the default
 * value.
 */
namespace DorsaTro.FileHeaders
{
    public enum PELRETOFlashFileType
    {
        FileNotUsed = 0,
        DFU = 1,
        EngineInterfaceVersion = 2,
        ModuleConfig = 3,
        ModuleExpansionConfig = 4,
        DDFFile = 5,
        WebServerFile = 6,
        SecondLanguage = 7,
        EngineFile = 8,
    }
}
