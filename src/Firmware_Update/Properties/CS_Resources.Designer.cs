namespace Firmware_Update.Properties {
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    using System.Threading;
    [GeneratedCode("DMKSoftware.CodeGenerators.Tools.StronglyTypedResourceBuilderEx", "2.6.0.0"), DebuggerNonUserCode]
    public class CS_Resources {
        private static ResourceManager resourceMan;

        private static object objStyleSheetSyncObject;

        private static CultureInfo resourceCulture;

        public CS_Resources() {
        }

        public static object InternalSyncObject {
            get {
                if (objStyleSheetSyncObject == null) {
                    Interlocked.CompareExchange(ref objStyleSheetSyncObject, new object(), null);
                }
                return objStyleSheetSyncObject;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    Monitor.Enter(InternalSyncObject);
                    try {
                        if (object.ReferenceEquals(resourceMan, null)) {
                            resourceMan = DorsaTro.Internationalization.Resources.PELRETOResources.Resources(typeof(CS_Resources), StringDecoder.Decode("ᒬᒼᓈᒻᓎᓜᓘᓞᓛᓌᓎᓜ")).Manager;
                        }
                    } finally {
                        Monitor.Exit(InternalSyncObject);
                    }
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string AnErrorOccurredWhileConnectingToTheDevice {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒪᓗᒮᓛᓛᓘᓛᒸᓌᓌᓞᓛᓛᓎᓍᓀᓑᓒᓕᓎᒬᓘᓗᓗᓎᓌᓝᓒᓗᓐᒽᓘᒽᓑᓎᒭᓎᓟᓒᓌᓎ"), resourceCulture);
            }
        }

        public static string CANDongle {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒬᒪᒷᒭᓘᓗᓐᓕᓎ"), resourceCulture);
            }
        }

        public static string ClickNextToStartUpdate {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒬᓕᓒᓌᓔᒷᓎᓡᓝᒽᓘᒼᓝᓊᓛᓝᒾᓙᓍᓊᓝᓎ"), resourceCulture);
            }
        }

        public static string CommunicationsLinkToUnitLost {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒬᓘᓖᓖᓞᓗᓒᓌᓊᓝᓒᓘᓗᓜᒵᓒᓗᓔᒽᓘᒾᓗᓒᓝᒵᓘᓜᓝ"), resourceCulture);
            }
        }

        public static string Complete {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒬᓘᓖᓙᓕᓎᓝᓎ"), resourceCulture);
            }
        }

        public static string ConnectDevice {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒬᓘᓗᓗᓎᓌᓝᒭᓎᓟᓒᓌᓎ"), resourceCulture);
            }
        }

        public static string DFULockTabFail {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒭᒯᒾᒵᓘᓌᓔᒽᓊᓋᒯᓊᓒᓕ"), resourceCulture);
            }
        }

        public static string Error {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒮᓛᓛᓘᓛ"), resourceCulture);
            }
        }

        public static string ErrorDuringFirmwareUpdate {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒮᓛᓛᓘᓛᒭᓞᓛᓒᓗᓐᒯᓒᓛᓖᓠᓊᓛᓎᒾᓙᓍᓊᓝᓎ"), resourceCulture);
            }
        }

        public static string FileFilter_All {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒯᓒᓕᓎᒯᓒᓕᓝᓎᓛᓈᒪᓕᓕ"), resourceCulture);
            }
        }

        public static string FileFilter_Dfu {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒯᓒᓕᓎᒯᓒᓕᓝᓎᓛᓈᒭᓏᓞ"), resourceCulture);
            }
        }

        public static string FirmwareUpdate {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒯᓒᓛᓖᓠᓊᓛᓎᒾᓙᓍᓊᓝᓎ"), resourceCulture);
            }
        }

        public static string FirmwareUpdateWizardxOfy {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒯᓒᓛᓖᓠᓊᓛᓎᒾᓙᓍᓊᓝᓎᓀᓒᓣᓊᓛᓍᓡᒸᓏᓢ"), resourceCulture);
            }
        }

        public static string InvalidFile {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒯᓒᓕᓎ"), resourceCulture);
            }
        }

        public static string InvalidModule {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒲᓗᓟᓊᓕᓒᓍᒶᓘᓍᓞᓕᓎ"), resourceCulture);
            }
        }

        public static string ModuleDetectedClickNextToStartUpdate {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒶᓘᓍᓞᓕᓎᒭᓎᓝᓎᓌᓝᓎᓍᒬᓕᓒᓌᓔᒷᓎᓡᓝᒽᓘᒼᓝᓊᓛᓝᒾᓙᓍᓊᓝᓎ"), resourceCulture);
            }
        }

        public static string PowerDown {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒹᓘᓠᓎᓛᒭᓘᓠᓗ"), resourceCulture);
            }
        }

        public static string PowerUp {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒹᓘᓠᓎᓛᒾᓙ"), resourceCulture);
            }
        }

        public static string SelectPort {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒹᓘᓛᓝ"), resourceCulture);
            }
        }

        public static string SelectUpdateFile {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒾᓙᓍᓊᓝᓎᒯᓒᓕᓎ"), resourceCulture);
            }
        }

        public static string STM32Complete {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒼᒽᒶᒜᒛᒬᓘᓖᓙᓕᓎᓝᓎ"), resourceCulture);
            }
        }

        public static string TransferringFile {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒽᓛᓊᓗᓜᓏᓎᓛᓛᓒᓗᓐᒯᓒᓕᓎ"), resourceCulture);
            }
        }

        public static string UpdateComplete {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒾᓙᓍᓊᓝᓎᒬᓘᓖᓙᓕᓎᓝᓎ"), resourceCulture);
            }
        }

        public static string USBDSE813 {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒾᒼᒫᒭᒼᒮᒡᒚᒜ"), resourceCulture);
            }
        }

        public static string USBRS485PELRETO815 {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒾᒼᒫᒻᒼᒝᒡᒞᒭᒼᒮᒡᒚᒞ"), resourceCulture);
            }
        }

        public static string USBUnit {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒾᒼᒫᒾᓗᓒᓝ"), resourceCulture);
            }
        }

        public static string VersionCheck {
            get {
                return ResourceManager.GetString(StringDecoder.Decode("ᒿᓎᓛᓜᓒᓘᓗᒬᓑᓎᓌᓔ"), resourceCulture);
            }
        }

        public static string ECUDFUOptionSelectName {
            get {
                return ResourceManager.GetString("ECUDFUOptionSelectName", resourceCulture);
            }
        }

        public static string ElbebexAVR {
            get {
                return ResourceManager.GetString("ElbebexAVR", resourceCulture);
            }
        }

        public static string ElbebexProduct {
            get {
                return ResourceManager.GetString("ElbebexProduct", resourceCulture);
            }
        }

        public static string ElbebexRAP {
            get {
                return ResourceManager.GetString("ElbebexRAP", resourceCulture);
            }
        }

        public static string ErrorFetchingProducts {
            get {
                return ResourceManager.GetString("ErrorFetchingProducts", resourceCulture);
            }
        }

        public static string Expansion2160DFUOptionSelectName {
            get {
                return ResourceManager.GetString("Expansion2160DFUOptionSelectName", resourceCulture);
            }
        }

        public static string Expansion2170DFUOptionSelectName {
            get {
                return ResourceManager.GetString("Expansion2170DFUOptionSelectName", resourceCulture);
            }
        }

        public static string FetchingProducts {
            get {
                return ResourceManager.GetString("FetchingProducts", resourceCulture);
            }
        }

        public static string FileFilter_USBFileUpdate {
            get {
                return ResourceManager.GetString("FileFilter_USBFileUpdate", resourceCulture);
            }
        }

        public static string NoUSBDeviceDetected {
            get {
                return ResourceManager.GetString("NoUSBDeviceDetected", resourceCulture);
            }
        }

        public static string ProductNotInUpdateFile {
            get {
                return ResourceManager.GetString("ProductNotInUpdateFile", resourceCulture);
            }
        }

        public static string SelectProduct {
            get {
                return ResourceManager.GetString("SelectProduct", resourceCulture);
            }
        }

        public static string SelectProductToUpdate {
            get {
                return ResourceManager.GetString("SelectProductToUpdate", resourceCulture);
            }
        }

        public static string SelectValidUpdateFile {
            get {
                return ResourceManager.GetString("SelectValidUpdateFile", resourceCulture);
            }
        }

        public static string USBComboDescription {
            get {
                return ResourceManager.GetString("USBComboDescription", resourceCulture);
            }
        }

        public static string WaitingForModuleRestart {
            get {
                return ResourceManager.GetString("WaitingForModuleRestart", resourceCulture);
            }
        }

        public class ResourceNames {
            public const string AnErrorOccurredWhileConnectingToTheDevice = "AnErrorOccurredWhileConnectingToTheDevice";

            public const string CANDongle = "CANDongle";

            public const string ClickNextToStartUpdate = "ClickNextToStartUpdate";

            public const string CommunicationsLinkToUnitLost = "CommunicationsLinkToUnitLost";

            public const string Complete = "Complete";

            public const string ConnectDevice = "ConnectDevice";

            public const string DFULockTabFail = "DFULockTabFail";

            public const string Error = "Error";

            public const string ErrorDuringFirmwareUpdate = "ErrorDuringFirmwareUpdate";

            public const string FileFilter_All = "FileFilter_All";

            public const string FileFilter_Dfu = "FileFilter_Dfu";

            public const string FirmwareUpdate = "FirmwareUpdate";

            public const string FirmwareUpdateWizardxOfy = "FirmwareUpdateWizardxOfy";

            public const string InvalidFile = "InvalidFile";

            public const string InvalidModule = "InvalidModule";

            public const string ModuleDetectedClickNextToStartUpdate = "ModuleDetectedClickNextToStartUpdate";

            public const string PowerDown = "PowerDown";

            public const string PowerUp = "PowerUp";

            public const string SelectPort = "SelectPort";

            public const string SelectUpdateFile = "SelectUpdateFile";

            public const string STM32Complete = "STM32Complete";

            public const string TransferringFile = "TransferringFile";

            public const string UpdateComplete = "UpdateComplete";

            public const string USBDSE813 = "USBDSE813";

            public const string USBRS485PELRETO815 = "USBRS485PELRETO815";

            public const string USBUnit = "USBUnit";

            public const string VersionCheck = "VersionCheck";

            public const string ECUDFUOptionSelectName = "ECUDFUOptionSelectName";

            public const string ElbebexAVR = "ElbebexAVR";

            public const string ElbebexProduct = "ElbebexProduct";

            public const string ElbebexRAP = "ElbebexRAP";

            public const string ErrorFetchingProducts = "ErrorFetchingProducts";

            public const string Expansion2160DFUOptionSelectName = "Expansion2160DFUOptionSelectName";

            public const string Expansion2170DFUOptionSelectName = "Expansion2170DFUOptionSelectName";

            public const string FetchingProducts = "FetchingProducts";

            public const string FileFilter_USBFileUpdate = "FileFilter_USBFileUpdate";

            public const string NoUSBDeviceDetected = "NoUSBDeviceDetected";

            public const string ProductNotInUpdateFile = "ProductNotInUpdateFile";

            public const string SelectProduct = "SelectProduct";

            public const string SelectProductToUpdate = "SelectProductToUpdate";

            public const string SelectValidUpdateFile = "SelectValidUpdateFile";

            public const string USBComboDescription = "USBComboDescription";

            public const string WaitingForModuleRestart = "WaitingForModuleRestart";
        }
    }
}
