namespace ZennoFen.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0." +
        "0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public Settings() {
        }
        
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }

        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("tmp;log;\\.svn;DUE\\.CORE_Upgrades;DUE\\.CORE_Backups;Debug_MSIL;Release_MSIL;_Backups;TestsRepository")]
        public string Due_BootStrapper_Due_BootStrapperWorkFlow_DirectoriesNotBackupedRegexCsv {
            get {
                return ((string)(this["Due_BootStrapper_Due_BootStrapperWorkFlow_DirectoriesNotBackupedRegexCsv"]));
            }
            set {
                this["Due_BootStrapper_Due_BootStrapperWorkFlow_DirectoriesNotBackupedRegexCsv"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DD_%")]
        public string Due_BootStrapper_Due_BootStrapperWorkFlow_BackupDatabasesPattern {
            get {
                return ((string)(this["Due_BootStrapper_Due_BootStrapperWorkFlow_BackupDatabasesPattern"]));
            }
            set {
                this["Due_BootStrapper_Due_BootStrapperWorkFlow_BackupDatabasesPattern"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DD_")]
        public string Due_BootStrapper_Due_BootStrapperWorkFlow_BackupDatabasesRegEx {
            get {
                return ((string)(this["Due_BootStrapper_Due_BootStrapperWorkFlow_BackupDatabasesRegEx"]));
            }
            set {
                this["Due_BootStrapper_Due_BootStrapperWorkFlow_BackupDatabasesRegEx"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\\.log;\\.zip;\\.mdf;\\.MDF;\\.ldf;\\.LDF")]
        public string Due_BootStrapper_Due_BootStrapperWorkFlow_FilesNotBackupedRegexCsv {
            get {
                return ((string)(this["Due_BootStrapper_Due_BootStrapperWorkFlow_FilesNotBackupedRegexCsv"]));
            }
            set {
                this["Due_BootStrapper_Due_BootStrapperWorkFlow_FilesNotBackupedRegexCsv"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://upgrades.vendor.example")]
        public string Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_UpgradeServerUrl {
            get {
                return ((string)(this["Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_UpgradeServerUrl"]));
            }
            set {
                this["Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_UpgradeServerUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("80")]
        public string Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_UpgradeServerPort {
            get {
                return ((string)(this["Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_UpgradeServerPort"]));
            }
            set {
                this["Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_UpgradeServerPort"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Modules/SoftwareUpgrades/WebServices/Lookup.asmx")]
        public string Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_LookupServiceRelativeUrl {
            get {
                return ((string)(this["Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_LookupServiceRelativeUrl"]));
            }
            set {
                this["Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_LookupServiceRelativeUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("200000000")]
        public string Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_LookupTimeout {
            get {
                return ((string)(this["Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_LookupTimeout"]));
            }
            set {
                this["Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_LookupTimeout"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("200000000")]
        public string Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_IsWorkingTimeout {
            get {
                return ((string)(this["Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_IsWorkingTimeout"]));
            }
            set {
                this["Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_IsWorkingTimeout"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("200000000")]
        public string Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_DownloadTimeout {
            get {
                return ((string)(this["Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_DownloadTimeout"]));
            }
            set {
                this["Due_UpgradeServer_Proxy_Due_UpgradeServerProxyManager_DownloadTimeout"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://applicationinstaller.vendor.example")]
        public string Due_DemoManagement_WebService_Due_DemoManagementProxy_DemoManagementServerUrl {
            get {
                return ((string)(this["Due_DemoManagement_WebService_Due_DemoManagementProxy_DemoManagementServerUrl"]));
            }
            set {
                this["Due_DemoManagement_WebService_Due_DemoManagementProxy_DemoManagementServerUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("80")]
        public string Due_DemoManagement_WebService_Due_DemoManagementProxy_DemoManagementServerPort {
            get {
                return ((string)(this["Due_DemoManagement_WebService_Due_DemoManagementProxy_DemoManagementServerPort"]));
            }
            set {
                this["Due_DemoManagement_WebService_Due_DemoManagementProxy_DemoManagementServerPort"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/Demo/Due/DemoManagement/DemoManagementService.asmx")]
        public string Due_DemoManagement_WebService_Due_DemoManagementProxy_DemoManagementServiceRelativeUrl {
            get {
                return ((string)(this["Due_DemoManagement_WebService_Due_DemoManagementProxy_DemoManagementServiceRelativeUrl"]));
            }
            set {
                this["Due_DemoManagement_WebService_Due_DemoManagementProxy_DemoManagementServiceRelativeUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://applicationinstaller.vendor.example/Errors/ErrorsService.asmx")]
        public string Due_Errors_Due_ErrorsManager_ErrorsServiceUrl {
            get {
                return ((string)(this["Due_Errors_Due_ErrorsManager_ErrorsServiceUrl"]));
            }
            set {
                this["Due_Errors_Due_ErrorsManager_ErrorsServiceUrl"] = value;
            }
        }
    }
}
