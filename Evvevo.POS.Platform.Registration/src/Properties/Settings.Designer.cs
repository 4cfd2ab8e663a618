namespace Evvevo.POS.Platform.Registration.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerato" +
        "r", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\\Images\\bg.png")]
        public string BackGroundImage {
            get {
                return ((string)(this["BackGroundImage"]));
            }
            set {
                this["BackGroundImage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\\Images\\RegistrationBgFlippedImage.png")]
        public string RegistrationBgFlippedImage {
            get {
                return ((string)(this["RegistrationBgFlippedImage"]));
            }
            set {
                this["RegistrationBgFlippedImage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\\Images\\RegistrationBackgroundImage.png")]
        public string RegistrationBackgroundImage {
            get {
                return ((string)(this["RegistrationBackgroundImage"]));
            }
            set {
                this["RegistrationBackgroundImage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\\Images\\RegistrationillustrationImage.png")]
        public string RegistrationillustrationImage {
            get {
                return ((string)(this["RegistrationillustrationImage"]));
            }
            set {
                this["RegistrationillustrationImage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\\Images\\RegistrationillustrationFlippedImage.png")]
        public string RegistrationillustrationFlippedImage {
            get {
                return ((string)(this["RegistrationillustrationFlippedImage"]));
            }
            set {
                this["RegistrationillustrationFlippedImage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\\Images\\Gobill_Logo.png")]
        public string GobillIcon {
            get {
                return ((string)(this["GobillIcon"]));
            }
            set {
                this["GobillIcon"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\\Images\\ZakyaRegistrationillustrationFlippedImage.png")]
        public string RegistrationillustrationFlippedImageForZakya {
            get {
                return ((string)(this["RegistrationillustrationFlippedImageForZakya"]));
            }
            set {
                this["RegistrationillustrationFlippedImageForZakya"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\\Images\\StandardDark.jpg")]
        public string StandardDarkImage {
            get {
                return ((string)(this["StandardDarkImage"]));
            }
            set {
                this["StandardDarkImage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\\Images\\StandardLight.jpg")]
        public string StandardLightImage {
            get {
                return ((string)(this["StandardLightImage"]));
            }
            set {
                this["StandardLightImage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\\Images\\TouchDark.jpg")]
        public string TouchDark {
            get {
                return ((string)(this["TouchDark"]));
            }
            set {
                this["TouchDark"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\\Images\\TouchLight.jpg")]
        public string TouchLight {
            get {
                return ((string)(this["TouchLight"]));
            }
            set {
                this["TouchLight"] = value;
            }
        }
    }
}
