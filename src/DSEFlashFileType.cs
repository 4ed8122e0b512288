/// <summary>
/// The parts of a firmware package (.fpc). The values are the type codes of the package's parts
/// table, and their count is the part count it declares.
/// </summary>
public enum DSEFlashFileType : byte
{
    Firmware = 0,
    Discrete = 1,
    Modular = 2,
    Application = 3,
    Language = 4,
    ProtectionTable = 5,
    Resources = 6
}
