using System.Configuration;
using Due.Windows.Forms;
using FenreTix.Classes.Xml;
using Xunit;

namespace Program.Tests.Due
{
    /// <summary>The application settings a host hands to Due_SettingsHandler.Initialize.</summary>
    public class DueTestSettings : ApplicationSettingsBase
    {
        [UserScopedSetting, DefaultSettingValue("K")]
        public string Due_Integration_Due_GoogleMapsApiManager_ApiKey
        {
            get { return (string)this["Due_Integration_Due_GoogleMapsApiManager_ApiKey"]; }
            set { this["Due_Integration_Due_GoogleMapsApiManager_ApiKey"] = value; }
        }

        [UserScopedSetting]
        public MITEBEX_XmlSerializablePropertyBag DynamicSettings
        {
            get { return (MITEBEX_XmlSerializablePropertyBag)this["DynamicSettings"]; }
            set { this["DynamicSettings"] = value; }
        }

        /// <summary>Initializes the handler once; later callers share the same settings.</summary>
        public static void EnsureInitialized()
        {
            if (!Due_SettingsHandler.IsInitialized) Due_SettingsHandler.Initialize(new DueTestSettings());
        }
    }

    /// <summary>Tests that replace the process-wide settings or managers pool run alone.</summary>
    [CollectionDefinition("Due process-wide state", DisableParallelization = true)]
    public class DueProcessWideState { }
}
