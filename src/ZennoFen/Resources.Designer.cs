namespace ZennoFen {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new System.Resources.ResourceManager("ZennoFen.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap done {
            get {
                object obj = ResourceManager.GetObject("done", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap error {
            get {
                object obj = ResourceManager.GetObject("error", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap loading {
            get {
                object obj = ResourceManager.GetObject("loading", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string NotifyIconBaloonTooltipText {
            get {
                return ResourceManager.GetString("NotifyIconBaloonTooltipText", resourceCulture);
            }
        }
        
        internal static string NotifyIconBaloonTooltipTitle {
            get {
                return ResourceManager.GetString("NotifyIconBaloonTooltipTitle", resourceCulture);
            }
        }
        
        internal static string NotifyIconShutdownText {
            get {
                return ResourceManager.GetString("NotifyIconShutdownText", resourceCulture);
            }
        }
        
        internal static string NotifyIconShutdownTitle {
            get {
                return ResourceManager.GetString("NotifyIconShutdownTitle", resourceCulture);
            }
        }
        
        internal static string NotifyIconStartupText {
            get {
                return ResourceManager.GetString("NotifyIconStartupText", resourceCulture);
            }
        }
        
        internal static string NotifyIconStartupTitle {
            get {
                return ResourceManager.GetString("NotifyIconStartupTitle", resourceCulture);
            }
        }
        
        internal static string NotifyIconText {
            get {
                return ResourceManager.GetString("NotifyIconText", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap readme_icon {
            get {
                object obj = ResourceManager.GetObject("readme_icon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] readme_zip {
            get {
                object obj = ResourceManager.GetObject("readme_zip", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SqlServerUninstallWizardStep01 {
            get {
                object obj = ResourceManager.GetObject("SqlServerUninstallWizardStep01", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SqlServerUninstallWizardStep02 {
            get {
                object obj = ResourceManager.GetObject("SqlServerUninstallWizardStep02", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SqlServerUninstallWizardStep03 {
            get {
                object obj = ResourceManager.GetObject("SqlServerUninstallWizardStep03", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SqlServerUninstallWizardStep04 {
            get {
                object obj = ResourceManager.GetObject("SqlServerUninstallWizardStep04", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SqlServerUninstallWizardStep05 {
            get {
                object obj = ResourceManager.GetObject("SqlServerUninstallWizardStep05", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SqlServerUninstallWizardStep06 {
            get {
                object obj = ResourceManager.GetObject("SqlServerUninstallWizardStep06", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap SqlServerUninstallWizardStep07 {
            get {
                object obj = ResourceManager.GetObject("SqlServerUninstallWizardStep07", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon TrayIconDUE {
            get {
                object obj = ResourceManager.GetObject("TrayIconDUE", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon TrayIconEasyPOS {
            get {
                object obj = ResourceManager.GetObject("TrayIconEasyPOS", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon TrayIconGENIO {
            get {
                object obj = ResourceManager.GetObject("TrayIconGENIO", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon TrayIconGUSTO {
            get {
                object obj = ResourceManager.GetObject("TrayIconGUSTO", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon TrayIconPRONTO {
            get {
                object obj = ResourceManager.GetObject("TrayIconPRONTO", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Icon TrayIconSpeedy {
            get {
                object obj = ResourceManager.GetObject("TrayIconSpeedy", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
    }
}
