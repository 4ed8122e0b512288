namespace DorsaTro.Common.Dictionary
{
    /// <summary>
    /// Element and attribute names of the dictionary XML files.
    /// </summary>
    internal static class Constants
    {
        public const string XmlDictionaryEntry = "resource";

        public const string Xml_Dictionary_Type = "dictionaryType";
        public const string LC_MajorVersion = "majorVersion";
        public const string Lc_MinorVersion = "minorVersion";
        public const string Xml_Dictionary_Description = "description";
        public const string Xml_Dictionary_IsRTL = "isRTL";
        public const string Xml_Dictionary_ContainsOversizeStrings = "containsOversizeStrings";
    }
}
