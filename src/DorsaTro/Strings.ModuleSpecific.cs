namespace DorsaTro
{
    /// <summary>
    /// Element and attribute names, resource keys and messages of the module specific dictionaries.
    /// </summary>
    public static partial class Strings
    {
        public const string ComponentElement = "component";
        public const string IndexAttribute = "index";
        public const string NameAttribute = "name";
        public const string ValueAttribute = "value";
        public const string DescriptionAttribute = "description";
        public const string CategoryAttribute = "category";
        public const string CanonicalAttribute = "canonical";
        public const string DisplayAttribute = "display";
        public const string SpecialFeaturesAttribute = "specialFeatures";
        public const string SecondaryGroupDisplay = "secondaryGroupDisplay";
        public const string HighByteAttribute = "highByte";
        public const string Byte0Attribute = "byte0";
        public const string Byte1Attribute = "byte1";
        public const string AddressIndexByteWordSizeAttribute = "addressIndexByteWordSize";
        public const string String = "String";
        public const string LegacyFirmwareModule = "LegacyFirmware";
        public const string MonitoredItemsGroup = "MonitoredItems";
        public const string MonitoredItemMismatch = "The monitored item does not match its definition.";
        public const string AMSCCoilListDefaultCategory = "AMSCCoilListDefaultCategory";
        public const string AMSCInstrumentationListDefaultCategory = "AMSCInstrumentationListDefaultCategory";
        public const string MSCControlMessagesDefaultCategory = "MSCControlMessagesDefaultCategory";
        public const string MSCControlMessagesCoilsDefaultCategory = "MSCControlMessagesCoilsDefaultCategory";
        public const string MSCControllerCoilsDefaultCategory = "MSCControllerCoilsDefaultCategory";
        public const string MSCGenControllerDefaultCategory = "MSCGenControllerDefaultCategory";
        public const string MSCMainsControllerDefaultCategory = "MSCMainsControllerDefaultCategory";
        public const string MSCMainsControllerCoilsDefaultCategory = "MSCMainsControllerCoilsDefaultCategory";
    }
}
