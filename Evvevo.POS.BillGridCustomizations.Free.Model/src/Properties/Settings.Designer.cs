using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace Evvevo.POS.BillGridCustomizations.Free.Model.Properties
{
    [CompilerGenerated]
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.6.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)global::System.Configuration.ApplicationSettingsBase.Synchronized((global::System.Configuration.ApplicationSettingsBase)new Settings());

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [global::System.Configuration.DefaultSettingValue("ba13c2ef-9e37-31e7-8114-dfe35b57be39")]
        public global::System.Guid ExtensionUID
        {
            get
            {
                return (global::System.Guid)this["ExtensionUID"];
            }
        }
    }
}
