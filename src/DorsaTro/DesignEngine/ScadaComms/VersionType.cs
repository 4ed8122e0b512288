/*
 * Lists the kinds of version and identity values, grouped into required, minimum and current
 * values, file compression data, write status, flags and file versions. Members take default
 * numbering from 0 in declaration order, so inserting a member shifts every later value.
 */
namespace DorsaTro.DesignEngine.ScadaComms
{
    public enum VersionType
    {
        // manufacturer and model number
        manufacturerCode,
        modelNumber,

        requiredConfiguration,  // includes manufacturer and model number
        requiredScada,          // includes manufacturer and model number
        requiredScadaSuite,     // includes manufacturer and model number
        requiredEngineInterface,
        requiredLanguage,
        requiredExpansionConfiguration,
        requiredLanguageFileType, // including embedded flash tool
        requiredLanguageModuleClass,
        requiredChargerDisplayFileMajorVersion,

        minumimConfiguration,
        minimumScada,
        minimumScadaSuite,

        /// <summary>
        /// Has the value 14, since it follows manufacturerCode (0), modelNumber, nine required
        /// members and three minimum members.
        /// </summary>
        currentSoftware,

        currentConfiguration,
        currentEngineInterface,
        currentEngineModuleInterface,
        currentEngineModule,
        currentEngineType,
        currentEngineTypeFlags,
        current1stLanguageCode,
        current1stLanguageVersion,
        current2ndLanguageCode,
        current2ndLanguageVersion,
        currentScada,
        currentBootloader,
        currentExpansionConfiguration,

        // including embedded flash tool
        fileCompressionFlags,
        fileCompressionVersion,

        configWriteStatus,

        requiredFlashToolVersion,

        currentEngineModuleBuild,

        currentDisplayDefinitionVersion,

        languageLockFeature,

        hardwareBitFlags,

        alternativeLanguageSlotCount,

        /// <summary>
        /// These eight members are consecutive, so flags N equals controlFunctionFlags0 + N.
        /// </summary>
        controlFunctionFlags0,
        controlFunctionFlags1,
        controlFunctionFlags2,
        controlFunctionFlags3,
        controlFunctionFlags4,
        controlFunctionFlags5,
        controlFunctionFlags6,
        controlFunctionFlags7,

        currentWebServerFileVersion,

        requiredWebServerFileType,
        requiredWebServerFileVersion,
    }
}
