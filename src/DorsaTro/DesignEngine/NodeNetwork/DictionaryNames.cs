/*
 * Constant string names for dictionaries, so every caller refers to each one with the same
 * spelling.
 */
namespace DorsaTro.DesignEngine.NodeNetwork 
{
    public static class DictionaryNames
    {
        public const string StateMachineDescriptions = "StateMachineDescriptions";
        public const string CanonicalAlarmNames = "CanonicalAlarmNames";
        public const string ShortInputNames = "ShortInputNames";
        public const string LongInputNames = "LongInputNames";
        public const string LongInputNamesCanonicals = "LongInputNamesCanonicals";
        public const string AlarmBlockFunction = "AlarmBlockFunction";
        public const string OutputBlockSource = "OutputBlockSource";
        public const string ConfigurableStatus = "ConfigurableStatus";
        public const string ConfigurableEditor = "ConfigurableEditor";
        public const string PLCInstrumentationTypes = "PLCInstrumentationTypes";
        public const string PLCCalculatedValueTypes = "PLCCalculatedValueTypes";
        public const string PLCGencommRegisters = "PLCGencommRegisters";
        public const string PLCAlarmResets = "PLCAlarmResets";
        public const string PLCModuleButtons = "PLCModuleButtons";
        /// <summary>
        /// Unlike the PLC entries above, these four values use "Plc" casing. Two of them also drop
        /// the plural of the constant's name, so code must match the stored text, not the
        /// constant's name.
        /// </summary>
        public const string PLCSetupActions = "PlcSetupAction";
        public const string PLCSetupConditions = "PlcSetupCondition";
        public const string PLCMathematicalTargets = "PlcMathematicalTargets";
        public const string PLCUserEditor = "PlcUserEditor";
        public const string DataLogItems = "DataLogItems";
        public const string DataLogItemsExtended = "DataLogItemsExtended";
        public const string AnalogueOutputSource = "AnalogueOutputSource";
        public const string UserStringBasePages = "UserStringBasePages";
        public const string ModuleConfiguration = "ModuleConfiguration";
        public const string FPECategory = "FPECategory";
        public const string FPEConfiguration = "FPEConfiguration";
        public const string Units = "Units";
        public const string Types = "Types";
    }
}
