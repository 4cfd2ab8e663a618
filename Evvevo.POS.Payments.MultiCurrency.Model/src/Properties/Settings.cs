/*
 * Exposes one application-scoped GUID setting through a single shared settings instance; the value
 * comes from configuration, or from the default-setting attribute when configuration has none.
 */
namespace Evvevo.POS.Payments.MultiCurrency.Model.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        /// <summary>
        /// Created once and wrapped by Synchronized, so every caller of Default shares this one
        /// wrapped instance.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("bd83c2ef-8e37-40e2-2124-dfe35b57fe23")]
        public global::System.Guid ExtensionUID {
            get {
                // The indexer returns object, so this cast throws if the stored value is not a
                // Guid.
                return ((global::System.Guid)(this["ExtensionUID"]));
            }
        }
    }
}
