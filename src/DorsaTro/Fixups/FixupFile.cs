namespace DorsaTro.Fixups
{
    /// <summary>
    /// Texts shown when a package file fails its checks.
    /// </summary>
    public static class FixupFile
    {
        public const string isBadFile = "The file is damaged or is not a flash configuration package (its filler or CRC is wrong).";
    }

    /// <summary>
    /// The program's name, used as the caption of its message boxes.
    /// </summary>
    public static class Main
    {
        public const string Name = "BrareLia - Config";
    }
}
