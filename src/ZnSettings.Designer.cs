namespace ZnHostingManagement
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class ZnSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static ZnSettings defaultInstance = ((ZnSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ZnSettings())));

        public static ZnSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PleskBinariesPath
        {
            get
            {
                return ((string)(this["PleskBinariesPath"]));
            }
            set
            {
                this["PleskBinariesPath"] = value;
            }
        }
    }
}
