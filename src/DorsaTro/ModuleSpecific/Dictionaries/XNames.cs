using System.Xml.Linq;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
    /// <summary>
    /// Element and attribute names of the module specific dictionary files.
    /// </summary>
    public static class XNames
    {
        public static readonly XName item = "item";
        public static readonly XName index = "index";
        public static readonly XName description = "description";
        public static readonly XName descriptionContext = "descriptionContext";
        public static readonly XName canonicalIndex = "canonicalIndex";
        public static readonly XName canonicalValue = "canonicalValue";
        public static readonly XName category = "category";
        public static readonly XName features = "features";
        public static readonly XName dictionaryName = "dictionaryName";
        public static readonly XName moduleName = "moduleName";
        public static readonly XName persistenceLength = "persistenceLength";
        public static readonly XName sourceID = "sourceID";
        public static readonly XName sourceType = "sourceType";
        public static readonly XName supportedWordSize = "supportedWordSize";
        public static readonly XName versionMajor = "versionMajor";
        public static readonly XName versionMinor = "versionMinor";
        public static readonly XName canExtend = "canExtend";
    }

    /// <summary>
    /// Names of the elements and attributes that describe module units and alarm groups.
    /// </summary>
    public static class ElementNames
    {
        public const string ModuleElementName = "module";
        public const string NameAttributeElementName = "name";
        public const string StartVersionElementName = "startVersion";
        public const string ExclusiveEndVersionElementName = "exclusiveEndVersion";
        public const string MinVersionElementName = "minVersion";
        public const string SequenceElementName = "sequence";
        public const string MinSequenceElementName = "minSequence";
        public const string UnitInfoDictionaryName = "UnitInfoDictionary";
        public const string AlarmGroupElementName = "alarmGroup";
        public const string BaseAlarmGroupElementName = "baseAlarmGroup";
        public const string DefaultAlarmGroupElementName = "defaultAlarmGroup";
        public const string CustomAlarmGroupElementName = "customAlarmGroup";
        public const string CustomAlarmGroupInstanceElementName = "customAlarmGroupInstance";
    }
}

namespace DorsaTro.DesignEngine.Units
{
    using System.Xml.Linq;

    /// <summary>
    /// Attribute names shared by the unit and dictionary files.
    /// </summary>
    public static class XNames
    {
        public static readonly XName Version = "Version";
        public static readonly XName Value = "Value";
        public static readonly XName CanonicalIndex = "CanonicalIndex";
        public static readonly XName Description = "Description";
    }
}
