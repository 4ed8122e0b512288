namespace DorsaTro.NetworkUtils.Properties {
    
    
    /// <summary>
    /// The user's display choices for network values, kept between runs: voltage as phase to
    /// phase (else phase to neutral), and the unit ids used to show temperature and pressure.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DisplayPhPh {
            get {
                return ((bool)(this["DisplayPhPh"]));
            }
            set {
                this["DisplayPhPh"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DisplayTemp {
            get {
                return ((int)(this["DisplayTemp"]));
            }
            set {
                this["DisplayTemp"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DisplayPressure {
            get {
                return ((int)(this["DisplayPressure"]));
            }
            set {
                this["DisplayPressure"] = value;
            }
        }
    }
}
